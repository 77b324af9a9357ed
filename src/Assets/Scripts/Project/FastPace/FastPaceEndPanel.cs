/*
 * Runs the fast-pace end-of-game panel. Start records the panel's resting position, fills the
 * fixed labels and hides every element. showThePanel later activates the panel and starts a
 * coroutine that slides it up from 400 units below and reveals the score, play time, earned gold,
 * used powers and best-result stamps in timed steps. The reveal asks FastPaceBackEnd to finish its
 * end-game calculation before reading the high scores, so the best values shown are already
 * updated. After the buttons fade in, a gold reward with a tutorial popup is granted on the first
 * and second counted game. The handlers leave the scene or share the result to Facebook for a 200
 * gold reward.
 */
using UnityEngine;
using System.Collections;

public class FastPaceEndPanel : MonoBehaviour
{
	public 	FastPaceUiPanel			m_uiPanel;
	public 	FastPaceBoard			m_board;
	public 	GameObject 				m_bg;
	public 	GameObject 				m_buttons;
	public 	TextMesh				m_score;
	
	public 	TextMesh				m_lblBestScore;
	public 	TextMesh				m_lblBestTime;
	public 	TextMesh				m_lblTotalGold;
	public 	TextMesh				m_lblEarnedGold;
	public 	TextMesh				m_lblTotalTime;
	public 	TextMesh				m_lblPowerUsed;

	public 	TextMesh				m_bestScore;
	public 	TextMesh				m_bestTime;
	public	TextMesh				m_totalGold;
	public	TextMesh				m_earnedGold;
	public 	TextMesh				m_totalTime;


	/// <summary>
	/// Slots for power icons, filled in order: the active power first, then each passive power that
	/// is not None. There must be at least as many slots as selected powers.
	/// </summary>
	public 	BasicSpriteSetup[]		m_usedPowers;

	/// <summary>
	/// Stamps that animate in only when endGameResultCalculation reports a new best score or a new
	/// best time.
	/// </summary>
	public 	StampingEffectSprite	m_bestScoreStamp;
	public 	StampingEffectSprite	m_bestTimeStamp;

	public	ButtonBasic				m_shareFbButton;

	/// <summary>
	/// Resting position captured in Start. The reveal coroutine first moves the panel 400 units
	/// down and then tweens it back to this point.
	/// </summary>
	protected Vector3 m_oriPosition;
	/// <summary>
	/// Set by the reveal coroutine and later passed to the Facebook share, so a share made after
	/// the reveal can say whether this run set a best score.
	/// </summary>
	protected bool m_isBestScore;
	
	void Start ()
	{
		// The position has to be read here, before the object is deactivated, because showThePanel
		// moves the panel relative to it.
		m_oriPosition = this.gameObject.transform.position;

		this.initLabels();
		m_bestTime.text		= PlayerSystem.getInstance().getHighScores().StrFPBestTime;
		m_bestScore.text	= PlayerSystem.getInstance().getHighScores().StrFPBestScore;
		
		// Deactivating the panel and every child element means showThePanel starts from an empty
		// panel and the coroutine can reveal each part in order.
		this.gameObject.SetActive(false);
		m_lblBestScore.gameObject.SetActive(false);
		m_lblBestTime.gameObject.SetActive(false);
		m_lblTotalGold.gameObject.SetActive(false);
		m_lblEarnedGold.gameObject.SetActive(false);
		m_lblTotalTime.gameObject.SetActive(false);
		m_lblPowerUsed.gameObject.SetActive(false);

		m_bestScore.gameObject.SetActive(false);
		m_bestTime.gameObject.SetActive(false);
		m_totalGold.gameObject.SetActive(false);
		for (int i = 0; i < m_usedPowers.Length; i++)
		{
			m_usedPowers[i].gameObject.SetActive(false);
		}
		m_score.gameObject.SetActive(false);
		m_totalTime.gameObject.SetActive(false);

		m_bestScoreStamp.gameObject.SetActive(false);
		m_bestTimeStamp.gameObject.SetActive(false);

		m_buttons.SetActive(false);
		m_earnedGold.gameObject.SetActive(false);
	}


	void initLabels()
	{
		this.m_lblBestScore.text 	= StringTable.getString(132).ToUpper();
		this.m_lblBestTime.text 	= StringTable.getString(133).ToUpper();
		this.m_lblTotalGold.text 	= StringTable.getString(134).ToUpper();
		this.m_lblEarnedGold.text 	= StringTable.getString(135).ToUpper();
		this.m_lblTotalTime.text 	= StringTable.getString(136).ToUpper();
		this.m_lblPowerUsed.text 	= StringTable.getString(137).ToUpper();
	}
	
