using System;
using System.IO;
using Xunit;
using static Player;

// The tutorials as a player meets them: the first game followed prompt by prompt, the warp tutorial, the tips, the power
// items, Blitz, the magnet, the Back key and a cloud load during a tutorial.
public class TutorialTest
{
	// (0,3) right into the blank (3,3), then (3,3) back left: row 3 goes back and forth
	private const string RIGHT = "drag -115 -23 -69 -23";
	private const string LEFT = "drag 23 -23 -23 -23";
	private const string MERGE = "drag 69 -23 23 -23";
	// with the wormhole open: row 3 wraps two places right, then back (no fruit or ALIEN_02 lands by its like)
	private const string WRAP = "drag -69 -23 23 -23";
	private const string UNWRAP = "drag 23 -23 -69 -23";
	private static bool setting(GameRun _run, string _flag)
	{
		// _flag names a getter on the settings object. The cast throws unless it returns a bool.
		return (bool)GameRun.invoke(player(_run, "getSetting"), _flag);
	}

	private static bool running(GameRun _run)
	{
		// A tutorial that is queued but not yet started counts as running, so asserting false also
		// means nothing is left waiting.
		return (bool)_run.call("TutorialSystem", "isTutorialRunning") || (bool)_run.call("TutorialSystem", "hasTutorial");
	}

