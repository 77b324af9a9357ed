/*
 * Lazily creates a persistent singleton that builds the shop catalogue and the lucky pack pool,
 * then runs store purchases through IAPAgent. getInstance creates the object and calls init. init
 * fills the lists and starts IAPAgent, whose success callback requests product data; prices are
 * filled in and setShopReady refreshes any open shop popup. A purchase stores the caller's
 * callback, shows a mask and raises m_isPurchasingInProgress before calling the store. The store
 * result clears the flag and routes success to inAppPurchaseSuccess, which grants items or
 * services, reports analytics and fires the callback. Buy limits for in-game-priced items are held
 * per entry and saved as a "ShopId:amount,..." string.
 */
using UnityEngine;
using System.Collections.Generic;
using GlobalDefination;
using GameData;

public class ShopSystem : MonoBehaviour
{
	// STATIC
    protected static ShopSystem m_instance;
	// member variable
	protected List<ShopEntry> m_shopItems;
	/// <summary>
	/// Pool of single power items that getRandomLuckyPacks draws from.
	/// </summary>
	protected List<LuckyPackEntry> m_luckyPackItems;
	
	/// <summary>
	/// Set only by setShopReady, after store products have been loaded.
	/// </summary>
	protected bool m_shopDataLoaded;
	protected bool m_shopDataLoading;
	
	/// <summary>
	/// Guards against starting a second purchase or restore while one is pending with the store.
	/// </summary>
	protected bool m_isPurchasingInProgress;
	protected bool m_isRestoringInProgress;
	
	protected bool m_canProceedPayment;
	
	// call back onInAppPurchasedDone;
	protected PopUpShop.onInAppPurchasedDone m_callback;
	
	protected List<string> m_servicesPurchasedList;
	protected List<string> m_productsPurchasedList;
	protected bool m_consumingPurchasedList;

	/// <summary>
	/// The first call creates a GameObject, adds this component and runs init, so the catalogue
	/// exists before any getter runs. isInstanceReady lets code check for the instance without
	/// creating it.
	/// </summary>
	public static ShopSystem getInstance()
	{
		if( m_instance == null )
		{
			GameObject newObj = new GameObject( "ShopSystem" );
			m_instance = newObj.AddComponent<ShopSystem>();
			m_instance.init();
		}
		return m_instance;
	}
	
	public static bool isInstanceReady()
	{
		return m_instance != null;
	}

