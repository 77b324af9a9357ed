using UnityEngine;

/// <summary>
/// Blitz (fast pace) back end: timers, score, gold, level, powers and the end-game results.
/// </summary>
public class FastPaceBackEnd : MonoBehaviour
{
	// Blitz numbers:
	private const float GAME_TIME = 60f;			// seconds at the start; the timer bar is full at this
	private const float TIME_BOOSTER_TIME = 15f;	// Time Booster: a longer game and bar
	private const float WARNING_TIME = 10f;			// the warning background below this
	private const float LEVEL_UP_TIME = 5f;			// seconds added at each level up
	public const float REVIVE_TIME = 30f;			// second chance (string 226 offers 30 s for 2000 gold)
	private const int LEVEL_EXP = 500;				// score to go from level L to L+1 is L * 500
	private const int LEVEL_GOLD = 50;				// gold per level at the end
	private const int MULTIPLIER_GOLD = 10;			// gold per multiplier point left on the board at the end
	private const int UNUSED_POWER_SCORE = 500;		// score per unused active power use at the end
	private const int ACTIVE_POWER_USES = 3;
	private const int MAGIC_FRUIT_SCORE = 200;		// per tile of the chain that made the magic fruit
	private const int END_SUPREME_SCORE = 10000;	// a supreme alien made after time's up
	private const float SUPREME_TIME = 10f, AMAZING_SUPREME_TIME = 15f;
	private const int SUPREME_MULTIPLIER = 2, AMAZING_SUPREME_MULTIPLIER = 3;
	private const float COMBO_STEP = 0.5f, JUMBO_COMBO_STEP = 1f;	// score x (1 + (combo - 1) * step)
	public const int ADS_GAME_PERIOD = 3;			// an interstitial every 3 Blitz games of a session
	private const string SHARE_PIC_PATH = "http://share.example/blitz_share.png";

	/// <summary>
	/// Counts down once per finished Blitz game in endGameResultCalculation and is set back to
	/// ADS_GAME_PERIOD by resetSessionGameCount. It is static, so it outlives selfDestroy.
	/// </summary>
	public static int m_adsCount = ADS_GAME_PERIOD;

	private static FastPaceBackEnd m_instance;

	private FastPaceBoard m_board;
	private FastPaceUiPanel m_uiPanel;

	private bool m_isTimerRunning;
	private bool m_isGameOver;
	private bool m_isWarning;
	private float m_counterTime;
	private float m_maxTime;
	private float m_totalPlayTime;
	private float m_supremeTime;

	private int m_score;
	private int m_gold;
	private int m_level;
	private int m_levelExp;
	private int m_activeUses;
	private int m_supremeCount;
	private int m_magicFruitCount;

	private float m_turnScore;
	private int m_turnGold;
	private float m_turnTime;
	private int m_comboCount;
	private int m_turnMultiplier;

	private bool m_isJumboCombo;
	private bool m_isAmazingAlien;
	private bool m_isMegaFruit;

	/// <summary>
	/// Built on first use with DontDestroyOnLoad, so it survives scene loads. selfDestroy clears
	/// m_instance, and the next access builds a fresh, initialised one. Power setters must come
	/// after that access, because initialization puts them back to none.
	/// </summary>
	public static FastPaceBackEnd Instance
	{
		get
		{
			if (m_instance == null)
			{
				GameObject obj = new GameObject("FastPaceBackEnd");
				DontDestroyOnLoad(obj);
				m_instance = obj.AddComponent<FastPaceBackEnd>();
				m_instance.initialization();
			}
			return m_instance;
		}
	}

	// a session is the Blitz games played since the main menu was opened
	public static void resetSessionGameCount()
	{
		m_adsCount = ADS_GAME_PERIOD;
	}

	// aliens and fruits go up one step (ALIEN_08 and FRUIT_05 are the top); mines and crystals are collected
	public static TileScript.CELL_TYPE getNextUpgradedTile(TileScript.CELL_TYPE _type, out bool _isMax, out bool _isStillUpgradable)
	{
		_isMax = false;
		_isStillUpgradable = true;
		// Only tiles below their top step move up. ALIEN_08, FRUIT_05 and every other type come
		// back unchanged with _isMax false.
		if ((_type >= TileScript.CELL_TYPE.ALIEN_01 && _type < TileScript.CELL_TYPE.ALIEN_08) ||
		    (_type >= TileScript.CELL_TYPE.FRUIT_01 && _type < TileScript.CELL_TYPE.FRUIT_05))
		{
			_type = _type + 1;
			_isMax = _type == TileScript.CELL_TYPE.ALIEN_08 || _type == TileScript.CELL_TYPE.FRUIT_05;
		}
		else if (_type == TileScript.CELL_TYPE.MINE_DAY || _type == TileScript.CELL_TYPE.PURE_CRYSTAL)
		{
			_type = TileScript.CELL_TYPE.COMBINED_MINED;
			_isStillUpgradable = false;
		}
		return _type;
	}