	// a player with every tip done but those named in _tips, _games Hive games played, _items ("GOLD 1000"), in a saved game on
	// _board whose saved fields _fields ("4=11": field 4, the energy left, set to 11) are changed
	private static GameRun startGame(string _tips, int _games = 1, string _fields = "", string _board = BOARD, string _items = "")
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		// A tip counts as named when its name appears anywhere in _tips. A tip whose name is part
		// of a listed one therefore stays undone as well.
		setFlags(run, Array.FindAll(TIPS, _tip => !_tips.Contains(_tip)));
		addAchievement(run, "GAMECOUNT", _games);
		addItems(run, _items);
		saveGame(run, _board, _fields);
		// The restart makes the game read the changed flags, achievement, items and save at the
		// start of a Hive game.
		return restartInto(run, "Hive");
	}

	// a player past the basic tutorial after one Hive game, saved
	private static GameRun afterTheFirstGame()
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		setFlags(run, "setBasicTutorialDone");
		addAchievement(run, "GAMECOUNT", 1);
		save(run);
		return run;
	}

	// _count slides of row 3, right and left in turn
	private static string moves(GameRun _run, int _count)
	{
		string output = "";
		for (int i = 0; i < _count; ++i)
		{
			// Even slides go right and odd ones go left, so an even count leaves row 3 as it
			// started. The 24 slides of the warp test end where they began.
			output += _run.cmd(i % 2 == 0 ? RIGHT : LEFT, "wait 1");
		}
		return output;
	}

	// a slide of a neighbour of the blank into it
	private static string slide(GameRun _run)
	{
		string[][] cells = board(_run.show());
		for (int y = 0; y < 6; ++y)
		{
			int x = Array.IndexOf(cells[y], "BLANK_SLOT");
			if (x >= 0)
			{
				// The neighbour is the tile to the left, or the one in column 1 when the blank is
				// in column 0.
				return _run.cmd("drag " + cell(x > 0 ? x - 1 : 1, y) + " " + cell(x, y), "wait 3");
			}
		}
		// This is returned as output instead of throwing, so the caller's save check is what
		// fails.
		return "no blank";
	}

	// needs tiles to fall down their column after a merge (BASIC_14: the merged ALIEN_02 falls next to the fruit's tile)
	[Fact]
	public void theFirstGameTutorialFollowedPromptByPromptEndsInANormalSavedGame()
	{
		GameRun run = new GameRun();
		string output = run.cmd("wait 5", "tap Play", "wait 2", "tap Hive", "wait 3", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Title \"Welcome to the Hive!\"", output);
		output += run.cmd("tap Btn_continue", "wait 2", "show");
		Assert.Contains("GuidePop(Clone)/Text \"Drag this tile into the empty space.\"", output);
		// only the tile the hand shows moves: a slide of another one does nothing
		string refused = run.cmd("drag -115 115 -69 115", "wait 2", "show");
		Assert.Contains("GuidePop(Clone)/Text \"Drag this tile into the empty space.\"", refused);
		// The refused drag's output is kept so the final check for exceptions covers it too.
		output += refused + run.cmd("drag 69 23 23 23", "wait 4", "drag 69 115 69 69", "wait 4", "drag -115 115 -69 115", "wait 4", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Picture [ttr_pic_01alien]", output);
		output += run.cmd("tap Btn_continue", "wait 2", "drag -115 -23 -115 23", "wait 4", "drag 23 -23 -23 -23", "wait 4", "tap Btn_continue", "wait 2",
			"drag 69 -23 23 -23", "wait 4", "drag 23 -23 69 -23", "wait 4", "tap Btn_continue", "wait 2", "drag 23 69 23 23", "wait 4", "tap Btn_continue", "wait 2");
		// the Magic Fruit onto the tile under the arrow, confirmed; the Blaster is missing: bought in the shop, then used
		output += run.cmd("drag -125 -172 -23 -115", "wait 1", "show");
		Assert.Contains("POP_CONFIRMATION/Text \"MAGIC FRUIT?\"", output);
		output += run.cmd("tap Btn_yes", "wait 2", "tap FORK", "wait 2", "show");
		Assert.Contains("POP_NOT_ENOUGH_CONFIRMATION/Text \"YOU HAVE NO BLASTER LEFT. GET MORE IN THE SHOP?\"", output);
		output += run.cmd("tap Btn_yes", "wait 2", "tap ITEM_2", "tap ITEM_2", "wait 2", "show");
		// Two taps on ITEM_2 in the shop buy Blasters, and a FORK count above zero shows the
		// purchase went through.
		Assert.True(amount(run, "FORK") > 0);
		output += run.cmd("tap BtnDone", "wait 2", "drag -75 -172 69 -115", "wait 1", "tap Btn_yes", "wait 3", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"Well done! You are ready to play on your own. Good luck!\"", output);
		output += run.cmd("tap Btn_continue", "wait 3");
		Assert.False(running(run));
		Assert.True(setting(run, "isBasicTutorialDone"));
		string saved = run.prefs("default_hSP");
		output += slide(run);
		// A slide right after the tutorial changes the saved game, so the game saves each turn
		// like any other.
		Assert.NotEqual(saved, run.prefs("default_hSP"));
		run = run.restart();
		output += run.cmd("wait 4");
		// The done flag survives a restart, so it is stored and not only held in memory.
		Assert.True(setting(run, "isBasicTutorialDone"));
		Assert.DoesNotContain("Exception", output);
	}

	// the meter as the first game's tutorial leaves it (8 slides): still not full at the warp tutorial
	[Fact]
	public void theWarpTutorialStartsAtTheTwentyFifthMove()
	{
		GameRun run = startGame("setWarpTutorialDone setWarpFillTutorialDone", 1, "6=8");
		// The 24 slides must start no tutorial. The 25th, just below, starts the warp tutorial.
		string output = moves(run, 24) + run.cmd("show");
		Assert.DoesNotContain("TutorialSystem", output);
		output += run.cmd(RIGHT, "wait 2", "show");
		Assert.Contains("GuidePop(Clone)/Text \"Tap the wormhole button.\"", output);
		// The fill tip is left undone too, so its absence shows that the meter is still not full
		// at the 25th move.
		Assert.DoesNotContain("The wormhole meter is full!", output);
		output += run.cmd("tap Warp", "wait 1", "tap Btn_yes", "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Picture [ttr_pic_07wormhole]", output);
		output += run.cmd("tap Btn_continue", "wait 1", WRAP, "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"Using energy fills up the wormhole meter.\"", output);
		output += run.cmd("tap Btn_continue", "wait 1", UNWRAP, "wait 2", WRAP, "wait 2", "tap Btn_continue", "wait 2");
		Assert.False(running(run));
		Assert.True(setting(run, "isWarpTutorialDone"));
		Assert.Contains("_hSU", File.ReadAllText(Path.Combine(run.m_folder, "prefs.txt")));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void buyingTheWarpFirstRunsTheRestOfTheWarpTutorial()
	{
		GameRun run = startGame("setWarpTutorialDone", 1, "", BOARD, "GOLD 1000");
		string output = run.cmd("tap Warp", "wait 1", "tap Btn_yes", "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Picture [ttr_pic_07wormhole]", output);
		// The warp bought here uses up all 1000 gold given, so none is left.
		Assert.Equal(0, amount(run, "GOLD"));
		output += run.cmd("tap Btn_continue", "wait 1", WRAP, "wait 2", "tap Btn_continue", "wait 1", UNWRAP, "wait 2", WRAP, "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP", output);
		output += run.cmd("tap Btn_continue", "wait 2");
		Assert.False(running(run));
		Assert.True(setting(run, "isWarpTutorialDone"));
		Assert.DoesNotContain("Exception", output);
	}

	[Theory]
	[InlineData(0, "setEnergy1TutorialDone", "isEnergy1TutorialDone", "Each move uses energy. The game ends when your energy runs out.")]
	[InlineData(1, "setEnergy2TutorialDone", "isEnergy2TutorialDone", "Watch your energy! Every move counts.")]
	public void theEnergyTipAppearsOnceAtTenEnergy(int _games, string _tip, string _flag, string _text)
	{
		// Field 4 is set to 12, so the first slide leaves 11 energy and shows no tip, and the
		// second leaves 10 and shows it.
		GameRun run = startGame(_tip, _games, "4=12");
		string output = run.cmd(RIGHT, "wait 1", "show");
		Assert.DoesNotContain(_text, output);
		output = run.cmd(LEFT, "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"" + _text + "\"", output);
		Assert.True(setting(run, _flag));
		output += run.cmd("tap Btn_continue", "wait 1") + moves(run, 2) + run.cmd("show");
		Assert.DoesNotContain("pop ", output.Substring(output.LastIndexOf("scene")));
		Assert.False(running(run));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theWarpFilledTipAppearsOnceWhenTheMeterFills()
	{
		// With field 6 at 39, one slide fills the meter.
		GameRun run = startGame("setWarpFillTutorialDone", 1, "6=39");
		string output = run.cmd(RIGHT, "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"The wormhole meter is full! Tap it to open the wormhole.\"", output);
		Assert.True(setting(run, "isWarpFillTutorialDone"));
		output += run.cmd("tap Btn_continue", "wait 1", "show");
		Assert.DoesNotContain("pop ", output.Substring(output.LastIndexOf("scene")));
		Assert.False(running(run));
		Assert.DoesNotContain("Exception", output);
	}

	// the naughty bot tip that _output shows, stepped through: its prompt, then the bots' picture; returns what the host printed
	private static string naughtyBotTip(GameRun _run, string _output)
	{
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"Watch out! A naughty bot has arrived.\"", _output);
		string output = _run.cmd("tap Btn_continue", "wait 1", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Picture [ttr_pic_03bot]", output);
		Assert.True(setting(_run, "isNaughtyBotsTutorialDone"));
		output += _run.cmd("tap Btn_continue", "wait 1");
		Assert.False(running(_run));
		return output;
	}

	[Fact]
	public void theNaughtyBotTipAppearsOnceWhenABotFirstFreezesATile()
	{
		GameRun run = startGame("setNaughtyBotsTutorialDone", 1, "", BOT_BOARD);
		string output = run.cmd(RIGHT, "wait 2", "show");
		// Another slide after the tip must show no pop, so the tip does not come back.
		output += naughtyBotTip(run, output) + run.cmd(LEFT, "wait 2", "show");
		Assert.DoesNotContain("pop ", output.Substring(output.LastIndexOf("scene")));
		Assert.DoesNotContain("Exception", output);
	}

	// the naughty bot tip on a turn that levels up: shown once the level-up pop is closed, stepped through, then play saves on
	[Fact]
	public void aTipDuringALevelUpAppearsOnceTheLevelUpIsClosed()
	{
		GameRun run = startGame("setNaughtyBotsTutorialDone", 1, "2=29", BOT_BOARD);
		string output = run.cmd(MERGE, "wait 5", "show");
		Assert.Contains("pop POP_LEVEL_UP", output);
		// Btn_yes closes the level-up pop, and only then may the tip show.
		output += run.cmd("tap Btn_yes", "wait 3", "show");
		output += naughtyBotTip(run, output);
		string saved = run.prefs("default_hSP");
		output += slide(run);
		Assert.NotEqual(saved, run.prefs("default_hSP"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theSecondGameIntroducesThePowerItems()
	{
		GameRun run = startGame("setPowerUpIntroTutorialDone");
		string output = run.cmd("show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Title \"Power-ups\"", output);
		output += run.cmd("tap Btn_continue", "wait 1", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"Tap here for the options and help.\"", output);
		output += run.cmd("tap Btn_continue", "wait 1");
		Assert.False(running(run));
		Assert.True(setting(run, "isPowerUpIntroTutorialDone"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theFirstTapOfAnItemIntroducesItAndItsFirstUsesShowTips()
	{
		GameRun run = startGame("setPowerUpUsed1TutorialDone setPowerUpUsed2TutorialDone", 1, "", BOARD, "SHUFFLE 3");
		string output = run.cmd("tap SHUFFLE", "wait 1", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Title \"Shockwave\"", output);
		output += run.cmd("tap Btn_continue", "wait 1", "show");
		Assert.Contains("POP_CONFIRMATION/Text \"SHOCKWAVE?\"", output);
		output += run.cmd("tap Btn_yes", "wait 3", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"Power-ups help you out of tight spots. Keep an eye on your energy!\"", output);
		// The intro flag is kept per item: the getter takes the item's ItemID value.
		Assert.True((bool)GameRun.invoke(player(run, "getSetting"), "isItemIDIntroTutorialDone", value(run, "ItemID", "SHUFFLE")));
		output += run.cmd("tap Btn_continue", "wait 1", "tap SHUFFLE", "wait 1", "show");
		Assert.DoesNotContain("Shockwave\"", output.Substring(output.LastIndexOf("scene")));
		output += run.cmd("tap Btn_yes", "wait 3", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/Text \"Out of power-ups? Buy more with gold.\"", output);
		output += run.cmd("tap Btn_continue", "wait 1", "tap Btn_continue", "wait 1");
		Assert.False(running(run));
		Assert.True(setting(run, "isPowerUpUsed1TutorialDone") && setting(run, "isPowerUpUsed2TutorialDone"));
		// Three Shockwaves were given and two used, so one is left.
		Assert.Equal(1, amount(run, "SHUFFLE"));
		Assert.DoesNotContain("Exception", output);
	}

	// after the first Hive game the main menu unlocks Blitz with 5 extra entries, once; Back closes its pop like continue
	// the main menu's debug reset: the player starts over and Hive runs the first-game tutorial with the tutorial's items
	[Fact]
	public void afterTheDebugResetHiveRunsTheFirstGameTutorialAgain()
	{
		GameRun run = afterTheFirstGame();
		addItems(run, "FORK 3");
		save(run);
		run = run.restart("--debug");
		// The first continue closes the Blitz unlock pop that the restarted menu shows after one
		// Hive game.
		string output = run.cmd("wait 4", "tap Btn_continue", "wait 1", "tap Debug", "wait 1", "tap Play", "wait 1.5", "tap Hive", "wait 3", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Title \"Welcome to the Hive!\"", output);
		Assert.False(setting(run, "isBasicTutorialDone"));
		// The FORK 3 added before the reset is gone, so the reset replaces the items and not only
		// the tutorial flag.
		Assert.Equal(0, amount(run, "FORK"));
		Assert.Equal(1, amount(run, "FRUIT"));
		Assert.Equal(8000, gold(run));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theBlitzUnlockGrantsFiveExtraEntriesOnce()
	{
		GameRun run = afterTheFirstGame();
		int before = amount(run, "FP_EXENTRY");
		run = run.restart();
		string output = run.cmd("wait 4", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Title \"Blitz unlocked!\"", output);
		output += run.cmd("key escape", "wait 1");
		Assert.False(running(run));
		// Back closes the pop and the grant is still made: five more entries.
		Assert.Equal(before + 5, amount(run, "FP_EXENTRY"));
		run = run.restart();
		output += run.cmd("wait 4", "show");
		Assert.DoesNotContain("pop ", output.Substring(output.LastIndexOf("scene")));
		// After a second restart no pop shows and the count is unchanged, so the grant is made
		// only once.
		Assert.Equal(before + 5, amount(run, "FP_EXENTRY"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theBlitzIntroRunsBeforeTheFirstBlitzGameAndStartsIt()
	{
		GameRun run = afterTheFirstGame();
		run = run.restart();
		// The first continue closes the Blitz unlock pop before Play can be tapped.
		string output = run.cmd("wait 4", "tap Btn_continue", "wait 1", "tap Play", "wait 1.5", "tap Blitz", "wait 3", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/pop_bg [blitz_tutorial_01]", output);
		// The timer still reads 01:00 during the intro, so the Blitz clock waits for it.
		Assert.Contains("Timer \"01:00\"", output);
		output += run.cmd("tap Btn_continue", "wait 1", "tap Btn_continue", "wait 1", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/pop_bg [blitz_tutorial_03]", output);
		output += run.cmd("tap Mask", "wait 8", "show");
		Assert.Contains("Pause* [btn_pause]", output.Substring(output.LastIndexOf("scene")));
		Assert.DoesNotContain("pop ", output.Substring(output.LastIndexOf("scene")));
		// After 8 seconds with no pop the timer has moved, so tapping the mask starts the game.
		Assert.DoesNotContain("Timer \"01:00\"", output.Substring(output.LastIndexOf("scene")));
		Assert.False(running(run));
		Assert.True(setting(run, "isFPIntroRun"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theMagnetIntroAppearsWhenTheWormholeOpensWithTheMagnet()
	{
		GameRun run = startGame("setMagnetTutorialRun", 1, "6=40");
		// The magnet is switched on in the settings after the game has started.
		GameRun.invoke(player(run, "getSetting"), "setMagnetOn");
		string output = run.cmd("tap Warp", "wait 2", "show");
		Assert.Contains("POP_TUTORIAL_SMALL_POP/pop_bg [corewormhole_tutorial]", output);
		output += run.cmd("tap Btn_continue", "wait 1", "show");
		Assert.DoesNotContain("pop ", output.Substring(output.LastIndexOf("scene")));
		Assert.False(running(run));
		Assert.True(setting(run, "isMagnetTutorialRun"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void backDuringATutorialShowsItsMessageAndLeavesTheGameAlone()
	{
		GameRun run = startGame("setNaughtyBotsTutorialDone", 1, "", BOT_BOARD);
		string before = run.cmd(RIGHT, "wait 2", "show");
		string output = run.cmd("key escape", "show");
		Assert.Contains("dialog \"\" \"Please finish the tutorial first.\" [OK]", output);
		// with the key's and the answer's 3 frames, one bounce (48 frames) of the tip's arrow
		output = run.cmd("answer yes", "frames 45", "show");
		// This only holds because the 48 frames bring the arrow back to where it was. Any other
		// count would change the shown frame even when Back did nothing.
		Assert.Equal(before, output);
		output += run.cmd("tap Btn_continue", "wait 1", "tap Btn_continue", "wait 1");
		Assert.False(running(run));
		Assert.DoesNotContain("Exception", before + output);
	}

	// the cloud copy loaded on resuming ends the tutorial at once: no step is left running and the next games save each turn
	[Fact]
	public void aCloudLoadDuringATutorialLeavesNoStepRunning()
	{
		GameRun run = startGame("setNaughtyBotsTutorialDone", 1, "", BOT_BOARD);
		string output = run.cmd(RIGHT, "wait 2", "tap Btn_continue", "wait 1", "show");
		Assert.Contains("POP_TUTORIAL_BIG_POP/Picture [ttr_pic_03bot]", output);
		// another device's copy of this player, a day newer
		string copy = "aDateh=" + (long.Parse(run.prefs("aDateh")) + TimeSpan.TicksPerDay) + "$";
		foreach (string key in new[] { "default_hSI", "default_hSU", "default_hMD", "default_hSS", "default_hSP" })
		{
			copy += key + "=" + run.prefs(key) + "$";
		}
		File.WriteAllText(Path.Combine(run.m_folder, "googleplay", "0.sav"), copy);
		// Pausing and then resuming the host is what makes the game look at the cloud copy.
		run.call("UnityEngine.EngineHost", "Pause", true);
		run.call("UnityEngine.EngineHost", "Pause", false);
		// Answering yes accepts the load, and the game then returns to the main menu.
		output += run.cmd("wait 1", "answer yes", "wait 3", "show");
		Assert.Contains("scene MAIN_MENU", output);
		Assert.False(running(run));
		output += run.cmd("tap Play", "wait 1.5", "tap Hive", "wait 2");
		string saved = run.prefs("default_hSP");
		output += run.cmd(RIGHT, "wait 2");
		// The turn must write a new save, so the tutorial that the load ended leaves saving on.
		Assert.NotEqual(saved, run.prefs("default_hSP"));
		Assert.DoesNotContain("Exception", output);
	}
}
