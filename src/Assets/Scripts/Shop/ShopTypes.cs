// saved by name
public enum ShopId
{
	/// <summary>
	/// default(ShopId): an entry with no id set reads as NONE
	/// </summary>
	NONE,
	GOLD_1,
	GOLD_2,
	GOLD_3,
	GOLD_4,
	GOLD_5,
	GOLD_FREEGOLD,
	ITEM_1,
	ITEM_2,
	ITEM_3,
	ITEM_4,
	ITEM_5,
	ITEM_6,
	ITEM_LUCKYPACK,
	ITEM_ENERGYAMP,
	ITEM_GOLDBOOST,
	ITEM_MAGNET,
	ITEM_FPTICKET_1,
	ITEM_FPTICKET_2,
	ITEM_FPTICKET_3,
	ITEM_FPTICKET_4,
	ITEM_FPTICKET_5,
	ITEM_FPTICKET_FREE,
}

// SOFT (gold) is the default: gold-priced entries leave it unset
public enum ShopPriceType
{
	SOFT,
	CASH,
}

public enum ShopItemType
{
	PRODUCT,
	SERVICES,
}

/// <summary>
/// one item of a lucky pack and how many of it
/// </summary>
public struct LuckyPackEntry
{
	public ItemID m_itemId;
	public int m_itemAmount;
}
