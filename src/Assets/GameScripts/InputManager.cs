/*
 * Polls the left mouse button, or a single touch, each frame and raycasts from the main camera.
 * The hit goes either to a ButtonBasic or, via SendMessage, to the board object, and
 * m_currentClick holds the pressed button from press to release. The Escape key, which is also the
 * Android back button, triggers a per-scene action.
 */
using UnityEngine;
using GlobalDefination;

public class InputManager : MonoBehaviour 
{
	private ButtonBasic m_currentClick;
	public GameObject m_boardSystem;
	/// <summary>
	/// When false, Update skips all input, including Escape.
	/// </summary>
	private bool m_inputEnabled = true;
	
	public void setInputEnable(bool _enable)
	{
		m_inputEnabled = _enable;
	}
	
	public void resetScene()
	{
		m_currentClick = null;
		m_boardSystem = null;
	}
	
	public void setBoard(GameObject _board)
	{
		m_boardSystem = _board;
	}
	
	// Use this for initialization
	void Start () 
	{
		// Only one touch is tracked, so the mouse calls stand for a single finger.
		Input.multiTouchEnabled = false;
		m_inputEnabled = true;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( m_inputEnabled == false)
		{
			return;
		}
		
		inputHandler();
	}
	
	private void inputHandler()
	{
		if(Input.GetMouseButtonDown(0))
		{
			// On press, a button is captured only if its onMouseEnter returns true. Any other
			// object hit goes to the board as onMouseDown with that object.
			if( BaseBoardSystem.isAvailableForInput == false)
				return;
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				GameObject tempObj = hit.collider.gameObject;
				ButtonBasic btn = tempObj.GetComponent<ButtonBasic>();
				if(btn != null)
				{
					if( btn.onMouseEnter() )
					{
						m_currentClick = btn;
					}
				}
				else
				{
					if(m_boardSystem != null)
					{
						m_boardSystem.SendMessage("onMouseDown", tempObj);
					}
				}
			}
		}
		else if(Input.GetMouseButton(0))
		{
			// While held, a captured button is re-entered while the pointer is over it and exited
			// when the pointer leaves it. With no captured button, the board gets onMouseDown
			// every frame with the object under the pointer.
			if( BaseBoardSystem.isAvailableForInput == false)
				return;
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit))
			{
				GameObject tempObj = hit.collider.gameObject;
				ButtonBasic btn = tempObj.GetComponent<ButtonBasic>();
				
				if(m_currentClick != null)
				{
					if(btn != null && m_currentClick==btn)
					{
						m_currentClick.onMouseEnter(); 
					}
					else
					{
						m_currentClick.onMouseExit(); 
					}
				}
				else
				{
					if(m_boardSystem != null)
					{
						m_boardSystem.SendMessage("onMouseDown",tempObj);
					}
				}
			}
			else
			{
				if(m_currentClick!=null)
				{
					m_currentClick.onMouseExit();
				}
			}
		}
		else if(Input.GetMouseButtonUp(0))
		{
			// Release does not check isAvailableForInput. A captured button gets onMouseUp only
			// when released over itself, always gets onMouseExit, and is then cleared. Without
			// one, the board gets onMouseUp with the pointer's world position.
			if(m_currentClick!=null)
			{
				RaycastHit hit;
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray, out hit))
				{
					GameObject tempObj = hit.collider.gameObject;
					ButtonBasic btn = tempObj.GetComponent<ButtonBasic>();
					if(btn != null && btn == m_currentClick)
					{
						m_currentClick.onMouseUp();
					}
				}
				if(m_currentClick!=null)
				{
					m_currentClick.onMouseExit();
				}
				m_currentClick = null;
			}
			else
			{
				if(m_boardSystem != null)
				{
					m_boardSystem.SendMessage("onMouseUp", Camera.main.ScreenToWorldPoint(Input.mousePosition));
				}
			}
		}
		
		if( Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape is ignored during store restores or purchases, during video playback, with no
			// scene, or during a scene change.
			if( ShopSystem.getInstance().isRestoring || ShopSystem.getInstance().isPurchasing
				   || GameSystem.m_isWatchingVideo)
			{
				return;
			}
			if( GameSystem.CurrentScene == Scene.NONE)
			{
				return;
			}
			if(GameSystem.isChangingScene)
			{
				return;
			}
			// While a tutorial is active, back in either game scene only shows a dialog.
			if(TutorialSystem.hasTutorial)
			{
				if(GameSystem.CurrentScene == Scene.IN_GAME || GameSystem.CurrentScene == Scene.FASTPACE_MODE)
				{
					PluginAgent.Instance.callDialogBox("",StringTable.getString(78),StringTable.getString(49),null,false);
					return;
				}
			}
			
			// An open popup takes the back press before any scene action.
			if(PopUpManager.isPopRunning)
			{
				PopUpManager.getInstance().closeFirstPopUp();
			}
			else
			{
				
				if(GameSystem.CurrentScene == Scene.MAIN_MENU)
				{
					// On the main menu, the quit dialog opens only when onMainMenuClickBack
					// returns false.
					if(!MainMenu.m_instance.onMainMenuClickBack())
					{
						PluginAgent.Instance.callDialogBox("",StringTable.getString(79),StringTable.getString(80),StringTable.getString(81),onYesClick,false);
					}	
				}
				else if(GameSystem.CurrentScene == Scene.IN_GAME)
				{
					PluginAgent.Instance.callDialogBox("",StringTable.getString(126),StringTable.getString(80),StringTable.getString(81),onBackMenuYesClick,false);
				}
				else if(GameSystem.CurrentScene == Scene.ALIENS_COLLECTION && AliensCollection.isEndGameHappens)
				{
					GameSystem.changeScene(Scene.MAIN_MENU,0.5f,0.5f);
				}
				else if(GameSystem.CurrentScene == Scene.BEGIN_GAME || GameSystem.CurrentScene == Scene.FASTPACE_SELECTION)
				{
					BeginGame.backToMainMenu();
				}
				else if(GameSystem.CurrentScene == Scene.FASTPACE_MODE)
				{
					m_boardSystem.SendMessage("onBackAndroidClick");
				}
				else
				{
					GameSystem.backToPrevScene();
				}
			}
		}
	}
	
	/// <summary>
	/// Quit confirmation: schedules the notification time before the application quits.
	/// </summary>
	private void onYesClick(bool _onYes)
	{
		if(_onYes)
		{
			GameSystem.scheduleNotificationTime();
			Application.Quit();
		}
	}
	
	/// <summary>
	/// Confirmation from the game scene: changes to the main menu and calls
	/// startAdvertisementInterstitialPeriod with false.
	/// </summary>
	private void onBackMenuYesClick(bool _onYes)
	{
		if(_onYes)
		{
			GameSystem.changeScene(Scene.MAIN_MENU);
			GameSystem.startAdvertisementInterstitialPeriod(false);
		}
	}
}
