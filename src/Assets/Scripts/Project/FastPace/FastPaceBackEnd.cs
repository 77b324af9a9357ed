using UnityEngine;

/// <summary>
/// Blitz (fast pace) back end: timers, score, gold, level, powers and the end-game results.
/// </summary>
public class FastPaceBackEnd : MonoBehaviour
{
	public static int m_adsCount = 3;

	public static FastPaceBackEnd Instance
	{
		get { throw new System.NotImplementedException(); }
	}

	public static void resetSessionGameCount()
	{
		throw new System.NotImplementedException();
	}

	public static TileScript.CELL_TYPE getNextUpgradedTile(TileScript.CELL_TYPE _type, out bool _isMax, out bool _isStillUpgradable)
	{
		throw new System.NotImplementedException();
	}

	public static void getTileScoreGoldTimeCalculation(TileScript.CELL_TYPE _type, out int _score, out int _gold, out float _time)
	{
		throw new System.NotImplementedException();
	}

	public bool isMysteryStone { get; private set; }
	public bool isPureCrystal { get; private set; }
	public bool isEarlyBorn { get; private set; }
	public bool isSecondChancePopShown { get; private set; }
	public PowerSelection ActivePowerUpId { get; private set; }
	public PowerSelection[] PassivePowerUpIds { get; private set; }

	public bool isGameOver
	{
		get { throw new System.NotImplementedException(); }
	}

	public bool isActivePowerUpUseable
	{
		get { throw new System.NotImplementedException(); }
	}

	public bool isSupremeAlienRunning
	{
		get { throw new System.NotImplementedException(); }
	}

	public int ActivePowerUpUseTime
	{
		get { throw new System.NotImplementedException(); }
	}

	public int Level
	{
		get { throw new System.NotImplementedException(); }
	}

	public float TotalPlayTime
	{
		get { throw new System.NotImplementedException(); }
	}

	public float SupremeAlienTime
	{
		get { throw new System.NotImplementedException(); }
	}

	public int SupremeMultiplier
	{
		get { throw new System.NotImplementedException(); }
	}

	public string StrScore
	{
		get { throw new System.NotImplementedException(); }
	}

	public string StrGold
	{
		get { throw new System.NotImplementedException(); }
	}

	public string StrLevel
	{
		get { throw new System.NotImplementedException(); }
	}

	public string StrCounterTimer
	{
		get { throw new System.NotImplementedException(); }
	}

	public string StrActivePowerUpUseTime
	{
		get { throw new System.NotImplementedException(); }
	}

	public string StrTotalPlayTime
	{
		get { throw new System.NotImplementedException(); }
	}

	public float PercentLevel
	{
		get { throw new System.NotImplementedException(); }
	}

	public float PercentCounterTimer
	{
		get { throw new System.NotImplementedException(); }
	}

	public float PercentSupremeTimer
	{
		get { throw new System.NotImplementedException(); }
	}

	public void initialization()
	{
		throw new System.NotImplementedException();
	}

	public void selfDestroy()
	{
		throw new System.NotImplementedException();
	}

	public void setBoard(FastPaceBoard _board)
	{
		throw new System.NotImplementedException();
	}

	public void setUiPanel(FastPaceUiPanel _uiPanel)
	{
		throw new System.NotImplementedException();
	}

	public void startTheGameFromTutorial()
	{
		throw new System.NotImplementedException();
	}

	public string getSharePicPath()
	{
		throw new System.NotImplementedException();
	}

	public void startTimer()
	{
		throw new System.NotImplementedException();
	}

	public void pauseTimer()
	{
		throw new System.NotImplementedException();
	}

	public void checkTimeFinish()
	{
		throw new System.NotImplementedException();
	}

	public void processTurnCalculation()
	{
		throw new System.NotImplementedException();
	}

	public void resetTurnCalculation()
	{
		throw new System.NotImplementedException();
	}

	public void processGoldCalculation()
	{
		throw new System.NotImplementedException();
	}

	public void addComboCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public bool isComboOverOne()
	{
		throw new System.NotImplementedException();
	}

	public void processTileReward(TileScript.CELL_TYPE _type, int _chainCount)
	{
		throw new System.NotImplementedException();
	}

	public void addInMultiplier(int _multiplier, Vector3 _pos)
	{
		throw new System.NotImplementedException();
	}

	public void startSupremeAlienRewards()
	{
		throw new System.NotImplementedException();
	}

	public void startSupremeAlienUi()
	{
		throw new System.NotImplementedException();
	}

	public void endGameSupremeAlienRewards()
	{
		throw new System.NotImplementedException();
	}

	public void addIntoMagicFruitCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public void showMagicFruitScore(int _chainCount)
	{
		throw new System.NotImplementedException();
	}

	public void addInMagicFruitEffectScore(int _score)
	{
		throw new System.NotImplementedException();
	}

	public void addInCrystalCollectorCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public void addEndGameStoneCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public void addEndGameMultiplierCount(int _count)
	{
		throw new System.NotImplementedException();
	}

	public void calculateUnUsedActivePowerUp()
	{
		throw new System.NotImplementedException();
	}

	public void calculateLevelGold()
	{
		throw new System.NotImplementedException();
	}

	public void endGameResultCalculation(out bool _isBestScore, out bool _isBestTime)
	{
		throw new System.NotImplementedException();
	}

	public void setSecondChancePopShown()
	{
		throw new System.NotImplementedException();
	}

	public void reviveForSecondChance()
	{
		throw new System.NotImplementedException();
	}

	public bool addActivePowerUpUseTime()
	{
		throw new System.NotImplementedException();
	}

	public void setPassivePowerUpIds(PowerSelection[] _ids)
	{
		throw new System.NotImplementedException();
	}

	public void setActivePowerUpId(PowerSelection _id)
	{
		throw new System.NotImplementedException();
	}

	public void setTimeBooster()
	{
		throw new System.NotImplementedException();
	}

	public void setJumboCombo()
	{
		throw new System.NotImplementedException();
	}

	public void setEarlyBoost()
	{
		throw new System.NotImplementedException();
	}

	public void setPureCrystal()
	{
		throw new System.NotImplementedException();
	}

	public void setEarlyBorn()
	{
		throw new System.NotImplementedException();
	}

	public void setAmazingAlien()
	{
		throw new System.NotImplementedException();
	}

	public void setMegaFruit()
	{
		throw new System.NotImplementedException();
	}

	public void setMysteryStone()
	{
		throw new System.NotImplementedException();
	}
}
