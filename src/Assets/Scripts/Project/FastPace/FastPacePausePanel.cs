/*
 * Runs the fast-pace pause panel. showThePausePanel stops the timer and UI updates, then slides
 * the panel up while hiding the board tiles and the bottom panel. hideThePanel reverses this and
 * restarts the timer. showThePausePanelImmediately skips the animation and sets
 * BaseBoardSystem.m_emergencyClickStatus. While that flag is set, a hide in progress will not
 * deactivate the panel, and resuming clears it first. Quit and restart go through a confirmation
 * popup. The toggle buttons switch sound and music and refresh their textures from the
 * AudioManager flags.
 */
using UnityEngine;
using System.Collections;

public class FastPacePausePanel : MonoBehaviour
{
	public 	FastPaceUiPanel			m_uiPanel;
	public 	FastPaceBoard			m_board;
	public 	ButtonToggle			m_soundToggleButton;
	public 	ButtonToggle			m_musicToggleButton;
	public 	GameObject 				m_buttons;
	public 	GameObject 				m_bg;
	public 	TextMesh				m_lblBestTime;
	public 	TextMesh				m_lblBestScore;
	public 	TextMesh				m_txtBestTime;
	public 	TextMesh				m_txtBestScore;
	
	/// <summary>
	/// Fixed resting position. The animations slide between this point and a point 400 units below
	/// it.
	/// </summary>
	protected Vector3 m_oriPosition = new Vector3(0, 0, 80);


	void Start ()
	{
		m_musicToggleButton.setTexture(MonoSingleton<AudioManager>.Instance.m_bgmOnOff);
		m_soundToggleButton.setTexture(MonoSingleton<AudioManager>.Instance.m_sfxOnOff);
		this.m_lblBestTime.text 	= StringTable.getString(133).ToUpper();
		this.m_lblBestScore.text 	= StringTable.getString(132).ToUpper();
		m_txtBestTime.text 			= PlayerSystem.getInstance().getHighScores().StrFPBestTime;
		m_txtBestScore.text 		= PlayerSystem.getInstance().getHighScores().StrFPBestScore;
		
		this.gameObject.SetActive(false);
	}

	void onOptQuitGame()
	{
		PopUpConfirmation _popUpConfirmation = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_CONFIRMATION, GlobalDefination.PopInsertType.IMMEDIATE) as PopUpConfirmation;
		_popUpConfirmation.setTextMessage(StringTable.getString(55).ToUpper());
		// Nothing happens until the popup reports a choice. onConfirmationQuitGame acts only on
		// yes.
		_popUpConfirmation.setTheCallback(onConfirmationQuitGame);
	}
	
	void onConfirmationQuitGame(bool _yes)
	{
		if(_yes)
		{
			FastPaceBackEnd.Instance.selfDestroy();
			GameSystem.changeScene(GlobalDefination.Scene.MAIN_MENU, .5f, .5f);
			MonoSingleton<AudioManager>.Instance.StopAllLoopSound();
			MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.HIVE_MODE, 1.5f, .5f);
		}
	}
	
	void onOptResumeGame()
	{
		// The flag is cleared before hiding so that hideThePanel reaches its final step and
		// actually closes the panel after an immediate pause.
		if (BaseBoardSystem.m_emergencyClickStatus)
		{
			BaseBoardSystem.m_emergencyClickStatus = false;
		}
		// Started by name so that showThePausePanelImmediately can stop it with
		// StopCoroutine("hideThePanel").
		StartCoroutine("hideThePanel");
	}
	
	void onOptToggleSound()
	{
		LogUtil.Log("onOptToggleSound");
		MonoSingleton<AudioManager>.Instance.ToggleSFX();
		m_soundToggleButton.setTexture(MonoSingleton<AudioManager>.Instance.m_sfxOnOff);
	}
	
	void onOptToggleMusic()
	{
		LogUtil.Log("onOptToggleMusic");
		MonoSingleton<AudioManager>.Instance.ToggleBGM();
		m_musicToggleButton.setTexture(MonoSingleton<AudioManager>.Instance.m_bgmOnOff);
	}
	
	void onOptHelp()
	{
		LogUtil.Log("onOptHelp");
		PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_HELP, GlobalDefination.PopInsertType.IMMEDIATE);
	}
	
	void onOptRestart()
	{
		PopUpConfirmation _popUpConfirmation = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_CONFIRMATION, GlobalDefination.PopInsertType.IMMEDIATE) as PopUpConfirmation;
		_popUpConfirmation.setTextMessage(StringTable.getString(138).ToUpper());
		_popUpConfirmation.setTheCallback(onConfirmationRestartGame);
	}
	
	void onConfirmationRestartGame(bool _yes)
	{
		if(_yes)
		{
			GameSystem.changeScene(GlobalDefination.Scene.FASTPACE_SELECTION, .5f, .5f);
			MonoSingleton<AudioManager>.Instance.StopAllLoopSound();
			MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.FASTPACE_SELECTION, 1.5f, .5f);
		}
	}

	public void showThePausePanel()
	{
		this.gameObject.SetActive(true);
		m_uiPanel.setUpdateOff();
		FastPaceBackEnd.Instance.pauseTimer();
		StartCoroutine(animateThePanel());
	}

	/// <summary>
	/// Cancels any slide tween or running hide, then snaps the panel into place at depth 60 with
	/// the board already hidden. Setting the emergency flag keeps any hide still in progress from
	/// closing the panel.
	/// </summary>
	public void showThePausePanelImmediately()
	{
		iTween.Stop(this.gameObject);
		StopCoroutine("hideThePanel");
		StopCoroutine("animateThePanel");

		this.gameObject.SetActive(true);
		this.gameObject.transform.position = new Vector3(m_oriPosition.x, m_oriPosition.y, 60);
		m_uiPanel.setUpdateOff();
		FastPaceBackEnd.Instance.pauseTimer();

		BaseBoardSystem.m_emergencyClickStatus = true;

		m_board.hideAllTiles();
		m_uiPanel.hideTheBottomPanel();
		
		// Loop sounds are stopped with the temporary variant here, while quit and restart use
		// StopAllLoopSound.
		MonoSingleton<AudioManager>.Instance.TemporaryStopAllLoopSound();

	}
	
	IEnumerator animateThePanel()
	{
		this.gameObject.transform.position -= new Vector3(0f, 400f, 0f);

		m_bg.SetActive(true);
		m_buttons.SetActive(true);
		iTween.MoveTo(this.gameObject, m_oriPosition, .5f);

		m_uiPanel.hideTheBottomPanel();
		yield return new WaitForSeconds(.3f);

		m_board.hideAllTiles();
	}

	/// <summary>
	/// The slide out takes 0.5 s, and the two waits add up to the same 0.5 s. Only after that is
	/// the panel snapped back to rest, deactivated, and the timer and UI updates resumed. If the
	/// emergency flag is set by then, the panel stays up.
	/// </summary>
	IEnumerator hideThePanel()
	{
		iTween.MoveTo(this.gameObject, m_oriPosition - new Vector3(0f, 400f, 0f), .5f);

		m_board.showAllTiles();
		yield return new WaitForSeconds(.1f);

		m_uiPanel.showTheBottomPanel();
		yield return new WaitForSeconds(.4f);

		if (!BaseBoardSystem.m_emergencyClickStatus)
		{
			this.gameObject.transform.position = m_oriPosition;
			this.gameObject.SetActive(false);
			m_uiPanel.setUpdateOn();
			FastPaceBackEnd.Instance.startTimer();
		}
	}
}
