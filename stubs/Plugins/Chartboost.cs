// Stand-in for the Chartboost Unity SDK: the dismiss events, which never fire as no ad is shown.
using System;

namespace ChartboostSDK
{
	public class CBLocation
	{
	}

	public static class Chartboost
	{
		/// <summary>
		/// Never raised in this stub, whereas the Chartboost SDK raises these when an ad is closed.
		/// </summary>
		public static event Action<CBLocation> didDismissInterstitial;
		public static event Action<CBLocation> didDismissMoreApps;
	}
}
