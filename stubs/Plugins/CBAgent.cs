// Stand-in for the game's Chartboost agent: no ad is ever cached or shown.
public class CBAgent : AgentBehaviour<CBAgent>
{
	public void cacheInitials(bool _interstitial, bool _moreApps, bool _rewardedVideo)
	{
	}

	// false: no ad was shown, so no dismiss event will come
	public bool playInterstitials()
	{
		return false;
	}

	public bool playMoreApps()
	{
		return false;
	}
}
