using System;
using System.Collections.Generic;

/// <summary>
/// The Hive game in progress (board, score, energy, warp, boosts), saved each turn.
/// Saved as "version|data|md5" under "<player>_hSP"; data is the fields of getDataString joined by ';'.
/// </summary>
public class PlayerInGameState
{
	// a new game's energy (Energy Amp adds half), the moves that fill the wormhole meter,
	// the wormhole moves an opening gives, and the most it holds (a supreme alien fills it)
	public const int START_ENERGY = 100;
	// the first game's tutorial makes 8 slides and the warp tutorial (TutorialSystem.incrementMoveCheckWormholeTutorial)
	// comes 25 slides after it, for a meter not yet full: 33 slides must not fill it
	public const int WARP_FILL = 40;
	public const int WARP_POWER = 10;
	public const int WARP_MAX = 20;
	// BoardSystem.showExtraLifePop offers 50 energy
	public const int SECOND_CHANCE_ENERGY = 50;
	private const int VERSION = 1;

	public bool HasSaveGame { get; private set; }
	public bool is2ndChanceGiven { get; private set; }
	public int WarpPowerUseCount { get; private set; }
	public int PowerItemUseCount { get; private set; }

	protected TileScript.CELL_TYPE[] m_tiles;
	protected ulong m_score;
	protected int m_exp;
	protected int m_level;
	protected int m_energyLeft;
	protected int m_energyUsed;
	protected int m_warpCount;
	protected int m_warpPower;
	protected bool m_warpActive;
	protected int m_combo;
	protected int m_dropSetCount;
	protected List<HiveBoostId> m_boostIds;
	protected HiveBoostInGame[] m_boostVars;
	protected List<SupremeScript.SUPREME_TYPE> m_maxAliens;

	/// <summary>
	/// Read at each call, so each player keeps a separate game under their own key.
	/// </summary>
	protected static string Key
	{
		get { return PlayerSystem.CurrentPlayer + "_hSP"; }
	}

	public bool isWarpMax
	{
		get { return m_warpPower >= WARP_MAX; }
	}

	/// <summary>
	/// newGame runs first because readDataString appends boosts and supreme aliens to the lists it
	/// makes.
	/// </summary>
	public void init()
	{
		newGame(false);
		string stored = PlayerSaveSystem.getInstance().getStringData(Key, string.Empty);
		if (stored == string.Empty)
		{
			return;
		}
		string[] vals = stored.Split('|');
		// Short-circuits in order: shape, version, hash, then parse. Any failure leaves partly
		// read fields, so the game is started over.
		if (vals.Length != 3 || vals[0] != VERSION.ToString() || !Util.verifyMd5Hash(vals[1], vals[2]) || !readDataString(vals[1]))
		{
			UnityEngine.Debug.LogError("Player Game Data damaged, cleared");
			newGame(false);
			clearSaveData();
			return;
		}
		HasSaveGame = true;
		// Boost values are not saved; they are computed again from the saved boost ids.
		resetHiveBoostsVars();
	}

	// writes only while a game is going (its tiles were set)
	public void Save()
	{
		// Nothing is written before a board exists, so an empty new game never replaces the stored
		// one.
		if (!HasSaveGame)
		{
			return;
		}
		string data = getDataString();
		PlayerSaveSystem.getInstance().setStringData(Key, VERSION + "|" + data + "|" + Util.getMd5Hash(data));
	}

	// the ended game stays readable (end-game pop, hive view) until newGame
	public void clearSaveData()
	{
		HasSaveGame = false;
		PlayerSaveSystem.getInstance().deleteKey(Key);
	}

	// _newShopLimits: a new game starts the shop's per-game buy limits again (loading keeps the saved ones)
	public void newGame(bool _newShopLimits = true)
	{
		if (_newShopLimits)
		{
			ShopSystem.getInstance().newGameSetShop();
		}
		// the last end game's picture (kept for a retry of its share) is not this game's
		GameSystem.clearScreenShotIfAny();
		HasSaveGame = false;
		// The board is always 36 tiles; getDataString and readDataString loop over exactly 36.
		m_tiles = new TileScript.CELL_TYPE[36];
		m_score = 0;
		m_exp = 0;
		m_level = 1;
		m_energyLeft = START_ENERGY;
		if (PlayerSystem.getInstance().getSetting().isEnergyBoosterOn())
		{
			m_energyLeft += START_ENERGY / 2;
		}
		m_energyUsed = 0;
		m_warpCount = 0;
		m_warpPower = 0;
		m_warpActive = false;
		m_combo = 0;
		m_dropSetCount = 0;
		is2ndChanceGiven = false;
		WarpPowerUseCount = 0;
		PowerItemUseCount = 0;
		m_boostIds = new List<HiveBoostId>();
		m_boostVars = new HiveBoostInGame[0];
		m_maxAliens = new List<SupremeScript.SUPREME_TYPE>();
	}

