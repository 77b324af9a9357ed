using UnityEngine;

/// <summary>
/// Pop up control: button callback on click option pop up
/// </summary>
public class PopUpOption : PopUpBase {
	// *** Implementation parameter *** //
	public ButtonToggle m_soundToggleButton;	// turn on / off option button
	public ButtonToggle m_musicToggleButton;	// music toggle off / on
	public ButtonBasic m_restartButton;			// restart button
	public ButtonBasic m_homeButton;			// home button
	public ButtonBasic m_doneButton;			// done button
	// *** End of Implementation parameter *** //


	// ************************************ //
	// ********** public methods ********** //
	// ************************************ //

	// overwrite
	public override void readyThePop() {
		base.readyThePop();
		// call toggle button to change their texture
		m_musicToggleButton.setTexture( MonoSingleton<AudioManager>.Instance.m_bgmOnOff );
		// Both toggles are set from the current AudioManager flags on each open.
		m_soundToggleButton.setTexture( MonoSingleton<AudioManager>.Instance.m_sfxOnOff );

		// refinement, if this scene is not IN_GAME
		if ( GameSystem.CurrentScene != GlobalDefination.Scene.IN_GAME ) {
			// turn off restart button too
			m_restartButton.setButtonDisabled();
			// change position of done button
			m_doneButton.gameObject.transform.position = new Vector3( 0.0f, (m_doneButton.gameObject.transform.position.y), (m_doneButton.gameObject.transform.position.z) ); 
			// destroy home button
			Destroy( m_homeButton.gameObject );
		}
	}
	// ********** End of public methods ********** //
	

	// ************************************* //
	// ********** private methods ********** //
	// ************************************* //

	// on option toggle sound
	public void onOptToggleSound() {
		LogUtil.Log( "onOptToggleSound" );
		MonoSingleton<AudioManager>.Instance.ToggleSFX();
		// toggle button's texture change
		m_soundToggleButton.setTexture( MonoSingleton<AudioManager>.Instance.m_sfxOnOff );
	}


	// on option toggle music
	public void onOptToggleMusic() {
		LogUtil.Log( "onOptToggleMusic" );
		MonoSingleton<AudioManager>.Instance.ToggleBGM();
		// toggle button's texture change
		m_musicToggleButton.setTexture( MonoSingleton<AudioManager>.Instance.m_bgmOnOff );
	}

	// restart the game
	public void onOptRestart() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		LogUtil.Log( "onOptRestart" );
		// Restart first asks for confirmation. The answer arrives in onQuitGameConfirmation, and
		// "no" leaves everything unchanged.
		GameSystem.inGameRestartClick( this.onQuitGameConfirmation );
	}
	
	private void onQuitGameConfirmation(bool _yes) {
		// A yes returns to the main menu rather than reloading the game scene.
		if (_yes) {
			// clean up data first
			PlayerSystem.getInstance().quitGame();

			// close pop up
			closeThePop();

			// transfer to main menu
			GameSystem.changeScene(GlobalDefination.Scene.MAIN_MENU, 0.5f, 0.5f);
		}
	}

	// show aliens collection popup
	public void onOptAliensCollection() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		LogUtil.Log( "onOptAliensCollection" );
		// open alien collction scene
		GameSystem.changeScene( GlobalDefination.Scene.ALIENS_COLLECTION, 0.5f, 0.5f );
		closeThePop();
	}

	// on achievement option
	public void onOptAchievement() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		LogUtil.Log( "onOptAchievement" );
		GameAgent.Instance.showAchievementUI();
	}

	// click the leader board
	public void onOptLeaderboard() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		LogUtil.Log( "onOptLeaderboard" );
		GameAgent.Instance.showDefaultLeaderBoardUI();
	}

	// high score option
	public void onOptHighScore() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		PopUpManager.getInstance().openPop( GlobalDefination.PopType.POP_HIGHSCORE, GlobalDefination.PopInsertType.IMMEDIATE );
		LogUtil.Log( "onOptHighScore" );
	}

	// help option
	public void onOptHelp() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		PopUpManager.getInstance().openPop( GlobalDefination.PopType.POP_HELP, GlobalDefination.PopInsertType.IMMEDIATE );
		LogUtil.Log( "onOptHelp" );
	}

	// credit option
	public void onOptCredit() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;

		LogUtil.Log( "onOptCredit" );
		PopUpManager.getInstance().openPop( GlobalDefination.PopType.POP_CREDIT, GlobalDefination.PopInsertType.IMMEDIATE );
	}

	// store restore function
	public void onOptRestore() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;
		
		LogUtil.Log( "onOptRestore" );
		ShopSystem.getInstance().triggerRestorePurchases();
	}

	// gold booster function
	public void onOptGoldBooster() {
		// can not be clicked in animating state
		if (m_isAnimating)
			return;
		
		LogUtil.Log( "onOptGoldBooster" );
	}

	// overwrite on close popup
	public override void closeThePop() {
		// pass along
		base.closeThePop();

		// save the setting
		PlayerSystem.getInstance().getSetting().Save();
	}

	// on return to main menu
	private void onOptHome() {
		// close this popup
		base.closeThePop();

		// base.closeThePop was used above, so the settings Save in this class's closeThePop is
		// skipped on this path. Unlike the other options, this one is not blocked by
		// m_isAnimating.
		GameSystem.changeScene( GlobalDefination.Scene.MAIN_MENU, 0.5f, 0.5f );

		// start an interstitial period (ad will pop up on certain counts)
		GameSystem.startAdvertisementInterstitialPeriod( false );
	}
}
