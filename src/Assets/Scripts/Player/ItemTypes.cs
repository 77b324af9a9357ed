// saved by name
public enum ItemID
{
	NONE,
	/// <summary>
	/// BeginGame shows the GOLD amount in its gold text, with thousands separators.
	/// </summary>
	GOLD,
	FRUIT,
	FORK,
	SHUFFLE,
	K_BUG,
	G_PLANT,
	CONVERTER,
	FP_ENTRY,
	FP_EXENTRY,
}

public struct ItemStruct
{
	public ItemID m_itemId;
	public int m_itemLimit;
	public int m_useCost;
	public int m_itemAmount;
	public string m_itemName;
	public string m_itemTex;
	public TileScript.CELL_TYPE m_itemType;
}

public struct achievementEvent
{
	public string m_achievementEventId;
	public int m_achvTotal;
	public bool m_isReported;
}
