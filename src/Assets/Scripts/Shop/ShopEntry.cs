using System.Collections.Generic;

public class ShopEntry
{
    //---- All integer to represent IAP or bought via internal resources
    public string m_itemName;
    public ShopId m_shopId;
    public string m_itemTexStr;
    public string m_itemTexGBoostStr;
    public string m_itemDisplayPrice;

    public ShopPriceType m_itemPriceType;
    public ShopItemType m_itemType;
    public int m_itemPriceAmount;   
    public ItemID m_itemId;
    public int m_itemAmount;
    public int m_itemBuyLimit;

    // Prevent Cheat from copying data of other users, e.g. pinvantory
    protected string m_identifier;
    protected string m_securityCode;

    // public for debugging
    public string m_currencyCode;
    public double m_currencyAmount;
    
    // Use global list of Identifiers to identify that if all identifiers are unique
    protected static List<string> m_shopIdentifiers = new List<string> ();

    public ShopEntry()
    {
        // default value
        m_itemTexGBoostStr = string.Empty;
        m_itemDisplayPrice = "...";
        m_itemBuyLimit = -1;

        m_currencyCode = "USD";
        m_currencyAmount = 0.0;
    }
    
    // We will set one at the time
    public void setIdentifier (string _bundleInd)
    {
        m_identifier = _bundleInd;
        m_shopIdentifiers.Add (_bundleInd);

        // Security: hash of the entry data, checked later by verifyIdentifier
        m_securityCode = Util.getMd5Hash( getInputHashStr() );
    }

    public void setCurrencyInfo (string _code, double _amount)
    {
        m_currencyCode = _code;
        m_currencyAmount = _amount;
    }

    public bool verifyIdentifier()
    {
        return Util.verifyMd5Hash (getInputHashStr(), m_securityCode);
    }

    protected string getInputHashStr()
    {
        // Integer halving makes amounts 10 and 11 both contribute "5", so a change within such a
        // pair leaves the hash unchanged. Price and currency fields are not part of it.
        return m_shopId.ToString() + "|" + m_itemName + "," + m_identifier + ":" + m_itemId.ToString() + "*" + (m_itemAmount/2).ToString();
    }

    public string Indentifier { get { return m_identifier; } }
    public static List<string> ShopIdentifierList { get { return m_shopIdentifiers; } }
}
