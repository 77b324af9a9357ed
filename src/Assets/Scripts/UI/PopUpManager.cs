/*
 * A persistent singleton, built from a prefab on first use, that keeps a list of popups in which
 * index 0 is the one on screen. openPop places each new popup according to its insert type. When a
 * popup leaves the list, checkNextPop opens the new front, or, once the list is empty, hides the
 * mask and starts any pending scene switch. The same black mask also covers the screen for fade
 * transitions with a one-shot callback. A cloned, half-transparent copy of it darkens the view
 * while warp is used.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpManager : MonoBehaviour
{
	protected static PopUpManager m_instance = null;
	/// <summary>
	/// True while a popup is showing; QUEUE opens wait behind it.
	/// </summary>
	protected static bool m_popUpRunning = false;

	public GameObject m_mask;
	public MaskLoadingText m_loadingText;
	public ButtonBasic m_loadingButton;
	public GameObject m_loadingBg;
	public GameObject m_loadingParentObj;

	protected List<PopUpBase> m_popList;

	protected GlobalDefination.onVoidFunction m_callBack;

	// singleton instance
	public static PopUpManager getInstance()
	{
		// The first call loads and instantiates the prefab and runs init. Later calls reuse that
		// instance.
		if (m_instance == null)
		{
			GameObject manager = (GameObject)Resources.Load("Prefab/PopUpManager");

			GameObject managerInstance = (GameObject)GameObject.Instantiate(manager);
			managerInstance.name = "PopUpManager";

			m_instance = managerInstance.GetComponent<PopUpManager>();
			m_instance.init();
		}

		return m_instance;
	}

	public static bool isInstanceReady()
	{
		return m_instance != null;
	}

	public static bool isPopRunning
	{
		get { return m_popUpRunning; }
	}

	public void init()
	{
		// Set the PopUpManager as the persistent object.
		DontDestroyOnLoad(gameObject);

		m_loadingText.enabled = false;
		m_loadingBg.SetActive(false);
		m_loadingButton.gameObject.SetActive(false);

		m_popList = new List<PopUpBase>();

		createMaskTexture();
		m_wormholeMask = null;
		m_callBack = null;
		// Remembers where the mask sits behind popups, so fades that move it in front of the
		// camera can put it back.
		m_maskOriLoc = m_mask.transform.position;
	}

	public bool hasPopStack()
	{
		return m_popList.Count > 0;
	}
	
	// check if there's any pop appear, some pop already be created but not yet
	// changed to visible. reopen pop shouldn't call while those pop still invisible
	public bool hasAnyPopAppear()
	{
		for (int a = 0; a < m_popList.Count; ++a)
		{
			if (m_popList[a].gameObject.activeInHierarchy)
			{
				return true;
			}
		}

		return false;
	}
	
	public void terminateAllPop()
	{
		// from the last: closing one takes it out of the list
		for (int a = m_popList.Count - 1; a >= 0; --a)
		{
			m_popList[a].closeThePopImmediately();
		}
	}

	public void closeFirstPopUp()
	{
		// Only the front popup, and only while it is visible, receives the back press.
		if (m_popList.Count > 0 && m_popList[0].gameObject.activeInHierarchy)
		{
			m_popList[0].onBackPressed();
		}
	}
	
	/// <summary>
	/// Appends the popup and shows the mask, but neither opens the popup nor marks a popup as
	/// running.
	/// </summary>
	public PopUpBase stackPop(GlobalDefination.PopType _popType)
	{
		GameObject popup = (GameObject)Instantiate(Resources.Load("Prefab/PopUp/" + _popType.ToString()));
		popup.name = _popType.ToString();

		PopUpBase thePop = popup.GetComponent<PopUpBase>();
		popup.transform.parent = m_instance.transform;

		thePop.readyThePop();
		m_popList.Add(thePop);
		openMask();

		return thePop;
	}

	public PopUpBase openPop(GlobalDefination.PopType _popType, GlobalDefination.PopInsertType _popInsertType = GlobalDefination.PopInsertType.QUEUE)
	{
		GameObject popup = (GameObject)Instantiate(Resources.Load("Prefab/PopUp/" + _popType.ToString()));
		popup.name = _popType.ToString();

		PopUpBase thePop = popup.GetComponent<PopUpBase>();
		popup.transform.parent = m_instance.transform;

		thePop.readyThePop();

		if (_popInsertType == GlobalDefination.PopInsertType.QUEUE)
		{
			// Inserting at Count appends. A queued popup opens right away only when nothing is
			// running; otherwise it waits for checkNextPop.
			m_popList.Insert(m_popList.Count, thePop);
			
			if (!isPopRunning)
			{
				thePop.openThePop();
				openMask();
				m_popUpRunning = true;
			}
		}
		else if (_popInsertType == GlobalDefination.PopInsertType.IMMEDIATELY)
		{
			if (hasAnyPopAppear())
			{
				// The visible front popup is only hidden. It stays in the list at index 1 and
				// reopens when checkNextPop reaches it again.
				m_popList[0].hideThePop();
			}

			m_popList.Insert(0, thePop);

			thePop.openThePop();
			openMask();
			m_popUpRunning = true;
		}
		else if (_popInsertType == GlobalDefination.PopInsertType.RIGHT_AFTER_THIS)
		{
			if (isPopRunning)
			{
				// insert after first
				// the reason not insert at 0 is because the 0 is theorically currently appear
				// because insert at 0 would change the mother pop which cause the previous pop 
				// animation (transform to launcing / boosted / start to mainmenu) missed the origin position
				m_popList.Insert(1, thePop);
			}
			else
			{
				// With nothing running, the new popup is appended and opened at once.
				m_popList.Add(thePop);
				
				thePop.openThePop();
				openMask();
				m_popUpRunning = true;
			}
		}

		return thePop;
	}

	public void removePopFromList(PopUpBase _thePop)
	{
		m_popList.Remove(_thePop);
	}

	public void checkNextPop()
	{
		// For example, with [A, B], once A removes itself B becomes index 0 and opens here.
		if (m_popList.Count > 0)
		{
			m_popList[0].openThePop();
			m_popUpRunning = true;
		}
		else
		{
			closeMask();
			m_popUpRunning = false;

			// check for scene switching
			if (GameSystem.isChangingScene)
			{
				GameSystem.getInstance().startSwitchScene();
			}
		}
	}

	public PopUpBase getLastPopUp()
	{
		// Returns the most recently appended popup. On an empty list the index is -1 and List
		// throws.
		return m_popList[m_popList.Count - 1];
	}

	public PopUpBase getPopUpByType(GlobalDefination.PopType _popType)
	{
		for (int a = 0; a < m_popList.Count; ++a)
		{
			// Matches by GameObject name, which openPop and stackPop set to the type name, so the
			// first popup of that type is returned.
			if (m_popList[a].gameObject.name == _popType.ToString())
			{
				return m_popList[a];
			}
		}

		return null;
	}

	private void createMaskTexture()
	{
		// A 1x1 black texture stretched over the mask quad. Its visibility is then driven by the
		// material color's alpha.
		Texture2D texture = new Texture2D(1, 1);
		texture.SetPixel(0, 0, Color.black);
		texture.Apply();
		m_mask.renderer.material.mainTexture=texture;
		m_mask.SetActive(false);
	}

	private void openMask()
	{
		if (m_mask != null)
		{
			m_mask.SetActive(true);
		}
	}

	private void closeMask()
	{
		if (m_mask != null)
		{
			m_mask.SetActive(false);
		}
	}

	public void setMaskBlackIn()
	{
		m_mask.SetActive(true);

		m_mask.renderer.material.color = new Color(1, 1, 1, 1);
		// Moves the mask one unit along z from the main camera, ahead of the popups, which are
		// parented under this object.
		m_mask.transform.position = Camera.main.transform.position + new Vector3(0, 0, 1);
	}

	public void startMaskFadeInScreen(GlobalDefination.onVoidFunction _callback, float fadeInTime = 1f, float _transparency = 1f, string _showMsg = "LOADING")
	{
		// Only one callback is held, so a second fade started before the first completes replaces
		// it.
		m_callBack = _callback;

		m_mask.SetActive(true);
		m_mask.renderer.material.color = new Color(1, 1, 1, 0);
		m_mask.transform.position = Camera.main.transform.position + new Vector3(0, 0, 1);
		
		m_loadingText.setLoadingText(_showMsg);

		iTween.FadeTo(m_mask, iTween.Hash("amount", _transparency, "time", fadeInTime, "oncomplete", "onMaskFadeIn", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeOutCirc));
	}

	public void setUploadingHappens(GameObject _callbackObject, GlobalDefination.ControllerAction _buttonAction)
	{
		m_loadingBg.SetActive(true);
		m_loadingButton.gameObject.SetActive(true);

		m_loadingButton.message = _buttonAction;
		m_loadingButton.messagee = _callbackObject;
	}

	public void setUploadingDone()
	{
		m_loadingBg.SetActive(false);
		m_loadingButton.gameObject.SetActive(false);

		m_loadingButton.message = GlobalDefination.ControllerAction.NONE;
		m_loadingButton.messagee = null;
	}

	public void startMaskFadeInWarpPowerUse()
	{
		if (m_wormholeMask != null)
		{
			return;
		}
		// Only one warp mask can exist at a time. It is cloned from the main mask, placed at z 80
		// and faded to half alpha over 0.5 seconds.
		m_wormholeMask = (GameObject)Instantiate(m_mask);

		m_wormholeMask.SetActive(true);
		m_wormholeMask.renderer.material.color = new Color(1, 1, 1, 0);
		
		Vector3 wormholePos = m_wormholeMask.transform.position;
		wormholePos.z = 80;
		m_wormholeMask.transform.position = wormholePos;

		iTween.FadeTo(m_wormholeMask, 0.5f, 0.5f);
	}

	public void startMaskFadeOutWarpPowerUse()
	{
		if (m_wormholeMask != null)
		{	
			iTween.Stop(m_wormholeMask);
			iTween.FadeTo(m_wormholeMask, iTween.Hash("alpha", 0f, "time", 0.3f, "oncomplete", "onWarpMaskFadeOut", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeOutCirc));
		}
	}
	
	private void onWarpMaskFadeOut()
	{
		if (m_wormholeMask != null)
		{
			// Clearing the reference lets the next warp create a fresh mask.
			Destroy(m_wormholeMask);
			m_wormholeMask = null;
		}
	}
	
	private void onMaskFadeIn()
	{
		// The loading text appears only while a purchase, a restore or a Facebook action is in
		// progress.
		if (ShopSystem.getInstance().isPurchasing || FacebookActionManager.getInstance().isProcessing() || ShopSystem.getInstance().isRestoring)
		{
			m_loadingText.enabled = true;
			m_loadingText.gameObject.SetActive(true);
		}

		if (m_callBack != null)
		{
			m_callBack();
			// Cleared after the call, so each callback fires once.
			m_callBack = null;
		}
	}

	public void startMaskFadeOutScreen(float fadeOutTime = 1f)
	{
		m_loadingText.enabled = false;
		iTween.FadeTo(m_mask, iTween.Hash("amount", 0f, "time", fadeOutTime, "oncomplete", "onMaskFadeOut", "oncompletetarget", gameObject, "easeType", iTween.EaseType.easeInCirc));
	}

	// direct set back the mask to the last pop up position ,no animation
	public void setMaskBackToBehindPop()
	{
		iTween.Stop(m_mask);
		m_mask.renderer.material.color = new Color(0, 0, 0, 0);
		
		m_mask.transform.position = m_maskOriLoc;
		m_loadingText.enabled = false;
	}

	private void onMaskFadeOut()
	{
		m_mask.renderer.material.color = new Color(0, 0, 0, 0);
		m_mask.transform.position = m_maskOriLoc;

		// The mask stays active while popups remain, so it keeps covering the scene behind them.
		if (!hasPopStack())
		{
			m_mask.SetActive(false);
		}
	}

	public void resetLoading()
	{
		// Follows the camera's vertical offset, so the loading elements stay in view.
		m_loadingParentObj.transform.position = new Vector3(0, GameSystem.CameraYMovement, 0);
	}

	protected Vector3 m_maskOriLoc;
	[HideInInspector]
	public GameObject m_wormholeMask;
}
