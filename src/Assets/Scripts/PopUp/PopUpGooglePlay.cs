using UnityEngine;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Pop up control: login to google play
/// </summary>
public class PopUpGooglePlay : PopUpBase {
	// *** Implementation parameter *** //
	public TextMesh m_textMesh;		// support text
	public TextMesh m_playerName;	// player name
	public ButtonToggle m_button;	// turn on/off right button

	public ButtonBasic m_doneButton;	// done button
	public ButtonBasic m_achvButton;	// achievement button
	public ButtonBasic m_leaderButton;	// leaderboard button

	// ************************************ //
	// ********** public methods ********** //
	// ************************************ //

	public override void readyThePop() {
		base.readyThePop();
		// refresh the popup to the screen
		refreshPopUp( PlayerSaveSystem.getInstance().m_isLoggin );
	}

	// used for closing popup
	public override void closeThePop() {
		// check if game agent and save system are still working, if they are, 
		// user can not close popup
		if (GameAgent.Instance.m_authenticating || (PlayerSaveSystem.getInstance().m_isLoggin && !PlayerSaveSystem.getInstance().m_dataQuery)) {
			// Closing is refused while authentication is running, or while logged in with the
			// cloud data still not pulled down. The call returns silently, so the popup simply
			// stays open.
			return;
		}

		base.closeThePop();
	}
	// ********** End of public methods ********** //


	// ************************************* //
	// ********** private methods ********** //
	// ************************************* //

	// on google play button clicked
	private void onGPlayButton() {
		// login
		if (PlayerSaveSystem.getInstance().m_isLoggin) {
			// change pop view immediately
			refreshPopUp( false );
			// refreshPopUp(false) has already dimmed the leaderboard and achievement buttons, so
			// only the toggle needs to be enabled here.
			m_button.setButtonEnabledDim( true );	// for the right panel.. ugly
			PlayerSaveSystem.getInstance().setLogout();
		} else {
			// before we connect to game agent for maintain connection, turn off both buttons
			m_doneButton.setButtonEnabledDim( false );
			// Both buttons stay dimmed until onLoginSucceed re-enables them on failure, or
			// checkDataLoaded does on success. This stops a second connect while one is in
			// progress.
			m_button.setButtonEnabledDim( false );
			// add an static callback function when done connection
			GameAgent.Instance.m_loginCallback += onLoginSucceed;
			// connect to game agent to maintain connection
			GameAgent.Instance.connect();
		}
	}

	// callback function when login succeed/fail
	private void onLoginSucceed( bool _yes ) {
		// The handler is added on every login attempt, so it removes itself first. Otherwise a
		// later connect would call it again.
		GameAgent.Instance.m_loginCallback -= onLoginSucceed;	// remove this callback
		// if login failed
		if (!_yes) {
			refreshPopUp( false );
			// re-able both buttons
			m_doneButton.setButtonEnabledDim( true );
			m_button.setButtonEnabledDim( true );

		} else {			
			// mark as logged in
			PlayerSaveSystem.getInstance().setLogin();
			// start trying to getting data until it's "pulled" down
			StartCoroutine( checkDataLoaded() );
		}
	}

	// check is data is in memory or not, if not, keep on waiting
	private IEnumerator checkDataLoaded() {
		// The dot count cycles 1, 2, 3 and back to 1, giving "Loading.", "Loading..",
		// "Loading...", with each step lasting 0.75 s.
		int _counter = 1;
		// keep on waiting until player data is "pulled" down from cloud
		while ( !PlayerSaveSystem.getInstance().m_dataQuery ) {
			// we print out loading text
			string _name = StringTable.getString( 88 );	// Loading
			for ( int i = 0; i < _counter; ++i ) {
				_name += ".";
			}
			_counter++;

			// use this instead of modulo
			if ( _counter >= 4 ) {
				_counter = 1;
			}

			m_playerName.text = _name;

			// wait for a while ...
			yield return new WaitForSeconds(0.75f);
		}

		// we are then in the login state, with data ready for use
		refreshPopUp( true );

		// now we can turn on again of all the buttons, allow player to touch again
		m_doneButton.setButtonEnabledDim( true );
		m_button.setButtonEnabledDim( true );
		m_leaderButton.setButtonEnabledDim( true );
		m_achvButton.setButtonEnabledDim( true );

		yield return null;
	}

	// refresh popup with login state
	private void refreshPopUp( bool _yes ) {
		// if status is login
		if (_yes) {
			// The texture flag is the inverse of the login state: false when logged in, true when
			// not.
			m_button.setTexture( false );
			m_playerName.text = GameAgent.Instance.getAccountName();
			m_textMesh.text = StringTable.getString( 252 );	// "To save your progress...."

			// we enable both achievement and tap version of leaderboard
			m_leaderButton.setButtonEnabledDim( true );
			m_achvButton.setButtonEnabledDim( true );
		}
		// if not
		else {
			m_button.setTexture( true );
			m_playerName.text = StringTable.getString( 253 );	// "Not connected"
			m_textMesh.text = StringTable.getString( 251 );		// "Tap to connect..."

			// we disable both achievement and tap version of leaderboard
			m_leaderButton.setButtonEnabledDim( false );
			m_achvButton.setButtonEnabledDim( false );
		}
	}

	// click the achievement button
	public void onOptAchievement() {
		LogUtil.Log( "onOptAchievement" );
		// open achievement
		GameAgent.Instance.showAchievementUI();
		// enable this button
		m_achvButton.setButtonEnabledDim( true );
	}

	// click the leader board button
	public void onOptLeaderboard() {
		LogUtil.Log( "onOptLeaderboard" );
		GameAgent.Instance.showDefaultLeaderBoardUI();
		// enable this button
		m_leaderButton.setButtonEnabledDim( true );
	}

	// ********** End of private methods ********** //
}
