/// <summary>
/// The Hive game in progress (board, score, energy, warp, boosts), saved each turn.
/// </summary>
public class PlayerInGameState
{
	public bool HasSaveGame { get; private set; }
	public bool is2ndChanceGiven { get; private set; }
	public int WarpPowerUseCount { get; private set; }
	public int PowerItemUseCount { get; private set; }

	public bool isWarpMax
	{
		get { throw new System.NotImplementedException(); }
	}

	public void init()
	{
		throw new System.NotImplementedException();
	}

	public void Save()
	{
		throw new System.NotImplementedException();
	}

	public void clearSaveData()
	{
		throw new System.NotImplementedException();
	}

	public void newGame()
	{
		throw new System.NotImplementedException();
	}

	public void setTutorialTrue()
	{
		throw new System.NotImplementedException();
	}

	public TileScript.CELL_TYPE[] getTiles()
	{
		throw new System.NotImplementedException();
	}

	public void setTiles(TileScript.CELL_TYPE[] _tiles)
	{
		throw new System.NotImplementedException();
	}

	public ulong getScoreValue()
	{
		throw new System.NotImplementedException();
	}

	public int getLvlValue()
	{
		throw new System.NotImplementedException();
	}

	public int getExpValue()
	{
		throw new System.NotImplementedException();
	}

	public int getNextLevelExpRequirement()
	{
		throw new System.NotImplementedException();
	}

	public void addComboCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public int getEnergyLeftValue()
	{
		throw new System.NotImplementedException();
	}

	public void addEnergyLeftValue(int _amount)
	{
		throw new System.NotImplementedException();
	}

	public int getEnergyUsedValue()
	{
		throw new System.NotImplementedException();
	}

	public bool isWarpActive()
	{
		throw new System.NotImplementedException();
	}

	public bool isWarpEnabled()
	{
		throw new System.NotImplementedException();
	}

	public float getWarpRatio()
	{
		throw new System.NotImplementedException();
	}

	public float getWarpPowerCountRatio()
	{
		throw new System.NotImplementedException();
	}

	public int getWarpPowerLeftCount()
	{
		throw new System.NotImplementedException();
	}

	public void setTurnWormhole(bool _used)
	{
		throw new System.NotImplementedException();
	}

	public void setShockWave(bool _used)
	{
		throw new System.NotImplementedException();
	}

	public void set2ndChance(bool _given)
	{
		throw new System.NotImplementedException();
	}

	public void give2ndChance()
	{
		throw new System.NotImplementedException();
	}

	public void CalcRemoveTilePunishment(TileScript.CELL_TYPE _type)
	{
		throw new System.NotImplementedException();
	}

	public void addPowerItemUseCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public bool isHiveBoostsEnable(HiveBoostId _id)
	{
		throw new System.NotImplementedException();
	}

	public HiveBoostInGame getHiveBoostVars(HiveBoostId _id)
	{
		throw new System.NotImplementedException();
	}

	public void resetHiveBoostsVars()
	{
		throw new System.NotImplementedException();
	}

	public int getDropSetCount()
	{
		throw new System.NotImplementedException();
	}

	public void setDropSetCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public int getMaxLevelAlienValue()
	{
		throw new System.NotImplementedException();
	}

	public void addMaxLevelAlienValue(SupremeScript.SUPREME_TYPE _type)
	{
		throw new System.NotImplementedException();
	}

	public SupremeScript.SUPREME_TYPE[] getMaxLevelAlienList()
	{
		throw new System.NotImplementedException();
	}

	public void calcMaxAlienReward()
	{
		throw new System.NotImplementedException();
	}

	public AlienCountStruct[] CalcAlienCounts()
	{
		throw new System.NotImplementedException();
	}
}
