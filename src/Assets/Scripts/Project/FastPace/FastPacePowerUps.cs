/*
 * Holds the static catalog of fast-pace power-ups and the set of powers locked in the second game.
 * init has to run first, because until then both lists are null and every other method would throw
 * a NullReferenceException. The lookups search the catalog by id: a texture lookup falls back to a
 * default texture name when the id is not found, and the lock check is a plain membership test.
 */
using UnityEngine;
using System.Collections.Generic;


public class FastPacePowerUps
{
	/// <summary>
	/// Returned by getFastPacePowerTextureFromId for any id that is not in the catalog, such as
	/// PowerSelection.None.
	/// </summary>
	private const string DEFAULT_POWERUP_TEXTURE_STRING = "ui_boost_06_earlyborn";

	/// <summary>
	/// Catalog in insertion order. Each id appears only once, so an index lookup finds at most one
	/// entry.
	/// </summary>
	protected static List<PowerSelectionStruct> m_fastPacePowerUpSelections;
	/// <summary>
	/// Ids that isPowerLockedInSecondGame reports as locked.
	/// </summary>
	protected static List<PowerSelection>		m_fpSecondGameLockedPower;

	/// <summary>
	/// Rebuilds both lists from scratch each time it is called, so calling it again does not add
	/// duplicates.
	/// </summary>
	public static void init()
	{
		// Twelve entries are added: eight passive powers and four powers that set m_isActivePower
		// to true. Each name and description pair comes from consecutive string-table entries,
		// from 139/140 to 161/162. Passive entries leave m_isActivePower at its default value.
		m_fastPacePowerUpSelections = new List<PowerSelectionStruct>();
		// PowerSelection01
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection01,
			m_powerName = StringTable.getString(139),
			m_priceAmount = 800,
			m_powerTexStr = "blitz_boost_timebooster",
			m_powerDesc	= StringTable.getString(140)
		});
		// PowerSelection02
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection02,
			m_powerName = StringTable.getString(141),
			m_priceAmount = 1000,
			m_powerTexStr = "blitz_boost_jumbocombo",
			m_powerDesc = StringTable.getString(142)
		});
		// PowerSelection03
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection03,
			m_powerName = StringTable.getString(143),
			m_priceAmount = 300,
			m_powerTexStr = "blitz_boost_earlyboost",
			m_powerDesc = StringTable.getString(144)
		});
		// PowerSelection04
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection04,
			m_powerName = StringTable.getString(145),
			m_priceAmount = 1500,
			m_powerTexStr = "blitz_boost_purecrystal",
			m_powerDesc	= StringTable.getString(146)
		});
		// PowerSelection05
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection05,
			m_powerName = StringTable.getString(147),
			m_priceAmount = 500,
			m_powerTexStr = "blitz_boost_earlyborn",
			m_powerDesc = StringTable.getString(148)
		});
		// PowerSelection06
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection06,
			m_powerName = StringTable.getString(149),
			m_priceAmount = 2500,
			m_powerTexStr = "blitz_boost_amazingalien",
			m_powerDesc = StringTable.getString(150)
		});
		// PowerSelection07
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection07,
			m_powerName = StringTable.getString(151),
			m_priceAmount = 2000,
			m_powerTexStr = "blitz_boost_megafruit",
			m_powerDesc = StringTable.getString(152)
		});
		// PowerSelection08
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.PowerSelection08,
			m_powerName = StringTable.getString(153),
			m_priceAmount = 1500,
			m_powerTexStr = "blitz_boost_myststone",
			m_powerDesc = StringTable.getString(154)
		});
		// ActivePowerSelection01
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.ActivePowerSelection01,
			m_powerName = StringTable.getString(155),
			m_priceAmount = 400,
			m_powerTexStr = "blitz_act_boost_shockwave",
			m_powerDesc = StringTable.getString(156), 
			m_isActivePower = true
		});

		// ActivePowerSelection02
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.ActivePowerSelection02,
			m_powerName = StringTable.getString(157),
			m_priceAmount = 600,
			m_powerTexStr = "blitz_act_boost_mightybot",
			m_powerDesc = StringTable.getString(158),
			m_isActivePower = true
		});

		// ActivePowerSelection03
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.ActivePowerSelection03,
			m_powerName = StringTable.getString(159),
			m_priceAmount = 800,
			m_powerTexStr = "blitz_act_boost_fertilizer",
			m_powerDesc = StringTable.getString(160), 
			m_isActivePower = true
		});
		
		// ActivePowerSelection04
		m_fastPacePowerUpSelections.Add(new PowerSelectionStruct()
		                                {
			m_id = PowerSelection.ActivePowerSelection04,
			m_powerName = StringTable.getString(161),
			m_priceAmount = 1000,
			m_powerTexStr = "blitz_act_boost_crystalcollector",
			m_powerDesc = StringTable.getString(162),
			m_isActivePower = true
		});



		#region Powers locked in the second game

		// Six ids: two active powers and four passive powers.
		m_fpSecondGameLockedPower = new List<PowerSelection>();

		m_fpSecondGameLockedPower.Add(PowerSelection.ActivePowerSelection03);
		m_fpSecondGameLockedPower.Add(PowerSelection.ActivePowerSelection04);
		m_fpSecondGameLockedPower.Add(PowerSelection.PowerSelection04);
		m_fpSecondGameLockedPower.Add(PowerSelection.PowerSelection06);
		m_fpSecondGameLockedPower.Add(PowerSelection.PowerSelection07);
		m_fpSecondGameLockedPower.Add(PowerSelection.PowerSelection08);

		#endregion
	}

	public static PowerSelectionStruct[] getAllFastPacePowerSelections()
	{
		// Returns a new array in catalog order, so resizing or reordering it does not change the
		// catalog list.
		return m_fastPacePowerUpSelections.ToArray();
	}

	public static string getFastPacePowerTextureFromId(PowerSelection _id)
	{
		// An index of -1 means no entry has this id.
		int _index = findPowerSelectionFromId(_id);
		if (_index != -1)
		{
			return m_fastPacePowerUpSelections[_index].m_powerTexStr;
		}
		return DEFAULT_POWERUP_TEXTURE_STRING;
	}

	protected static int findPowerSelectionFromId(PowerSelection _id)
	{
		// FindIndex returns the first entry whose m_id matches, or -1 if none does.
		return m_fastPacePowerUpSelections.FindIndex(delegate(PowerSelectionStruct ni) { return ni.m_id == _id;});
	}

	public static bool isPowerLockedInSecondGame(PowerSelection _id)
	{
		// True only when the id is one of the six listed in init. Any other id, including None,
		// gives false.
		return m_fpSecondGameLockedPower.FindIndex(delegate(PowerSelection ni) { return ni == _id;}) != -1;
	}
}
