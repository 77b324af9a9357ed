using UnityEngine;
using System.Collections;

public class GameSystem : MonoBehaviour 
{
	protected static GameSystem m_instance = null;
	
	public GameObject m_versionObject = null;
	public GameObject m_fpsObject = null;
	public InputManager m_inputManager = null;
	
	public string m_versionName = "0.0";
	
	protected static float m_cameraMovementYPos = 0f;
	protected Texture2D m_screenShotPic = null;
	
	private static GlobalDefination.Scene m_nextScene;
	private static GlobalDefination.Scene m_currentScene;
	private static GlobalDefination.Scene m_prevScene;
	private static float m_fadeOutTime = 1f;
	private static float m_fadeInTime = 1f;
	private static bool m_isChanging = false;
	private static UiPanel m_uiPanel = null;
	
	protected GlobalDefination.onVoidFunction m_callBackNo = null;
	protected GlobalDefination.onVoidFunction m_callBackYes = null;
	
	
	public static bool m_checkTimeOccured = false;
	public static bool m_isNotificationSettable = false;
	protected float m_clearTime;
	
	protected AndroidJavaObject m_androidPlugin = null;
	
	public static bool m_isWatchingVideo = false;
	
	public void init()
	{
		Destroy(m_versionObject);
		Destroy(m_fpsObject);
		m_callBackNo = null;
		m_clearTime = 0;

		m_currentScene = (GlobalDefination.Scene)System.Enum.GetValues(typeof(GlobalDefination.Scene)).GetValue(Application.loadedLevel);
	}
	
	public AndroidJavaObject Plugin
	{
		get
		{
		    if( m_androidPlugin == null )
		    {
				using (AndroidJavaClass jc = new AndroidJavaClass("com.evmevan.alienhive.AlienHivePlugin"))
				{
					m_androidPlugin = jc.CallStatic<AndroidJavaObject>( "instance" );
				}
		    }
			
			return m_androidPlugin;
		}
	}
	
	private void onScreenFadeOut()
	{
		m_instance.resetSceneForInputManager();
		Application.LoadLevel((int)m_nextScene);
		StartCoroutine("checkLoadingScreen");
	}
	
	public bool checkInternetConnection(bool _showMsg = true)
	{
		if(PluginAgent.Instance.isNetworkAvailable)
		{
			return true;
		}

		if(_showMsg)
		{
			PluginAgent.Instance.callDialogBox(StringTable.getString(47), StringTable.getString(53), StringTable.getString(49), null);
		}
		
		return false;
	}

	void OnLevelWasLoaded(int level) {
		GAAgent.Instance.setScreenName(Application.loadedLevelName);
	}
	
	public void startSwitchScene()
	{			
		PopUpManager.getInstance().startMaskFadeInScreen(new GlobalDefination.onVoidFunction(m_instance.onScreenFadeOut), m_fadeInTime, 1f, "LOADING");
		
	}
	
	private IEnumerator checkLoadingScreen()
	{
		while(Application.loadedLevel != (int)m_nextScene)
		{
			yield return new WaitForSeconds(0.3f);
		}
		
		m_currentScene = m_nextScene;
		PopUpManager.getInstance().startMaskFadeOutScreen(m_fadeOutTime);
		m_isChanging = false;
	}

	protected void readyTheScreenShot()
	{
		StartCoroutine("checkPopUpManagerisDone");
	}

	protected IEnumerator checkPopUpManagerisDone()
	{
		while(PopUpManager.getInstance().hasAnyPopAppear())
		{
			yield return new WaitForSeconds(0.5f);
		}
		
		StartCoroutine("screenShotInProgress");
	}

	protected IEnumerator screenShotInProgress()
	{
		yield return new WaitForEndOfFrame();

		byte[] _picData = null;
		
		if(m_screenShotPic == null)
		{
			int _scrWidth = Screen.width;
			int _scrHeight = Screen.height;
			Texture2D screenShot = new Texture2D(_scrWidth, _scrHeight, TextureFormat.RGB24, false, true);
			screenShot.ReadPixels(new Rect(0f, 0f, _scrWidth, _scrHeight), 0, 0);
			screenShot.Apply();
	
			if(_scrWidth > 480)
			{
				m_screenShotPic = ScaleTexture(screenShot, 480, (int)((480f / _scrWidth) * _scrHeight));				
				Destroy(screenShot);
			}
			else
			{
				m_screenShotPic = screenShot;
			}
			
			_picData = m_screenShotPic.EncodeToPNG();
			LogUtil.Log("finish screenshot, Sending Facebook");
		}

		if(_picData == null)
		{
			_picData = m_screenShotPic.EncodeToPNG();
		}
		
		string message = string.Empty;
		FacebookActionManager.getInstance().postPicture(new GlobalDefination.onVoidActionFunction(onScreenShotFacebookDone), _picData, message);
	}
	