	void onOptQuitGame()
	{
		// When the ad counter has reached zero or less, an interstitial period starts and the
		// counter is reset to ADS_GAME_PERIOD before leaving. Otherwise no ad period is started.
		if(FastPaceBackEnd.m_adsCount <= 0)
		{
			GameSystem.startAdvertisementInterstitialPeriod(true);
			FastPaceBackEnd.m_adsCount = FastPaceBackEnd.ADS_GAME_PERIOD;
		}
		// The back end is destroyed before the scene change to the main menu.
		FastPaceBackEnd.Instance.selfDestroy();
		GameSystem.changeScene(GlobalDefination.Scene.MAIN_MENU, .5f, .5f);
		MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.HIVE_MODE, 1.5f, .5f);
	}

	void onOptRestart()
	{
		if(FastPaceBackEnd.m_adsCount <= 0)
		{
			GameSystem.startAdvertisementInterstitialPeriod(true);
			FastPaceBackEnd.m_adsCount = FastPaceBackEnd.ADS_GAME_PERIOD;
		}
		GameSystem.changeScene(GlobalDefination.Scene.FASTPACE_SELECTION, 0.5f, 0.5f);
		MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.FASTPACE_SELECTION, 1.5f, .5f);
		// The interstitial period is ended right after the scene change is requested, whether or
		// not one was started above.
		GameSystem.endAdvertisementInterstitialPeriod();
	}

	void onEndGameShareButtonClick()
	{
		// Sharing goes through a login check first, and onFbLogin runs once a login is in place.
		FacebookActionManager.getInstance().makeSureFacebookIsLogin(this.onFbLogin);
	}

	void onFbLogin()
	{
		FacebookActionManager.getInstance().postBlitzShare(this.onPostBlitzResult, FastPaceBackEnd.Instance.StrScore , FastPaceBackEnd.Instance.StrTotalPlayTime, m_isBestScore );
	}

	/// <summary>
	/// On success, the player gets 200 gold, the save is written, and the share button is dimmed so
	/// this panel cannot pay out again. The dialog's callback refreshes the gold total shown. On
	/// failure, only an error dialog is shown.
	/// </summary>
	void onPostBlitzResult(bool _result, string _error)
	{
		if(_result)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
			PluginAgent.Instance.callDialogBox(string.Empty, string.Format(StringTable.getString(54), 200), StringTable.getString(49), this.onShareFacebookSuccess, false);
		
			m_shareFbButton.setButtonEnabledDim(false);
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 200);
			PlayerSystem.getInstance().saveAfterShop();
		}
		else
		{
			PluginAgent.Instance.callDialogBox(StringTable.getString(47), StringTable.getString(128), StringTable.getString(49), null, false);
		}
	}
	
	protected void onShareFacebookSuccess()
	{
		this.onRefreshYourGold();
	}

	public void showThePanel()
	{
		this.gameObject.SetActive(true);
		m_uiPanel.setUpdateOff();
		StartCoroutine(animateThePanel());
	}

	IEnumerator animateThePanel()
	{
		// The panel starts 400 units below its resting position, and the MoveTo further down
		// slides it back into place over 0.5 seconds.
		this.gameObject.transform.position -= new Vector3(0f, 400f, 0f);

		m_bg.SetActive(true);
		m_lblBestScore.gameObject.SetActive(true);
		m_lblBestTime.gameObject.SetActive(true);
		m_lblTotalGold.gameObject.SetActive(true);
		m_lblEarnedGold.gameObject.SetActive(true);
		m_lblTotalTime.gameObject.SetActive(true);
		m_lblPowerUsed.gameObject.SetActive(true);

		m_bestScore.gameObject.SetActive(true);
		m_bestTime.gameObject.SetActive(true);
		m_totalGold.gameObject.SetActive(true);

		int _counter = 0;
		// _counter advances only for powers that are actually shown, so the icons fill the slots
		// with no gaps. For example, an active power plus passives [None, X] fill slots 0 and 1.
		if (FastPaceBackEnd.Instance.ActivePowerUpId != PowerSelection.None)
		{
			m_usedPowers[_counter].gameObject.SetActive(true);
			m_usedPowers[_counter].setTextureByName(FastPacePowerUps.getFastPacePowerTextureFromId(FastPaceBackEnd.Instance.ActivePowerUpId));
			_counter++;
		}
		for (int i = 0; i < FastPaceBackEnd.Instance.PassivePowerUpIds.Length ; i++)
		{
			if (FastPaceBackEnd.Instance.PassivePowerUpIds[i] != PowerSelection.None)
			{
				m_usedPowers[_counter].gameObject.SetActive(true);
				m_usedPowers[_counter].setTextureByName(FastPacePowerUps.getFastPacePowerTextureFromId(FastPaceBackEnd.Instance.PassivePowerUpIds[i]));
				_counter++;
			}
		}

		m_isBestScore = false;
		bool _isBestTime = false;
		// The result calculation has to run before the high-score labels are read, or they would
		// show the old bests. It also fills the two flags that control the stamps further down.
		FastPaceBackEnd.Instance.endGameResultCalculation(out m_isBestScore, out _isBestTime);
		m_bestTime.text		= PlayerSystem.getInstance().getHighScores().StrFPBestTime;
		m_bestScore.text	= PlayerSystem.getInstance().getHighScores().StrFPBestScore;

		m_totalGold.text = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.GOLD).ToString ("N0");

		iTween.MoveTo(this.gameObject, m_oriPosition, .5f);

		m_uiPanel.hideTheBottomPanel();
		// The waits stage the reveal: tiles hide at 0.3 s, the score appears at 0.5 s, the time at
		// 0.8 s, and the gold at 1.1 s. Each stamp that is shown adds 0.35 s.
		yield return new WaitForSeconds(.3f);

		m_board.hideAllTiles();
		yield return new WaitForSeconds(.2f);

		m_score.gameObject.SetActive(true);
		m_score.text = FastPaceBackEnd.Instance.StrScore;
		iTween.PunchScale(m_score.gameObject, m_score.gameObject.transform.localScale * 1.03f, .3f);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_SHOWRESULT_1);

		yield return new WaitForSeconds(.3f);

		m_totalTime.gameObject.SetActive(true);
		float _totalPlayTime = FastPaceBackEnd.Instance.TotalPlayTime;
		// Whole minutes and seconds are shown with two digits each. For example, 125.7 s gives
		// Floor(2.09)=2 and Floor(5.7)=5, which is shown as "02:05".
		m_totalTime.text = string.Format("{0:00}:{1:00}", Mathf.Floor(_totalPlayTime / 60f), Mathf.Floor(_totalPlayTime % 60f));
		iTween.PunchScale(m_totalTime.gameObject, m_totalTime.gameObject.transform.localScale * 1.05f, .3f);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_SHOWRESULT_2);

		yield return new WaitForSeconds(.3f);

		m_earnedGold.gameObject.SetActive(true);
		m_earnedGold.text = FastPaceBackEnd.Instance.StrGold;
		iTween.PunchScale(m_earnedGold.gameObject, m_earnedGold.gameObject.transform.localScale * 1.05f, .3f);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_SHOWRESULT_3);
		
		yield return new WaitForSeconds(.3f);

		if (m_isBestScore){
			m_bestScoreStamp.gameObject.SetActive(true);
			m_bestScoreStamp.startAnimate(0, .25f, 2.5f, Audio.BEST_RESULT);
			yield return new WaitForSeconds(.35f);
		}
		if (_isBestTime){
			m_bestTimeStamp.gameObject.SetActive(true);
			m_bestTimeStamp.startAnimate(0, .25f, 2.5f, Audio.BEST_RESULT);
			yield return new WaitForSeconds(.35f);
		}

		m_buttons.SetActive(true);
		iTween.FadeFrom(m_buttons, 0, .5f);
		yield return new WaitForSeconds(.5f);

		// Runs only after the buttons have finished fading in, so any tutorial popup is queued
		// behind the finished panel.
		this.stackTutorialIfAny();
	}

	void onRefreshYourGold()
	{
		m_totalGold.text = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.GOLD).ToString("N0");
	}

	/// <summary>
	/// Reads the FP_GAMECOUNT achievement counter. A count of 1 grants 2000 gold and a count of 2
	/// grants 5000 gold, each with its own queued tutorial popup. Any other count does nothing.
	/// </summary>
	void stackTutorialIfAny()
	{
		int _count = PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.FP_GAMECOUNT, string.Empty);
		if ( _count == 1 )
		{
			PopUpTutorialBigPrompt _popUpTutorial = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP, GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
			_popUpTutorial.setTitle(string.Empty);
			_popUpTutorial.setTextMessage(StringTable.getString(171));
			_popUpTutorial.setTutorialPic(Util.getTextureByName("blitz_unlock_01"));
			// The popup's callback refreshes the gold label, because the grant below happens after
			// m_totalGold was last filled in the reveal.
			_popUpTutorial.setTheCallback(this.onRefreshYourGold);
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 2000);
			// Both the inventory and the player save are written right away so the grant is
			// stored.
			PlayerSystem.getInstance().getInventory().Save();
			PlayerSaveSystem.getInstance().Save();
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.LEVEL_UP2);
		}
		else if ( _count == 2 )
		{
			PopUpTutorialBigPrompt _popUpTutorial = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_TUTORIAL_BIG_POP, GlobalDefination.PopInsertType.QUEUE) as PopUpTutorialBigPrompt;
			_popUpTutorial.setTitle(string.Empty);
			_popUpTutorial.setTextMessage(StringTable.getString(172));
			_popUpTutorial.setTutorialPic(Util.getTextureByName("blitz_unlock_02"));
			_popUpTutorial.setTheCallback(this.onRefreshYourGold);
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, 5000);
			PlayerSystem.getInstance().getInventory().Save();
			PlayerSaveSystem.getInstance().Save();
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.LEVEL_UP2);
		}
	}
}
