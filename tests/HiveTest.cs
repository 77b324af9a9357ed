/*
 * Drives the Hive game through GameRun: startGame sets every tip done, optionally saves a board,
 * and reopens Hive, after which tests send drags and waits and check the board parsed from show
 * output, the printed texts and values read by reflection. MERGE and SLIDE are fixed drags on the
 * shared BOARD with known outcomes. Two tests build bare components on a started scene to check
 * that moves and tile animations stop cleanly, and restarts check what the save in prefs keeps.
 */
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

	// a player whose tutorials and tips are done, in a Hive game: a new one, or the saved _board ("." the blank) with _exp
	// experience and the saved fields _fields ("4=11": the energy left 11)
	private static GameRun startGame(string _board = null, int _exp = 0, string _fields = "")
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		setFlags(run, TIPS);
		if (_board != null)
		{
			// The saved fields get the experience as field 2 ahead of _fields: startGame(BOARD, 0,
			// "4=11") saves "2=0 4=11".
			saveGame(run, _board, "2=" + _exp + " " + _fields);
		}
		// With no _board nothing is saved, so Hive deals a new game.
		return restartInto(run, "Hive");
	}

	[Fact]
	public void newGameDealsThirtyFiveTilesAndOneBlank()
	{
		GameRun run = startGame();
		string output = run.show();
		string[][] cells = board(output);
		// The blank starts at row 3, column 3.
		Assert.Equal("BLANK_SLOT", cells[3][3]);
		Assert.Equal(1, count(cells, "BLANK_SLOT", true));
		Assert.Equal(0, count(cells, "EMPTY_SLOT", true));
		Assert.Contains("EnergyText \"100\"", output);
		Assert.Contains("Level \"Level 1\"", output);
		// an item's amount is drawn with a text shader, which its warning colour needs
		Assert.NotNull(GameRun.invoke(GameRun.invoke(GameRun.invoke(run.call("UnityEngine.GameObject", "Find", "FORKAmount"), "renderer"), "material"), "shader"));
		// A newly dealt game is already written to the save key.
		Assert.NotEqual("", run.prefs("default_hSP"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void slideMovesTheTilesTowardTheBlankForOneEnergy()
	{
		GameRun run = startGame(BOARD);
		string output = run.cmd(SLIDE, "wait 3", "show");
		// Row 3 after SLIDE: each tile moved one place right, the blank now first.
		Assert.Equal(new[] { "BLANK_SLOT", "ALIEN_04", "ALIEN_05", "ALIEN_06", "ALIEN_02", "FRUIT_01" }, board(output)[3]);
		Assert.Contains("EnergyText \"99\"", output);
		Assert.Contains("Score \"Score: 0\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void threeEqualAliensMergeIntoTheNextAtTheMovedTileAndTheEmptiedPlacesRefill()
	{
		GameRun run = startGame(BOARD);
		string output = run.cmd(MERGE, "wait 5", "show");
		string[][] cells = board(output);
		// The ALIEN_03 lands where the three met, at (3,3), and the blank moves to (4,3), where
		// the dragged tile came from.
		Assert.Equal("ALIEN_03", cells[3][3]);
		Assert.Equal(0, count(cells, "ALIEN_02", true));
		Assert.Equal(0, count(cells, "EMPTY_SLOT", true));
		Assert.Equal(1, count(cells, "BLANK_SLOT", true));
		Assert.Equal("BLANK_SLOT", cells[3][4]);
		Assert.True((ulong)GameRun.invoke(player(run, "getGameData"), "getScoreValue") >= 90);
		Assert.DoesNotContain("Score \"Score: 0\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	// the board's moves ended at once while one runs and one waits for its delay: nothing left of them runs on
	[Fact]
	public void endingAllMovesLeavesNoneRunning()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START);
		Type node = run.type("UnityEngine.GameObject");
		// A MovementSystem on a new object; one frame passes before the moves are added.
		object moves = GameRun.invoke(Activator.CreateInstance(node, "Moves"), "AddComponent", run.type("MovementSystem"));
		run.cmd("frames 1");
		foreach (float delay in new[] { 0f, 0.5f })
		{
			GameRun.invoke(moves, "addNewMoveData", Activator.CreateInstance(run.type("MoveData"), Activator.CreateInstance(node, "Tile"), Activator.CreateInstance(run.type("UnityEngine.Vector3"), 50f, 0f, 0f),
				1f, delay, false, value(run, "GlobalDefination.MoveType", "TILE_FALLING"), value(run, "Audio", "NONE"), false));
		}
		// Two moves, one at once and one after 0.5 s; after 5 frames the first runs and the second
		// still waits when endAllEffects is called.
		GameRun.invoke(moves, "triggerMovement");
		output += run.cmd("frames 5");
		GameRun.invoke(moves, "endAllEffects");
		output += run.cmd("wait 2");
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void aBotFreezesANeighbour()
	{
		GameRun run = startGame(BOT_BOARD);
		string output = run.cmd(SLIDE, "wait 3", "show");
		string[][] cells = board(output);
		int dir = Array.IndexOf(new[] { "BUG_DAY_UP", "BUG_DAY_DOWN", "BUG_DAY_LEFT", "BUG_DAY_RIGHT" }, cells[1][1]);
		Assert.True(dir >= 0, cells[1][1]);
		// The bug's direction picks its neighbour: UP the cell above, DOWN below, LEFT to the
		// left, RIGHT to the right, in the order of the array above.
		string target = new[] { cells[0][1], cells[2][1], cells[1][0], cells[1][2] }[dir];
		Assert.EndsWith("(frozen)", target);
		Assert.Equal(1, count(cells, "BUG_DAY", true));
		Assert.DoesNotContain("Exception", output);
	}

	// a tile's stopped animation (a new type, a freeze) ends there: the max alien's fly tail never comes after it
	[Fact]
	public void aStoppedTileAnimationDoesNotFinishLater()
	{
		GameRun run = startGame(BOARD);
		object board = GameRun.invoke(run.call("GameSystem", "InGamePanel"), "m_boardScript");
		object tile = GameRun.invoke(((Array)GameRun.invoke(board, "TileDataMap")).GetValue(0, 3), "script");
		GameRun.invoke(tile, "playMaxAlienFlyToSky");
		// The fly animation is stopped straight after it starts; 2 s later no flyEff object may
		// exist.
		GameRun.invoke(tile, "stopAnimationIfAny", true);
		run.cmd("wait 2");
		Assert.Null(run.call("UnityEngine.GameObject", "Find", "flyEff"));
	}

	[Fact]
	public void aSavedGameResumesIdenticallyAfterARestart()
	{
		GameRun run = startGame();
		string before = run.cmd("drag -69 -23 -23 -23", "wait 3", "show");
		Assert.Contains("EnergyText \"99\"", before);
		run = run.restart();
		string after = run.cmd("wait 4", "tap Play", "wait 1.5", "tap Hive", "wait 2", "show");
		// The whole show output must match exactly after the restart and reopening Hive through
		// Play and Hive.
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

	// the energy warning at 10: the text turns red, the warning shows once; from 5 it comes back every 3 s
	[Fact]
	public void theEnergyWarnsAtTenAndKeepsWarningFromFive()
	{
		const string BACK = "drag -69 -23 -115 -23";
		// Energy 11, so SLIDE brings it to 10, the first warning.
		GameRun run = startGame(BOARD, 0, "4=11");
		string output = run.show();
		Assert.DoesNotContain("EnergyCritical", output);
		output = run.cmd(SLIDE, "wait 1", "show");
		Assert.Contains("EnergyText \"10\"", output);
		Assert.Contains("Energy/EnergyCritical [energy_critical]", output);
		object text = run.call("UnityEngine.GameObject", "Find", "EnergyText");
		Assert.Equal(run.call("UnityEngine.Color", "red"), GameRun.invoke(GameRun.invoke(GameRun.invoke(text, "renderer"), "material"), "color"));
		// The warning is hidden by hand, so a later show reveals whether the game turned it on
		// again.
		GameRun.invoke(run.call("UnityEngine.GameObject", "Find", "EnergyCritical"), "SetActive", false);
		// BACK undoes SLIDE, so the board returns each time while every drag costs 1: 10 to 6 with
		// no new warning, then 5 below.
		output = run.cmd(BACK, "wait 1", SLIDE, "wait 1", BACK, "wait 1", SLIDE, "wait 3.5", "show");
		Assert.Contains("EnergyText \"6\"", output);
		Assert.DoesNotContain("EnergyCritical", output);
		output = run.cmd(BACK, "wait 1", "show");
		Assert.Contains("EnergyText \"5\"", output);
		Assert.Contains("Energy/EnergyCritical [energy_critical]", output);
		GameRun.invoke(run.call("UnityEngine.GameObject", "Find", "EnergyCritical"), "SetActive", false);
		output += run.cmd("wait 3", "show");
		// Only the latest show counts: within 3 s the hidden warning is on again.
		Assert.Contains("Energy/EnergyCritical [energy_critical]", output.Substring(output.LastIndexOf("scene")));
		Assert.DoesNotContain("Exception", output);
	}

	[Theory]
	[InlineData("Restart", false)]
	[InlineData("Home", true)]
	public void theOptionsRestartOrHomeLeaveForTheMainMenu(string _button, bool _keepsSave)
	{
		GameRun run = startGame(BOARD);
		// Restart asks for confirmation and drops the save; Home leaves at once and keeps it.
		string output = run.cmd(SLIDE, "wait 3", "tap Settings", "wait 1", "tap " + _button, "wait 1", "show");
		if (!_keepsSave)
		{
			Assert.Contains("POP_CONFIRMATION/Text \"QUIT THIS GAME? YOUR PROGRESS WILL BE LOST.\"", output);
			output += run.cmd("tap Btn_yes", "wait 1");
		}
		output += run.cmd("wait 2", "show");
		Assert.Contains("scene MAIN_MENU", output.Substring(output.LastIndexOf("scene")));
		Assert.Equal(_keepsSave, (bool)GameRun.member(run.type("PlayerInGameState"), player(run, "getGameData"), "HasSaveGame"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void backReturnsToTheMainMenuAndKeepsTheSave()
	{
		GameRun run = startGame();
		run.cmd("drag -69 -23 -23 -23", "wait 3");
		// The save string before Back; leaving by Back must leave it unchanged.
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
