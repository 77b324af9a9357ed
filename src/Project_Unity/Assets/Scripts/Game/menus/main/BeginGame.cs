using UnityEngine;

/// <summary>
/// Script of the BEGIN_GAME scene (Hive pre-game); base of FastPaceSelection.
/// </summary>
public class BeginGame : MonoBehaviour
{
	protected static BeginGame m_instance;

	public static void backToMainMenu()
	{
		throw new System.NotImplementedException();
	}

	public static void refreshBeginGamePanel()
	{
		throw new System.NotImplementedException();
	}

	protected void onRefresh()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onRefreshFromShop()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onlvlSelectBuyGold()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onlvlSelectPlayGame()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void onlvlSelectBack()
	{
		throw new System.NotImplementedException();
	}

	protected virtual void calcBoosts()
	{
		throw new System.NotImplementedException();
	}
}
