using System;
using Xunit;
using static Player;

// Hive powers from the player's side: the power items, the wormhole, the magnet and the supreme aliens.
public class PowersTest
{
	// rows 2 and 4 match nothing near them, so a wrapped row 3 combines nothing; ALIEN_05 at (1,3) and (5,0)
	private const string WARP_BOARD =
		"FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 ALIEN_05 " +
		"MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 " +
		"FRUIT_02 FRUIT_03 FRUIT_02 FRUIT_03 FRUIT_02 FRUIT_03 " +
		"ALIEN_04 ALIEN_05 ALIEN_06 . ALIEN_02 FRUIT_01 " +
		"FRUIT_03 FRUIT_02 FRUIT_03 FRUIT_02 FRUIT_03 FRUIT_02 " +
		"MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01";
	/// <summary>
	/// The intro tutorial of each of these items is marked done, so no intro appears when a power
	/// is used.
	/// </summary>
	private static readonly string[] ITEMS = { "FRUIT", "FORK", "K_BUG", "SHUFFLE", "CONVERTER", "G_PLANT" };

	// a player past the tips of a Hive game (second game on), with _items ("FRUIT 2 FORK 1"), in a game on _board
	// ("." the blank) whose saved fields _fields ("6=39": field 6 set to 39) are changed; _magnet: the magnet is owned
	private static GameRun startGame(string _board, string _items = "", string _fields = "", bool _magnet = false)
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		foreach (string id in ITEMS)
		{
			GameRun.invoke(player(run, "getSetting"), "setPowerUpItemIntroTutorialDone", value(run, "ItemID", id));
		}
		if (_magnet)
		{
			GameRun.invoke(player(run, "getSetting"), "setMagnetOn");
		}
		// Sets the TIPS flags, and the single counted game makes this the player's second game.
		setFlags(run, TIPS);
		addAchievement(run, "GAMECOUNT", 1);
		addItems(run, _items);
		// The board and its changed fields are saved, then the engine starts again and resumes the
		// game in Hive.
		saveGame(run, _board, _fields);
		return restartInto(run, "Hive");
	}

	/// <summary>
	/// All tile names in one sorted list: two boards compare equal here when they hold the same
	/// tiles, wherever they are placed.
	/// </summary>
	private static string sorted(string[][] _board)
	{
		string[] all = string.Join(" ", Array.ConvertAll(_board, r => string.Join(" ", r))).Split(' ');
		Array.Sort(all);
		return string.Join(" ", all);
	}

	[Fact]
	public void fruitMergesAPairAndLeavesOneFruitLessSaved()
	{
		GameRun run = startGame(BOARD, "FRUIT 2");
		int before = amount(run, "FRUIT");
		// The item is dragged onto the cell and used only once the confirmation is accepted.
		string output = run.cmd("drag -125 -172 " + cell(3, 2), "wait 1", "show");
		Assert.Contains("pop POP_CONFIRMATION", output);
		Assert.Contains("POP_CONFIRMATION/Text \"MAGIC FRUIT?\"", output);
		output += run.cmd("tap Btn_yes", "wait 4", "show");
		string[][] cells = board(output);
		Assert.Equal("ALIEN_03", cells[2][3]);
		Assert.Contains("FRUITAmount \"" + (before - 1) + "\"", output);
		Assert.DoesNotContain("Exception", output);
		run = run.restart();
		run.cmd("wait 4");
		// After the restart the saved count matches what was shown, one less than before.
		Assert.Equal(before - 1, amount(run, "FRUIT"));

		// ALIEN_02 left of (3,2) and above it: the fruit takes the one on the left, the one above stays
		run = startGame(BOARD.Replace("MINE_DAY FRUIT_01 ALIEN_02", "MINE_DAY ALIEN_02 ALIEN_02"), "FRUIT 1");
		output = run.cmd("drag -125 -172 " + cell(3, 2), "wait 1", "tap Btn_yes", "wait 4", "show");
		cells = board(output);
		Assert.Equal("ALIEN_03", cells[2][3]);
		Assert.Equal("ALIEN_02", cells[1][3]);
	}

	[Fact]
	public void forkRemovesTheTile()
	{
		GameRun run = startGame(BOARD, "FORK 1");
		string output = run.cmd("drag -75 -172 " + cell(0, 3), "wait 1", "tap Btn_yes", "wait 4", "show");
		Assert.Equal(0, count(board(output), "ALIEN_04"));
		Assert.Equal(0, amount(run, "FORK"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void shuffleKeepsTheSameTilesInOtherPlaces()
	{
		GameRun run = startGame(BOARD, "SHUFFLE 1");
		string[][] before = board(run.show());
		string output = run.cmd("tap SHUFFLE", "wait 1", "tap Btn_yes", "show");
		string[][] after = board(output);
		Assert.Equal(sorted(before), sorted(after));
		// The order must change, so a shuffle that left every tile in place fails here.
		Assert.NotEqual(string.Join(" ", Array.ConvertAll(before, r => string.Join(" ", r))), string.Join(" ", Array.ConvertAll(after, r => string.Join(" ", r))));
		output += run.cmd("wait 4", "show");
		// After the refill exactly one blank is left.
		Assert.Equal(1, count(board(output), "BLANK_SLOT"));
		Assert.Equal(0, amount(run, "SHUFFLE"));
		Assert.DoesNotContain("Exception", output);
	}

	// the converter, the fertiliser and the bots killer, each confirmed, as their tiles change (before the board refills):
	// ALIEN_01 becomes a mine, every FRUIT_01 grows, the bots go
	[Fact]
	public void theConverterTheFertiliserAndTheBotsKillerChangeTheirTiles()
	{
		GameRun run = startGame(BOT_BOARD.Replace("ALIEN_04", "ALIEN_01"), "K_BUG 1 CONVERTER 1 G_PLANT 1");
		string output = run.cmd("tap CONVERTER", "wait 1", "tap Btn_yes", "wait 0.8", "show");
		Assert.Equal("MINE_DAY", board(output)[3][0]);
		Assert.Equal(0, count(board(output), "ALIEN_01", true));
		output += run.cmd("wait 3", "show");
		int fruit = count(board(output), "FRUIT_01", true);
		output += run.cmd("tap G_PLANT", "wait 1", "tap Btn_yes", "wait 1", "show");
		Assert.Equal(0, count(board(output), "FRUIT_01", true));
		Assert.Equal(fruit, count(board(output), "FRUIT_02", true));
		output += run.cmd("wait 3", "show");
		int bots = count(board(output), "BUG_DAY", true);
		output += run.cmd("tap K_BUG", "wait 1", "tap Btn_yes", "wait 0.35", "show");
		Assert.Equal(0, count(board(output), "BUG_DAY", true));
		Type achievement = run.type("GlobalDefination.AchievementType");
		// The bot count taken just before the kill must equal what KILL_BOT has recorded.
		Assert.Equal(bots, (int)GameRun.invoke(player(run, "getMetaData"), "getAchievementCounter", Enum.Parse(achievement, "KILL_BOT"), ""));
		Assert.Equal(0, amount(run, "K_BUG") + amount(run, "CONVERTER") + amount(run, "G_PLANT"));
		Assert.DoesNotContain("Exception", output + run.cmd("wait 3"));
	}

	[Fact]
	public void aFullWarpBarTurnsTheWormholeOnAndAMoveWrapsARow()
	{
		// Field 6 at 39 is one short of the full meter of 40, so the first slide fills it.
		GameRun run = startGame(WARP_BOARD, "", "6=39");
		string output = run.cmd("drag -115 -23 -69 -23", "wait 3", "show");
		Assert.Contains("Warp/WarpActive", output);
		output += run.cmd("tap Warp", "wait 2", "show");
		// An opened wormhole gives 10 moves, and each move takes one: 10 becomes 9.
		Assert.Contains("WarpText \"10\"", output);
		output += run.cmd("drag " + cell(1, 3) + " " + cell(2, 3), "wait 3", "show");
		// Row 3 moves one place to the right, and its last tile, FRUIT_01, wraps to the front.
		Assert.Equal(new[] { "FRUIT_01", "BLANK_SLOT", "ALIEN_04", "ALIEN_05", "ALIEN_06", "ALIEN_02" }, board(output)[3]);
		Assert.Contains("WarpText \"9\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	// one warp move left: row 3 wraps once, the wormhole closes, and the next slide moves the tiles up to the blank into it
	[Fact]
	public void theLastWarpMoveReturnsTheBoardToBlankStylePlay()
	{
		// Field 7 holds the warp moves left, here 1, and field 8 keeps the wormhole on.
		GameRun run = startGame(WARP_BOARD, "", "7=1 8=True");
		string output = run.cmd("drag " + cell(1, 3) + " " + cell(2, 3), "wait 3", "show");
		// A single wrap: every tile of row 3 moves one to the right and FRUIT_01 comes round to
		// the front.
		Assert.Equal(new[] { "FRUIT_01", "ALIEN_04", "ALIEN_05", "ALIEN_06", "BLANK_SLOT", "ALIEN_02" }, board(output)[3]);
		Assert.DoesNotContain("WarpText", output);
		Assert.DoesNotContain("Mask(Clone)", output);
		Assert.Contains("UiPanel/Warp* [", output);
		output += run.cmd("drag " + cell(0, 3) + " " + cell(1, 3), "wait 3", "show");
		// The wormhole is closed now, so only the tiles from (0,3) up to the blank move, each one
		// place to the right.
		Assert.Equal(new[] { "BLANK_SLOT", "FRUIT_01", "ALIEN_04", "ALIEN_05", "ALIEN_06", "ALIEN_02" }, board(output)[3]);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theMagnetPullsTilesOfTheTappedTypeNextToTheTarget()
	{
		GameRun run = startGame(WARP_BOARD, "", "7=10 8=True", true);
		string output = run.cmd("wait 1", "drag 0 -228 " + cell(1, 3), "wait 3", "show");
		string[][] cells = board(output);
		Assert.Equal("ALIEN_05", cells[3][1]);
		Assert.Equal(2, count(cells, "ALIEN_05"));
		// The pulled ALIEN_05 ends on one of the four neighbours of the target at (1,3).
		Assert.True(cells[2][1] == "ALIEN_05" || cells[4][1] == "ALIEN_05" || cells[3][0] == "ALIEN_05" || cells[3][2] == "ALIEN_05");
		// The magnet costs two warp moves: 10 becomes 8.
		Assert.Contains("WarpText \"8\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theMagnetWithOneWarpMoveLeftOnlyTellsItNeedsTwo()
	{
		GameRun run = startGame(WARP_BOARD, "", "7=1 8=True", true);
		string before = run.cmd("wait 1", "show");
		string output = run.cmd("drag 0 -228 " + cell(1, 3), "wait 3", "show");
		Assert.Contains("POP_INFORMATION/Text \"THE MAGNET NEEDS AT LEAST 2 WORMHOLE MOVES.\"", output);
		// With one move left the magnet is refused: the board is unchanged and the move is not
		// spent.
		Assert.Equal(board(before), board(output));
		Assert.Contains("WarpText \"1\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	// the boost level BoostSystem keeps for a supreme alien
	private static int boostLevel(GameRun _run, string _supreme)
	{
		// The result is -1 when the supreme alien has no boost entry, so an equality check against
		// it fails.
		foreach (object boost in (System.Collections.IEnumerable)GameRun.invoke(_run.call("BoostSystem", "Instance"), "m_hiveBoosts"))
		{
			if (GameRun.invoke(boost, "m_sType").ToString() == _supreme)
			{
				return (int)GameRun.invoke(boost, "m_level");
			}
		}
		return -1;
	}

	[Fact]
	public void anAlien08AtTheTopRecordsANewSupremeAlien()
	{
		// the wormhole meter full
		GameRun run = startGame(BOARD.Replace("ALIEN_02", "ALIEN_07"), "", "6=40");
		Assert.Equal(0, boostLevel(run, "ALIEN_EVOLVE_1"));
		string output = run.cmd("drag 69 -23 23 -23", "wait 5", "show");
		Assert.Contains("pop POP_MAX_ALIEN_REWARD", output);
		Assert.Contains("POP_MAX_ALIEN_REWARD/Name \"Supreme Alien 1\"", output);
		Assert.Contains("POP_MAX_ALIEN_REWARD/Description \"", output);
		Assert.Contains("POP_MAX_ALIEN_REWARD/Boost \"", output);
		Assert.Contains("HighestAlienPanel/MaxAlien-0", output);
		// All three ALIEN_07 merged, so none is left on the board.
		Assert.Equal(0, count(board(output), "ALIEN_07"));
		object meta = player(run, "getMetaData");
		Type achievement = run.type("GlobalDefination.AchievementType");
		Assert.Equal(1, (int)GameRun.invoke(meta, "getAchievementCounter", Enum.Parse(achievement, "ALIEN_SPECIES"), ""));
		Assert.Equal(1, (int)GameRun.invoke(meta, "getAchievementCounter", Enum.Parse(achievement, "EVOLVE"), "ALIEN_EVOLVE_1"));
		// Finding the alien raises its boost from 0 to 1.
		Assert.Equal(1, boostLevel(run, "ALIEN_EVOLVE_1"));
		// closed: the warp opens full, in its supreme-alien look, for free (the meter stays full); a resumed game shows the
		// alien on its shelf
		output += run.cmd("tap Btn_ok", "wait 3", "show");
		Assert.Contains("Warp/WarpText \"20\"", output);
		Assert.True((bool)GameRun.invoke(player(run, "getGameData"), "isWarpEnabled"));
		Assert.Contains("Warp/MaxWarpText \"MAX\"", output);
		Assert.Contains("Warp* [wormhole_ui_bg_x]", output);
		run = run.restart();
		output += run.cmd("wait 4", "tap Play", "wait 1.5", "tap Hive", "wait 2", "show");
		// Only the output after the last scene line is searched, so the shelf is checked in the
		// resumed game.
		Assert.Contains("HighestAlienPanel/MaxAlien-0", output.Substring(output.LastIndexOf("scene")));
		Assert.DoesNotContain("Exception", output);
	}

	// made with the last energy: the alien's wormhole opens and play goes on
	[Fact]
	public void anAlien08MadeWithTheLastEnergyOpensItsWormholeInsteadOfEndingTheGame()
	{
		// Field 4 at 1 leaves the last energy for this merge.
		GameRun run = startGame(BOARD.Replace("ALIEN_02", "ALIEN_07"), "", "4=1");
		string output = run.cmd("drag 69 -23 23 -23", "wait 5", "show");
		Assert.Contains("pop POP_MAX_ALIEN_REWARD", output);
		output += run.cmd("tap Btn_ok", "wait 3", "show");
		Assert.Contains("Warp/WarpText \"20\"", output);
		Assert.DoesNotContain("POP_ENDGAME", output);
		Assert.DoesNotContain("Exception", output);
	}

	// two supreme aliens in one game: three ALIEN_07 meet at the blank (3,3); then, the wormhole open, row 3 wraps one
	// to the right and brings its last ALIEN_07 over the two at the left of rows 4 and 5
	[Fact]
	public void twoAlien08InOneGameLeaveBothSupremeAliensOnTheShelf()
	{
		GameRun run = startGame(
			"FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY " +
			"MINE_DAY FRUIT_01 MINE_DAY ALIEN_07 MINE_DAY FRUIT_01 " +
			"FRUIT_01 MINE_DAY FRUIT_01 ALIEN_07 FRUIT_01 MINE_DAY " +
			"ALIEN_04 ALIEN_05 ALIEN_06 . ALIEN_07 ALIEN_07 " +
			"ALIEN_07 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY " +
			"ALIEN_07 FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01");
		string output = run.cmd("drag 69 -23 23 -23", "wait 5", "tap Btn_ok", "wait 3", "drag " + cell(4, 3) + " " + cell(5, 3), "wait 5",
			"tap Btn_ok", "wait 3", "show");
		Assert.Contains("HighestAlienPanel/MaxAlien-0", output);
		Assert.Contains("HighestAlienPanel/MaxAlien-1", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void decliningTheConfirmationKeepsTheItem()
	{
		GameRun run = startGame(BOARD, "FRUIT 2");
		// The saved inventory is read before the decline and compared after it: declining writes
		// nothing.
		string saved = run.prefs("default_hSI");
		string before = run.show();
		string output = run.cmd("drag -125 -172 " + cell(3, 2), "wait 1", "tap Btn_no", "wait 2", "show");
		Assert.Equal(2, amount(run, "FRUIT"));
		Assert.Equal(board(before), board(output));
		Assert.Equal(saved, run.prefs("default_hSI"));
		Assert.DoesNotContain("Exception", output);
	}
}
