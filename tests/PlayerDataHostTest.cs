/*
 * Runs the game in a GameRun host whose folder holds a googleplay subfolder with the cloud copy
 * 0.sav and a reports.txt. The tests check that saved prefs, gold, settings and the board survive
 * a restart, the first upload, a load on a new device, and the choice between a local copy and a
 * newer cloud copy. earnGold adds gold, saves at game end and returns the file written after five
 * frames. otherDevicesCopy keeps a copy uploaded with 5000 more gold, then spends 4900 locally.
 * putNewerCloudCopy stamps that copy one day later than the local save and returns the dialog text
 * the game should then print.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Player;

// The player's data through the host: saves that survive a restart, Google Play sign-in and the cloud copy.
public class PlayerDataHostTest
{
	/// <summary>
	/// prefs keys compared across restarts and required in every upload; aDateh holds a tick count,
	/// which putNewerCloudCopy parses and moves forward
	/// </summary>
	private static readonly string[] KEYS = { "aDateh", "default_hSI", "default_hSU", "default_hMD", "default_hSS", "default_hSP" };

	// gold earned in a game, saved at its end and uploaded; returns the cloud copy
	private static string earnGold(GameRun _run, int _amount)
	{
		addItem(_run, "GOLD", _amount);
		// the end-of-game save is the step that writes the cloud copy; five frames pass before the
		// file is read back
		GameRun.invoke(_run.call("PlayerSystem", "getInstance"), "saveEndGame");
		_run.cmd("frames 5");
		return File.ReadAllText(Path.Combine(_run.m_folder, "googleplay", "0.sav"));
	}

	// the saved game's board
	private static string savedBoard(GameRun _run)
	{
		// the board as a comma-joined list of cell names, so two boards can be compared as plain
		// strings
		return string.Join(",", ((Array)GameRun.invoke(player(_run, "getGameData"), "getTiles")).Cast<object>());
	}

	// another device's copy: 5000 gold earned and uploaded; this device then spends 4900 of it
	private static string otherDevicesCopy(GameRun _run)
	{
		string copy = earnGold(_run, 5000);
		// a negative amount spends gold, so the local copy falls 4900 below the copy returned
		earnGold(_run, -4900);
		return copy;
	}

	// another device's copy in the cloud (saved game 0 or the legacy state), saved a day after this one; returns the dialog that offers it
	private static string putNewerCloudCopy(GameRun _run, string _copy, string _file = "0.sav")
	{
		// one day in ticks is added to the local save time, so the dialog date is the day after
		// the local save
		long newer = long.Parse(_run.prefs("aDateh")) + TimeSpan.TicksPerDay;
		// every aDateh=digits in the copy is replaced, and the result is written under the given
		// file name
		File.WriteAllText(Path.Combine(_run.m_folder, "googleplay", _file), Regex.Replace(_copy, "aDateh=[0-9]*", "aDateh=" + newer));
		// the expected dialog text, with the new date formatted as day, short month and year
		return "dialog \"\" \"A newer saved game from " + new DateTime(newer).ToString("dd MMM yyyy") + " was found online. Load it? The progress on this device will be replaced.\" [Load] [Keep current]";
	}

	[Fact]
	public void everyPartRoundTripsThroughARestartOfTheHost()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START);
		object shop = run.call("ShopSystem", "getInstance");
		// the shop is set up for a new game before ITEM_1 is bought once
		GameRun.invoke(shop, "newGameSetShop");
		GameRun.invoke(shop, "onBuyShopItemSuccess", value(run, "ShopId", "ITEM_1"));
		addItem(run, "GOLD", 777);
		GameRun.invoke(player(run, "getSetting"), "setMagnetOn");
		addAchievement(run, "GAMECOUNT", 3);
		GameRun.invoke(player(run, "getHighScores"), "addNewScore", 4321);
		Array tiles = Array.CreateInstance(run.type("TileScript+CELL_TYPE"), 36);
		tiles.SetValue(value(run, "TileScript+CELL_TYPE", "ALIEN_05"), 7);
		GameRun.invoke(player(run, "getGameData"), "setTiles", tiles);
		GameRun.invoke(run.call("PlayerSystem", "getInstance"), "saveTutorial");
		int earned = gold(run);
		// the raw pref strings are captured before restarting, so a part that is not saved changes
		// this comparison
		string[] saved = KEYS.Select(run.prefs).ToArray();

		run = run.restart();
		output += run.cmd(START);
		Assert.Equal(saved, KEYS.Select(run.prefs));
		Assert.True(long.Parse(saved[0]) > 0);
		Assert.Equal(earned, gold(run));
		object[] limit = { value(run, "ShopId", "ITEM_1"), 0 };
		// the second element of the argument array is written back by the call; the test expects 4
		// after one purchase
		GameRun.invoke(run.call("ShopSystem", "getInstance"), "checkIsShopItemLimitReach", limit);
		Assert.Equal(4, limit[1]);
		Assert.True((bool)GameRun.invoke(player(run, "getSetting"), "isMagnetOn"));
		Assert.Equal(3, GameRun.invoke(player(run, "getMetaData"), "getAchievementCounter", value(run, "GlobalDefination.AchievementType", "GAMECOUNT"), ""));
		// the only high score added must come back as the first entry
		Assert.Equal(4321, GameRun.invoke(((Array)GameRun.invoke(player(run, "getHighScores"), "getAllHighScores")).GetValue(0), "score"));
		Assert.Equal(string.Join(",", tiles.Cast<object>()), savedBoard(run));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theFirstUploadToAnEmptyCloudHoldsEveryPartAndANewDeviceTakesIt()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START);
		setFlags(run, "setBasicTutorialDone", "setMagnetOn");
		GameRun.invoke(run.call("ShopSystem", "getInstance"), "newGameSetShop");
		addItem(run, "GOLD", 5000);
		GameRun.invoke(player(run, "getInventory"), "Save");
		saveGame(run, BOARD, "");
		run = run.restart();
		string cloud = Path.Combine(run.m_folder, "googleplay");
		// the cloud folder is removed so this test sees the first upload into an empty cloud
		if (Directory.Exists(cloud))
		{
			Directory.Delete(cloud, true);
		}
		// ITEM_1 is bought twice, which takes the 5000 gold added above down to the 2000 checked
		// on the new device
		output += run.cmd(START, "tap Play", "wait 1.5", "tap Store", "wait 1", "tap ITEM_1", "tap ITEM_1", "tap BtnDone", "wait 1");
		string board = savedBoard(run);
		run.restart();
		string uploaded = File.ReadAllText(Path.Combine(cloud, "0.sav"));
		// each key must appear as key=value ending at $, with a value that is not empty
		Assert.All(KEYS, _key => Assert.Matches(_key + "=[^$]+\\$", uploaded));

		// a second host on a new folder that holds only the moved cloud folder stands for a new
		// device, so everything it loads comes from the upload
		string device = Directory.CreateTempSubdirectory("hive").FullName;
		Directory.Move(cloud, Path.Combine(device, "googleplay"));
		run = new GameRun(device);
		output += run.cmd(START);
		Assert.Equal(2000, gold(run));
		Assert.True((bool)GameRun.invoke(player(run, "getSetting"), "isMagnetOn"));
		Assert.Equal(board, savedBoard(run));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void aSaveMadeWhileTheLastIsStillBeingWrittenReachesTheCloudAfterIt()
	{
		GameRun run = new GameRun();
		// save is called and only one frame passes, so the gold save below starts while that write
		// can still be going on
		string output = run.cmd(START, "frames 5");
		save(run);
		output += run.cmd("frames 1");
		string cloud = earnGold(run, 500);
		// the cloud must hold the latest inventory string, not the one from the earlier save
		Assert.Contains("default_hSI=" + run.prefs("default_hSI") + "$", cloud);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void signingInThroughThePopUpOffersANewerCloudCopyAndYesLoadsIt()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START);
		string other = otherDevicesCopy(run);
		// the first Connect comes before any newer cloud copy exists, so it only signs in and the
		// pop still reads Not connected
		string signedOut = run.cmd("tap GooglePlay", "wait 0.5", "tap Connect", "show");
		string dialog = putNewerCloudCopy(run, other);
		// the second Connect finds the copy dated a day later and prints its dialog
		string offered = run.cmd("tap Connect", "wait 1", "show");
		string loaded = run.cmd("answer yes", "wait 2", "show", "tap Achievements", "tap Leaderboards");

		Assert.Contains("POP_GPLAY_SETTING/Player \"Not connected\"", signedOut);
		Assert.Contains(dialog, offered);
		Assert.Contains("POP_GPLAY_SETTING/Player \"Player\"", loaded);
		Assert.Contains("scene MAIN_MENU", loaded);
		// loading replaces the local 100 gold with the copy's 5000
		Assert.Equal(5000, gold(run));
		Assert.Contains("default_hSI=" + run.prefs("default_hSI") + "$", other);
		// the two taps after loading must be the last two lines reported to the platform
		Assert.EndsWith("ui achievements\nui leaderboards\n", File.ReadAllText(Path.Combine(run.m_folder, "googleplay", "reports.txt")));
		// a button dimmed until the sign-in is white again once a press has slid off it
		loaded += run.cmd("drag 70 -80 140 200");
		// reads the red channel of the Leaderboards button's material color after the drag
		object leaderboards = GameRun.invoke(GameRun.invoke(run.call("UnityEngine.GameObject", "Find", "Leaderboards"), "renderer"), "material");
		Assert.Equal(1f, (float)GameRun.invoke(GameRun.invoke(leaderboards, "color"), "r"));
		Assert.DoesNotContain("Exception", output + signedOut + offered + loaded);
	}

	[Fact]
	public void loadingANewerCloudCopyOnResumingAGameClosesEveryOpenPop()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START);
		setFlags(run, TIPS);
		string other = otherDevicesCopy(run);
		saveGame(run, BOARD, "");
		run = restartInto(run, "Hive");
		// two pops are open when the newer copy arrives
		string pops = run.cmd("tap Settings", "wait 1", "tap Help", "wait 1", "show");
		Assert.Contains("pop POP_OPTION", pops);
		Assert.Contains("pop POP_HELP", pops);
		putNewerCloudCopy(run, other);
		// pause and resume trigger the cloud check; answering yes must close both pops and return
		// to the main menu
		string loaded = run.cmd("pause", "resume", "wait 1", "answer yes", "wait 2", "show");
		Assert.DoesNotContain("pop ", loaded);
		Assert.Contains("scene MAIN_MENU", loaded);
		Assert.Equal(5000, gold(run));
		Assert.DoesNotContain("Exception", output + pops + loaded);
	}

	[Fact]
	public void noKeepsAndUploadsTheLocalCopyAndResumingAsksAgainForTheLegacyState()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START);
		string other = otherDevicesCopy(run);
		string dialog = putNewerCloudCopy(run, other);
		// the local save time is kept so the upload after No can be matched to it
		string local = run.prefs("aDateh");

		run = run.restart();
		string offered = run.cmd(START, "show");
		// answering no keeps the local 100 gold, the 5000 earned less the 4900 spent, and uploads
		// the local copy
		string kept = run.cmd("answer no", "wait 3", "show");
		string uploaded = File.ReadAllText(Path.Combine(run.m_folder, "googleplay", "0.sav"));
		Assert.Contains(dialog, offered);
		Assert.Contains("scene MAIN_MENU", kept);
		Assert.Equal(100, gold(run));
		Assert.Contains("aDateh=" + local + "$", uploaded);

		// with 0.sav gone, the newer copy is written as state0.dat, the legacy state file
		File.Delete(Path.Combine(run.m_folder, "googleplay", "0.sav"));
		dialog = putNewerCloudCopy(run, other, "state0.dat");
		// the pause and resume go straight to the engine host, and the check on resuming must
		// offer the dialog again
		run.call("UnityEngine.EngineHost", "Pause", true);
		run.call("UnityEngine.EngineHost", "Pause", false);
		string resumed = run.cmd("wait 1", "show");
		Assert.Contains(dialog, resumed);
		run.cmd("answer yes", "wait 2");
		Assert.Equal(5000, gold(run));
		Assert.DoesNotContain("Exception", output + offered + kept + resumed);
	}
}
