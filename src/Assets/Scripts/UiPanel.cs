using UnityEngine;

/// <summary>
/// The Hive mode in-game panel: energy, warp, items, score and level.
/// </summary>
public class UiPanel : MonoBehaviour
{
	public BoardSystem m_boardScript;
	public EnergyUi m_energyUi;

	public bool isGameOver
	{
		get { throw new System.NotImplementedException(); }
	}

	public bool isLevelUping
	{
		get { throw new System.NotImplementedException(); }
	}

	public ItemID SelectedItemId
	{
		get { throw new System.NotImplementedException(); }
	}

	public void init()
	{
		throw new System.NotImplementedException();
	}

	public void setButtonAvailable(bool _available)
	{
		throw new System.NotImplementedException();
	}

	public void onRefreshUiPanel()
	{
		throw new System.NotImplementedException();
	}

	public void applyTurnCalculation()
	{
		throw new System.NotImplementedException();
	}

	public void onUpdateEachEndTurn()
	{
		throw new System.NotImplementedException();
	}

	public void onCheckMaxAliensEvolve()
	{
		throw new System.NotImplementedException();
	}

	public void processTileCombinationCalculation(TileScript.CELL_TYPE _oriType, TileScript.CELL_TYPE _newType, int _chainCount)
	{
		throw new System.NotImplementedException();
	}

	public bool checkTileReachTop(TileScript.CELL_TYPE _type, out Vector3 _uiLoc, out bool _movingOut)
	{
		throw new System.NotImplementedException();
	}

	public void showEndGame()
	{
		throw new System.NotImplementedException();
	}

	public void reduceEnergy(int _amount)
	{
		throw new System.NotImplementedException();
	}

	public void addWarpCount(int _amount)
	{
		throw new System.NotImplementedException();
	}

	public void applyUseWarpPower(bool _magnet)
	{
		throw new System.NotImplementedException();
	}

	public void onMaxAlienUseWarp()
	{
		throw new System.NotImplementedException();
	}

	public void setWarpButtonClickable()
	{
		throw new System.NotImplementedException();
	}

	public void removeItemLockedSign()
	{
		throw new System.NotImplementedException();
	}

	public void addMoneyEffect(string _amount)
	{
		throw new System.NotImplementedException();
	}

	public void onUiPanelItemClick(ItemID _itemId)
	{
		throw new System.NotImplementedException();
	}

	public void setIventoryButtonAvailable(ItemID _itemId, bool _available)
	{
		throw new System.NotImplementedException();
	}

	public void onCheckConfirmationDragItemUsed()
	{
		throw new System.NotImplementedException();
	}

	public void setUseItemEmpty()
	{
		throw new System.NotImplementedException();
	}

	private void onUseItemConfirmation(bool _yes)
	{
		throw new System.NotImplementedException();
	}

	private void onBuyWarpConfirmation(bool _yes)
	{
		throw new System.NotImplementedException();
	}

	public Vector3 getEnergyLocation()
	{
		throw new System.NotImplementedException();
	}

	public Vector3 getItemButtonLocation(ItemID _itemId)
	{
		throw new System.NotImplementedException();
	}

	public Vector3 getWarpButtonPosition()
	{
		throw new System.NotImplementedException();
	}

	public Vector3 getSettingButtonPosition()
	{
		throw new System.NotImplementedException();
	}

	public Vector3 getGoldButtonClickPosition()
	{
		throw new System.NotImplementedException();
	}
}
