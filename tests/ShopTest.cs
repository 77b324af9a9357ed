/*
 * Drives the shop from a saved player whose gold is set directly: each test opens the store
 * through the main menu with repeated taps, then checks inventory amounts, the printed pop
 * contents and the saved prefs. Cash purchases and restore fail until the test registers a
 * successful result for a product id with the purchase agent. Most tests restart the run and read
 * the amounts again, so each one checks that its change was saved and not only shown.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Player;

// The shop with gold, cash purchases and restore through the billing stand-in, free gold and the notification gift,
// driven through the host's commands.
public class ShopTest
{
	/// <summary>
	/// Start, Play, then Store, with waits long enough for each menu's transition to finish before
	/// the next tap.
	/// </summary>
	private static readonly string[] STORE = { START, "tap Play", "wait 1.5", "tap Store", "wait 1" };
	/// <summary>
	/// The six power items a lucky pack can draw from, read one by one to find what a draw added.
	/// </summary>
	private static readonly string[] POWER_ITEMS = { "FRUIT", "FORK", "SHUFFLE", "K_BUG", "G_PLANT", "CONVERTER" };

	// a player past the basic tutorial (so the shop saves), with _gold gold and the per-game buy limits, started again
	private static GameRun playerWithGold(int _gold)
	{
		// The shop's per-game buy limits are set before the save, so a test that buys finds the
		// limits ready after the restart.
		GameRun run = new GameRun();
		run.cmd(START);
		setFlags(run, "setBasicTutorialDone");
		GameRun.invoke(run.call("ShopSystem", "getInstance"), "newGameSetShop");
		addItem(run, "GOLD", _gold);
		GameRun.invoke(player(run, "getInventory"), "Save");
		// The inventory is saved on its own before the general save, and the restart then reloads
		// both from prefs.
		save(run);
		return run.restart();
	}

	/// <summary>
	/// Restarts a run and goes back through the start to the main menu, so amounts are read from
	/// what was saved.
	/// </summary>
	private static GameRun restarted(GameRun _run)
	{
		GameRun run = _run.restart();
		run.cmd(START);
		return run;
	}

	[Fact]
	public void buyingWithGoldTakesThePriceAddsTheItemCountsTheLimitDownAndSaves()
	{
		GameRun run = playerWithGold(5000);
		// The first tap on ITEM_1 only selects it and shows its Buy button; the second tap buys.
		string output = run.cmd(STORE) + run.cmd("tap ITEM_1", "show");
		Assert.Contains("TabItems/ITEM_1/Buy [shop_buy]", output);
		Assert.Contains("ITEM_1/Limit \"5\"", output);
		int fruit = amount(run, "FRUIT");
		string bought = run.cmd("tap ITEM_1", "show");
		// 5000 gold less one ITEM_1 purchase leaves 2000, so ITEM_1 costs 3000 and adds three
		// fruit.
		Assert.Equal(2000, amount(run, "GOLD"));
		Assert.Equal(fruit + 3, amount(run, "FRUIT"));
		Assert.Contains("ITEM_1/Limit \"4\"", bought);
		Assert.Contains("LuckyPop/Content2 [end_bns_fruit]", bought);
		// The lowered limit reaches the saved shop data only when the shop is closed: it is still
		// 5 after the purchase and 4 after BtnDone.
		Assert.Contains("ITEM_1:5", run.prefs("default_hSI"));
		run.cmd("tap BtnDone", "wait 1");
		Assert.Contains("ITEM_1:4", run.prefs("default_hSI"));

		run = restarted(run);
		Assert.Equal(2000, amount(run, "GOLD"));
		Assert.Equal(fruit + 3, amount(run, "FRUIT"));
		Assert.DoesNotContain("Exception", output + bought);
	}

	[Fact]
	public void aLuckyPackAddsItsDrawnItemsAndTooLittleGoldOffersTheGoldTab()
	{
		GameRun run = playerWithGold(1500);
		string output = run.cmd(STORE);
		int[] before = POWER_ITEMS.Select(_item => amount(run, _item)).ToArray();
		// As with ITEM_1, the first tap selects the pack and the second buys it.
		output += run.cmd("tap ITEM_LUCKYPACK", "tap ITEM_LUCKYPACK", "show");
		int[] drawn = POWER_ITEMS.Select((_item, _i) => amount(run, _item) - before[_i]).ToArray();
		// 1500 gold less the pack leaves 100, so the pack costs 1400; it adds three items, each of
		// a different kind, one apiece.
		Assert.Equal(100, amount(run, "GOLD"));
		Assert.Equal(3, drawn.Count(_d => _d == 1));
		Assert.Equal(3, drawn.Sum());
		Assert.Equal(3, Regex.Matches(output, "LuckyPop/Content\\d \\[end_bns_").Count);

		// With 100 gold left, ITEM_2 cannot be bought, so the shop asks to switch to the gold tab
		// instead.
		string offer = run.cmd("tap ITEM_2", "wait 1", "show");
		Assert.Contains("NOT ENOUGH GOLD. GET MORE GOLD?", offer);
		offer += run.cmd("tap Btn_yes", "wait 1", "show");
		Assert.Contains("TabGold/GOLD_1*", offer);
		Assert.DoesNotContain("Exception", output + offer);
	}

	[Fact]
	public void aCashPurchaseIsRefusedByTheBillingStandInUnlessTheTestSetsItToSucceed()
	{
		GameRun run = playerWithGold(0);
		// Until a result is registered, the purchase agent refuses the payment and no gold is
		// added.
		string output = run.cmd(STORE) + run.cmd("tap TabGold", "tap GOLD_1", "tap GOLD_1", "wait 1", "show");
		Assert.Contains("GOLD_1/Price \"$0.99\"", output);
		Assert.Contains("dialog \"Error\" \"Payment not completed.\" [OK]", output);
		Assert.Equal(0, amount(run, "GOLD"));

		// Closes the error dialog before the purchase is tried again.
		run.cmd("answer yes");
		run.call("IAPAgent", "setPurchaseResultForTest", "com.evmevan.alienhive.goldpurchase1", true);
		string paid = run.cmd("tap GOLD_1", "tap GOLD_1", "wait 1", "show");
		Assert.DoesNotContain("dialog", paid);
		Assert.Contains("LuckyPop/Amount/Text \"5,000\"", paid);
		Assert.Equal(5000, amount(run, "GOLD"));

		run = restarted(run);
		Assert.Equal(5000, amount(run, "GOLD"));
		Assert.DoesNotContain("Exception", output + paid);
	}

	[Fact]
	public void restoreGrantsTheServicesTheStoreReturnsAndSaves()
	{
		GameRun run = playerWithGold(0);
		// With no registered results, restore reports that there is nothing to restore.
		string output = run.cmd(START, "tap Options", "tap Restore", "wait 1", "show");
		Assert.Contains("\"No purchases to restore.\"", output);
		run.cmd("answer yes");
		// Only the two products given a successful result come back; the gold booster checked
		// after the restart stays off.
		run.call("IAPAgent", "setPurchaseResultForTest", "com.evmevan.alienhive.magnet", true);
		run.call("IAPAgent", "setPurchaseResultForTest", "com.evmevan.alienhive.energyamp", true);
		output += run.cmd("tap Restore", "wait 1", "show", "answer yes", "tap Done", "wait 1");
		Assert.Contains("\"Your purchases have been restored.\"", output);

		run = restarted(run);
		object setting = player(run, "getSetting");
		Assert.True((bool)GameRun.invoke(setting, "isMagnetOn"));
		Assert.True((bool)GameRun.invoke(setting, "isEnergyBoosterOn"));
		Assert.False((bool)GameRun.invoke(setting, "isGoldBoosterOn"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void eachSocialFreeGoldPaysOnceAndTheVideoIsNotAvailable()
	{
		GameRun run = playerWithGold(0);
		// The first Facebook tap pays 500 gold and opens the profile link that the host records.
		string output = run.cmd(STORE) + run.cmd("tap TabGold", "tap GOLD_FREEGOLD", "wait 1", "tap Facebook");
		Assert.Equal(500, amount(run, "GOLD"));
		Assert.Equal("fb://profile/000000000000000", run.call("UnityEngine.EngineHost", "LastOpenedUrl"));
		// A second Facebook tap pays nothing, while Twitter and Youtube pay 500 each, giving 1500.
		output += run.cmd("tap Facebook", "tap Twitter", "tap Youtube", "show");
		Assert.Equal(1500, amount(run, "GOLD"));
		Assert.Equal("http://www.youtube.com/user/Evmevan", run.call("UnityEngine.EngineHost", "LastOpenedUrl"));
		Assert.Contains("POP_FREEGOLD/Twitter [", output);

		string video = run.cmd("tap Video", "show", "answer yes");
		// a video that played and was skipped: its result leaves the watching state, so Back closes the pop
		run.type("GameSystem").GetField("m_isWatchingVideo").SetValue(null, true);
		GameRun.invoke(run.call("UnityEngine.Object", "FindObjectOfType", run.type("PopUpFreeGold")), "onV4VCResult", false, "", 0);
		video += run.cmd("key escape", "wait 1", "show");
		Assert.Contains("\"No video available right now. Please try again later.\"", video);
		Assert.Contains("pop POP_MENU_STORE", video);
		Assert.DoesNotContain("POP_FREEGOLD", video.Substring(video.LastIndexOf("scene")));

		run = restarted(run);
		// After the restart the Facebook button still shows, but tapping it adds no gold: the
		// one-time payments are kept in the save.
		string again = run.cmd("tap Play", "wait 1.5", "tap Store", "wait 1", "tap TabGold", "tap GOLD_FREEGOLD", "wait 1", "tap Facebook", "show");
		Assert.Contains("POP_FREEGOLD/Facebook [", again);
		Assert.Equal(1500, amount(run, "GOLD"));
		Assert.DoesNotContain("Exception", output + video + again);
	}

	[Fact]
	public void aStartFromTheNotificationGivesTheGiftOnce()
	{
		GameRun run = playerWithGold(0);
		// This start pauses and then resumes before the notification restart, and the test expects
		// no gift from it.
		run.cmd(START, "pause", "resume");
		run = run.restart("--notification");
		string output = run.cmd(START, "show");
		Assert.DoesNotContain("WELCOME BACK", output);

		// This time the pause is left open when the run restarts from the notification, and a gift
		// of 300 to 499 gold is expected.
		run.cmd("pause");
		run = run.restart("--notification");
		output += run.cmd(START, "show");
		Match gift = Regex.Match(output, "\"WELCOME BACK! HERE IS (\\d+) GOLD FOR YOU.\"");
		Assert.True(gift.Success, output);
		int gold = int.Parse(gift.Groups[1].Value);
		Assert.InRange(gold, 300, 499);
		Assert.Equal(gold, amount(run, "GOLD"));

		run.cmd("tap Btn_yes");
		// Once accepted, the gift is not offered again and the gold stays the same.
		run = run.restart("--notification");
		string later = run.cmd(START, "show");
		Assert.DoesNotContain("pop ", later);
		Assert.Equal(gold, amount(run, "GOLD"));
		Assert.DoesNotContain("Exception", output + later);
	}

	[Fact]
	public void fromTheSecondGameOnAdsAreRequestedUnlessAServiceIsOwned()
	{
		GameRun run = playerWithGold(0);
		run.cmd(START);
		// Two Hive games are recorded and saved so that, on the next start, a banner ad is
		// requested.
		addAchievement(run, "GAMECOUNT", 2);
		GameRun.invoke(player(run, "getMetaData"), "Save");
		save(run);
		run = restarted(run);
		System.Collections.Generic.List<string> requests = (List<string>)GameRun.invoke(run.call("AdmobAgent", "get_Instance"), "m_requests");
		Assert.Contains("banner ADMOB_BANNER_UNIT_ID", requests);

		// Owning a service such as the magnet stops the banner request on the next start.
		setFlags(run, "setMagnetOn");
		save(run);
		run = restarted(run);
		requests = (List<string>)GameRun.invoke(run.call("AdmobAgent", "get_Instance"), "m_requests");
		Assert.DoesNotContain("banner ADMOB_BANNER_UNIT_ID", requests);
	}
}
