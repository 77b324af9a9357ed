// Stand-in for the game's AdMob agent: no banner or interstitial is ever loaded or shown; the requests are recorded.
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class AdmobAgent : AgentBehaviour<AdmobAgent>
{
	public List<string> m_requests = new List<string>();

	public void initInterstitial(string _unitId)
	{
		m_requests.Add("interstitial " + _unitId);
	}

	public void initBanner(string _unitId, AdSize _size, AdPosition _position)
	{
		m_requests.Add("banner " + _unitId);
	}

	public void startInterstitialPeriod()
	{
		m_requests.Add("interstitial period");
	}

	public void endInterstitialPeriod()
	{
	}

	public void deleteBanner()
	{
		m_requests.Add("delete banner");
	}
}
