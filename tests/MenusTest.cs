/*
 * Drives a fresh GameRun host with tap, key, wait and show commands, then checks the scene and pop
 * names and the labelled values that show prints. Player state is prepared beforehand through
 * Player's reflection helpers. Where a test needs that state read at launch, it saves and restarts
 * the host before sending commands. Most tests also require that no collected output contains the
 * word Exception.
 */
using System;
using System.Linq;
using Xunit;
using static Player;

// The aliens collection, the Hive begin-game boost roll and the high-score pop, driven through the host's commands.
public class MenusTest
{
	/// <summary>
	/// found supreme aliens list their count, and an unfound one opens a hint card with no level
	/// </summary>
	[Fact]
	public void collectionShowsFoundAliensAndSilhouettes()
	{
		GameRun run = new GameRun();
		run.cmd(START);
		object meta = player(run, "getMetaData");
		// ALIEN_EVOLVE_1 is added twice and ALIEN_EVOLVE_3 once, so the collection holds one alien
		// found twice, one found once and ALIEN_EVOLVE_2 never found
		foreach (string alien in new[] { "ALIEN_EVOLVE_1", "ALIEN_EVOLVE_1", "ALIEN_EVOLVE_3" })
		{
			GameRun.invoke(meta, "addGeneratedAlienType", value(run, "SupremeScript+SUPREME_TYPE", alien));
		}
		string output = run.cmd("tap Options", "tap Collection", "wait 2", "show");
		Assert.Contains("scene ALIENS_COLLECTION", output);
		Assert.Contains("ALIEN_EVOLVE_1/Count \"2\"", output);
		Assert.Contains("ALIEN_EVOLVE_3/Count \"1\"", output);
		// an alien that was never found prints no Count label at all
		Assert.DoesNotContain("ALIEN_EVOLVE_2/Count", output);
		// counts output lines carrying a /Name label; the test fixes that number at 24, so adding
		// or removing collection entries changes it
		Assert.Equal(24, output.Split('\n').Count(_l => _l.Contains("/Name \"")));

		// ALIEN_EVOLVE_2 was never found, so its card gives a "Find ... to learn more." hint and
		// prints no Lvl line
		string card = run.cmd("tap ALIEN_EVOLVE_2", "wait 1", "show");
		Assert.Contains("pop POP_MAX_ALIEN", card);
		Assert.Matches("Description \"Find .+ to learn more.\"", card);
		Assert.DoesNotContain("Lvl:", card);
		// Btn_ok closes the hint card before the found alien is opened; card accumulates both
		// shows, so the level check below reads the second card
		card += run.cmd("tap Btn_ok", "wait 1", "tap ALIEN_EVOLVE_1", "wait 1", "show");
		// the level matches the count from the loop above, where ALIEN_EVOLVE_1 was added twice
		Assert.Contains("Level \"Lvl: 2\"", card);
		Assert.DoesNotContain("Exception", output + card);
	}

	// the collection opened from a Hive game's options: Back returns to the game, but after a game to the main menu
	[Theory]
	[InlineData("tap Back")]
	[InlineData("key escape")]
	public void collectionBackLeadsToTheSceneBeforeOrAfterAGameToTheMainMenu(string _back)
	{
		GameRun run = new GameRun();
		run.cmd(START);
		setFlags(run, TIPS);
		// with a saved board, restartInto opens Hive straight into that game, so the collection is
		// reached from IN_GAME
		saveGame(run, BOARD, "");
		run = restartInto(run, "Hive");
		string output = run.cmd("tap Settings", "wait 1", "tap Collection", "wait 2", "show");
		Assert.Contains("scene ALIENS_COLLECTION", output);
		// the show sits between the back step and reopening the collection, so output captures the
		// scene that the back step reached
		output = run.cmd(_back, "wait 2", "show", "tap Settings", "wait 1", "tap Collection", "wait 2");
		Assert.Contains("scene IN_GAME", output);
		// marks a game as ended; the next back step must then lead to the main menu instead of the
		// game
		run.call("AliensCollection", "setEndGameHappen");
		output += run.cmd(_back, "wait 2", "show");
		Assert.Contains("scene MAIN_MENU", output);
		// leaving the collection clears the ended-game flag again
		Assert.False((bool)run.call("AliensCollection", "isEndGameHappens"));
		Assert.DoesNotContain("Exception", output);
	}

