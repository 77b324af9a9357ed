// Stand-in for the game's Chartboost agent: no ad is ever cached or shown; the requests are recorded.
using System.Collections.Generic;

public class CBAgent : AgentBehaviour<CBAgent>
{
	public List<string> m_requests = new List<string>();

	public void cacheInitials(bool _interstitial, bool _moreApps, bool _rewardedVideo)
	{
	}

	// false: no ad was shown, so no dismiss event will come
	public bool playInterstitials()
	{
		m_requests.Add("interstitial");
		return false;
	}

	public bool playMoreApps()
	{
		m_requests.Add("more apps");
		return false;
	}
}
