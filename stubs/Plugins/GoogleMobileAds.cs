// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in: the banner size and position types.
namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition
	{
		/// <summary>
		/// Only Top exists in this stub, whereas the plug-in's AdPosition also has Bottom and other
		/// places.
		/// </summary>
		Top
	}
}