	// the reward of one tile of a chain that made _type: aliens 10 x 3^(step-1) score, fruits 20 x 3^(step-1),
	// both 0.3 s; a collected mine 30 score, 10 gold, 1 s; a broken stone 20 score
	public static void getTileScoreGoldTimeCalculation(TileScript.CELL_TYPE _type, out int _score, out int _gold, out float _time)
	{
		_score = 0;
		_gold = 0;
		_time = 0f;
		// The lowest type of each family gives nothing, since getNextUpgradedTile never produces
		// it. Example: ALIEN_02 gives 10, ALIEN_04 gives 10 x 3^2 = 90, FRUIT_03 gives 60.
		if (_type > TileScript.CELL_TYPE.ALIEN_01 && _type <= TileScript.CELL_TYPE.ALIEN_08)
		{
			_score = 10 * (int)Mathf.Pow(3, _type - TileScript.CELL_TYPE.ALIEN_02);
			_time = 0.3f;
		}
		else if (_type > TileScript.CELL_TYPE.FRUIT_01 && _type <= TileScript.CELL_TYPE.FRUIT_05)
		{
			_score = 20 * (int)Mathf.Pow(3, _type - TileScript.CELL_TYPE.FRUIT_02);
			_time = 0.3f;
		}
		else if (_type == TileScript.CELL_TYPE.COMBINED_MINED)
		{
			_score = 30;
			_gold = 10;
			_time = 1f;
		}
		else if (_type == TileScript.CELL_TYPE.STONE || _type == TileScript.CELL_TYPE.MYSTERY_STONE)
		{
			_score = 20;
		}
	}

	public bool isMysteryStone { get; private set; }
	public bool isPureCrystal { get; private set; }
	public bool isEarlyBorn { get; private set; }
	public bool isSecondChancePopShown { get; private set; }
	public PowerSelection ActivePowerUpId { get; private set; }
	public PowerSelection[] PassivePowerUpIds { get; private set; }

	public bool isGameOver
	{
		get { return m_isGameOver; }
	}

	// not once the game is over or while the timer is stopped
	public bool isActivePowerUpUseable
	{
		get { return ActivePowerUpId != PowerSelection.NONE && m_activeUses > 0 && !m_isGameOver && m_isTimerRunning; }
	}

	public bool isSupremeAlienRunning
	{
		get { return m_supremeTime > 0f; }
	}

	public int ActivePowerUpUseTime
	{
		get { return m_activeUses; }
	}

	public int Level
	{
		get { return m_level; }
	}

	public float TotalPlayTime
	{
		get { return m_totalPlayTime; }
	}

	public float SupremeAlienTime
	{
		get { return m_isAmazingAlien ? AMAZING_SUPREME_TIME : SUPREME_TIME; }
	}

	public int SupremeMultiplier
	{
		get { return m_isAmazingAlien ? AMAZING_SUPREME_MULTIPLIER : SUPREME_MULTIPLIER; }
	}

	public string StrScore
	{
		get { return m_score.ToString("N0"); }
	}

	public string StrGold
	{
		get { return m_gold.ToString("N0"); }
	}

	public string StrLevel
	{
		get { return m_level.ToString(); }
	}

	public string StrCounterTimer
	{
		// Rounded up, so 0.2 s left shows 00:01, and 00:00 shows only once the time is out.
		get { return strTime(Mathf.Ceil(m_counterTime)); }
	}

	public string StrActivePowerUpUseTime
	{
		get { return m_activeUses.ToString(); }
	}

	public string StrTotalPlayTime
	{
		get { return strTime(m_totalPlayTime); }
	}

	public float PercentLevel
	{
		// Example: level 2 with 250 exp shows 250 / (2 x 500) = 0.25.
		get { return Mathf.Clamp01((float)m_levelExp / (m_level * LEVEL_EXP)); }
	}

	public float PercentCounterTimer
	{
		get { return Mathf.Clamp01(m_counterTime / m_maxTime); }
	}

	public float PercentSupremeTimer
	{
		get { return Mathf.Clamp01(m_supremeTime / SupremeAlienTime); }
	}