	/// <summary>
	/// The field order is the save format, and readDataString reads by index, so new fields go at
	/// the end. m_combo is left out because endTurn zeroes it each turn.
	/// </summary>
	protected string getDataString()
	{
		string[] tiles = new string[36];
		for (int i = 0; i < 36; i++)
		{
			// Tiles are stored as enum numbers, so reordering TileScript.CELL_TYPE changes loaded
			// boards.
			tiles[i] = ((int)m_tiles[i]).ToString();
		}
		return string.Join(";", new string[] {
			string.Join(",", tiles), m_score.ToString(), m_exp.ToString(), m_level.ToString(),
			m_energyLeft.ToString(), m_energyUsed.ToString(), m_warpCount.ToString(), m_warpPower.ToString(),
			m_warpActive.ToString(), m_dropSetCount.ToString(), is2ndChanceGiven.ToString(),
			WarpPowerUseCount.ToString(), PowerItemUseCount.ToString(),
			string.Join(",", m_boostIds.ConvertAll(b => b.ToString()).ToArray()),
			string.Join(",", m_maxAliens.ConvertAll(a => a.ToString()).ToArray()) });
	}

	protected bool readDataString(string _input)
	{
		try
		{
			string[] f = _input.Split(';');
			string[] tiles = f[0].Split(',');
			// A row shorter than 36 throws here and is caught, so the load fails instead of
			// leaving tiles half set.
			for (int i = 0; i < 36; i++)
			{
				m_tiles[i] = (TileScript.CELL_TYPE)int.Parse(tiles[i]);
			}
			m_score = ulong.Parse(f[1]);
			m_exp = int.Parse(f[2]);
			m_level = int.Parse(f[3]);
			m_energyLeft = int.Parse(f[4]);
			m_energyUsed = int.Parse(f[5]);
			m_warpCount = int.Parse(f[6]);
			m_warpPower = int.Parse(f[7]);
			m_warpActive = bool.Parse(f[8]);
			m_dropSetCount = int.Parse(f[9]);
			is2ndChanceGiven = bool.Parse(f[10]);
			WarpPowerUseCount = int.Parse(f[11]);
			PowerItemUseCount = int.Parse(f[12]);
			// An empty list was saved as an empty field, so RemoveEmptyEntries gives no entries
			// rather than a parse error.
			foreach (string b in f[13].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				m_boostIds.Add((HiveBoostId)Enum.Parse(typeof(HiveBoostId), b));
			}
			foreach (string a in f[14].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				m_maxAliens.Add((SupremeScript.SUPREME_TYPE)Enum.Parse(typeof(SupremeScript.SUPREME_TYPE), a));
			}
			return true;
		}
		catch (Exception e)
		{
			UnityEngine.Debug.Log(e.ToString());
			return false;
		}
	}

	// the tutorial's fixed board (setTiles next) is the game the board loads
	public void setTutorialTrue()
	{
		HasSaveGame = true;
	}

	public TileScript.CELL_TYPE[] getTiles()
	{
		// Returns a copy, so callers cannot change the saved board without setTiles.
		return (TileScript.CELL_TYPE[])m_tiles.Clone();
	}

	public void setTiles(TileScript.CELL_TYPE[] _tiles)
	{
		m_tiles = (TileScript.CELL_TYPE[])_tiles.Clone();
		HasSaveGame = true;
	}

	//---------------------------score, experience, level---------------------------
	public ulong getScoreValue()
	{
		return m_score;
	}

	public int getLvlValue()
	{
		return m_level;
	}

	// experience gathered inside the current level
	public int getExpValue()
	{
		return m_exp;
	}

	// each level needs 30 more experience than the one before
	public int getNextLevelExpRequirement()
	{
		return 30 * m_level;
	}

