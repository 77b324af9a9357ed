/*
 * Shared by the Hive boost roll: getNewSlotResult gives a HiveBoostId and the SlotAnimationInfo
 * pictures a slot spins through, and the stopped slot reports its index through
 * onSlotAnimationDone.
 */
using UnityEngine;

// names are also sprite names; Supreme_01..24 stay contiguous
public enum HiveBoostId
{
	/// <summary>
	/// NONE is an empty pick: BeginGame returns no slot to the pool for it, and resetHiveBoostsVars
	/// drops it from the game's boosts.
	/// </summary>
	NONE,
	Boost_01,
	Boost_02,
	Boost_03,
	Boost_04,
	Boost_05,
	Boost_06,
	Boost_07,
	Boost_08,
	Supreme_01,
	Supreme_02,
	Supreme_03,
	Supreme_04,
	Supreme_05,
	Supreme_06,
	Supreme_07,
	Supreme_08,
	Supreme_09,
	Supreme_10,
	Supreme_11,
	Supreme_12,
	Supreme_13,
	Supreme_14,
	Supreme_15,
	Supreme_16,
	Supreme_17,
	Supreme_18,
	Supreme_19,
	Supreme_20,
	Supreme_21,
	Supreme_22,
	Supreme_23,
	Supreme_24,
}

public struct HiveBoostStruct
{
	public HiveBoostId m_id;
	public int m_total;
	public string m_name;
	public string m_description;
	public bool m_isBoostBelongSupreme;
	public SupremeScript.SUPREME_TYPE m_sType;
	public string m_descVar;
	public int m_baseCalc;
	public int m_calcMul;
	public int m_level;
}

/// <summary>
/// For a boost not in the game, getHiveBoostVars gives a new instance with every field at zero.
/// </summary>
public class HiveBoostInGame
{
	public int m_intVar1;
	public int m_intVar2;
	public float m_floatVar1;
}

public class SlotAnimationInfo
{
	public Texture2D m_texturePack;
	public tileAnimation m_stillAni;
	public int m_level;
}

public delegate void onSlotAnimationDone(int _index);
