using System.IO;
using UnityEngine;
using Xunit;

public class InventorySaveTest
{
	// a new start of the game: the engine empties its objects and memory and reads the prefs file back
	private static void startEngine(string _prefsFile)
	{
		EngineHost.Reset();
		EngineHost.LoadPrefs(_prefsFile);
		StringTable.init();
		GameAgent.createInstanceIfNeed();
	}

	[Fact]
	public void inventoryAmountsAndShopLimitsAreReadBackAfterASave()
	{
		string prefsFile = Path.GetTempFileName();
		startEngine(prefsFile);
		PlayerInventory inventory = new PlayerInventory();
		inventory.init();
		ShopSystem.getInstance().newGameSetShop();
		inventory.addItemAmount(ItemID.GOLD, 1234);
		inventory.addItemAmount(ItemID.FORK, 3);
		ShopSystem.getInstance().onBuyShopItemSuccess(ShopId.ITEM_1);
		inventory.Save();
		PlayerSaveSystem.getInstance().Save();

		startEngine(prefsFile);
		PlayerInventory reloaded = new PlayerInventory();
		reloaded.init();
		int limit;
		ShopSystem.getInstance().checkIsShopItemLimitReach(ShopId.ITEM_1, out limit);
		Assert.Equal(1234, reloaded.getItemAmount(ItemID.GOLD));
		Assert.Equal(3, reloaded.getItemAmount(ItemID.FORK));
		Assert.Equal(0, reloaded.getItemAmount(ItemID.FRUIT));
		Assert.Equal(4, limit);
		File.Delete(prefsFile);
	}
}