	private void Update()
	{
		if (m_isTimerRunning)
		{
			m_totalPlayTime += Time.deltaTime;
			m_counterTime -= Time.deltaTime;
			if (m_supremeTime > 0f)
			{
				m_supremeTime -= Time.deltaTime;
				if (m_supremeTime <= 0f)
				{
					stopSupremeAlien();
				}
			}
			// This fires only when the counter crosses WARNING_TIME, so time added back above 10 s
			// stops the warning again. Without a Ui panel the flag stays as it is and is tested
			// again next frame.
			if ((m_counterTime <= WARNING_TIME) != m_isWarning && m_uiPanel != null)
			{
				m_isWarning = !m_isWarning;
				if (m_isWarning)
				{
					m_uiPanel.startWarningAnimation();
				}
				else
				{
					m_uiPanel.stopWarningAnimation();
				}
			}
			// The game ends here only while the timer runs; a paused timer keeps the counter where
			// it stopped.
			checkTimeFinish();
		}
		// the board takes the end only while it waits for input; keep asking until the time's-up banner shows
		if (m_isGameOver && m_board != null && m_uiPanel != null && !m_uiPanel.isEndGameShown)
		{
			m_board.setTheGameEndFlag();
		}
	}

	public void initialization()
	{
		m_isTimerRunning = false;
		m_isGameOver = false;
		m_isWarning = false;
		m_maxTime = GAME_TIME;
		m_counterTime = GAME_TIME;
		m_totalPlayTime = 0f;
		m_supremeTime = 0f;
		m_score = 0;
		m_gold = 0;
		m_level = 1;
		m_levelExp = 0;
		m_supremeCount = 0;
		m_magicFruitCount = 0;
		m_isJumboCombo = false;
		m_isAmazingAlien = false;
		m_isMegaFruit = false;
		isMysteryStone = false;
		isPureCrystal = false;
		isEarlyBorn = false;
		isSecondChancePopShown = false;
		// three passive slots, as the Blitz high score table stores them
		PassivePowerUpIds = new PowerSelection[] { PowerSelection.NONE, PowerSelection.NONE, PowerSelection.NONE };
		setActivePowerUpId(PowerSelection.NONE);
		// This also sets the turn multiplier to 1; left at 0 it would make every turn's score 0.
		resetTurnCalculation();
	}

	public void selfDestroy()
	{
		m_instance = null;
		Destroy(gameObject);
	}

	public void setBoard(FastPaceBoard _board)
	{
		m_board = _board;
	}

	public void setUiPanel(FastPaceUiPanel _uiPanel)
	{
		m_uiPanel = _uiPanel;
	}

	public void startTheGameFromTutorial()
	{
		m_uiPanel.onStartGame();
	}

	public string getSharePicPath()
	{
		return SHARE_PIC_PATH;
	}

	// a turn that ends under the pause panel calls this too: the timer stays stopped there
	public void startTimer()
	{
		// Also false once the game is over, so a late turn can't restart the clock after time's
		// up.
		m_isTimerRunning = !m_isGameOver && (m_uiPanel == null || !m_uiPanel.m_pausePanel.gameObject.activeSelf);
	}

	public void pauseTimer()
	{
		m_isTimerRunning = false;
	}

	public void checkTimeFinish()
	{
		if (m_isGameOver || m_counterTime > 0f)
		{
			return;
		}
		// Clamped so the bar and clock read zero, not a negative time. Supreme mode stops here so
		// its multiplier doesn't apply to the end-game rewards.
		m_counterTime = 0f;
		m_isTimerRunning = false;
		m_isGameOver = true;
		if (isSupremeAlienRunning)
		{
			stopSupremeAlien();
		}
		if (m_board != null)
		{
			m_board.setTheGameEndFlag();
		}
	}