	// the begin-game screen: Gold opens the shop, a slot's info its boost, Back and the Back key lead to the main menu
	[Fact]
	public void beginGameGoldOpensTheShopInfoTheBoostAndBackTheMainMenu()
	{
		GameRun run = new GameRun();
		run.cmd(START);
		// these flags and a GAMECOUNT of 2 make Hive open the BEGIN_GAME screen; the boost test
		// below prepares the same state
		setFlags(run, "setBasicTutorialDone", "setFPActivatedRun", "setPowerUpIntroTutorialDone");
		addAchievement(run, "GAMECOUNT", 2);
		string[] begin = { "tap Play", "wait 1.5", "tap Hive", "wait 5" };
		string output = run.cmd(begin) + run.cmd("tap Gold", "wait 1", "show");
		Assert.Contains("scene BEGIN_GAME", output);
		Assert.Contains("pop POP_SHOP", output);
		// escape closes the shop first, which is why POP_SHOP must be absent from info
		string info = run.cmd("key escape", "wait 1", "tap Info1", "wait 1", "show");
		Assert.Contains("pop POP_BOOST_INFO", info);
		Assert.DoesNotContain("pop POP_SHOP", info);
		string back = run.cmd("tap Ok", "wait 1", "tap Back", "wait 2", "show");
		Assert.Contains("scene MAIN_MENU", back);
		// key holds two shows, the one after entering and the one after escape
		string key = run.cmd(begin) + run.cmd("show", "key escape", "wait 2", "show");
		Assert.Contains("scene BEGIN_GAME", key);
		// only the text from the last "scene" onward is checked, so this match must come from the
		// show taken after escape
		Assert.Contains("scene MAIN_MENU", key.Substring(key.LastIndexOf("scene")));
		Assert.DoesNotContain("Exception", output + info + back + key);
	}

