using System;
using Xunit;
using static Player;

// The Hive game from the main menu: deal, slide, merge, refill, bots, save and resume, level up, leaving by Back.
public class HiveTest
{
	// (4,3) onto the blank: the three ALIEN_02 meet at (3,3)
	private const string MERGE = "drag 69 -23 23 -23";
	// (0,3) toward the blank: ALIEN_04, 05 and 06 move right, nothing combines
	private const string SLIDE = "drag -115 -23 -69 -23";

	// a player whose basic tutorial is done, in a Hive game: a new one, or the saved _board ("." the blank) with _exp experience
	private static GameRun startGame(string _board = null, int _exp = 0)
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		setFlags(run, "setBasicTutorialDone", "setNaughtyBotsTutorialDone");
		if (_board != null)
		{
			saveGame(run, _board, "2=" + _exp);
		}
		return restartInto(run, "Hive");
	}

	[Fact]
	public void newGameDealsThirtyFiveTilesAndOneBlank()
	{
		GameRun run = startGame();
		string output = run.show();
		string[][] cells = board(output);
		Assert.Equal("BLANK_SLOT", cells[3][3]);
		Assert.Equal(1, count(cells, "BLANK_SLOT", true));
		Assert.Equal(0, count(cells, "EMPTY_SLOT", true));
		Assert.Contains("EnergyText \"100\"", output);
		Assert.Contains("Level \"Level 1\"", output);
		Assert.NotEqual("", run.prefs("default_hSP"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void slideMovesTheTilesTowardTheBlankForOneEnergy()
	{
		GameRun run = startGame(BOARD);
		string output = run.cmd(SLIDE, "wait 3", "show");
		Assert.Equal(new[] { "BLANK_SLOT", "ALIEN_04", "ALIEN_05", "ALIEN_06", "ALIEN_02", "FRUIT_01" }, board(output)[3]);
		Assert.Contains("EnergyText \"99\"", output);
		Assert.Contains("Score \"Score: 0\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void threeEqualAliensMergeIntoTheNextAtTheMovedTile()
	{
		GameRun run = startGame(BOARD);
		string output = run.cmd(MERGE, "wait 5", "show");
		string[][] cells = board(output);
		Assert.Equal("ALIEN_03", cells[3][3]);
		Assert.Equal(0, count(cells, "ALIEN_02", true));
		Assert.True((ulong)GameRun.invoke(player(run, "getGameData"), "getScoreValue") >= 90);
		Assert.DoesNotContain("Score \"Score: 0\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theEmptiedPlacesRefill()
	{
		GameRun run = startGame(BOARD);
		string[][] cells = board(run.cmd(MERGE, "wait 5", "show"));
		Assert.Equal(0, count(cells, "EMPTY_SLOT", true));
		Assert.Equal(1, count(cells, "BLANK_SLOT", true));
		Assert.Equal("BLANK_SLOT", cells[3][4]);
		Assert.DoesNotContain("Exception", run.cmd("show"));
	}

	[Fact]
	public void aBotFreezesANeighbour()
	{
		GameRun run = startGame(BOT_BOARD);
		string output = run.cmd(SLIDE, "wait 3", "show");
		string[][] cells = board(output);
		int dir = Array.IndexOf(new[] { "BUG_DAY_UP", "BUG_DAY_DOWN", "BUG_DAY_LEFT", "BUG_DAY_RIGHT" }, cells[1][1]);
		Assert.True(dir >= 0, cells[1][1]);
		string target = new[] { cells[0][1], cells[2][1], cells[1][0], cells[1][2] }[dir];
		Assert.EndsWith("(frozen)", target);
		Assert.Equal(1, count(cells, "BUG_DAY", true));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void aSavedGameResumesIdenticallyAfterARestart()
	{
		GameRun run = startGame();
		string before = run.cmd("drag -69 -23 -23 -23", "wait 3", "show");
		Assert.Contains("EnergyText \"99\"", before);
		run = run.restart();
		string after = run.cmd("wait 4", "tap Play", "wait 1.5", "tap Hive", "wait 2", "show");
		Assert.Equal(before, after);
		Assert.DoesNotContain("Exception", after);
	}

	[Fact]
	public void aLevelUpRaisesTheLevelAndOpensItsPop()
	{
		GameRun run = startGame(BOARD, 29);
		string output = run.cmd(MERGE, "wait 5", "show");
		Assert.Contains("pop POP_LEVEL_UP", output);
		Assert.Contains("Level \"Level 2\"", output);
		Assert.Contains("EnergyText \"119\"", output);
		Assert.Contains("Number1 [combo_number_2]", output);
		string closed = run.cmd("tap Btn_yes", "wait 1", "show");
		Assert.DoesNotContain("pop ", closed);
		Assert.DoesNotContain("Exception", output + closed);
	}

	[Fact]
	public void backReturnsToTheMainMenuAndKeepsTheSave()
	{
		GameRun run = startGame();
		run.cmd("drag -69 -23 -23 -23", "wait 3");
		string saved = run.prefs("default_hSP");
		string output = run.cmd("key escape", "show");
		Assert.Contains("dialog \"\" \"Go back to the main menu?\" [Yes] [No]", output);
		output += run.cmd("answer yes", "wait 2", "show");
		Assert.Contains("scene MAIN_MENU", output);
		Assert.Equal(saved, run.prefs("default_hSP"));
		Assert.True((bool)GameRun.member(run.type("PlayerInGameState"), player(run, "getGameData"), "HasSaveGame"));
		Assert.DoesNotContain("Exception", output);
	}
}
