// Stand-in for the AdColony Unity plug-in: no video is ever available, so no reward is given.
public static class AdColony
{
	public delegate void AdColonyV4VCResultDelegate(bool _success, string _name, int _amount);

	public static AdColonyV4VCResultDelegate OnV4VCResult;

	public static void Configure(string _appVersion, string _appId, params string[] _zoneIds)
	{
	}

	/// <summary>
	/// Always false in this stub, whereas AdColony answers whether a rewarded video is ready in
	/// that zone.
	/// </summary>
	public static bool IsV4VCAvailable(string _zoneId)
	{
		return false;
	}

	public static bool ShowV4VC(bool _popupResult, string _zoneId)
	{
		PluginAgent.later(() =>
		{
			if (OnV4VCResult != null)
			{
				OnV4VCResult(false, string.Empty, 0);
			}
		});
		return false;
	}
}
