using System;
using System.Linq;

// The player's side of a GameRun, shared by the tests (`using static Player;`): parts of the player, prepared saves,
// and the board that show prints.
public static class Player
{
	// the setting's setter of every tip and tutorial
	public static readonly string[] TIPS = { "setBasicTutorialDone", "setNaughtyBotsTutorialDone", "setPowerUpIntroTutorialDone", "setPowerUpUsed1TutorialDone",
		"setPowerUpUsed2TutorialDone", "setWarpFillTutorialDone", "setWarpTutorialDone", "setEnergy1TutorialDone", "setEnergy2TutorialDone", "setMagnetTutorialRun", "setFPActivatedRun" };

	// from the start of the game to the main menu
	public const string START = "wait 4";
	// a saved Hive board, "." the blank (3,3): ALIEN_02 twice above the blank and once right of it, so (4,3) onto the blank
	// merges them at (3,3); row 3 ALIEN_04 05 06, so a slide of row 3 combines nothing; fruit and mines never touch their like
	public const string BOARD =
		"FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY " +
		"MINE_DAY FRUIT_01 MINE_DAY ALIEN_02 MINE_DAY FRUIT_01 " +
		"FRUIT_01 MINE_DAY FRUIT_01 ALIEN_02 FRUIT_01 MINE_DAY " +
		"ALIEN_04 ALIEN_05 ALIEN_06 . ALIEN_02 FRUIT_01 " +
		"FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY " +
		"MINE_DAY FRUIT_01 MINE_DAY FRUIT_01 MINE_DAY FRUIT_01";
	// that board with an idle bot at (1,1)
	public static readonly string BOT_BOARD = BOARD.Replace("MINE_DAY FRUIT_01 MINE_DAY ALIEN_02", "MINE_DAY BUG_DAY_IDLE MINE_DAY ALIEN_02");

	// a part of the player ("getSetting", "getInventory", ...)
	public static object player(GameRun _run, string _part)
	{
		return GameRun.invoke(_run.call("PlayerSystem", "getInstance"), _part);
	}

	// a value of an enum of this run ("ItemID", "GOLD")
	public static object value(GameRun _run, string _type, string _name)
	{
		// The enum type comes from this run's context, so the value matches what the run's methods
		// take.
		return Enum.Parse(_run.type(_type), _name);
	}

	public static int amount(GameRun _run, string _item)
	{
		// Unboxed as int.
		return (int)GameRun.invoke(player(_run, "getInventory"), "getItemAmount", value(_run, "ItemID", _item));
	}

	public static int gold(GameRun _run)
	{
		return amount(_run, "GOLD");
	}

	public static void addItem(GameRun _run, string _item, int _amount)
	{
		GameRun.invoke(player(_run, "getInventory"), "addItemAmount", value(_run, "ItemID", _item), _amount);
	}

	// _items: "FRUIT 2 FORK 1"
	public static void addItems(GameRun _run, string _items)
	{
		string[] amounts = _items.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// A trailing name without an amount is skipped.
		for (int i = 0; i + 1 < amounts.Length; i += 2)
		{
			addItem(_run, amounts[i], int.Parse(amounts[i + 1]));
		}
	}

	public static void addAchievement(GameRun _run, string _type, int _amount)
	{
		GameRun.invoke(player(_run, "getMetaData"), "addIntoAchievement", value(_run, "GlobalDefination.AchievementType", _type), "", _amount);
	}

	// the setting's setters named (setBasicTutorialDone, ...) called, and the setting saved
	public static void setFlags(GameRun _run, params string[] _setters)
	{
		object setting = player(_run, "getSetting");
		foreach (string setter in _setters)
		{
			GameRun.invoke(setting, setter);
		}
		// One save after all setters, so the flags reach prefs together.
		GameRun.invoke(setting, "Save");
	}

	// a saved Hive game on _board ("." the blank) whose saved fields _fields ("4=11": field 4, the energy left, set to 11) are changed
	public static void saveGame(GameRun _run, string _board, string _fields)
	{
		object game = player(_run, "getGameData");
		// Fields are split on ';' and indexed from 0; an index past the end throws.
		string[] data = ((string)GameRun.invoke(game, "getDataString")).Split(';');
		foreach (string field in _fields.Split(' ', StringSplitOptions.RemoveEmptyEntries))
		{
			// "4=11" sets data[4] to "11".
			data[int.Parse(field.Split('=')[0])] = field.Split('=')[1];
		}
		GameRun.invoke(game, "readDataString", string.Join(";", data));
		Type cellType = _run.type("TileScript+CELL_TYPE");
		// 36 names row by row, y from 0 to 5. Fewer than 36 throws, and extra names are ignored.
		string[] names = _board.Replace(".", "BLANK_SLOT").Split(' ');
		Array tiles = Array.CreateInstance(cellType, 36);
		for (int i = 0; i < 36; ++i)
		{
			tiles.SetValue(Enum.Parse(cellType, names[i]), i);
		}
		GameRun.invoke(game, "setTiles", tiles);
		// The changed data and tiles are written to prefs as after a turn.
		GameRun.invoke(_run.call("PlayerSystem", "getInstance"), "saveEachTurn");
	}

	public static void save(GameRun _run)
	{
		GameRun.invoke(_run.call("PlayerSaveSystem", "getInstance"), "Save");
	}

	// the player saved, the game started again, and _mode ("Hive", "Blitz") opened from the main menu
	public static GameRun restartInto(GameRun _run, string _mode)
	{
		// Saved first, since the new run reads only what was written.
		save(_run);
		GameRun run = _run.restart();
		run.cmd(START, "tap Play", "wait 1.5", "tap " + _mode, "wait 2");
		return run;
	}

	// world place of the board cell (x,y)
	public static string cell(int _x, int _y)
	{
		// 46 per cell, y growing downward: cell(0,0) is "-115 115" and cell(3,3) is "23 -23".
		return (-115 + 46 * _x) + " " + (115 - 46 * _y);
	}

	// the board that the last show printed: [y][x]
	public static string[][] board(string _show)
	{
		string[] lines = _show.Split('\n');
		// The last "board" line, so boards of earlier shows in the same output are skipped; its
		// next six lines are rows 0–5.
		int at = Array.FindLastIndex(lines, _line => _line.StartsWith("board"));
		string[][] rows = new string[6][];
		for (int y = 0; y < 6; ++y)
		{
			rows[y] = lines[at + 1 + y].Trim().Split(' ');
		}
		return rows;
	}

	// the cells of type _type (_startsWith: those whose type starts with _type, a frozen tile or a bot of any direction too)
	public static int count(string[][] _board, string _type, bool _startsWith = false)
	{
		return _board.Sum(_row => _row.Count(_cell => _startsWith ? _cell.StartsWith(_type) : _cell == _type));
	}
}