	// the end of a turn: gold, then score x multipliers x combo (x supreme), time and level
	public void processTurnCalculation()
	{
		processGoldCalculation();
		// A combo count below 2 gives x1. Example: combo 3 gives 1 + 2 x 0.5 = 2 (3 with Jumbo
		// Combo); 90 turn score x multiplier 4 x 2 x supreme 2 = 1440.
		float combo = 1f + Mathf.Max(0, m_comboCount - 1) * (m_isJumboCombo ? JUMBO_COMBO_STEP : COMBO_STEP);
		int gained = Mathf.RoundToInt(m_turnScore * m_turnMultiplier * combo * (isSupremeAlienRunning ? SupremeMultiplier : 1));
		// Turn time is added even when no score was gained; after game over addTime ignores it.
		addTime(m_turnTime);
		m_turnTime = 0f;
		m_turnScore = 0f;
		if (gained <= 0)
		{
			return;
		}
		m_score += gained;
		showFloating(GlobalDefination.FloatingType.SCORE, gained);
		m_levelExp += gained;
		// Several levels can come at once. Example: at level 1 with 0 exp, 1600 gained leaves 1600
		// - 500 = 1100 at level 2, then 1100 - 1000 = 100 at level 3, with 10 s added (capped at
		// m_maxTime).
		while (m_levelExp >= m_level * LEVEL_EXP)
		{
			m_levelExp -= m_level * LEVEL_EXP;
			++m_level;
			addTime(LEVEL_UP_TIME);
			if (m_uiPanel != null)
			{
				EffectSystem.addFastPaceLevelUpEffect(m_uiPanel.getLevelPosition());
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.LEVEL_UP);
			}
		}
	}

	public void resetTurnCalculation()
	{
		m_turnScore = 0f;
		m_turnGold = 0;
		m_turnTime = 0f;
		m_comboCount = 0;
		m_turnMultiplier = 1;
	}

	public void processGoldCalculation()
	{
		// Shows the amount after the booster; a zero amount shows nothing.
		showFloating(GlobalDefination.FloatingType.GOLD, addGold(m_turnGold));
		m_turnGold = 0;
	}

	public void addComboCount(int _count)
	{
		m_comboCount += _count;
	}

	public bool isComboOverOne()
	{
		return m_comboCount > 1;
	}

	public void processTileReward(TileScript.CELL_TYPE _type, int _chainCount)
	{
		int score;
		int gold;
		float time;
		getTileScoreGoldTimeCalculation(_type, out score, out gold, out time);
		// Pure Crystal doubles a collected mine's gold and time but not its 30 score. Example: a
		// chain of 3 gives 90 score, 60 gold and 6 s.
		if (_type == TileScript.CELL_TYPE.COMBINED_MINED && isPureCrystal)
		{
			gold *= 2;
			time *= 2f;
		}
		m_turnScore += score * _chainCount;
		m_turnGold += gold * _chainCount;
		m_turnTime += time * _chainCount;
	}

	// each multiplier tile in a merge adds its value - 1 to the turn's multiplier (x2 and x3 give x4)
	public void addInMultiplier(int _multiplier, Vector3 _pos)
	{
		// The turn multiplier starts at 1, and a tile value of 1 adds nothing.
		m_turnMultiplier += _multiplier - 1;
	}

	public void startSupremeAlienRewards()
	{
		++m_supremeCount;
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.FP_EVOLVE,
		                                                            TileScript.CELL_TYPE.ALIEN_08.ToString(), m_supremeCount);
	}

	// supreme mode: SupremeAlienTime seconds of play with score x SupremeMultiplier; a new one restarts it
	public void startSupremeAlienUi()
	{
		m_supremeTime = SupremeAlienTime;
	}

	public void endGameSupremeAlienRewards()
	{
		m_turnScore += END_SUPREME_SCORE;
	}

	public void addIntoMagicFruitCount(int _count)
	{
		m_magicFruitCount += _count;
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(GlobalDefination.AchievementType.FP_EVOLVE,
		                                                            TileScript.CELL_TYPE.FRUIT_05.ToString(), m_magicFruitCount);
	}

	public void showMagicFruitScore(int _chainCount)
	{
		addInMagicFruitEffectScore(MAGIC_FRUIT_SCORE * _chainCount);
	}

	// Mega Fruit doubles what magic fruits give
	public void addInMagicFruitEffectScore(int _score)
	{
		m_turnScore += m_isMegaFruit ? _score * 2 : _score;
	}

	// every crystal collected counts as a collected mine
	public void addInCrystalCollectorCount(int _count)
	{
		processTileReward(TileScript.CELL_TYPE.COMBINED_MINED, _count);
	}

	public void addEndGameStoneCount(int _count)
	{
		processTileReward(TileScript.CELL_TYPE.STONE, _count);
	}

	public void addEndGameMultiplierCount(int _count)
	{
		addGold(_count * MULTIPLIER_GOLD);
	}

	public void calculateUnUsedActivePowerUp()
	{
		// This goes straight into the score, not through the turn, so no multiplier, combo or
		// level exp applies. Example: 2 uses left give 1000.
		m_score += m_activeUses * UNUSED_POWER_SCORE;
		m_activeUses = 0;
	}

	public void calculateLevelGold()
	{
		// Example: level 7 gives 350 gold, +50 % with the gold booster.
		addGold(m_level * LEVEL_GOLD);
	}

	// the earned gold goes to the inventory; FP_GAMECOUNT and the Blitz achievements grow; the score goes into the Blitz table
	public void endGameResultCalculation(out bool _isBestScore, out bool _isBestTime)
	{
		PlayerSystem player = PlayerSystem.getInstance();
		player.getInventory().addItemAmount(ItemID.GOLD, m_gold);
		PlayerMetaData meta = player.getMetaData();
		meta.addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, m_gold);
		meta.addIntoAchievement(GlobalDefination.AchievementType.FP_GAMECOUNT, string.Empty, 1);
		meta.setIntoAchievement(GlobalDefination.AchievementType.FP_GAMETIME, string.Empty, (int)m_totalPlayTime);
		meta.setIntoAchievement(GlobalDefination.AchievementType.FP_GAMESCORE, string.Empty, m_score);
		// FP_GAMECOUNT grows here, and the second chance offer checks it.
		player.getHighScores().addNewScoreFP(m_score, m_totalPlayTime, ActivePowerUpId, PassivePowerUpIds, out _isBestScore, out _isBestTime);
		player.saveEndBlitzMode();
		--m_adsCount;
	}

	public void setSecondChancePopShown()
	{
		isSecondChancePopShown = true;
	}

	// the board has taken the 2000 gold; the Ui counts down and restarts the timer
	public void reviveForSecondChance()
	{
		m_isGameOver = false;
		// In a 60 s game the revive gives 30 s. The timer stays stopped here.
		m_counterTime = Mathf.Min(m_maxTime, REVIVE_TIME);
		m_uiPanel.reviveForSecondChance();
	}

	// uses one use; false once none is left
	public bool addActivePowerUpUseTime()
	{
		// Example: with 3 uses the first call leaves 2 and returns true; the third call leaves 0
		// and returns false.
		--m_activeUses;
		return m_activeUses > 0;
	}

	public void setPassivePowerUpIds(PowerSelection[] _ids)
	{
		PassivePowerUpIds = _ids;
	}

	public void setActivePowerUpId(PowerSelection _id)
	{
		ActivePowerUpId = _id;
		m_activeUses = _id == PowerSelection.NONE ? 0 : ACTIVE_POWER_USES;
	}

	public void setTimeBooster()
	{
		// This fills the clock to 75 s, so call it before play starts or it refills a running
		// game.
		m_maxTime = GAME_TIME + TIME_BOOSTER_TIME;
		m_counterTime = m_maxTime;
	}

	public void setJumboCombo()
	{
		m_isJumboCombo = true;
	}

	// Early Boost: the game starts at level 2
	public void setEarlyBoost()
	{
		// From level 2 the next level needs 1000 exp, and the end reward gets 50 more gold.
		m_level = 2;
	}

	// Pure Crystal: crystals replace mines (board) and give double gold and time
	public void setPureCrystal()
	{
		isPureCrystal = true;
	}

	public void setEarlyBorn()
	{
		isEarlyBorn = true;
	}

	public void setAmazingAlien()
	{
		m_isAmazingAlien = true;
	}

	public void setMegaFruit()
	{
		m_isMegaFruit = true;
	}

	public void setMysteryStone()
	{
		isMysteryStone = true;
	}

	private void addTime(float _time)
	{
		if (!m_isGameOver)
		{
			// Never above m_maxTime: a level up at 58 of 60 s gives only 2 s.
			m_counterTime = Mathf.Min(m_maxTime, m_counterTime + _time);
		}
	}

	// Ui shows the gold booster on the HUD; with it, earned gold counts +50 %, as in Hive and the shop
	private int addGold(int _gold)
	{
		if (PlayerSystem.getInstance().getSetting().isGoldBoosterOn())
		{
			// Truncated: 15 gold becomes 15 + 7 = 22.
			_gold += (int)(_gold * 0.5f);
		}
		m_gold += _gold;
		return _gold;
	}

	private void showFloating(GlobalDefination.FloatingType _type, int _value)
	{
		if (_value > 0 && m_uiPanel != null)
		{
			m_uiPanel.addFloatingObjects(_type, "+" + _value.ToString("N0"));
		}
	}

	private void stopSupremeAlien()
	{
		m_supremeTime = 0f;
		if (m_uiPanel != null)
		{
			m_uiPanel.fadeOutAnimatedSupremeAlien();
		}
	}

	private static string strTime(float _seconds)
	{
		// Example: 75.4 s reads "01:15".
		return string.Format("{0:00}:{1:00}", Mathf.Floor(_seconds / 60f), Mathf.Floor(_seconds % 60f));
	}
}
