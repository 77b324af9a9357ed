// saved by name; the "none" value has three spellings
public enum PowerSelection
{
	NONE,
	/// <summary>
	/// ToString of this value may give any of the three names, so each of them must keep parsing
	/// back to NONE.
	/// </summary>
	None = NONE,
	ActivePowerSelectionNone = NONE,
	PowerSelection01,
	PowerSelection02,
	PowerSelection03,
	PowerSelection04,
	PowerSelection05,
	PowerSelection06,
	PowerSelection07,
	PowerSelection08,
	ActivePowerSelection01,
	ActivePowerSelection02,
	ActivePowerSelection03,
	ActivePowerSelection04,
}

public struct PowerSelectionStruct
{
	public PowerSelection m_id;
	public string m_powerName;
	public string m_powerDesc;
	public int m_priceAmount;
	public string m_powerTexStr;
	public bool m_isActivePower;
}
