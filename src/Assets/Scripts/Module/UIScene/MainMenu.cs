using UnityEngine;
using System.Collections;

/// <summary>
/// This class is used to control what happen in Main Menu.
/// </summary>
public class MainMenu : MonoBehaviour
{
    #region Protected Variables
    /// <summary>
    /// True while the fast pace and hive mode buttons are shown instead of the play button. The
    /// back handler uses it to decide whether it has a page to return to.
    /// </summary>
    protected bool m_inGameMode = false;
    /// <summary>
    /// Set before either transition coroutine starts and cleared only at its end. Play and back
    /// clicks are ignored while it is set, so two slides never run at once.
    /// </summary>
    protected bool m_changingScene = false;
    #endregion

    #region Instantiate Inspector
    /// <summary>
    /// Game object that contains all the buttons to be faded out.
    /// </summary>
    public GameObject m_mainMenuButtons = null;

    /// <summary>
    /// Game object for the background to be moved aside.
    /// </summary>
    public GameObject m_bgBack = null;

    /// <summary>
    /// Game object for the middle background to be moved aside.
    /// </summary>
    public GameObject m_bgMiddle = null;

    /// <summary>
    /// Game object for the foreground to be moved aside.
    /// </summary>
    public GameObject m_bgFront = null;

    /// <summary>
    /// The main play game start button.
    /// </summary>
	public ButtonFadeInOut m_fastPaceButton = null;

    /// <summary>
    /// Hive mode start button.
    /// </summary>
    public ButtonFadeInOut m_hiveModeButton = null;

    /// <summary>
    /// Back button.
    /// </summary>
    public ButtonBasic m_backToMainMenuButton = null;

    public ButtonBasic m_storeButton = null;

	public GameObject m_gplayButton = null;

    public GameObject m_logoObject = null;

	// Hide Aliens collections's logo
	public GameObject m_moreGamesObj = null;

    #endregion


    #region Public Interface and Properties
    /// <summary>
    /// This will start the main part of the game.
    /// </summary>
    /// <remarks>
    /// Go from the input control page to the main menu where the game start button is.
    /// </remarks>
    void Start()
    {
        MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.HIVE_MODE, 0.6f, 0.6f);

        m_inGameMode = false;
        m_changingScene = false;
        m_instance = this;

		//Disable Store Button
		m_storeButton.setAvailable(false);
		// Must run after Start's other setup so the button reflects the saved game count on every
		// return to the menu.
		refreshFastPaceButton();
		FastPaceBackEnd.resetSessionGameCount();

