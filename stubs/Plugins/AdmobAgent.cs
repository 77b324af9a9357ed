// Stand-in for the game's AdMob agent: no banner or interstitial is ever loaded or shown.
using GoogleMobileAds.Api;

public class AdmobAgent : AgentBehaviour<AdmobAgent>
{
	public void initInterstitial(string _unitId)
	{
	}

	public void initBanner(string _unitId, AdSize _size, AdPosition _position)
	{
	}

	public void startInterstitialPeriod()
	{
	}

	public void endInterstitialPeriod()
	{
	}

	public void deleteBanner()
	{
	}
}