	private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
	{
		Texture2D resultTex = new Texture2D(targetWidth, targetHeight, source.format, false);
		Color[] oriPixels = resultTex.GetPixels();
		float u = (1.0f / source.width) * ((float)source.width / targetWidth);
		float v = (1.0f / source.height) * ((float)source.height / targetHeight);

		for (int i = 0; i < oriPixels.Length; ++i)
		{
			oriPixels[i] = source.GetPixelBilinear(u * ((float)i % targetWidth), v * Mathf.Floor((float)(i / targetWidth)));
		}

		resultTex.SetPixels(oriPixels);
		resultTex.Apply();
		return resultTex;
	}
	
	protected void onPostConfirmClickOk()
	{		
		AliensCollection.setEndGameHappen();
		changeScene(GlobalDefination.Scene.ALIENS_COLLECTION, 0.5f, 0.5f);
	}
	
	protected void onScreenShotFacebookDone(bool _result = true, string _error = "")
	{
		if(_result)
		{
			PopUpManager.getInstance().terminateAllPop();
			PluginAgent.Instance.callDialogBox(string.Empty, string.Format(StringTable.getString(54), 300), StringTable.getString(49), new System.Action(onPostConfirmClickOk));
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 300);

			PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, 300);			
			PlayerSystem.getInstance().saveAfterShop();				
		}
		else
		{
			PluginAgent.Instance.callDialogBox(StringTable.getString(47), StringTable.getString(128), StringTable.getString(49), new System.Action(PopUpManager.getInstance().checkNextPop));
		}
	}

	public void resetSceneForInputManager()
	{
		m_instance.gameObject.GetComponent<InputManager>().resetScene();
	}

	public void setInputManagerBoard(GameObject _board)
	{
		m_instance.gameObject.GetComponent<InputManager>().setBoard(_board);
	}
	
	private void onScreenShotSaved(string _filePath)
	{
		System.IO.File.Delete(_filePath);
	}

	private void onMemoryWarningDetected()
	{
	}
	
	public static GameSystem getInstance()
	{
		if(m_instance == null)
		{
			var obj = Resources.Load("Prefab/GameSystem") as GameObject;
			GameObject gameSystemObject = (GameObject)GameObject.Instantiate(obj);
			gameSystemObject.name = "GameSystem";
			DontDestroyOnLoad(gameSystemObject);

			// Grab the singleton 
			m_instance = gameSystemObject.GetComponent<GameSystem>();

			// Initialize the singleton
			m_instance.init();
			m_instance.resetSceneForInputManager();
			return m_instance;	
		}
		else
		{			
			return m_instance;	
		}		
	}
	
	public static bool isInstanceReady()
	{
		return (m_instance != null);
	}
	
	
	
	public static bool isChangingScene
	{
		get
		{
			return m_isChanging;
		}
	}
	
	public static GlobalDefination.Scene CurrentScene
	{
		get
		{
			return m_currentScene;
		}
	}

	private void OnApplicationPause(bool _pause)
	{
		if(_pause)
		{
			scheduleNotificationTime();
		}
		else
		{
			PluginAgent.Instance.clearNotification();
		}
	}
	
	
	public static void initMainMenu()
	{
		checkNotificationMoney();
		initAdvertisement();
	}
	
	public static void scheduleNotificationTime()
	{
		System.DateTime _time = System.DateTime.Now;
		_time = _time.AddSeconds(2 * 24 * 60 * 60);
		if(_time.Hour >= 19)
		{
			_time = _time.AddDays(1.0f);
		}
		System.DateTime _timeReport = new System.DateTime(_time.Year, _time.Month, _time.Day, 19, 00, 0, 0);
		PluginAgent.Instance.setNotification(StringTable.getString(0), StringTable.getString(57), _timeReport, "ah_Not");
		
	}
	
	public static void checkNotificationMoney()
	{
		
		if(	PluginAgent.Instance.hasNotificationAction("ah_Not"))
		{
			int giveGold = 300 + Random.Range(0, 200);
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, giveGold);
			PopUpConfirmation _pop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_INFORMATION, GlobalDefination.PopInsertType.QUEUE) as PopUpConfirmation;
			_pop.setTextMessage(string.Format(StringTable.getString(56), giveGold).ToUpper());
			_pop.setTheCallback(new PopUpBase.onConfirm(onClaimGoldCallback));

			PlayerSystem.getInstance().getSetting().setPauseToZero();
			PlayerSystem.getInstance().getSetting().Save();
			PlayerSystem.getInstance().getInventory().Save();
			PlayerSaveSystem.getInstance().Save();
		}	
	}
	
	public static void changeScene(GlobalDefination.Scene nextScene, float fadeInTime = 0.5f, float fadeOutTime = 0.5f)
	{
		if(m_isChanging)
		{
			return;
		}
		m_isChanging = true;
		m_nextScene = nextScene;
		m_prevScene = m_currentScene;
		m_fadeInTime = fadeInTime;
		m_fadeOutTime = fadeOutTime;
		
		if(!PopUpManager.isPopRunning)
		{
			m_instance.startSwitchScene();
		}
	}
	
	public static void backToPrevScene(float fadeInTime = 0.5f, float fadeOutTime = 0.5f)
	{
		if(m_isChanging)
		{
			return;
		}
		m_isChanging = true;
		m_nextScene = m_prevScene;
		m_fadeInTime = fadeInTime;
		m_fadeOutTime = fadeOutTime;
		PopUpManager.getInstance().startMaskFadeInScreen(new GlobalDefination.onVoidFunction(m_instance.onScreenFadeOut), m_fadeInTime, 1f, "LOADING");
	}
	
	public static void setCurrentScene(GlobalDefination.Scene _currentScene)
	{
		m_currentScene = _currentScene;
	}
	
	public static void setInGamePanel(UiPanel _panel)
	{
		m_uiPanel = _panel;
	}
	
	public static UiPanel InGamePanel
	{
		get
		{
			return m_uiPanel;
		}
	}
	
	public static void clearScreenShotIfAny()
	{
		if(m_instance != null && m_instance.m_screenShotPic != null)
		{
			Destroy(m_instance.m_screenShotPic);
			m_instance.m_screenShotPic = null;
		}
	}
	
	public static void readyToTakeScreenShot()
	{
		if(m_instance != null)
		{
			m_instance.readyTheScreenShot();
		}
	}
	
	public static Texture2D ScreenShot
	{
		get
		{
			if(m_instance != null)
			{
				return m_instance.m_screenShotPic;
			}

			return null;
		}
	}
	
	public static float CameraYMovement
	{
		get
		{
			return m_cameraMovementYPos;
		}
	}
	
	public static void adjustCamera()
	{
		// Check overall ratio to scale the screen.
		float _target = 320;
		
		float minAspect = 2f/3f;
		float maxAspect = 3f/4f;
		
		if(Camera.main.aspect > minAspect && Camera.main.aspect <= maxAspect)
		{
			_target += ((Camera.main.aspect - minAspect) / (maxAspect - minAspect)) * 80;	
		}
		else if(Camera.main.aspect > maxAspect)
		{
			_target += ((Camera.main.aspect - maxAspect) / (maxAspect - minAspect)) * 120;	
		}
		
		Camera.main.orthographicSize = _target / (2f * Camera.main.aspect);
		
		// Default is 54 + 54
		float _cameraPullLower = (480f * 0.225f);
		float _moveUp = (Camera.main.orthographicSize * 2f * 0.225f - _cameraPullLower) * 2f;
		
		if(_moveUp > 0f)
		{
			Camera.main.transform.localPosition += new Vector3(0, _moveUp, 0);
		}
		
		m_cameraMovementYPos = _moveUp;		
		
		if(PopUpManager.isInstanceReady())
		{
			PopUpManager.getInstance().resetLoading();
		}
	}
	
	public static void inGameRestartClick(PopUpBase.onConfirm _callback = null)
	{
		PopUpConfirmation _pop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_CONFIRMATION, GlobalDefination.PopInsertType.IMMEDIATE) as PopUpConfirmation;
		_pop.setTextMessage(StringTable.getString(55).ToUpper());
		
		if(_callback != null)
		{
			_pop.setTheCallback(_callback);
		}
		else
		{
			_pop.setTheCallback(new PopUpBase.onConfirm(onQuitGameConfirmation));
		}
	}
	
	private static void onQuitGameConfirmation(bool _yes)
	{
		if(_yes)
		{
			PlayerSystem.getInstance().quitGame();
			changeScene(GlobalDefination.Scene.MAIN_MENU, 0.5f, 0.5f);
		}
	}
	
	protected static void onClaimGoldCallback(bool _yes)
	{
		if(m_uiPanel != null)
		{
			m_uiPanel.onRefreshUiPanel();
		}
		BeginGame.refreshBeginGamePanel();
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
	}
	
	public static void initAdvertisement()
	{		
		AdmobAgent.createInstanceIfNeed();
		AdmobAgent.Instance.initInterstitial("ADMOB_INTERSTITIAL_UNIT_ID");
		
		initBanner();
	}
	
	public static void initBanner()
	{
		//If not ads free version, proceed Ad Banners
		if( 	!PlayerSystem.getInstance().getSetting().isAdsFreeVersion 						// no ads
				&& !PlayerSystem.getInstance().getSetting().isGoldBoosterOn() 					// no gold booster
				&& !PlayerSystem.getInstance().getSetting().isEnergyBoosterOn() 				// no energy booster
				&& !PlayerSystem.getInstance().getSetting().isMagnetOn							// no magnet powerup
				&& PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) > 1) 	// no first time game
		{
			AdmobAgent.Instance.initBanner("ADMOB_BANNER_UNIT_ID", GoogleMobileAds.Api.AdSize.SmartBanner, GoogleMobileAds.Api.AdPosition.Top);
		}
	}
	
	public static void startAdvertisementInterstitialPeriod(bool _isFP)
	{	
		// No First Time & Second Time game Advertisement
		if(_isFP) // check 2nd time play at Freeplay Game
		{
			if(PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.FP_GAMECOUNT, string.Empty) <= 1) // not 2nd time play at Freeplay Game
			{
				return;
			}
		}
		
		if(PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT, string.Empty) <= 1) // not 2nd time play
		{
			return;
		}
		
		if(		PlayerSystem.getInstance().getSetting().isAdsFreeVersion	// ads free
				|| PlayerSystem.getInstance().getSetting().isGoldBoosterOn() 					// gold booster
				|| PlayerSystem.getInstance().getSetting().isEnergyBoosterOn() 					// energy booster
				|| PlayerSystem.getInstance().getSetting().isMagnetOn)							// magnet powerup
		{	
			return;
		}
		
		if(CBAgent.Instance.playInterstitials())
		{
			ChartboostSDK.Chartboost.didDismissInterstitial += m_instance.onDismissInterstitials;
			m_instance.m_inputManager.setInputEnable(false);
		}
		else
		{
			AdmobAgent.Instance.startInterstitialPeriod();
		}
	}
	
	void onDismissInterstitials(ChartboostSDK.CBLocation _location)
	{
		ChartboostSDK.Chartboost.didDismissInterstitial -= onDismissInterstitials;
		m_inputManager.setInputEnable(true);
	}
	
	public static void endAdvertisementInterstitialPeriod()
	{
		AdmobAgent.Instance.endInterstitialPeriod();
	}
	
	public static void stopAdvertisement()
	{
#if UNITY_IPHONE
		if(Application.platform == RuntimePlatform.IPhonePlayer)
#else
		if(Application.platform == RuntimePlatform.Android)
#endif
		{
			if(		PlayerSystem.getInstance().getSetting().isAdsFreeVersion 						// ads free
				|| PlayerSystem.getInstance().getSetting().isGoldBoosterOn() 					// gold booster
				|| PlayerSystem.getInstance().getSetting().isEnergyBoosterOn() 					// energy booster
				|| PlayerSystem.getInstance().getSetting().isMagnetOn)		// magnet powerup
			{
				AdmobAgent.Instance.deleteBanner();
			}
		}
	}
	
	public static void showMoreGames()
	{
		if(CBAgent.Instance.playMoreApps())
		{
			ChartboostSDK.Chartboost.didDismissMoreApps += m_instance.onDismissMoreApp;
			m_instance.m_inputManager.setInputEnable(false);
		}
	}
	
	void onDismissMoreApp(ChartboostSDK.CBLocation _location)
	{
		ChartboostSDK.Chartboost.didDismissMoreApps -= onDismissMoreApp;
		m_instance.m_inputManager.setInputEnable(true);
	}
}
