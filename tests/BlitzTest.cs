/*
 * Drives Blitz through GameRun: start builds a player state and reopens Blitz, then each test
 * sends host commands (tap, drag, wait, show) and checks the printed scene text and values read by
 * reflection from FastPaceBackEnd and the inventory. The board helpers treat the 6x6 grid as rows
 * of tile names: slid predicts a wrap-round slide, drag turns it into a host command, and
 * findSlide searches the slides for one that does or does not form a group, which reacts decides
 * with the flood fill in size. Several tests restart in the same folder to check that what was
 * spent or earned was saved.
 */
using System;
using System.Linq;
using Xunit;
using static Player;

// Blitz from the main menu: the selection screen, the timed game, pause, time up, the second chance and the results.
public class BlitzTest
{
	/// <summary>
	/// The static Instance of FastPaceBackEnd in this run, read by GameRun.call; tests read the
	/// score, the timer and the chosen powers from it.
	/// </summary>
	private static object backEnd(GameRun _run)
	{
		return _run.call("FastPaceBackEnd", "Instance");
	}

	// a player who has played a Hive game and _blitzGames Blitz games (Blitz tutorials done), with _gold gold and _sparks
	// sparks (the next one due in 1200 s), opening Blitz from the main menu: the selection, or a first game itself
	private static GameRun start(int _blitzGames, int _gold, int _sparks)
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		// The spark timer is set to now, so the next spark is due a full interval later;
		// aSparkComesBackAfter1200SecondsOfClockTime moves this value back to make that interval
		// pass.
		GameRun.invoke(player(run, "getSetting"), "setPunishmentTimer", DateTime.UtcNow.Ticks);
		setFlags(run, "setBasicTutorialDone", "setFPActivatedRun", "setFPIntroRun", "setFPPowerUpsIntroRun");
		addAchievement(run, "GAMECOUNT", 1);
		addAchievement(run, "FP_GAMECOUNT", _blitzGames);
		foreach (var (name, wanted) in new[] { ("GOLD", _gold), ("FP_ENTRY", _sparks), ("FP_EXENTRY", 0) })
		{
			// addItem is given the difference between the wanted and the current amount, so each
			// item ends at exactly the wanted count whatever the fresh profile held: with 5000
			// wanted and 0 held it adds 5000.
			addItem(run, name, wanted - amount(run, name));
		}
		// The inventory is saved explicitly after the edits above, before restartInto opens Blitz.
		GameRun.invoke(player(run, "getInventory"), "Save");
		return restartInto(run, "Blitz");
	}

	// row _line (column, if _column) slid _k cells right (down), wrapping round
	private static string[][] slid(string[][] _board, int _line, int _k, bool _column)
	{
		// Each row is cloned, so result is a full copy: the loop writes into result while reading
		// only _board, and no cell is overwritten before it is read.
		string[][] result = Array.ConvertAll(_board, _row => (string[])_row.Clone());
		for (int i = 0; i < 6; ++i)
		{
			if (_column)
			{
				// Worked example: column 2 slid by 1 sends the tile at row 5 to row (5 + 1) % 6 =
				// 0, so the bottom tile wraps to the top.
				result[(i + _k) % 6][_line] = _board[i][_line];
			}
			else
			{
				result[_line][(i + _k) % 6] = _board[_line][i];
			}
		}
		return result;
	}

	// the drag that makes that slide: from the first cell of the line, _k cells on
	private static string drag(int _line, int _k, bool _column)
	{
		// cell takes the column first and the row second here, matching slid's _board[y][x]: row 2
		// slid by 3 drags from cell(0, 2) to cell(3, 2), column 2 from cell(2, 0) to cell(2, 3).
		return "drag " + (_column ? cell(_line, 0) + " " + cell(_line, _k) : cell(0, _line) + " " + cell(_k, _line));
	}

	// three or more equal tiles touching (a dealt board has none)
	private static bool reacts(string[][] _board)
	{
		for (int y = 0; y < 6; ++y)
		{
			for (int x = 0; x < 6; ++x)
			{
				// A fresh seen array for every start cell means each group is recounted from each
				// of its cells; the first group of three or more returns true.
				if (size(_board, x, y, _board[y][x], new bool[6, 6]) >= 3)
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Counts the cells of _type joined to (_x, _y) through up, down, left and right, not
	/// diagonals; a cell out of range, already seen or of another type adds 0, and marking before
	/// recursing stops the search from circling back. Three equal tiles in an L count 3.
	/// </summary>
	private static int size(string[][] _board, int _x, int _y, string _type, bool[,] _seen)
	{
		if (_x < 0 || _y < 0 || _x > 5 || _y > 5 || _seen[_x, _y] || _board[_y][_x] != _type)
		{
			return 0;
		}
		_seen[_x, _y] = true;
		return 1 + size(_board, _x + 1, _y, _type, _seen) + size(_board, _x - 1, _y, _type, _seen) + size(_board, _x, _y + 1, _type, _seen) + size(_board, _x, _y - 1, _type, _seen);
	}

	// a slide (line, cells, column) that makes a group of three, or (!_merge) that makes none
	private static Tuple<int, int, bool> findSlide(string[][] _board, bool _merge)
	{
		foreach (bool column in new[] { false, true })
		{
			for (int line = 0; line < 6; ++line)
			{
				for (int k = 1; k < 6; ++k)
				{
					if (reacts(slid(_board, line, k, column)) == _merge)
					{
						return Tuple.Create(line, k, column);
					}
				}
			}
		}
		return null;
	}

	[Fact]
	public void playTakesASparkAndTheGoldAndStartsWithTheChosenPowers()
	{
		// Two Blitz games played, so Blitz opens on the selection screen rather than a game.
		GameRun run = start(2, 5000, 3);
		string output = run.cmd("tap PowerSelection01", "tap ActivePowerSelection01", "show");
		// The 1,200 shown for the two picked powers is the gold taken on Play: 5000 - 1200 = 3800
		// checked below.
		Assert.Contains("Cost \"1,200\"", output);
		output += run.cmd("tap Play", "wait 8", "show");
		Assert.Contains("scene FASTPACE_MODE", output);
		Assert.Equal(2, amount(run, "FP_ENTRY"));
		Assert.Equal(3800, amount(run, "GOLD"));
		object end = backEnd(run);
		Assert.Equal("PowerSelection01", ((Array)GameRun.invoke(end, "PassivePowerUpIds")).GetValue(0).ToString());
		Assert.Equal("ActivePowerSelection01", GameRun.invoke(end, "ActivePowerUpId").ToString());
		Assert.Contains("Bottom/Passive0 [blitz_boost_timebooster]", output);
		Assert.Contains("Bottom/ActivePower* [blitz_act_boost_shockwave]", output);
		Assert.Contains("Bottom/PowerUses \"3\"", output);
		// Time Booster: 75 s instead of 60
		Assert.Contains("Timer \"01:1", output);
		// After a restart the spent spark (3 to 2) and gold must still be missing, so both were
		// saved.
		run = run.restart();
		run.cmd("wait 4");
		Assert.Equal(2, amount(run, "FP_ENTRY"));
		Assert.Equal(3800, amount(run, "GOLD"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void playWithNoSparkOpensTheShop()
	{
		// With no spark, Play stays on the selection and opens the shop, and no gold is taken.
		GameRun run = start(2, 5000, 0);
		string output = run.cmd("tap Play", "wait 1", "show");
		Assert.Contains("scene FASTPACE_SELECTION", output);
		Assert.Contains("pop POP_SHOP_NOT_ENOUGH_SPARK", output);
		Assert.Equal(5000, amount(run, "GOLD"));
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void aDragSlidesALineRoundAndAMergeAddsScore()
	{
		GameRun run = start(2, 5000, 3);
		string output = run.cmd("tap Play", "wait 8", "show");
		string[][] before = board(output);
		// A slide that forms no group first, so the board after it must be exactly the predicted
		// one and the score stays "0".
		Tuple<int, int, bool> plain = findSlide(before, false);
		output += run.cmd(drag(plain.Item1, plain.Item2, plain.Item3), "wait 1", "show");
		Assert.Equal(slid(before, plain.Item1, plain.Item2, plain.Item3), board(output));
		Assert.Equal("0", GameRun.invoke(backEnd(run), "StrScore"));

		// Then a slide that forms a group, found on the board left by the first slide; wait 4
		// gives the merge time before the score is read.
		Tuple<int, int, bool> merge = findSlide(board(output), true);
		output += run.cmd(drag(merge.Item1, merge.Item2, merge.Item3), "wait 4", "show");
		string score = (string)GameRun.invoke(backEnd(run), "StrScore");
		Assert.NotEqual("0", score);
		Assert.Contains("FastPaceUiPanel/Score \"" + score + "\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void anActivePowerChangesTheBoardAndUsesOneUse()
	{
		GameRun run = start(2, 5000, 3);
		string output = run.cmd("tap ActivePowerSelection03", "tap Play", "wait 8", "show");
		string[][] before = board(output);
		// Fertilizer: every FRUIT_01 grows
		output += run.cmd("tap ActivePower", "show");
		string[][] after = board(output);
		// Worked example: 4 FRUIT_01 and 3 FRUIT_02 before must give 0 and 7 after; the first
		// check makes sure the power had something to grow.
		Assert.NotEqual(0, count(before, "FRUIT_01"));
		Assert.Equal(0, count(after, "FRUIT_01"));
		Assert.Equal(count(before, "FRUIT_01") + count(before, "FRUIT_02"), count(after, "FRUIT_02"));
		// One of the 3 uses is gone, in the back end and on the PowerUses text alike.
		Assert.Equal(2, GameRun.invoke(backEnd(run), "ActivePowerUpUseTime"));
		Assert.Contains("PowerUses \"2\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void anActivePowerThatFindsNothingCanBeUsedAgain()
	{
		GameRun run = start(2, 5000, 3);
		string output = run.cmd("tap ActivePowerSelection04", "tap Play", "wait 8");
		// every crystal set to a stone, as the board sets a tile: the Crystal Collector finds nothing
		object stone = value(run, "TileScript+CELL_TYPE", "STONE");
		foreach (object tile in (Array)GameRun.invoke(run.call("UnityEngine.Object", "FindObjectOfType", run.type("FastPaceBoard")), "TileDataMap"))
		{
			// Both the tile data's type field and its script are changed, so the board's data and
			// the tile it shows agree.
			if (GameRun.invoke(tile, "type").ToString() is "MINE_DAY" or "PURE_CRYSTAL")
			{
				tile.GetType().GetField("type").SetValue(tile, stone);
				GameRun.invoke(GameRun.invoke(tile, "script"), "setupTile", stone, 0f, value(run, "TILE_TYPE", "STILL"));
			}
		}
		// Two taps a second apart both go through, each taking one of the 3 uses, so 1 is left
		// while the score stays "0".
		output += run.cmd("tap ActivePower", "wait 1", "tap ActivePower", "wait 1", "show");
		Assert.Equal(1, GameRun.invoke(backEnd(run), "ActivePowerUpUseTime"));
		Assert.Contains("PowerUses \"1\"", output);
		Assert.Contains("Score \"0\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void pauseStopsTheTimerAndResumeRestartsIt()
	{
		GameRun run = start(2, 5000, 3);
		string output = run.cmd("tap PowerSelection03", "tap Play", "wait 8", "tap Pause", "wait 1", "show");
		Assert.Contains("PausePanel/Buttons/Resume*", output);
		Assert.DoesNotContain("Bottom/Passive0", output);
		// PercentCounterTimer falls while the game runs; paused, it must stay exactly equal across
		// wait 3.
		float paused = (float)GameRun.invoke(backEnd(run), "PercentCounterTimer");
		output += run.cmd("wait 3");
		Assert.Equal(paused, (float)GameRun.invoke(backEnd(run), "PercentCounterTimer"));
		output += run.cmd("tap Resume", "wait 2", "show");
		Assert.Contains("Bottom/Passive0", output);
		Assert.True((float)GameRun.invoke(backEnd(run), "PercentCounterTimer") < paused);

		// the Back key, then the app going to the background just after a resume: the panel stays, the powers stay hidden
		output += run.cmd("key escape", "wait 1", "tap Resume", "frames 3", "pause", "resume", "wait 2", "show");
		Assert.Contains("PausePanel/Buttons/Resume*", output);
		// output piles up every earlier show; the text after the last "scene" is only the latest
		// show, where the powers must be hidden.
		Assert.DoesNotContain("Bottom/Passive0", output.Substring(output.LastIndexOf("scene")));
		paused = (float)GameRun.invoke(backEnd(run), "PercentCounterTimer");
		output += run.cmd("tap Resume", "wait 2");
		Assert.True((float)GameRun.invoke(backEnd(run), "PercentCounterTimer") < paused);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void timeUpOpensTheResultsAndSavesTheBlitzScore()
	{
		// the first Blitz game goes straight to the game
		GameRun run = start(0, 1000, 3);
		// No Blitz game played, so start's restart opens the game itself, not the selection.
		string output = run.cmd("show");
		Assert.Contains("scene FASTPACE_MODE", output);
		output += run.cmd("wait 80", "show");
		string score = (string)GameRun.invoke(backEnd(run), "StrScore");
		string gold = (string)GameRun.invoke(backEnd(run), "StrGold");
		Assert.Contains("EndPanel/Score \"" + score + "\"", output);
		Assert.Contains("EndPanel/EarnedGold \"" + gold + "\"", output);
		// The first game's score is also its best.
		Assert.Contains("EndPanel/BestScore \"" + score + "\"", output);
		Assert.Contains("EndPanel/Buttons/Quit*", output);
		Assert.Equal(2, run.call("FastPaceBackEnd", "m_adsCount"));
		// the first game's bonus
		Assert.Contains("pop POP_TUTORIAL_BIG_POP", output);
		// Share pays 200 once: the button is dimmed after the post
		string shared = run.cmd("tap Btn_continue", "wait 1", "tap Share", "wait 3", "show", "answer yes", "tap Share", "wait 3", "show");
		// Two taps on Share, with the message counted across both outputs: it must appear once.
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(shared, "\"Thanks for sharing! You got 200 gold.\""));
		Assert.Contains("Buttons/Share [", shared);
		output += run.cmd("tap Quit", "wait 3", "tap Options", "tap HighScore", "wait 1", "tap TabBlitz", "wait 1", "show");
		Assert.Contains("Score1/Score \"" + score + "\"", output);

		run = run.restart();
		run.cmd("wait 4");
		// The Blitz game counter goes from 0 to 1 and, with the best score, survives the restart.
		Assert.Equal(1, GameRun.invoke(player(run, "getMetaData"), "getAchievementCounter", value(run, "GlobalDefination.AchievementType", "FP_GAMECOUNT"), ""));
		Assert.Equal(score, GameRun.invoke(player(run, "getHighScores"), "StrFPBestScore"));
		// The earned gold text keeps its comma for the sum: with "1,234" earned the player must
		// hold 1000 + 1234 + 2000 + 200 = 4434.
		Assert.Equal(1000 + int.Parse(gold.Replace(",", "")) + 2000 + 200, amount(run, "GOLD"));
		Assert.DoesNotContain("Exception", output + shared);
	}

	[Fact]
	public void theSecondChanceTakes2000GoldAndAddsTime()
	{
		GameRun run = start(2, 3000, 3);
		// 3000 gold and wait 72: the offer comes when the time runs out, and the 2000 it takes can
		// be paid.
		string output = run.cmd("tap Play", "wait 72", "show");
		Assert.Contains("pop POP_CONFIRMATION", output);
		Assert.Contains("PAY 2000 GOLD FOR 30 MORE SECONDS", output);
		output += run.cmd("tap Btn_yes", "wait 5", "show");
		Assert.Equal(1000, amount(run, "GOLD"));
		Assert.False((bool)GameRun.invoke(backEnd(run), "isGameOver"));
		// Paying leaves 3000 - 2000 = 1000 gold; 30 s added and 5 s waited show "00:2".
		Assert.Contains("Timer \"00:2", output);
		// once only: the next time up goes to the results
		output += run.cmd("wait 38", "show");
		// Only the latest show is checked, as in the pause test; the earlier output holds the
		// first offer.
		Assert.DoesNotContain("pop POP_CONFIRMATION", output.Substring(output.LastIndexOf("scene")));
		Assert.Contains("EndPanel/Buttons/Quit*", output);
		Assert.DoesNotContain("Exception", output);
	}

	// an object of the run with a renderer and the effect script _script
	private static object effect(GameRun _run, string _script)
	{
		// The MeshRenderer is added before the script, so the object already has a renderer when
		// the script component is added.
		object go = Activator.CreateInstance(_run.type("UnityEngine.GameObject"), "Effect");
		GameRun.invoke(go, "AddComponent", _run.type("UnityEngine.MeshRenderer"));
		return GameRun.invoke(go, "AddComponent", _run.type(_script));
	}

	// a two-frame animation that does not loop stops on its last frame; an effect hidden at its end shows when played again
	[Fact]
	public void effectsStopAtTheirEndAndShowWhenPlayedAgain()
	{
		GameRun run = new GameRun();
		run.cmd(START);
		object sprite = effect(run, "AnimatedSprites");
		// The two frame names are set on the component's field directly; the last must end in
		// "02".
		sprite.GetType().GetField("m_animatedTextureStrings").SetValue(sprite, new[] { "fp_supreme_alien_01", "fp_supreme_alien_02" });
		run.cmd("frames 1");
		GameRun.invoke(sprite, "startTheAnimation");
		run.cmd("wait 1");
		// Twelve single frames, each reading the texture name: one distinct name ending in "02"
		// shows the animation held its last frame.
		string[] seen = Enumerable.Range(0, 12).Select(_i =>
		{
			run.cmd("frames 1");
			return (string)GameRun.invoke(GameRun.invoke(GameRun.invoke(GameRun.invoke(sprite, "renderer"), "material"), "mainTexture"), "name");
		}).Distinct().ToArray();
		Assert.Single(seen);
		Assert.EndsWith("02", seen[0]);

		object tween = effect(run, "TweenBase");
		tween.GetType().GetField("m_deactivateOnFinish").SetValue(tween, true);
		GameRun.invoke(tween, "startAnimation");
		// 1.5 s lets the first run finish and, with m_deactivateOnFinish set, hide the object; the
		// second start must show it again with full alpha.
		run.cmd("wait 1.5");
		GameRun.invoke(tween, "startAnimation");
		run.cmd("wait 0.5");
		Assert.Equal(1f, (float)GameRun.invoke(GameRun.invoke(GameRun.invoke(GameRun.invoke(tween, "renderer"), "material"), "color"), "a"));
	}

	[Fact]
	public void aSparkComesBackAfter1200SecondsOfClockTime()
	{
		GameRun run = start(2, 5000, 2);
		string output = run.cmd("show");
		Assert.Contains("Spark1 [fp_spark]", output);
		Assert.DoesNotContain("Spark2", output);
		// 1200 s pass while the game is in the background
		object setting = player(run, "getSetting");
		output += run.cmd("pause");
		// Inside the pause, the timer is moved 1200 s back from getFPEntryTimer, so at resume a
		// full interval has passed and the sparks go from 2 to 3.
		GameRun.invoke(setting, "setPunishmentTimer", (long)GameRun.invoke(setting, "getFPEntryTimer") - TimeSpan.FromSeconds(1200).Ticks);
		output += run.cmd("resume", "wait 1", "show");
		Assert.Equal(3, amount(run, "FP_ENTRY"));
		Assert.Contains("Spark2 [fp_spark]", output);
		run = run.restart();
		run.cmd("wait 4");
		Assert.Equal(3, amount(run, "FP_ENTRY"));
		Assert.DoesNotContain("Exception", output);
	}
}
