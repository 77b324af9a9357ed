/*
 * Keeps one shared catalogue of hive boosts and draws boost results for a slot animation. There
 * are eight plain boosts and twenty-four boosts tied to supreme alien types. createInstance builds
 * the catalogue, and initBoosts must run before any draw: it reads each supreme entry's level from
 * the player's metadata and fills the pool of drawable ids. getNewSlotResult then moves one id
 * from that pool into the selected list and fills the other slots with decoys, and returnSlot
 * moves an id back. The description and variable getters turn an entry's level into a number as
 * base plus step times (level minus one).
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BoostSystem
{
	/// <summary>
	/// Singleton holder that stays null until createInstance runs, so Instance returns null before
	/// then.
	/// </summary>
	protected static BoostSystem m_instance = null;
	public static void createInstance()
	{
		// Repeat calls keep the first instance, so the catalogue is built once.
		if (m_instance == null)
			m_instance = new BoostSystem();
	}
	public static BoostSystem Instance { get { return m_instance; } }

	/// <summary>
	/// Catalogue of every boost entry in insertion order. Lookups return the first match, and an
	/// entry is replaced in place when its level changes.
	/// </summary>
	protected List<HiveBoostStruct>		m_hiveBoosts;
	/// <summary>
	/// Pool of ids that can still be drawn. An id appears once per copy given by m_total, so
	/// duplicates are expected and each removal takes out one copy. Only initBoosts creates this
	/// list.
	/// </summary>
	protected List<HiveBoostId>			m_availableBoosts;
	/// <summary>
	/// Ids handed out by getNewSlotResult and not yet returned. They stay eligible as decoys in
	/// later draws.
	/// </summary>
	protected List<HiveBoostId>			m_selectedBoosts;

	/// <summary>
	/// Cap on a supreme entry's level, used by initBoosts and addNewAlien. The next-level text
	/// reports the max string at exactly this value.
	/// </summary>
	private const int MAX_LEVEL = 9;

	/// <summary>
	/// Builds the catalogue with names and descriptions read from the string table at construction
	/// time. The drawable pool is not built here.
	/// </summary>
	public BoostSystem()
	{
		m_selectedBoosts = new List<HiveBoostId>();

		m_hiveBoosts = new List<HiveBoostStruct>();

		// Plain boosts use m_total as the number of copies placed in the pool. They have no level
		// formula, so their descriptions are returned as stored.
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_01, 
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_1),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_1_DESC) });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_02, 
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_2),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_2_DESC) });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_03,
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_3),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_3_DESC) });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_04,
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_4),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_4_DESC) });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_05,
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_5),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_5_DESC) });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_06,
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_6),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_6_DESC) });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_07,
											   m_total = 1,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_7),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_7_DESC) });
		// Boost_08 goes into the pool twice, which doubles its draw chance. This is why the doomed
		// check in getNewSlotResult removes and later restores a count rather than a single copy.
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Boost_08,
											   m_total = 2,
											   m_name = StringTable.getString(StringTableString.HIVE_BOOST_8),
											   m_description = StringTable.getString(StringTableString.HIVE_BOOST_8_DESC) });
		// Supreme entries carry the alien type that ties them to player metadata, plus m_baseCalc
		// and m_calcMul. The value at level L is m_baseCalc + m_calcMul * (L - 1), so for this
		// entry level 1 gives 30 and level 3 gives 34.
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_01,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_1,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_1),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_1_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_J),
											   m_baseCalc = 30,
											   m_calcMul = 2 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_02,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_2,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_2),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_2_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 10,
											   m_calcMul = 2 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_03,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_3,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_3),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_3_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_G),
											   m_baseCalc = 10000,
											   m_calcMul = 10000 });
		// The description getters format large values like these with "N0", which adds group
		// separators. Level 2 here gives 50000 + 10000 = 60000.
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_04,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_4,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_4),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_4_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_G),
											   m_baseCalc = 50000,
											   m_calcMul = 10000 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_05,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_5,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_5),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_5_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 3,
											   m_calcMul = 1 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_06,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_6,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_6),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_6_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 10,
											   m_calcMul = 5 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_07,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_7,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_7),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_7_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 10,
											   m_calcMul = 5 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_08,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_8,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_8),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_8_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_T),
											   m_baseCalc = 50,
											   m_calcMul = 10 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_09,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_9,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_9),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_9_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 5,
											   m_calcMul = 1 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_10,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_10,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_10),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_10_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 4,
											   m_calcMul = 2 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_11,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_11,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_11),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_11_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_D),
											   m_baseCalc = 50,
											   m_calcMul = 10 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_12,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_12,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_12),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_12_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_D),
											   m_baseCalc = 50,
											   m_calcMul = 10 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_13,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_13,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_13),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_13_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 5,
											   m_calcMul = 3 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_14,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_14,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_14),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_14_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_J),
											   m_baseCalc = 1,
											   m_calcMul = 1 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_15,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_15,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_15),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_15_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 20,
											   m_calcMul = 10 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_16,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_16,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_16),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_16_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_T),
											   m_baseCalc = 100,
											   m_calcMul = 20 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_17,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_17,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_17),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_17_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 4,
											   m_calcMul = 2 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_18,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_18,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_18),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_18_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_D),
											   m_baseCalc = 200,
											   m_calcMul = 20 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_19,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_19,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_19),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_19_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 10,
											   m_calcMul = 10 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_20,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_20,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_20),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_20_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_D),
											   m_baseCalc = 50,
											   m_calcMul = 5 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_21,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_21,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_21),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_21_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 10,
											   m_calcMul = 2 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_22,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_22,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_22),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_22_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 50,
											   m_calcMul = 25 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_23,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_23,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_23),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_23_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_D),
											   m_baseCalc = 200,
											   m_calcMul = 50 });
		m_hiveBoosts.Add(new HiveBoostStruct { m_id = HiveBoostId.Supreme_24,
											   m_isBoostBelongSupreme = true,
											   m_total = 1,
											   m_sType = SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_24,
											   m_name = StringTable.getString(StringTableString.SUPREME_ALIEN_24),
											   m_description = StringTable.getString(StringTableString.HIVE_B_S_24_DESC), 
											   m_descVar = StringTable.getString(StringTableString.HIVE_B_S_VAR_M),
											   m_baseCalc = 20,
											   m_calcMul = 10 });
	}

	/// <summary>
	/// Rebuilds the pool from scratch, so calling it again discards the effect of any draws and
	/// returns made since the last call.
	/// </summary>
	public void initBoosts()
	{
		m_availableBoosts = new List<HiveBoostId>();

		for (int i=0; i<m_hiveBoosts.Count; ++i)
		{
			if (m_hiveBoosts[i].m_isBoostBelongSupreme)
			{
				HiveBoostStruct st = m_hiveBoosts[i];
				// The level comes from the counter of the player's top alien of this entry's type,
				// then is clamped to MAX_LEVEL.
				st.m_level = PlayerSystem.getInstance().getMetaData().getMaxAlienByType(m_hiveBoosts[i].m_sType).m_counter;
				if (st.m_level > MAX_LEVEL)
					st.m_level = MAX_LEVEL;
				// The changed copy is written back at the same index, so the catalogue keeps the
				// new level whatever kind of type the element is.
				m_hiveBoosts[i] = st;
				// Supreme entries at level 0 stay out of the pool, so they cannot be drawn or
				// shown as decoys until a later initBoosts finds a positive level.
				if (m_hiveBoosts[i].m_level > 0)
				{
					for (int j=0; j<m_hiveBoosts[i].m_total; ++j)
						m_availableBoosts.Add(m_hiveBoosts[i].m_id);
				}
			}
			else
			{
				// Plain boosts always enter the pool, m_total copies each.
				for (int j=0; j<m_hiveBoosts[i].m_total; ++j)
					m_availableBoosts.Add(m_hiveBoosts[i].m_id);
			}
		}
	}

	/// <summary>
	/// Draws one boost id for a row of _slotNumIncludeSelected slots and fills an animation entry
	/// for every slot. _indexSelected is the random slot that shows the result, and the remaining
	/// slots show decoys. initBoosts must have run and the pool must not be empty.
	/// </summary>
	public HiveBoostId getNewSlotResult(int _slotNumIncludeSelected, bool _supremeAlien, bool _isDoomed, out SlotAnimationInfo[] _changingSlots, out int _indexSelected)
	{
		// Random.Range with ints excludes the upper bound, so the index runs from 0 to
		// _slotNumIncludeSelected - 1.
		_indexSelected = UnityEngine.Random.Range(0, _slotNumIncludeSelected);
		_changingSlots = new SlotAnimationInfo[_slotNumIncludeSelected];
		// temp lists every slot index except the selected one, in ascending order, and each gets a
		// decoy below. For 4 slots with index 2 selected, temp holds 0, 1 and 3.
		List<int> temp = new List<int>();
		for (int i=0; i<_slotNumIncludeSelected; ++i)
		{
			if (i != _indexSelected)
				temp.Add(i);
		}

		int randResult = 0;

		// check doomed state - doomed State cannot be chosen
		int doomed = 0;
		// While doomed, every Boost_08 copy is pulled out and the count is kept, so Boost_08 can
		// be neither the result nor a decoy. The copies are put back at the end.
		if (_isDoomed && m_availableBoosts.Contains(HiveBoostId.Boost_08))
		{
			doomed = m_availableBoosts.RemoveAll(ni => ni == HiveBoostId.Boost_08);
		}

		// With _supremeAlien set, the result is the first supreme id in pool order rather than a
		// random one. If no supreme id is in the pool, randResult stays 0 and the first pooled id
		// is used.
		if (_supremeAlien)
		{
			for (int i=0; i<m_availableBoosts.Count; ++i)
			{
				// The range test relies on Supreme_01 through Supreme_24 being contiguous in the
				// enum.
				if (m_availableBoosts[i] >= HiveBoostId.Supreme_01 && m_availableBoosts[i] <= HiveBoostId.Supreme_24)
				{
					randResult = i;
					break;
				}
			}
		}
		else
			randResult = UnityEngine.Random.Range(0, m_availableBoosts.Count);

		// Indexing throws when the pool is empty, for example when Boost_08 copies were its only
		// content during a doomed draw.
		HiveBoostId result = m_availableBoosts[randResult];
		// Removes only the drawn copy, so other copies of the same id stay drawable.
		m_availableBoosts.RemoveAt(randResult);
		// Decoy candidates are what is left in the pool plus everything already selected. A past
		// result can therefore reappear as a decoy, and an id with several copies can show in more
		// than one slot.
		List<HiveBoostId> otherList = new List<HiveBoostId>();
		otherList.AddRange(m_availableBoosts.ToArray());
		otherList.AddRange(m_selectedBoosts.ToArray());

		// set textures
		_changingSlots[_indexSelected] = new SlotAnimationInfo();
		// Supreme results use the supreme sheet and a still animation named after the alien type
		// plus "_STILL". Plain boosts use the boost sheet with an animation named after the enum
		// value.
		int index = findIndexFromId(result);
		if (m_hiveBoosts[index].m_isBoostBelongSupreme)
		{
			_changingSlots[_indexSelected].m_texturePack = TileSpriteSheet.Instance.supremeTex;
			_changingSlots[_indexSelected].m_stillAni = TileSpriteSheet.Instance.getSupremeTileAnimationByName(m_hiveBoosts[index].m_sType.ToString() + "_STILL");
		}
		else
		{
			_changingSlots[_indexSelected].m_texturePack = TileSpriteSheet.Instance.boostTex;
			_changingSlots[_indexSelected].m_stillAni = TileSpriteSheet.Instance.getBoostByName(result.ToString());
		}
		// The level goes with the slot for display. Plain boosts keep whatever level their entry
		// holds.
		_changingSlots[_indexSelected].m_level = m_hiveBoosts[index].m_level;

		// Decoys are drawn without replacement from otherList, which must hold at least one
		// candidate per decoy slot. With an empty list, Random.Range(0, 0) returns 0 and the
		// lookup throws.
		while (temp.Count > 0)
		{
			int locIndex = temp[0];
			temp.RemoveAt(0);
			int newRand = UnityEngine.Random.Range(0, otherList.Count);
			HiveBoostId result2 = otherList[newRand];
			otherList.RemoveAt(newRand);

			_changingSlots[locIndex] = new SlotAnimationInfo();
			index = findIndexFromId(result2);
			if (m_hiveBoosts[index].m_isBoostBelongSupreme)
			{
				_changingSlots[locIndex].m_texturePack = TileSpriteSheet.Instance.supremeTex;
				_changingSlots[locIndex].m_stillAni = TileSpriteSheet.Instance.getSupremeTileAnimationByName(m_hiveBoosts[index].m_sType.ToString() + "_STILL");
			}
			else
			{
				_changingSlots[locIndex].m_texturePack = TileSpriteSheet.Instance.boostTex;
				_changingSlots[locIndex].m_stillAni = TileSpriteSheet.Instance.getBoostByName(result2.ToString());
			}
			_changingSlots[locIndex].m_level = m_hiveBoosts[index].m_level;
		}

		// The result is recorded as selected only after the decoys are drawn, so it is not offered
		// as its own decoy.
		m_selectedBoosts.Add(result);
		// doomed holds the count that RemoveAll returned, so exactly the removed Boost_08 copies
		// return to the pool.
		for (; doomed > 0; --doomed)
			m_availableBoosts.Add(HiveBoostId.Boost_08);

		return result;
	}

	/// <summary>
	/// Undoes a draw by moving one copy from the selected list back into the pool. The id is added
	/// to the pool even if it was not in the selected list.
	/// </summary>
	public void returnSlot(HiveBoostId _id)
	{
		m_selectedBoosts.Remove(_id);
		m_availableBoosts.Add(_id);
	}

	/// <summary>
	/// Raises the level of the first entry whose alien type matches, capped at MAX_LEVEL. The pool
	/// is not touched, so an entry rising from level 0 becomes drawable only after initBoosts runs
	/// again.
	/// </summary>
	public void addNewAlien(SupremeScript.SUPREME_TYPE _supremeId)
	{
		int index = findIndexFromSupremeAlien(_supremeId);
		if (index != -1)
		{
			HiveBoostStruct st = m_hiveBoosts[index];
			st.m_level = st.m_level + 1;
			if (st.m_level > MAX_LEVEL)
				st.m_level = MAX_LEVEL;
			m_hiveBoosts[index] = st;
		}
	}

	private int findIndexFromId(HiveBoostId _id)
	{
		// Returns the index of the first entry with this id, or -1 when the id is absent.
		return m_hiveBoosts.FindIndex(ni => ni.m_id == _id);
	}

	private int findIndexFromSupremeAlien(SupremeScript.SUPREME_TYPE _id)
	{
		// Returns the index of the first entry whose m_sType equals the given type, or -1 when
		// none does.
		return m_hiveBoosts.FindIndex(ni => ni.m_sType == _id);
	}

	/// <summary>
	/// Returns an empty string for an unknown id.
	/// </summary>
	public string getHiveBoostName(HiveBoostId _id)
	{
		int index = findIndexFromId(_id);
		if (index != -1)
			return m_hiveBoosts[index].m_name;
		return string.Empty;
	}

	/// <summary>
	/// Supreme descriptions are format strings whose {0} receives the current level's value
	/// formatted with "N0". Level 0 shows m_baseCalc, the same as level 1. For Supreme_06 at level
	/// 3 the value is 10 + 5 * 2 = 20.
	/// </summary>
	public string getHiveBoostDescription(HiveBoostId _id)
	{
		int index = findIndexFromId(_id);
		if (index != -1)
		{
			if (m_hiveBoosts[index].m_isBoostBelongSupreme)
			{
				if (m_hiveBoosts[index].m_level == 0)
				{
					HiveBoostStruct st = m_hiveBoosts[index];
					return string.Format(m_hiveBoosts[index].m_description, (st.m_baseCalc).ToString("N0"));
				}
				return string.Format(m_hiveBoosts[index].m_description, (m_hiveBoosts[index].m_baseCalc + m_hiveBoosts[index].m_calcMul * (m_hiveBoosts[index].m_level - 1)).ToString("N0"));
			}
			else
				return m_hiveBoosts[index].m_description;
		}
		return string.Empty;
	}

	/// <summary>
	/// Gives the same result as getHiveBoostDescription but is keyed by alien type.
	/// </summary>
	public string getHiveBoostDescriptionBySupremeType(SupremeScript.SUPREME_TYPE _id)
	{
		int index = findIndexFromSupremeAlien(_id);
		if (index != -1)
		{
			if (m_hiveBoosts[index].m_isBoostBelongSupreme)
			{
				if (m_hiveBoosts[index].m_level == 0)
				{
					HiveBoostStruct st = m_hiveBoosts[index];
					return string.Format(m_hiveBoosts[index].m_description, (st.m_baseCalc).ToString("N0"));
				}
				return string.Format(m_hiveBoosts[index].m_description, (m_hiveBoosts[index].m_baseCalc + m_hiveBoosts[index].m_calcMul * (m_hiveBoosts[index].m_level - 1)).ToString("N0"));
			}
			else
				return m_hiveBoosts[index].m_description;
		}
		return string.Empty;
	}

	/// <summary>
	/// Shows the value the entry would have at the next level: at level L, base + step * L equals
	/// the current formula at L + 1. For Supreme_01 at level 3 that is 30 + 2 * 3 = 36. The value
	/// goes into m_descVar, and that text goes into the next-level template.
	/// </summary>
	public string getHiveBoostNextLevelDescriptionBySupremeType(SupremeScript.SUPREME_TYPE _id)
	{
		int index = findIndexFromSupremeAlien(_id);
		if (index != -1)
		{
			if (m_hiveBoosts[index].m_isBoostBelongSupreme)
			{
                // At MAX_LEVEL there is no next value, so a fixed max text is returned.
                if (m_hiveBoosts[index].m_level == MAX_LEVEL)
                {
                    return StringTable.getString(StringTableString.HIVE_BOOST_MAX);
                }
                else
                {
                    string varDescription = string.Format(m_hiveBoosts[index].m_descVar, (m_hiveBoosts[index].m_baseCalc + m_hiveBoosts[index].m_calcMul * (m_hiveBoosts[index].m_level)).ToString("N0"));

                    return string.Format(StringTable.getString(StringTableString.HIVE_B_S_NEXT_LVL), varDescription);
                }
			}
			else
				return m_hiveBoosts[index].m_description;
		}
		return string.Empty;
	}

	/// <summary>
	/// Looks up the sprite named after the id plus "_s" and returns the UVs of its first frame.
	/// </summary>
	public Vector2[] getUVsByHiveBoostId(HiveBoostId _id)
	{
		return TileSpriteSheet.Instance.getBoostByName(_id.ToString() + "_s").getUVsByIndex(0);
	}

	/// <summary>
	/// Does the same lookup by a raw name, for callers that hold the sprite name as a string.
	/// </summary>
	public Vector2[] getUVsByHiveBoostId(string _name)
	{
		return TileSpriteSheet.Instance.getBoostByName(_name + "_s").getUVsByIndex(0);
	}

	/// <summary>
	/// Builds one entry per requested id, in the same order, holding the numbers gameplay needs at
	/// each entry's current level. Unknown ids and plain boosts leave their slot at the array's
	/// default value.
	/// </summary>
	public HiveBoostInGame[] getHiveBoostVars(HiveBoostId[] _ids)
	{
		HiveBoostInGame[] vars = new HiveBoostInGame[_ids.Length];
		for (int i=0; i<_ids.Length; ++i)
		{
			int index = findIndexFromId(_ids[i]);
			if (index == -1)
				continue;
			HiveBoostStruct st = m_hiveBoosts[index];

			switch (_ids[i])
			{
			case HiveBoostId.Boost_01:
				break;
			case HiveBoostId.Boost_02:
				break;
			case HiveBoostId.Boost_03:
				break;
			case HiveBoostId.Boost_04:
				break;
			case HiveBoostId.Boost_05:
				break;
			case HiveBoostId.Boost_06:
				break;
			case HiveBoostId.Boost_07:
				break;
			case HiveBoostId.Boost_08:
				break;
			case HiveBoostId.Supreme_01:
			case HiveBoostId.Supreme_03:
			case HiveBoostId.Supreme_04:
			case HiveBoostId.Supreme_08:
			case HiveBoostId.Supreme_11:
			case HiveBoostId.Supreme_12:
			case HiveBoostId.Supreme_14:
			case HiveBoostId.Supreme_16:
			case HiveBoostId.Supreme_18:
			case HiveBoostId.Supreme_20:
			case HiveBoostId.Supreme_23:
				// Whole-number effects use base + (level - 1) * step. For example, Supreme_08 at
				// level 4 gives 50 + 3 * 10 = 80, and level 0 gives the base minus one step.
				vars[i] = new HiveBoostInGame { m_intVar1 = st.m_baseCalc + (st.m_level - 1) * st.m_calcMul };
				break;
			case HiveBoostId.Supreme_05:
			case HiveBoostId.Supreme_06:
			case HiveBoostId.Supreme_07:
			case HiveBoostId.Supreme_09:
			case HiveBoostId.Supreme_15:
			case HiveBoostId.Supreme_19:
			case HiveBoostId.Supreme_21:
			case HiveBoostId.Supreme_22:
			case HiveBoostId.Supreme_24:
				// The sum is built in integers, then divided by 100f to give a fraction. For
				// example, Supreme_05 at level 4 gives (3 + 3 * 1) / 100 = 0.06.
				vars[i] = new HiveBoostInGame { m_floatVar1 = (st.m_baseCalc + (st.m_level - 1) * st.m_calcMul) / 100f };
				break;
			case HiveBoostId.Supreme_17:
				// Both values fall as the level rises: level 3 gives 7 and 14. The first never
				// drops below 5, so level 9 gives 5 and 8. m_baseCalc and m_calcMul are not used
				// here and only feed the description text.
				vars[i] = new HiveBoostInGame { m_intVar1 = Mathf.Max(10 - st.m_level, 5), m_intVar2 = 17 - st.m_level };
				break;
			case HiveBoostId.Supreme_10:
				// Follows the same pattern with a floor of 4: level 2 gives 7 and 15, and level 9
				// gives 4 and 8.
				vars[i] = new HiveBoostInGame { m_intVar1 = Mathf.Max(9 - st.m_level, 4), m_intVar2 = 17 - st.m_level };
				break;
			case HiveBoostId.Supreme_13:
				// The first value is fixed at 4 and the second falls as 13 - level, so level 9
				// gives 4.
				vars[i] = new HiveBoostInGame { m_intVar1 = 4, m_intVar2 = 13 - st.m_level };
				break;
			case HiveBoostId.Supreme_02:
				// The first value is fixed at 3 and the second is 13 - level, so level 5 gives 3
				// and 8.
				vars[i] = new HiveBoostInGame { m_intVar1 = 3, m_intVar2 = 13 - st.m_level };
				break;
			}
		}
		return vars;
	}
}
