/*
 * Holds the player's item counts in a list built from a fixed catalogue, loads them from
 * per-player saved string data and writes them back. init must run before anything else: it builds
 * the catalogue, reads the stored string, parses it by its version prefix, and resets and saves at
 * once when nothing is stored or the old format fails its checks. Every accessor looks an entry up
 * by item id and returns a default when the id is absent. Save writes the list, ShopSystem's
 * shop-limit text and an MD5 hash of both.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using GameModule;

public class PlayerInventory
{
	/// <summary>
	/// Version prefix of the saved string; set to 1 on reset and after a version 0 load succeeds.
	/// </summary>
	protected int m_version;
	/// <summary>
	/// One entry per catalogue item, filled by initInventoryData; amounts change only through
	/// setItemAmount and addItemAmount.
	/// </summary>
	protected List<ItemStruct> m_inviData;
	
	public PlayerInventory()
	{
	}
	
	/// <summary>
	/// Rebuilding the catalogue first means a repeated call discards all in-memory amounts before
	/// reloading.
	/// </summary>
	public void init()
	{
		initInventoryData();

		// Stored layout is "version|inventory|hash"; an empty default means no save exists yet for
		// this player.
		string _storedString = PlayerSaveSystem.getInstance().getStringData(PlayerSystem.CurrentPlayer + "_hSI", string.Empty);
		
		LogUtil.Log("Load Inventory Data: " + _storedString);
		
		bool _tampered = false;
		if(_storedString != string.Empty)
		{
			// Field 1 is the inventory text and field 2 its hash, e.g.
			// "1|GOLD:100,FRUIT:3;<shop>|<hash>".
			string[] _rawString = _storedString.Split('|');
			m_version = int.Parse(_rawString[0]);
			
			//check version
			switch(m_version)
			{
				// Only version 0 checks the hash; a mismatch or a parse failure marks the data as
				// tampered so it is reset below.
				case 0: //old before full sync
					//Verify checksum
					if(Util.verifyMd5Hash(_rawString[1],_rawString[2]))
					{
						if(!processInventoryString_0(_rawString[1])) //revert inventory to default
						{
							_tampered = true;
						}else{
							// After a successful version 0 load, the data is saved straight away
							// so the next load takes the version 1 path.
							m_version = 1;
							Save(); //store new version
						}
					}else{
						_tampered = true;
					}
					break;
				case 1: //full sync
				// Version 1 and any unknown version parse without a hash check, and the parse
				// result is not used here.
				default:
					processInventoryString(_rawString[1]);
					break;
			}
		}
		
		// Reset and save cover both a missing save and rejected version 0 data.
		if(_storedString == string.Empty || _tampered)
		{
			resetInventory();
			
			Save();
		}
	}
	
	protected void initInventoryData()
	{
		// Limits cap amounts: GOLD allows 9999999, most power items 30, FP_ENTRY 5 and FP_EXENTRY
		// 999.
		m_inviData = new List<ItemStruct>();
		//		name = item name
		//		tex_name = UI element name
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.GOLD, m_itemLimit = 9999999, m_useCost = 1, m_itemName = StringTable.getString(46), m_itemTex = string.Empty, m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.FRUIT, m_itemLimit = 30, m_useCost = 1, m_itemName = StringTable.getString(40), m_itemTex = "end_bns_fruit", m_itemType = TileScript.CELL_TYPE.FRUIT_05});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.FORK, m_itemLimit = 30, m_useCost = 1, m_itemName = StringTable.getString(41), m_itemTex = "end_bns_blaster", m_itemType = TileScript.CELL_TYPE.COMBINED_FREEZEDBUG});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.SHUFFLE, m_itemLimit = 30, m_useCost = 1, m_itemName = StringTable.getString(42), m_itemTex = "end_bns_shockwave", m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.K_BUG, m_itemLimit = 30, m_useCost = 1, m_itemName = StringTable.getString(21), m_itemTex = "end_bns_killer", m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.G_PLANT, m_itemLimit = 30, m_useCost = 1, m_itemName = StringTable.getString(23), m_itemTex = "end_bns_foster", m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.CONVERTER, m_itemLimit = 30, m_useCost = 1, m_itemName = StringTable.getString(25), m_itemTex = "end_bns_converter", m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.FP_ENTRY, m_itemLimit = 5, m_useCost = 1, m_itemName = "Sparks", m_itemTex = "end_bns_converter", m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
		m_inviData.Add(new ItemStruct{m_itemId = ItemID.FP_EXENTRY, m_itemLimit = 999, m_useCost = 1, m_itemName = "Sparks", m_itemTex = "end_bns_converter", m_itemType = TileScript.CELL_TYPE.EMPTY_SLOT});
	}
	
	/// <summary>
	/// Resets the in copy of player inventory into tutorial version
	/// </summary>
	public void resetTutorialInventory()
	{
		// Sets amounts in memory only; nothing is saved, so reloadAfterTutorialInventory can bring
		// the stored amounts back.
		m_version = 1; //still containing all
		
		setItemAmount(ItemID.GOLD,8000);
		setItemAmount(ItemID.FRUIT,1);
		setItemAmount(ItemID.FORK,0);
		setItemAmount(ItemID.SHUFFLE,0);
		setItemAmount(ItemID.K_BUG,0);
		setItemAmount(ItemID.G_PLANT,0);
		setItemAmount(ItemID.CONVERTER,0);
		setItemAmount(ItemID.FP_ENTRY,5);
		setItemAmount(ItemID.FP_EXENTRY,0);
	}
	
	public void reloadAfterTutorialInventory()
	{
		// init rebuilds the list and reloads from storage, which replaces the tutorial amounts.
		init();
	}
	
	/// <summary>
	/// Resets the inventory.
	/// </summary>
	protected void resetInventory()
	{
		// setItemAmount leaves ids that are not in the catalogue untouched.
		m_version = 1; //still containing all
		
		setItemAmount(ItemID.GOLD,0);
		setItemAmount(ItemID.FRUIT,0);
		setItemAmount(ItemID.FORK,0);
		setItemAmount(ItemID.SHUFFLE,0);
		setItemAmount(ItemID.K_BUG,0);
		setItemAmount(ItemID.G_PLANT,0);
		setItemAmount(ItemID.CONVERTER,0);
		setItemAmount(ItemID.FP_ENTRY,0);
		setItemAmount(ItemID.FP_EXENTRY,0);
	}
	
	protected bool processInventoryString_0(string _input)
	{
		try
		{
			// Expects "ID:amount,ID:amount;shopLimit"; ids are ItemID names, so "FRUIT:3" sets
			// FRUIT to 3 after Util.encryptInt.
			string[] _invStr = _input.Split(';');
			string[] itemArray = _invStr[0].Split(',');
				
			foreach(string itemData in itemArray)
			{
				string[] itemDatainfo = itemData.Split(':');
				setItemAmount( (ItemID)(int) Enum.Parse( typeof(ItemID), itemDatainfo[0]),Util.encryptInt(int.Parse(itemDatainfo[1])));
			}
			
			//if convert from old, default 5
			setItemAmount(ItemID.FP_ENTRY,5);
			setItemAmount(ItemID.FP_EXENTRY,0);
			
			ShopSystem.getInstance().setGameShopLimit(_invStr[1]);
			return true;
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
	}
	
	protected bool processInventoryString(string _input)
	{
		try
		{
			string[] _invStr = _input.Split(';');
			string[] itemArray = _invStr[0].Split(',');
				
			foreach(string itemData in itemArray)
			{
				// Each entry has its own catch: a bad entry is logged and skipped while the rest
				// still load.
				try
				{
					string[] itemDatainfo = itemData.Split(':');
					setItemAmount( (ItemID)(int) Enum.Parse( typeof(ItemID), itemDatainfo[0]),Util.encryptInt(int.Parse(itemDatainfo[1])));
				}catch{
					
					Debug.LogError("Inventory Data Transform Error: " + itemData);
				}
			}
			
			// A missing ";shop" part throws here, so the method returns false after the items are
			// already set.
			ShopSystem.getInstance().setGameShopLimit(_invStr[1]);
			return true;
		}
		catch(Exception e)
		{
			Debug.Log(e.ToString());
			return false;
		}
	}
	
	public void Save()
	{
		string _invStr = getInventoryString();
		
		// Produces "version|inventory|hash"; the hash covers only the inventory text, matching the
		// version 0 check in init.
		string _savedString = m_version.ToString() + '|';
		_savedString += _invStr + '|';
		_savedString += Util.getMd5Hash( _invStr );
		
		PlayerSaveSystem.getInstance().setStringData(PlayerSystem.CurrentPlayer + "_hSI",_savedString);
	}
	
	protected string getInventoryString()
	{
		string _output = string.Empty;		
		List<string> inventoryString = new List<string>();
		
		foreach(ItemStruct _stru in m_inviData)
		{
			// Writes ItemID names so Enum.Parse reads them back; amounts pass through
			// Util.decryptInt, the counterpart of the encryptInt applied on load.
			inventoryString.Add(_stru.m_itemId.ToString() + ':' + Util.decryptInt(_stru.m_itemAmount).ToString());
		}
		
		_output += string.Join(",",inventoryString.ToArray());
		
		//now shopping timeline
		_output += ';';
		
		_output += ShopSystem.getInstance().getGameShopLimitStr();

		return _output;
	}
	
	public int getItemAmount( ItemID _itemId )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			return m_inviData[index].m_itemAmount;
		}
		return 0;
	}
	
	public string getItemName( ItemID _itemId )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			return m_inviData[index].m_itemName;
		}
		return "Unknown";
	}
	
	public string getItemTexName( ItemID _itemId )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			return m_inviData[index].m_itemTex;
		}
		return string.Empty;
	}
	
	public TileScript.CELL_TYPE getItemCellTypeName( ItemID _itemId )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			return m_inviData[index].m_itemType;
		}
		return TileScript.CELL_TYPE.EMPTY_SLOT;
	}
	/// <summary>
	/// Checks if the item is enough.
	/// </summary>
	/// <returns><c>true</c>, if item enough was ised, <c>false</c> otherwise.</returns>
	/// <param name="_itemId">_item identifier.</param>
	/// <param name="_amount">_amount.</param>
	public bool isItemEnough( ItemID _itemId, int _amount )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			// Compares against the amount as stored in the entry.
			return m_inviData[index].m_itemAmount >= _amount;
		}
		return false;
	}
	
	public bool isItemReachMax( ItemID _itemId )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			return m_inviData[index].m_itemAmount >= m_inviData[index].m_itemLimit;
		}
		return false;
	}
	
	public int getItemUseCost( ItemID _itemId )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			return m_inviData[index].m_useCost;
		}
		return 0;
	}
	
	/// <summary>
	/// Clamps to 0..limit: FRUIT at 28 plus 5 becomes 30, and 28 minus 40 becomes 0. Returns false
	/// only when the id is not in the catalogue.
	/// </summary>
	public bool addItemAmount( ItemID _itemId , int _amount )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			ItemStruct _tmp = m_inviData[index]; 
			_tmp.m_itemAmount += _amount;
			if(_tmp.m_itemAmount > _tmp.m_itemLimit)
			{
				_tmp.m_itemAmount = _tmp.m_itemLimit;
			}else if(_tmp.m_itemAmount < 0)
			{
				_tmp.m_itemAmount = 0;
			}
			m_inviData[index] = _tmp;
			return true;
		}
		return false;
	}
	
	public bool checkCanAddItem( ItemID _itemId , int _amount )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			// No clamping here: 28 plus 5 against a limit of 30 gives false.
			return (m_inviData[index].m_itemAmount + _amount) <= (m_inviData[index].m_itemLimit);
		}
		return false;
	}
	
	/// <summary>
	/// Returns true when every item other than GOLD, FP_ENTRY and FP_EXENTRY has reached its limit;
	/// an empty list also gives true.
	/// </summary>
	public bool checkPowerItemisFull()
	{
		//skip gold
		for(int i=0; i < m_inviData.Count; i++)
		{
			if(m_inviData[i].m_itemId == ItemID.GOLD || m_inviData[i].m_itemId == ItemID.FP_ENTRY || m_inviData[i].m_itemId == ItemID.FP_EXENTRY)
			{
				continue;
			}
			if(m_inviData[i].m_itemAmount < m_inviData[i].m_itemLimit)
			{
				return false;	
			}
		}
		
		//full;
		return true;
	}
	
	protected bool setItemAmount( ItemID _itemId , int _amount )
	{
		int index = findItemIndex(_itemId);
		if(index != -1)
		{
			// The entry is copied, changed and stored back at the same index, so the change lands
			// in the list.
			ItemStruct _tmp = m_inviData[index]; 
			_tmp.m_itemAmount = _amount;
			// Only the upper limit is enforced; negative amounts are kept.
			if(_tmp.m_itemAmount > _tmp.m_itemLimit)
			{
				_tmp.m_itemAmount = _tmp.m_itemLimit;
			}
			
			m_inviData[index] = _tmp;
			return true;
		}
		return false;
	}
	
	protected int findItemIndex( ItemID _itemId )
	{
		// Returns -1 when the id is absent, which every caller checks before indexing.
		return m_inviData.FindIndex(ni=> ni.m_itemId == _itemId);
	}
}