	// alien n, fruit n: n; a frozen or freezing bot 2; anything else 1
	protected static int getTier(TileScript.CELL_TYPE _type)
	{
		// Relies on ALIEN_01..ALIEN_08 being consecutive; ALIEN_03 gives 3.
		if (_type >= TileScript.CELL_TYPE.ALIEN_01 && _type <= TileScript.CELL_TYPE.ALIEN_08)
		{
			return _type - TileScript.CELL_TYPE.ALIEN_01 + 1;
		}
		if (_type >= TileScript.CELL_TYPE.FRUIT_01 && _type <= TileScript.CELL_TYPE.FRUIT_05)
		{
			return _type - TileScript.CELL_TYPE.FRUIT_01 + 1;
		}
		if (_type == TileScript.CELL_TYPE.BUG_DAY_FROZE || _type == TileScript.CELL_TYPE.COMBINED_FREEZEDBUG)
		{
			return 2;
		}
		return 1;
	}

	// score of a tile: 10 for the first tier, three times more each tier (as the end game's alien gold grows)
	protected static ulong getTileScore(TileScript.CELL_TYPE _type)
	{
		// Tier 1 gives 10, tier 3 gives 90, and ALIEN_08 gives 10 * 3^7 = 21870.
		return 10UL * (ulong)Math.Pow(3, getTier(_type) - 1);
	}

	/// <summary>
	/// A combination made _newType out of _chainCount tiles: score (times the turn's combo) and experience.
	/// Returns the levels gained.
	/// </summary>
	public int addCombination(TileScript.CELL_TYPE _newType, int _chainCount)
	{
		// Multiplying before dividing keeps odd chains. An ALIEN_02 (30) from 4 tiles gives 30 * 4
		// / 3 = 40. A combo of 0 counts as 1.
		m_score += getTileScore(_newType) * (ulong)_chainCount / 3 * (ulong)Math.Max(1, m_combo);
		// Truncates, so a tier-1 chain of 4 gives 1 experience.
		m_exp += getTier(_newType) * _chainCount / 3;
		int levels = 0;
		// One combination can pass several levels. At level 1, 100 experience loses 30, then 60,
		// and ends at level 3 with 10.
		while (m_exp >= getNextLevelExpRequirement())
		{
			m_exp -= getNextLevelExpRequirement();
			m_level++;
			levels++;
		}
		return levels;
	}

	public int getComboCount()
	{
		return m_combo;
	}

	public void addComboCount(int _count)
	{
		m_combo += _count;
	}

	public void endTurn()
	{
		m_combo = 0;
	}

	// forking an alien loses its score
	public void CalcRemoveTilePunishment(TileScript.CELL_TYPE _type)
	{
		if (_type >= TileScript.CELL_TYPE.ALIEN_01 && _type <= TileScript.CELL_TYPE.ALIEN_08)
		{
			ulong lost = getTileScore(_type);
			// m_score is unsigned, so it stops at 0 instead of wrapping.
			m_score = m_score > lost ? m_score - lost : 0;
		}
	}

	//---------------------------energy---------------------------
	public int getEnergyLeftValue()
	{
		return m_energyLeft;
	}

	public void addEnergyLeftValue(int _amount)
	{
		m_energyLeft = Math.Max(0, m_energyLeft + _amount);
	}

	public void useEnergy(int _amount)
	{
		m_energyLeft = Math.Max(0, m_energyLeft - _amount);
		// The full amount counts as used even when less energy was left.
		m_energyUsed += _amount;
	}

	public int getEnergyUsedValue()
	{
		return m_energyUsed;
	}

	public void set2ndChance(bool _given)
	{
		is2ndChanceGiven = _given;
	}

	public void give2ndChance()
	{
		// This does not mark the chance as given; set2ndChance does that.
		m_energyLeft += SECOND_CHANCE_ENERGY;
	}

	//---------------------------warp---------------------------
	public bool isWarpActive()
	{
		return m_warpActive;
	}

	// the meter is full: the warp opens for free
	public bool isWarpEnabled()
	{
		return m_warpCount >= WARP_FILL;
	}

	public float getWarpRatio()
	{
		return Math.Min(1f, (float)m_warpCount / WARP_FILL);
	}

	public float getWarpPowerCountRatio()
	{
		return Math.Min(1f, (float)m_warpPower / WARP_MAX);
	}