		// Default checking will be invoked a lot time here
		TutorialSystem.checkFPActivatedTutorial();
    }
	
	public void refreshFastPaceButton(){
		// Fast pace stays locked until at least one game has been counted, for example a count of
		// 0 disables it.
		if(PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT) < 1){
			m_fastPaceButton.disableButtonFunc();	
		}else{
			m_fastPaceButton.enableButtonFunc();
		}
		
	}

    /// <summary>
    /// Wipes settings, save data, tutorial inventory, meta data and high scores. It persists with
    /// saveEndGame and then again with Save after the basic tutorial is rebuilt. The fast pace
    /// button is locked again because the game count is now reset.
    /// </summary>
    void reset(params string[] args)
    {
        PlayerSystem.getInstance().getSetting().resetSetting();
        PlayerSystem.getInstance().getGameData().clearSaveData();
        PlayerSystem.getInstance().getInventory().resetTutorialInventory();
        PlayerSystem.getInstance().getMetaData().reset();
        PlayerSystem.getInstance().getHighScores().reset();
        PlayerSystem.getInstance().saveEndGame();

		//Disable fastpace button
		m_fastPaceButton.disableButtonFunc();
		TutorialSystem.getInstance();
        TutorialSystem.getInstance().setupBasicTutorial();
        PlayerSaveSystem.getInstance().Save();
    }

    /// <summary>
    /// Notifying the central part of the game that game can start.
    /// </summary>
    private void changeToBeginGame()
    {
        // A saved game resumes directly, with hive boost variables reset.
        if (PlayerSystem.getInstance().getGameData().HasSaveGame)
        {
            GameSystem.startAdvertisementInterstitialPeriod(false);
            PlayerSystem.getInstance().getGameData().resetHiveBoostsVars();
            GameSystem.changeScene(GlobalDefination.Scene.IN_GAME, 0.5f, 0.5f);
        }
        else
        {
			int gameCount = PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT);
            // Only players with more than one counted game see the begin game page. A count of 0
            // or 1 goes straight into play with preset boosts.
            if (gameCount > 1)
            {
                GameSystem.changeScene(GlobalDefination.Scene.BEGIN_GAME, 0.5f, 0.5f);
            }
            else
            {
                PlayerSystem.getInstance().getGameData().newGame();
				// Four boost slots, and unused slots must hold NONE. With a count of 0 the slots
				// are Boost_04 and Boost_05, and the first game shop is reset. With a count of 1
				// only Boost_04 is set.
				HiveBoostId[] l_boost = new HiveBoostId[4];
				l_boost[0] = HiveBoostId.Boost_04;
                if (gameCount == 0)
                {
					l_boost[1] = HiveBoostId.Boost_05;
					ShopSystem.getInstance().resetFirstGameShop();
                }
				else
				{
					l_boost[1] = HiveBoostId.NONE;
				}

				l_boost[2] = HiveBoostId.NONE;
				l_boost[3] = HiveBoostId.NONE;
                PlayerSystem.getInstance().getGameData().resetHiveBoostsVars(l_boost);
                GameSystem.changeScene(GlobalDefination.Scene.IN_GAME, 0.5f, 0.5f);
            }
        }
    }

    /// <summary>
    /// Changing the play button to choose either fast pace mode or hive mode.
    /// </summary>
    private void onMainMenuClickPlay()
    {
        // Clicks during a slide are dropped so the coroutine is not started twice.
        if (m_changingScene)
        {
            return;
        }
        
        if (!m_inGameMode)
        {
            m_inGameMode = true;
            // Both flags are set before the coroutine starts, so a second click in the same frame
            // already returns.
            m_changingScene = true;
            StartCoroutine(setChangingToGameModeSelection());
        }
    }


    /// <summary>
    /// Starts fast pace mode, or tells the player that it is still locked.
    /// </summary>
    private void onMainMenuClickFastPace()
    {
		if(!m_fastPaceButton.isDisable){
			// Once a fast pace game has been counted, the player goes to the selection scene. The
			// first time, fast pace is initialized and started directly with the music stopped.
			if(PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.FP_GAMECOUNT) >= 1){
				GameSystem.changeScene(GlobalDefination.Scene.FASTPACE_SELECTION, 0.5f, 0.5f);
				MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.FASTPACE_SELECTION, 1.5f, 0.5f);
			}else{
				// First Time Player Play Fast Pace Mode
                FastPaceBackEnd.Instance.initialization();
                GameSystem.changeScene(GlobalDefination.Scene.FASTPACE_MODE, 0.5f, 0.5f);
                MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);
			}
		}else{
			PopUpConfirmation l_popConf = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_INFORMATION,
			                                                               GlobalDefination.PopInsertType.QUEUE) as PopUpConfirmation;
			l_popConf.setTextMessage(StringTable.getString(170).ToUpper());
		}
       
    }

	private void onMainMenuGPlayClick()
	{
		PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_GPLAY_SETTING,
				                                                               GlobalDefination.PopInsertType.QUEUE);
	}

    public void openOptionPop()
    {
        PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_OPTION,
                                                                               GlobalDefination.PopInsertType.QUEUE);
    }

	public void onMainMenuClickHelp()
	{
		PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_HELP,
		                                                               GlobalDefination.PopInsertType.QUEUE);
	}

	public void onMainMenuStoreClick()
	{
		PopUpShop l_popShop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_MENU_STORE,
		                                GlobalDefination.PopInsertType.QUEUE) as PopUpShop;
		l_popShop.setShopTabType(GlobalDefination.ShopTabType.ITEM);
		l_popShop.setOpenPlace(PopUpShop.ShopOpenPlace.MAIN_MENU);
	}

	public void onMainMenuClickAliensCollection()
	{
		GameSystem.showMoreGames();
	}

    public void toggleDebugConsole()
    {
        // Calling this wipes all player progress through reset.
        reset();
    }

    /// <summary>
    /// Changing the back button to go back to main menu.
    /// </summary>
    /// <returns><b>True</b> indicates that changing is happening, <b>False</b> indicates that it is not happening.</returns>
    public bool onMainMenuClickBack()
    {
        // Returning true while sliding lets the caller treat the back press as handled.
        if (m_changingScene)
        {
            return true;
        }

        if (m_inGameMode)
        {
            m_inGameMode = false;
            m_changingScene = true;
            StartCoroutine(setChangingBackToMainMenu());
            return true;
        }

        // False means the main page is already showing, so the caller handles back itself.
        return false;
    }

    #endregion


    #region Protected or Private Functions
    /// <summary>
    /// Changing to the page where the play button becomes two separate button including fast pace and hive mode.
    /// </summary>
    private IEnumerator setChangingToGameModeSelection()
    {
        // The wait equals the 0.25 second fade, so the buttons are deactivated only after they are
        // invisible.
        iTween.FadeTo(m_mainMenuButtons, 0.0f, 0.25f);
        yield return new WaitForSeconds(0.25f);

        // Buttons stay unavailable during the one second slide so they cannot be pressed mid-move.
        m_backToMainMenuButton.setAvailable(false);
        m_hiveModeButton.setAvailable(false);
        m_fastPaceButton.setAvailable(false);
        m_mainMenuButtons.SetActive(false);

        Vector3 _newPosition = m_bgMiddle.transform.position;
        // Each layer shifts by its x scale minus the back layer's. For example, with a back scale
        // of 10, a middle scale of 12 moves 2 units and a front scale of 14 moves 4.
        // setChangingBackToMainMenu adds the same amounts, so a round trip returns to the start
        // only if the scales are unchanged.
        _newPosition.x = _newPosition.x - (m_bgMiddle.transform.localScale.x - m_bgBack.transform.localScale.x);

        iTween.MoveTo(m_bgMiddle, iTween.Hash("position", _newPosition, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        _newPosition = m_bgFront.transform.position;
        _newPosition.x = _newPosition.x - (m_bgFront.transform.localScale.x - m_bgBack.transform.localScale.x);

        iTween.MoveTo(m_bgFront, iTween.Hash("position", _newPosition, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        // The logo rises 400 units here and drops 400 in setChangingBackToMainMenu.
        Vector3 _posTo = m_logoObject.transform.position + new Vector3(0.0f, 400.0f, 0.0f);

        iTween.MoveTo(m_logoObject, iTween.Hash("position", _posTo, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        // Matches the one second tween time so the buttons appear after the movement ends.
        yield return new WaitForSeconds(1.0f);

        m_backToMainMenuButton.setAvailable(true);
        m_hiveModeButton.setAvailable(true);
        m_fastPaceButton.setAvailable(true);
		// The store button is enabled only on the mode selection page. Start and the back
		// transition disable it.
		m_storeButton.setAvailable(true);
        m_changingScene = false;
    }

    /// <summary>
    /// Changing to the page where the play button becomes two separate button including fast pace and hive mode.
    /// </summary>
    private void onMainMenuButtonsFadeOff()
    {
        // Same background slide as setChangingToGameModeSelection, without the logo move or button
        // toggling.
        m_mainMenuButtons.SetActive(false);

        Vector3 _newPosition = m_bgMiddle.transform.position;
        _newPosition.x = _newPosition.x - (m_bgMiddle.transform.localScale.x - m_bgBack.transform.localScale.x);

        iTween.MoveTo(m_bgMiddle, iTween.Hash("position", _newPosition, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        _newPosition = m_bgFront.transform.position;
        _newPosition.x = _newPosition.x - (m_bgFront.transform.localScale.x - m_bgBack.transform.localScale.x);

        iTween.MoveTo(m_bgFront, iTween.Hash("position", _newPosition, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));
    }

    /// <summary>
    /// Changing back to the page where the fast pace button and the hive mode button combine being a play button.
    /// </summary>
    private IEnumerator setChangingBackToMainMenu()
    {
		// The store is disabled immediately, before the slide back begins.
		m_storeButton.setAvailable(false);
        Vector3 _posTo = m_logoObject.transform.position - new Vector3(0.0f, 400.0f, 0.0f);

        iTween.MoveTo(m_logoObject, iTween.Hash("position", _posTo, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        Vector3 _newPosition = m_bgMiddle.transform.position;
        _newPosition.x = _newPosition.x + (m_bgMiddle.transform.localScale.x - m_bgBack.transform.localScale.x);

        iTween.MoveTo(m_bgMiddle, iTween.Hash("position", _newPosition, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        _newPosition = m_bgFront.transform.position;
        _newPosition.x = _newPosition.x + (m_bgFront.transform.localScale.x - m_bgBack.transform.localScale.x);

        iTween.MoveTo(m_bgFront, iTween.Hash("position", _newPosition, "time", 1.0f, "easeType", iTween.EaseType.easeOutQuad));

        yield return new WaitForSeconds(1.0f);

        // Reactivated before fading, since the earlier fade left the buttons at alpha 0.
        m_mainMenuButtons.SetActive(true);
        iTween.FadeTo(m_mainMenuButtons, iTween.Hash("alpha", 1.0f, "time", 0.25f, "easeType", iTween.EaseType.linear));

        m_changingScene = false;
    }
    #endregion

    #region Instantiatable Variable
    /// <summary>
    /// Static variables for the main menu object in case we need this object in particular.
    /// This will help us because we will be able to access all the variables including functions that can we use.
    /// </summary>
    /// <remarks>
    /// Please be careful though because you will need to make sure that this is currently in use. Not sure what problem will happens if used otherwise.
    /// </remarks>
    public static MainMenu m_instance = null;
    #endregion

}
