using System;
using Xunit;

// The Hive game from the main menu: deal, slide, merge, refill, bots, save and resume, level up, leaving by Back.
public class HiveTest
{
	// ALIEN_02 twice above the blank (3,3) and once right of it; fruit and mines that never touch their like; row 3 all different
	private const string BOARD =
		"FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY " +
		"MINE_DAY FRUIT_01 MINE_DAY ALIEN_02 MINE_DAY FRUIT_01 " +
		"FRUIT_01 MINE_DAY FRUIT_01 ALIEN_02 FRUIT_01 MINE_DAY " +
		"ALIEN_04 ALIEN_05 ALIEN_06 . ALIEN_02 FRUIT_01 " +
		"FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY " +
		"MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01";
	// (4,3) onto the blank: the three ALIEN_02 meet at (3,3)
	private const string MERGE = "drag 69 -23 23 -23";
	// (0,3) toward the blank: ALIEN_04, 05 and 06 move right, nothing combines
	private const string SLIDE = "drag -115 -23 -69 -23";

	private static object player(GameRun _run, string _part)
	{
		return GameRun.invoke(_run.call("PlayerSystem", "getInstance"), _part);
	}

	// a player whose basic tutorial is done, in a Hive game: a new one, or the saved _board ("." the blank) with _exp experience
	private static GameRun startGame(string _board = null, int _exp = 0)
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		GameRun.invoke(player(run, "getSetting"), "setBasicTutorialDone");
		GameRun.invoke(player(run, "getSetting"), "setNaughtyBotsTutorialDone");
		GameRun.invoke(player(run, "getSetting"), "Save");
		if (_board != null)
		{
			object game = player(run, "getGameData");
			string[] data = ((string)GameRun.invoke(game, "getDataString")).Split(';');
			data[2] = _exp.ToString();
			GameRun.invoke(game, "readDataString", string.Join(";", data));
			Type cell = run.type("TileScript+CELL_TYPE");
			string[] names = _board.Replace(".", "BLANK_SLOT").Split(' ');
			Array tiles = Array.CreateInstance(cell, 36);
			for (int i = 0; i < 36; ++i)
			{
				tiles.SetValue(Enum.Parse(cell, names[i]), i);
			}
			GameRun.invoke(game, "setTiles", tiles);
			GameRun.invoke(run.call("PlayerSystem", "getInstance"), "saveEachTurn");
		}
		GameRun.invoke(run.call("PlayerSaveSystem", "getInstance"), "Save");
		run = run.restart();
		run.cmd("wait 4", "tap Play", "wait 1.5", "tap Hive", "wait 2");
		return run;
	}

	// the board that show prints: [y][x]
	private static string[][] board(string _show)
	{
		string[] lines = _show.Split('\n');
		int at = Array.IndexOf(lines, "board");
		string[][] rows = new string[6][];
		for (int y = 0; y < 6; ++y)
		{
			rows[y] = lines[at + 1 + y].Trim().Split(' ');
		}
		return rows;
	}

	private static int count(string[][] _board, string _type)
	{
		int n = 0;
		foreach (string[] row in _board)
		{
			n += Array.FindAll(row, c => c.StartsWith(_type)).Length;
		}
		return n;
	}

	[Fact]
	public void newGameDealsThirtyFiveTilesAndOneBlank()
	{
		GameRun run = startGame();
		string output = run.show();
		string[][] cells = board(output);
		Assert.Equal("BLANK_SLOT", cells[3][3]);
		Assert.Equal(1, count(cells, "BLANK_SLOT"));
		Assert.Equal(0, count(cells, "EMPTY_SLOT"));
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
		Assert.Equal(0, count(cells, "ALIEN_02"));
		Assert.True((ulong)GameRun.invoke(player(run, "getGameData"), "getScoreValue") >= 90);
		Assert.DoesNotContain("Score \"Score: 0\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theEmptiedPlacesRefill()
	{
		GameRun run = startGame(BOARD);
		string[][] cells = board(run.cmd(MERGE, "wait 5", "show"));
		Assert.Equal(0, count(cells, "EMPTY_SLOT"));
		Assert.Equal(1, count(cells, "BLANK_SLOT"));
		Assert.Equal("BLANK_SLOT", cells[3][4]);
		Assert.DoesNotContain("Exception", run.cmd("show"));
	}

	[Fact]
	public void aBotFreezesANeighbour()
	{
		GameRun run = startGame(BOARD.Replace("MINE_DAY FRUIT_01 MINE_DAY ALIEN_02", "MINE_DAY BUG_DAY_IDLE MINE_DAY ALIEN_02"));
		string output = run.cmd(SLIDE, "wait 3", "show");
		string[][] cells = board(output);
		int dir = Array.IndexOf(new[] { "BUG_DAY_UP", "BUG_DAY_DOWN", "BUG_DAY_LEFT", "BUG_DAY_RIGHT" }, cells[1][1]);
		Assert.True(dir >= 0, cells[1][1]);
		string target = new[] { cells[0][1], cells[2][1], cells[1][0], cells[1][2] }[dir];
		Assert.EndsWith("(frozen)", target);
		Assert.Equal(1, count(cells, "BUG_DAY"));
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