	public int getWarpPowerLeftCount()
	{
		return m_warpPower;
	}

	public void addWarpCount(int _amount)
	{
		// Capped at WARP_FILL, so the meter never passes full.
		m_warpCount = Math.Min(WARP_FILL, m_warpCount + _amount);
	}

	// opening a full meter (_spendMeter) spends it; a bought opening or a supreme alien's keeps it
	public void activateWarp(bool _spendMeter)
	{
		if (_spendMeter)
		{
			m_warpCount = 0;
		}
		// Max keeps a higher level, so a supreme alien's 20 is not lowered to 10.
		m_warpPower = Math.Max(m_warpPower, WARP_POWER);
		m_warpActive = true;
	}

	// a wormhole move costs 1, the magnet 2; returns whether the warp is still on
	public bool useWarpPower(int _amount)
	{
		WarpPowerUseCount++;
		// With 1 left, the magnet's 2 brings it to 0 and turns the warp off. Every call counts as
		// a use.
		m_warpPower = Math.Max(0, m_warpPower - _amount);
		m_warpActive = m_warpPower > 0;
		return m_warpActive;
	}

	// BoardSystem marks a turn's wormhole move and shock wave; nothing in the game reads them
	public void setTurnWormhole(bool _used)
	{
	}

	public void setShockWave(bool _used)
	{
	}

	//---------------------------items, drops, boosts---------------------------
	public void addPowerItemUseCount(int _count)
	{
		PowerItemUseCount += _count;
	}

	public int getDropSetCount()
	{
		return m_dropSetCount;
	}

	public void setDropSetCount(int _count)
	{
		m_dropSetCount = _count;
	}

	public bool isHiveBoostsEnable(HiveBoostId _id)
	{
		return m_boostIds.Contains(_id);
	}

	public HiveBoostInGame getHiveBoostVars(HiveBoostId _id)
	{
		int index = m_boostIds.IndexOf(_id);
		// m_boostVars is matched to m_boostIds by index. Without a value, a default
		// HiveBoostInGame is returned.
		if (index == -1 || index >= m_boostVars.Length || m_boostVars[index] == null)
		{
			return new HiveBoostInGame();
		}
		return m_boostVars[index];
	}

	/// <summary>
	/// Sets this game's boosts when given (NONE skipped), then computes their values from BoostSystem's levels.
	/// </summary>
	public void resetHiveBoostsVars(HiveBoostId[] _ids = null)
	{
		// Null keeps the current ids; init uses this after a load.
		if (_ids != null)
		{
			m_boostIds = new List<HiveBoostId>(Array.FindAll(_ids, b => b != HiveBoostId.NONE));
		}
		// With no BoostSystem, every boost reads its default values.
		m_boostVars = BoostSystem.Instance == null ? new HiveBoostInGame[0] : BoostSystem.Instance.getHiveBoostVars(m_boostIds.ToArray());
	}

	//---------------------------supreme aliens---------------------------
	public int getMaxLevelAlienValue()
	{
		return m_maxAliens.Count;
	}

	public void addMaxLevelAlienValue(SupremeScript.SUPREME_TYPE _type)
	{
		m_maxAliens.Add(_type);
	}

	// oldest first
	public SupremeScript.SUPREME_TYPE[] getMaxLevelAlienList()
	{
		return m_maxAliens.ToArray();
	}

	// a supreme alien fills the wormhole to its most
	public void calcMaxAlienReward()
	{
		m_warpPower = WARP_MAX;
	}

	/// <summary>
	/// ALIEN_04 to ALIEN_08 for the end game: those on the board, and the supreme aliens that ALIEN_08s became.
	/// </summary>
	public AlienCountStruct[] CalcAlienCounts()
	{
		AlienCountStruct[] counts = new AlienCountStruct[5];
		for (int i = 0; i < 5; i++)
		{
			// Index 0..4 is ALIEN_04..ALIEN_08, relying on consecutive enum values.
			counts[i].m_alienType = TileScript.CELL_TYPE.ALIEN_04 + i;
			counts[i].m_Amount = Array.FindAll(m_tiles, t => t == counts[i].m_alienType).Length;
		}
		// Each supreme alien counts as one more ALIEN_08.
		counts[4].m_Amount += m_maxAliens.Count;
		return counts;
	}
}
