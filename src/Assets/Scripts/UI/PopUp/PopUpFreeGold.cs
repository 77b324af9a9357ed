/*
 * Free-gold pop-up. Each social button records in the player settings that its gold was given,
 * disables itself, sends an analytics event, opens the matching page and runs the optional
 * callback; readyThePop disables the buttons already used. The video button plays an AdColony
 * rewarded video when one is available and pauses audio until onV4VCResult. On success that
 * handler adds 100 to 500 gold, saves, and shows a dialog whose dismissal runs the callback.
 */
using UnityEngine;

using GlobalDefination;

public class PopUpFreeGold: PopUpBase
{
	public ButtonBasic			m_FacebookButton;
	public ButtonBasic			m_TwitterButton;
	public ButtonBasic			m_YoutubeButton;
	
	protected onVoidFunction	m_callback;
	
	//--------------------------base method------------------------------------
	public override void readyThePop()
	{
		base.readyThePop();
		
		//update the botton for check if the button is already been pressed
		
		if(PlayerSystem.getInstance().getSetting().isFacebookGoldGive())
		{
			m_FacebookButton.setButtonDisabled();
		}
		
		if(PlayerSystem.getInstance().getSetting().isTwitterGoldGive())
		{
			m_TwitterButton.setButtonDisabled();
		}
		
		if(PlayerSystem.getInstance().getSetting().isYoutubeGoldGive())
		{
			m_YoutubeButton.setButtonDisabled();
		}
		
		// Cleared on each ready, so setTheCallback has to come after readyThePop.
		m_callback = null;
	}
	
	public void setTheCallback(onVoidFunction _callback)
	{
		m_callback = _callback;
	}
	
	//--------------------protected method--------------------------------------
	protected void onFreeGoldFacebookClick()
	{
		if (m_isAnimating)
			return;
		
		GAAgent.Instance.sendEvent("Extra", "FreeGold","Facebook", 1);
		
		//set the setting
		PlayerSystem.getInstance().getSetting().setFacebookGoldGive();
		
		//disable the facebook button
		m_FacebookButton.setButtonDisabled();
		
		//show facebook page
		Application.OpenURL("fb://profile/000000000000000");
		
		callTheCallback();
	}
	
	protected void onFreeGoldTwitterClick()
	{
		if (m_isAnimating)
			return;
		
		LogUtil.Log("onFreeGoldTwitterClick");
		
		GAAgent.Instance.sendEvent("Extra", "FreeGold","Twitter", 1);
		
		//set the setting
		PlayerSystem.getInstance().getSetting().setTwitterGoldGive();
		
		//disable the twitter button
		m_TwitterButton.setButtonDisabled();
		
		Application.OpenURL("https://twitter.com/evmevan");
		
		callTheCallback();
	}
	
	protected void onFreeGoldYoutubeClick()
	{
		if (m_isAnimating)
			return;
		
		LogUtil.Log("onFreeGoldYoutubeClick");
	
		GAAgent.Instance.sendEvent("Extra", "FreeGold","Youtube", 1);
		
		//set the setting
		PlayerSystem.getInstance().getSetting().setYoutubeGoldGive();
		
		//disable the youtube button
		m_YoutubeButton.setButtonDisabled();
		
		Application.OpenURL("http://www.youtube.com/user/Evmevan");
		
		callTheCallback();
	}
	
	protected void onFreeGoldTapjoyClick()
	{
		if (m_isAnimating)
			return;
		
		// With no video available only a plain dialog is shown, and the callback does not run.
		if(AdColony.IsV4VCAvailable("YOUR_ADCOLONY_ZONE_ID"))
		{
			// Subscribed just before the video is shown; onV4VCResult unsubscribes itself so the
			// handler does not stay attached after the result.
			AdColony.OnV4VCResult += onV4VCResult;
			AudioListener.pause = true;
			AdColony.ShowV4VC(false, "YOUR_ADCOLONY_ZONE_ID");
			
			GameSystem.m_isWatchingVideo = true;
		}else
		{
			PluginAgent.Instance.callDialogBox(
				string.Empty,
				StringTable.getString(244),
				StringTable.getString(49),
				null);
		}
		
		//the adcolony async pop will callback the function
	}
	
	private void onV4VCResult(bool _success, string _name, int _amount)
	{
		AdColony.OnV4VCResult -= onV4VCResult;
		
		AudioListener.pause = false;
		GameSystem.m_isWatchingVideo = false;
		
		// On failure audio resumes, but no gold is given and the callback does not run.
		if(_success)
		{	
			//after video done then give this player a random amount of gold
			int goldValue = Random.Range(100, 501);
			
			LogUtil.Log("On Video Finished: " + goldValue);
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, goldValue);
			
			// Saves the inventory and the save system at once, before the dialog is shown.
			PlayerSystem.getInstance().getInventory().Save();
			PlayerSaveSystem.getInstance().Save();
			
			GAAgent.Instance.sendEvent("Extra", "FreeGold","AdColony", 1);
			
			PluginAgent.Instance.callDialogBox(
				string.Empty,
				string.Format(StringTable.getString(243), goldValue),
				StringTable.getString(49),
				onVideoDone);
		}
	}
	
	private void onVideoDone()
	{
		GameSystem.m_isWatchingVideo = false;
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		callTheCallback();
	}
	
	/// <summary>
	/// Runs the callback set through setTheCallback, if any; reached after each social click and
	/// after the video dialog is dismissed.
	/// </summary>
	protected void callTheCallback()
	{
		if(m_callback != null)
		{
			m_callback();
		}
	}
}