	protected void init()
	{
		// Keeps the shop and its pending store callbacks alive across scene loads.
		DontDestroyOnLoad(gameObject);
		
		m_shopItems = new List<ShopEntry>();
        m_shopItems.Add(new ShopEntry{ m_itemName = "5000 Gold", m_shopId = ShopId.GOLD_1, m_itemPriceType = ShopPriceType.CASH, 
			m_itemId = ItemID.GOLD, m_itemAmount = 5000, m_itemTexStr = "iap_gold_01", m_itemTexGBoostStr = "iap_goldboost_01" });
        // This identifier is what findShopItemIndexByIdentifier matches against store product ids,
        // both in price updates and in purchase results.
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.goldpurchase1");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "22000 Gold", m_shopId = ShopId.GOLD_2, m_itemPriceType = ShopPriceType.CASH,
			m_itemId = ItemID.GOLD, m_itemAmount = 22000, m_itemTexStr = "iap_gold_02", m_itemTexGBoostStr = "iap_goldboost_02" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.goldpurchase2");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "60000 Gold", m_shopId = ShopId.GOLD_3, m_itemPriceType = ShopPriceType.CASH,
			m_itemId = ItemID.GOLD, m_itemAmount = 60000, m_itemTexStr = "iap_gold_03", m_itemTexGBoostStr = "iap_goldboost_03" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.goldpurchase3");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "140000 Gold", m_shopId = ShopId.GOLD_4, m_itemPriceType = ShopPriceType.CASH,
			m_itemId = ItemID.GOLD, m_itemAmount = 140000, m_itemTexStr = "iap_gold_04", m_itemTexGBoostStr = "iap_goldboost_04" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.goldpurchase4");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "450000 Gold", m_shopId = ShopId.GOLD_5, m_itemPriceType = ShopPriceType.CASH,
			m_itemId = ItemID.GOLD, m_itemAmount = 450000, m_itemTexStr = "iap_gold_05", m_itemTexGBoostStr = "iap_goldboost_05" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.goldpurchase5");
		
		// Has no identifier, so no store price or purchase result can ever match this entry.
		m_shopItems.Add(new ShopEntry{ m_itemName = "Free Gold", m_shopId = ShopId.GOLD_FREEGOLD, 
			m_itemId = ItemID.GOLD, m_itemAmount = 1, m_itemTexStr = "iap_gold_06" });
		
        // These entries carry an m_itemPriceAmount and no store identifier. newGameSetShop,
        // resetFirstGameShop and setGameShopLimit manage their m_itemBuyLimit.
        m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(40), m_shopId = ShopId.ITEM_1, m_itemPriceAmount = 3000,
			m_itemId = ItemID.FRUIT, m_itemAmount = 3, m_itemTexStr = "iap_item_fruit" });
		
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(41), m_shopId = ShopId.ITEM_2, m_itemPriceAmount = 1500,
			m_itemId = ItemID.FORK, m_itemAmount = 3, m_itemTexStr = "iap_item_blast" });
		
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(42), m_shopId = ShopId.ITEM_3, m_itemPriceAmount = 800,
			m_itemId = ItemID.SHUFFLE, m_itemAmount = 3, m_itemTexStr = "iap_item_shock" });
		
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(21), m_shopId = ShopId.ITEM_4, m_itemPriceAmount = 1200,
			m_itemId = ItemID.K_BUG, m_itemAmount = 3, m_itemTexStr = "iap_item_kill" });
		
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(23), m_shopId = ShopId.ITEM_5, m_itemPriceAmount = 1800,
			m_itemId = ItemID.G_PLANT, m_itemAmount = 3, m_itemTexStr = "iap_item_foster" });
		
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(25), m_shopId = ShopId.ITEM_6, m_itemPriceAmount = 2200,
			m_itemId = ItemID.CONVERTER, m_itemAmount = 3, m_itemTexStr = "iap_item_convert" });
		
		// Sets no m_itemId; checkInventoryReachLimitAfterBuy special-cases this id and checks for
		// a full power-item inventory instead.
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(43), m_shopId = ShopId.ITEM_LUCKYPACK, m_itemPriceAmount = 1400,
			m_itemAmount = 3, m_itemTexStr = "iap_item_lucky"});
		
		// SERVICES entries are bought as non-consumables in triggerInAppPurchase and granted
		// through PlayerSystem.onBuyServicesDone rather than as inventory items.
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(44), m_shopId = ShopId.ITEM_ENERGYAMP, m_itemType = ShopItemType.SERVICES,
			m_itemPriceType = ShopPriceType.CASH, m_itemAmount = 1, m_itemTexStr = "iap_item_engyamp" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.energyamp");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = StringTable.getString(45), m_shopId = ShopId.ITEM_GOLDBOOST, m_itemType = ShopItemType.SERVICES, 
			m_itemPriceType = ShopPriceType.CASH, m_itemAmount = 1, m_itemTexStr = "iap_item_gldboost" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.goldboost");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "Magnet", m_shopId = ShopId.ITEM_MAGNET, m_itemType = ShopItemType.SERVICES, 
			m_itemPriceType = ShopPriceType.CASH, m_itemAmount = 1, m_itemTexStr = "iap_item_wormhole" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.magnet");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "FP Ticket 1", m_shopId = ShopId.ITEM_FPTICKET_1, m_itemPriceType = ShopPriceType.CASH, 
			m_itemId = ItemID.FP_EXENTRY, m_itemAmount = 10, m_itemTexStr = "iap_spark_01" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.ticketpurchase1");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "FP Ticket 2", m_shopId = ShopId.ITEM_FPTICKET_2, m_itemPriceType = ShopPriceType.CASH, 
			m_itemId = ItemID.FP_EXENTRY, m_itemAmount = 25, m_itemTexStr = "iap_spark_02" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.ticketpurchase2");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "FP Ticket 3", m_shopId = ShopId.ITEM_FPTICKET_3, m_itemPriceType = ShopPriceType.CASH, 
			m_itemId = ItemID.FP_EXENTRY, m_itemAmount = 50, m_itemTexStr = "iap_spark_03" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.ticketpurchase3");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "FP Ticket 4", m_shopId = ShopId.ITEM_FPTICKET_4, m_itemPriceType = ShopPriceType.CASH, 
			m_itemId = ItemID.FP_EXENTRY, m_itemAmount = 100, m_itemTexStr = "iap_spark_04" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.ticketpurchase4");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "FP Ticket 5", m_shopId = ShopId.ITEM_FPTICKET_5, m_itemPriceType = ShopPriceType.CASH, 
			m_itemId = ItemID.FP_EXENTRY, m_itemAmount = 200, m_itemTexStr = "iap_spark_05" });
        m_shopItems[m_shopItems.Count - 1].setIdentifier("com.evmevan.alienhive.ticketpurchase5");
		
		m_shopItems.Add(new ShopEntry{ m_itemName = "Free Spark", m_shopId = ShopId.ITEM_FPTICKET_FREE, 
			m_itemId = ItemID.FP_EXENTRY, m_itemAmount = 1, m_itemTexStr = "iap_spark_free" });

		// One of each of the six power items, amount 1 each.
		m_luckyPackItems = new List<LuckyPackEntry>();
		m_luckyPackItems.Add( new LuckyPackEntry{ m_itemId = ItemID.FRUIT, m_itemAmount = 1 } );
		m_luckyPackItems.Add( new LuckyPackEntry{ m_itemId = ItemID.FORK, m_itemAmount = 1 } );
		m_luckyPackItems.Add( new LuckyPackEntry{ m_itemId = ItemID.SHUFFLE, m_itemAmount = 1 } );
		m_luckyPackItems.Add( new LuckyPackEntry{ m_itemId = ItemID.K_BUG, m_itemAmount = 1 } );
		m_luckyPackItems.Add( new LuckyPackEntry{ m_itemId = ItemID.G_PLANT, m_itemAmount = 1 } );
		m_luckyPackItems.Add( new LuckyPackEntry{ m_itemId = ItemID.CONVERTER, m_itemAmount = 1 } );
		
		m_isPurchasingInProgress = false;
		m_isRestoringInProgress = false;
		m_shopDataLoading = false;
		
		m_servicesPurchasedList = new List<string>();
		m_productsPurchasedList = new List<string>();
		
		// Called last, so the catalogue is complete before onInit can request store data and
		// insert prices.
		IAPAgent.Instance.init( onInit, "YOUR_STORE_LICENSE_PUBLIC_KEY" );
	}

	/// <summary>
	/// On failure this only logs. Nothing retries, so the shop stays not loaded and prices stay
	/// unset.
	/// </summary>
	private void onInit( IAPCode result, string _error )
	{
		if( result == IAPCode.SUCCESS )
		{
			loadAllIAPData();
		}
		else
		{
			Debug.LogWarning( "InitIAPFail with Error:  "+ _error );
		}
	}
	
	// Property
	public bool isShopCanMakePayment
	{
		get
		{
			return true;
		}
	}
	
	/// <summary>
	/// Marks the data as loaded and pushes the newly filled cash prices to the shop popup if it is
	/// currently open.
	/// </summary>
	public void setShopReady()
	{
		m_shopDataLoading = false;
		m_shopDataLoaded = true;
		
		PopUpShop shopPop = PopUpManager.getInstance().getPopUpByType( PopType.POP_SHOP ) as PopUpShop;
		if( shopPop != null )
		{
			shopPop.updateAllCashProductPrice();
		}
	}
	
	public int getLuckyPacksLength()
	{
		return m_luckyPackItems.Count;
	}
	
	/// <summary>
	/// Draws without replacement from a copy of the pool, so the entries are distinct. For example,
	/// _amount 3 returns 3 of the 6 items. Zero or a negative value returns an empty array. More
	/// than 6 empties the copy, and the next draw indexes an empty list and throws.
	/// </summary>
	public LuckyPackEntry[] getRandomLuckyPacks( int _amount )
	{
		List<LuckyPackEntry> tmpLuckyPackItems = new List<LuckyPackEntry>();
		tmpLuckyPackItems.AddRange( m_luckyPackItems.ToArray() );
		
		List<LuckyPackEntry> luckyPacks = new List<LuckyPackEntry>();
		for( int i = 0; i < _amount; ++i )
		{
			int randomId = Random.Range( 0, tmpLuckyPackItems.Count );
			luckyPacks.Add( tmpLuckyPackItems[ randomId ] );
			tmpLuckyPackItems.RemoveAt( randomId );
		}
		
		return luckyPacks.ToArray();
	}
	
	/// <summary>
	/// Reports the limit through _limit. It returns true when the remaining buy count is 0, and
	/// also for an unknown id, which reports 0.
	/// </summary>
	public bool checkIsShopItemLimitReach( ShopId _shopId, out int _limit )
	{
		_limit = 0;
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			_limit = m_shopItems[ itemIndex ].m_itemBuyLimit;
			return m_shopItems[ itemIndex ].m_itemBuyLimit == 0;
		}
		
		return true;
	}
	
	/// <summary>
	/// Sets the starting limits: ITEM_1 and ITEM_2 get 5 and the other five ids get 10, matched by
	/// position in the two arrays. Every id must exist in the catalogue, or the -1 index throws.
	/// </summary>
	public void newGameSetShop()
	{
		ShopId[] itemIds = { ShopId.ITEM_1
							, ShopId.ITEM_2
							, ShopId.ITEM_3
							, ShopId.ITEM_4
							, ShopId.ITEM_5
							, ShopId.ITEM_6
							, ShopId.ITEM_LUCKYPACK };

		int[] itemAmounts = { 5,5,10,10,10,10,10 };
		
		for( int i = 0; i < itemIds.Length; ++i )
		{
			int itemIndex = findShopItemIndex(itemIds[i]);
			ShopEntry nowItem = m_shopItems[itemIndex];
			nowItem.m_itemBuyLimit = itemAmounts[i];
			m_shopItems[itemIndex] = nowItem;
		}
	}
	
	/// <summary>
	/// Zeroes ITEM_3 to ITEM_6 and the lucky pack, which then read as limit reached, and leaves
	/// ITEM_1 and ITEM_2 unchanged.
	/// </summary>
	public void resetFirstGameShop()
	{
		ShopId[] itemIds = { ShopId.ITEM_3
							, ShopId.ITEM_4
							, ShopId.ITEM_5
							, ShopId.ITEM_6
							, ShopId.ITEM_LUCKYPACK };

		for( int i = 0; i < itemIds.Length; ++i )
		{
			int itemIndex = findShopItemIndex(itemIds[i]);
			ShopEntry nowItem = m_shopItems[itemIndex];
			nowItem.m_itemBuyLimit = 0;
			m_shopItems[itemIndex] = nowItem;
		}
	}
	
	/// <summary>
	/// Parses the string written by getGameShopLimitStr, for example "ITEM_1:4,ITEM_2:5". Any bad
	/// part, such as an unknown enum name, a missing ':' or a non-number, throws. The catch then
	/// resets all seven limits to the new-game values, overwriting pairs that were already applied.
	/// </summary>
	public void setGameShopLimit( string _json )
	{
		// ShopId:amount, ShopId:amount, .....
		try
		{
			string[] datas = _json.Split(',');
			for( int i = 0; i < datas.Length; ++i )
			{
				string[] eachDatas = datas[i].Split(':');
				ShopId shopId = (ShopId)System.Enum.Parse( typeof( ShopId ), eachDatas[0] );
				
				int itemIndex = findShopItemIndex(shopId);
				ShopEntry nowItem = m_shopItems[ itemIndex ];
				nowItem.m_itemBuyLimit = int.Parse( eachDatas[1] );
				m_shopItems[ itemIndex ] = nowItem;
			}
		}
		catch
		{
			newGameSetShop();
			Debug.LogError( "GameShopLimit Corrupt: reset to normal game");
		}
	}
	
	/// <summary>
	/// Services never fill the inventory, so they return false. An unknown id is treated as full.
	/// For the lucky pack, whose contents are random, the check is whether the power-item inventory
	/// is already full.
	/// </summary>
	public bool checkInventoryReachLimitAfterBuy( ShopId _shopId )
	{
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			if( m_shopItems[ itemIndex ].m_itemType == ShopItemType.PRODUCT )
			{
				if( _shopId == ShopId.ITEM_LUCKYPACK )
				{
					return PlayerSystem.getInstance().getInventory().checkPowerItemisFull();
				}
				else
				{
					return ! PlayerSystem.getInstance().getInventory().checkCanAddItem( m_shopItems[ itemIndex ].m_itemId, 
																						m_shopItems[ itemIndex ].m_itemAmount );
				}
			}
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Writes pairs in a fixed order without spaces, such as "ITEM_1:5,ITEM_2:5,ITEM_3:10,...",
	/// which setGameShopLimit reads back.
	/// </summary>
	public string getGameShopLimitStr()
	{
		ShopId[] itemIds = { ShopId.ITEM_1
							, ShopId.ITEM_2
							, ShopId.ITEM_3
							, ShopId.ITEM_4
							, ShopId.ITEM_5
							, ShopId.ITEM_6
							, ShopId.ITEM_LUCKYPACK };
		string[] buyLimits = new string[itemIds.Length];
		
		for( int i = 0; i < itemIds.Length; ++i )
		{
			int itemIndex = findShopItemIndex(itemIds[i]);
			buyLimits[i] = m_shopItems[itemIndex].m_shopId.ToString() + ":" + m_shopItems[itemIndex].m_itemBuyLimit.ToString(); 
		}
		
		return string.Join( ",", buyLimits );
	}
	
	/// <summary>
	/// Decrements only while positive, so the limit stops at 0, which checkIsShopItemLimitReach
	/// treats as reached.
	/// </summary>
	public void onBuyShopItemSuccess( ShopId _shopId )
	{
		int itemIndex = findShopItemIndex(_shopId);
		if( itemIndex != -1 )
		{
			ShopEntry nowItem = m_shopItems[itemIndex];
			if( nowItem.m_itemBuyLimit > 0 )
			{
				nowItem.m_itemBuyLimit--;
				m_shopItems[itemIndex] = nowItem;
			}
		}
	}
	
	public LuckyPackEntry getLuckyPackByIndex( int _index )
	{
		return m_luckyPackItems[_index];
	}
	
	/// <summary>
	/// Uses the gold-boost texture only while the booster setting is on and the entry defines a
	/// non-empty boost texture. An unknown id returns an empty string.
	/// </summary>
	public string getShopItemTextureById( ShopId _shopId )
	{
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			if( PlayerSystem.getInstance().getSetting().isGoldBoosterOn() && m_shopItems[itemIndex].m_itemTexGBoostStr != string.Empty )
			{
				return m_shopItems[itemIndex].m_itemTexGBoostStr;
			}
			else
			{
				return m_shopItems[itemIndex].m_itemTexStr; 
			}			
		}
		return string.Empty;
	}
	
	/// <summary>
	/// The display price is set by insertDisplayPriceToShopItems once store products load.
	/// </summary>
	public string getShopItemPriceById( ShopId _shopId)
	{
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			return m_shopItems[itemIndex].m_itemDisplayPrice;
		}
		return string.Empty;
	}
	
	/// <summary>
	/// An unknown id is reported as a product.
	/// </summary>
	public bool isShopItemProduct( ShopId _shopId )
	{
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			return m_shopItems[ itemIndex ].m_itemType == ShopItemType.PRODUCT;
		}
		return true;
	}
	
	public string getShopItemDisabledLayerName()
	{
		return "iap_item_purchased";
	}
	
	public string getShopItemNameById( ShopId _shopId )
	{
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			return m_shopItems[itemIndex].m_itemName;
		}
		return string.Empty;
	}
	
	public ShopEntry getShopEntryById( ShopId _shopId )
	{
		int itemIndex = findShopItemIndex( _shopId );
		if( itemIndex != -1 )
		{
			return m_shopItems[itemIndex];
		}
		return new ShopEntry();
	}
	
	/// <summary>
	/// FindIndex returns the first matching entry, or -1 when none matches, which every caller
	/// checks for.
	/// </summary>
	protected int findShopItemIndex( ShopId _shopId )
	{
		return m_shopItems.FindIndex( delegate( ShopEntry ni ) { return ni.m_shopId == _shopId; } );
	}
	
	protected int findShopItemIndexByIdentifier( string _identifier )
	{
		return m_shopItems.FindIndex( delegate( ShopEntry ni ) { return ni.Indentifier == _identifier; } );
	}
	
	public bool isPurchasing
	{
		get
		{
			return m_isPurchasingInProgress;
		}
	}
	
	public bool isRestoring
	{
		get
		{
			return m_isRestoringInProgress;
		}
	}
	
	/// <summary>
	/// Clears the callback as well, so a later purchase cannot fire a stale one.
	/// </summary>
	public void inAppPurchaseDone()
	{
		m_isPurchasingInProgress = false;
		PopUpManager.getInstance().setMaskBackToBehindPop();
		m_callback = null;
	}
	
	protected bool isProductIdProduct( string _productIdentifier )
	{
		int itemIndex = findShopItemIndexByIdentifier(_productIdentifier);
		if( itemIndex != -1 )
		{
			return m_shopItems[itemIndex].m_itemType == ShopItemType.PRODUCT;
		}
		
		return false;
	}
	
	protected bool isProductIdService( string _productIdentifier )
	{
		int itemIndex = findShopItemIndexByIdentifier(_productIdentifier);
		if( itemIndex != -1 )
		{
			return m_shopItems[itemIndex].m_itemType == ShopItemType.SERVICES;
		}
		
		return false;
	}
	
	/// <summary>
	/// Used both for live purchases and for restores. Restores pass an empty transaction id, which
	/// skips the analytics events. The grant happens before the callback, so the callback sees the
	/// updated inventory. An unknown identifier only logs and leaves the flag and mask as they are.
	/// </summary>
	public void inAppPurchaseSuccess( string _productIdentifier, string _transIdentifier )
	{
		int itemIndex = findShopItemIndexByIdentifier(_productIdentifier);
		if( itemIndex != -1 )
		{
			if( m_shopItems[itemIndex].m_itemType == ShopItemType.PRODUCT )
			{
				int gotAmount = m_shopItems[itemIndex].m_itemAmount;
				if( m_shopItems[itemIndex].m_itemId == ItemID.GOLD && PlayerSystem.getInstance().getSetting().isGoldBoosterOn() )
				{
					// The gold booster adds half, truncated. For example, 5000 becomes 5000 + 2500
					// = 7500.
					gotAmount += (int)(gotAmount * 0.5f);
				}
				
				PlayerSystem.getInstance().getInventory().addItemAmount( m_shopItems[itemIndex].m_itemId, gotAmount );
				
				// GA
				if( !string.IsNullOrEmpty(_transIdentifier) )
				{
					GAAgent.Instance.sendEcommerceEvent( _transIdentifier, 
						m_shopItems[itemIndex].m_shopId.ToString(),
						_productIdentifier,
						"PRODUCT",
						m_shopItems[itemIndex].m_currencyCode,
						m_shopItems[itemIndex].m_currencyAmount,
						0.0,
						0.0,
						m_shopItems[itemIndex].m_currencyAmount );
				}
			}
			else
			{
				PlayerSystem.getInstance().onBuyServicesDone( m_shopItems[itemIndex].m_shopId );
				
				// GA
				if( !string.IsNullOrEmpty(_transIdentifier) )
				{
					GAAgent.Instance.sendEcommerceEvent( _transIdentifier, 
						m_shopItems[itemIndex].m_shopId.ToString(),
						_productIdentifier,
						"SERVICE",
						m_shopItems[itemIndex].m_currencyCode,
						m_shopItems[itemIndex].m_currencyAmount,
						0.0,
						0.0,
						m_shopItems[itemIndex].m_currencyAmount );
				}
			}
			
			if( m_callback != null )
			{
				m_callback(m_shopItems[itemIndex]);
			}
			
			inAppPurchaseDone();
		}
		else
		{
			LogUtil.Log( "No Such Product Identifier: "+_productIdentifier );
		}
	}

	/// <summary>
	/// Stores the formatted price for display, along with the currency code and amount that the
	/// analytics events later read. An unknown id only logs.
	/// </summary>
	public void insertDisplayPriceToShopItems( string _productIdentifier, string _formattedPrice , string _currencyCode, double _currencyAmount )
	{
		int itemIndex = findShopItemIndexByIdentifier(_productIdentifier);
		if( itemIndex != -1 )
		{
			m_shopItems[itemIndex].m_itemDisplayPrice = _formattedPrice;
			m_shopItems[itemIndex].setCurrencyInfo( _currencyCode, _currencyAmount );
		}
		else
		{
			LogUtil.Log( "No Such Product Identifier: "+_productIdentifier );
		}
	}

	/// <summary>
	/// Requests every registered identifier from the store. On failure the callback does nothing,
	/// so setShopReady runs only after a successful load. This is also called again when a purchase
	/// reports products not yet loaded.
	/// </summary>
	protected void loadAllIAPData()
	{
		IAPAgent.Instance.requestIAPProduct( ShopEntry.ShopIdentifierList.ToArray(), delegate( IAPCode result, string _error, List<IAPProduct> products ) {
			if( result == IAPCode.SUCCESS )
			{
				for( int i = 0; i < products.Count; ++i )
				{
					insertDisplayPriceToShopItems( products[i].m_id, products[i].m_formattedPrice, products[i].m_currencyCode, products[i].m_currencyAmount );
				}
	
				getInstance().setShopReady();
			}
		} );
	}

	/// <summary>
	/// Ignored while a purchase is pending, and also for an id not in the catalogue. The flag is
	/// raised before the store call so that repeated taps return early. Service entries go through
	/// the non-consumable purchase; everything else goes through the consumable one.
	/// </summary>
	public void triggerInAppPurchase( ShopId _shopId, PopUpShop.onInAppPurchasedDone _callback )
	{
		if( m_isPurchasingInProgress ) return;
		
		int shopEntryIndex = findShopItemIndex( _shopId );
		if( shopEntryIndex != -1 )
		{
			m_callback = _callback;
			PopUpManager.getInstance().startMaskFadeInScreen( null, 1.0f, 0.5f, StringTable.getString(50) );
			m_isPurchasingInProgress = true;
			
			if( getInstance().isProductIdService(m_shopItems[shopEntryIndex].Indentifier) )
				IAPAgent.Instance.purchaseNonConsumableItem( m_shopItems[shopEntryIndex].Indentifier, onPurchaseResult );
			else
				IAPAgent.Instance.purchaseComsumableItem( m_shopItems[shopEntryIndex].Indentifier, onPurchaseResult );
		}
	}


	/// <summary>
	/// The flag and mask are cleared first on every result. ITEM_ALREADY_PURCHASED is handled like
	/// SUCCESS, so the entry is granted through inAppPurchaseSuccess.
	/// </summary>
	private void onPurchaseResult( IAPCode result, string _error, string _productId, string _transId )
	{
		m_isPurchasingInProgress = false;
		PopUpManager.getInstance().setMaskBackToBehindPop();
		
		if( result == IAPCode.SUCCESS || result == IAPCode.ITEM_ALREADY_PURCHASED )
		{
			inAppPurchaseSuccess( _productId, _transId );
		}
		else if( result == IAPCode.PLUGIN_ERROR_MSG )
		{
			PluginAgent.Instance.callDialogBox( StringTable.getString(47), _error, StringTable.getString(49), null );
		}
		else
		{
			showErrorMessage( result );
		}
	}

	/// <summary>
	/// Maps the known failure codes to dialogs; any other code shows nothing.
	/// PRODUCTS_NOTYET_LOADED also requests product data again.
	/// </summary>
	private void showErrorMessage( IAPCode code )
	{
		if( IAPCode.INITIALIZATION_INCOMPLETE == code )
		{
			PluginAgent.Instance.callDialogBox( StringTable.getString(47), 
				StringTable.getString(48), 
				StringTable.getString(49),
				null );
		}
		else if( IAPCode.PRODUCTS_NOTYET_LOADED == code )
		{
			PluginAgent.Instance.callDialogBox( StringTable.getString(47), 
				StringTable.getString(48), 
				StringTable.getString(49),
				null  );
			loadAllIAPData();
		}
		else if( IAPCode.INTERNET_CONNECTION == code )
		{
			PluginAgent.Instance.callDialogBox( StringTable.getString(47), 
				StringTable.getString(53), 
				StringTable.getString(49),
				null  );
		}
		else if( IAPCode.IAP_NOT_ENABLE == code )
		{
			PluginAgent.Instance.callDialogBox( StringTable.getString(47), 
				StringTable.getString(63), 
				StringTable.getString(49),
				null  );
		}
	}
	
	/// <summary>
	/// Ignored while a restore is pending. The mask and flag are set before the store call.
	/// </summary>
	public void triggerRestorePurchases()
	{
		if( m_isRestoringInProgress ) return;
		PopUpManager.getInstance().startMaskFadeInScreen( null, 1.0f, 0.5f, StringTable.getString(51) );
		m_isRestoringInProgress = true;
		IAPAgent.Instance.restorePurchases( onRestoreResult );
	}


	/// <summary>
	/// Each restored id is granted through inAppPurchaseSuccess with an empty transaction id, so no
	/// analytics are sent. The success dialog and sound play even when the list is empty, and the
	/// in-game panel is refreshed if it exists.
	/// </summary>
	private void onRestoreResult( IAPCode result, string _error, List<string> _restoreProducts )
	{
		m_isRestoringInProgress = false;
		PopUpManager.getInstance().setMaskBackToBehindPop();
		Debug.Log( "onRestoreResult: "+result.ToString() );
	
		if( result == IAPCode.SUCCESS )
		{
			for( int i = 0; i < _restoreProducts.Count; ++i )
			{
				Debug.Log( "Restore Id: "+_restoreProducts[i] );
				inAppPurchaseSuccess( _restoreProducts[i], string.Empty );
			}
			
			string msg = StringTable.getString(52);
			
			PluginAgent.Instance.callDialogBox( string.Empty, msg, StringTable.getString(49) );
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect( Audio.ITEMS_PURCHASED );
			
			if( GameSystem.InGamePanel != null )
			{
				GameSystem.InGamePanel.onRefreshUiPanel();
			}
		}
		else if( result == IAPCode.PLUGIN_ERROR_MSG )
		{
			PluginAgent.Instance.callDialogBox( StringTable.getString(47), _error, StringTable.getString(49), null  );
		}
		else
		{
			showErrorMessage( result );
		}
	}
}