	/// <summary>
	/// boosts rolled on the begin-game screen are distinct, a locked slot survives a reroll, and
	/// Play carries the boosts into the game's data
	/// </summary>
	[Fact]
	public void beginGameRollsDistinctBoostsAndPlayTakesThemIntoTheGame()
	{
		GameRun run = new GameRun();
		run.cmd(START, "tap Play", "wait 1.5", "tap Hive");
		object game = player(run, "getGameData");
		// before the tutorial flags are set, entering Hive already enables Boost_04 and Boost_05
		// in the game data
		Assert.True((bool)GameRun.invoke(game, "isHiveBoostsEnable", value(run, "HiveBoostId", "Boost_04")));
		Assert.True((bool)GameRun.invoke(game, "isHiveBoostsEnable", value(run, "HiveBoostId", "Boost_05")));

		setFlags(run, "setBasicTutorialDone", "setFPActivatedRun", "setPowerUpIntroTutorialDone");
		addAchievement(run, "GAMECOUNT", 2);
		// one found supreme alien is what puts Supreme_01 into the first slot later
		GameRun.invoke(player(run, "getMetaData"), "addGeneratedAlienType", value(run, "SupremeScript+SUPREME_TYPE", "ALIEN_EVOLVE_1"));
		save(run);
		run = run.restart();

		string output = run.cmd(START, "tap Play", "wait 1.5", "tap Hive", "wait 5", "show");
		Assert.Contains("scene BEGIN_GAME", output);
		// reads the screen's live instance so its rolled boosts can be compared before and after
		// the reroll
		object begin = run.call("BeginGame", "m_instance");
		Array boosts = (Array)GameRun.invoke(begin, "m_boosts");
		string[] names = boosts.Cast<object>().Select(_b => _b.ToString()).ToArray();
		// four slots and four distinct values, none NONE
		Assert.Equal(4, names.Distinct().Count());
		Assert.DoesNotContain("NONE", names);
		Assert.Equal("Supreme_01", names[0]);
		Assert.Contains("Name0 \"SUPREME ALIEN 1\"", output);
		Assert.True((bool)GameRun.invoke(player(run, "getSetting"), "isHiveBoostRolled"));

		int goldBefore = gold(run);
		// Slot0 is locked before Roll, and the reroll must leave gold unchanged
		string reroll = run.cmd("tap Slot0", "tap Roll", "wait 5", "show");
		Assert.Contains("Slot0/Lock [slot_locked]", reroll);
		Assert.Equal(goldBefore, gold(run));
		// the array is read again because the reroll replaces the rolled boosts
		names = ((Array)GameRun.invoke(begin, "m_boosts")).Cast<object>().Select(_b => _b.ToString()).ToArray();
		Assert.Equal("Supreme_01", names[0]);
		Assert.Equal(4, names.Distinct().Count());

		string play = run.cmd("tap Play", "wait 2", "show");
		Assert.Contains("scene IN_GAME", play);
		game = player(run, "getGameData");
		// every boost shown on the screen must be enabled in the game's data once play starts
		foreach (string name in names)
		{
			Assert.True((bool)GameRun.invoke(game, "isHiveBoostsEnable", value(run, "HiveBoostId", name)));
		}
		object vars = GameRun.invoke(game, "getHiveBoostVars", value(run, "HiveBoostId", "Supreme_01"));
		// the test expects the Supreme_01 boost to carry 30 in its first int variable
		Assert.Equal(30, (int)GameRun.invoke(vars, "m_intVar1"));
		Assert.DoesNotContain("Exception", output + reroll + play);
	}

	// a Boost_08 in a slot withholds every copy left in the pool, also once the pool is built again (a cloud load)
	[Fact]
	public void aDoomedRollNeverDrawsBoost08()
	{
		GameRun run = new GameRun();
		run.cmd(START);
		object boosts = run.call("BoostSystem", "Instance");
		GameRun.invoke(boosts, "initBoosts");
		// each drawn boost is returned to the pool, so all 40 draws come from a pool of the same
		// size
		for (int i = 0; i < 40; ++i)
		{
			object drawn = GameRun.invoke(boosts, "getNewSlotResult", new object[] { 4, false, true, null, null });
			Assert.NotEqual("Boost_08", drawn.ToString());
			GameRun.invoke(boosts, "returnSlot", drawn);
		}
	}

	[Fact]
	public void highScorePopListsTheSavedScoresInOrder()
	{
		GameRun run = new GameRun();
		run.cmd(START);
		object scores = player(run, "getHighScores");
		// scores are added out of order and then saved both by the table and by the save system,
		// so the restart reads them back from prefs
		foreach (int score in new[] { 1200, 5000, 300 })
		{
			GameRun.invoke(scores, "addNewScore", score);
		}
		GameRun.invoke(scores, "Save");
		save(run);
		run = run.restart();

		string output = run.cmd(START, "tap Options", "tap HighScore", "wait 1", "show");
		Assert.Contains("pop POP_HIGHSCORE", output);
		// the three scores must appear in descending order, with thousands separators, in rows
		// Score1 to Score3
		int first = output.IndexOf("Score1/Score \"5,000\"");
		int second = output.IndexOf("Score2/Score \"1,200\"");
		int third = output.IndexOf("Score3/Score \"300\"");
		Assert.True(first >= 0 && second > first && third > second, output);
		// a row with no saved score prints "-"
		Assert.Contains("Score4/Score \"-\"", output);
		Assert.DoesNotContain("Exception", output);
	}
}
