/*
 * Loads each saved part of the player (setting, meta data, inventory, high scores) from strings
 * put directly into PlayerPrefs under "default" plus the part key, and checks what survives saving
 * the prefs file and starting the engine again. The constructor gives each test a fresh engine
 * reading its own temporary prefs file. restart saves through PlayerSaveSystem and then starts
 * again, so only what was written to that file persists. legacySetting builds settings strings of
 * older versions with a matching or a given hash. The tests cover migration to the current
 * versions, damaged strings that reset to defaults, achievement reports, the high-score order and
 * supreme alien batches.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GlobalDefination;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// The saved parts of the player on their own: each is written to PlayerPrefs, the prefs file is saved, and a new start of
// the engine reads it back, as the game's loadDataFromPrefs does.
public class PlayerDataTest
{
	/// <summary>
	/// spliced after GAMECOUNT--7- into each meta data record below
	/// </summary>
	private const string GAMECOUNT_30 = "CgkIj8K7itoBEAIQOQ";
	/// <summary>
	/// the temporary file starts empty, so a test begins with no saved parts
	/// </summary>
	private readonly string m_prefsFile = Path.GetTempFileName();

	public PlayerDataTest()
	{
		start();
	}

	private void start()
	{
		// the host is reset before the prefs are loaded, so only what reached the file is read
		// back
		EngineHost.Reset();
		EngineHost.LoadPrefs(m_prefsFile);
		StringTable.init();
		GameAgent.createInstanceIfNeed();
	}

	private void restart()
	{
		// without this save, start would reload the prefs file as it was before this session
		PlayerSaveSystem.getInstance().Save();
		start();
	}

	private static string saved(string _part)
	{
		return PlayerPrefs.GetString("default" + _part, "");
	}

	private static T loaded<T>(string _part, string _value) where T : new()
	{
		// the string is set before init runs, so init reads it as the saved part
		PlayerPrefs.SetString("default" + _part, _value);
		T part = new T();
		typeof(T).GetMethod("init").Invoke(part, null);
		return part;
	}

	// a settings string of versions 1 to 6: two fields before the data, each version adding fields at the end
	private static string legacySetting(int _version, string _hash = null)
	{
		// ten base fields, eight False flags and the item tutorial list, 19 fields in all; with
		// the fields added below, version 1 has 20 and versions 5 and 6 have 28
		List<string> fields = new List<string> { "0", "0", "ALIEN_04:True,ALIEN_05:True,ALIEN_06:False,ALIEN_07:False,ALIEN_08:False", "True", "False", "False", "False", "False", "False", "True" };
		fields.AddRange(Enumerable.Repeat("False", 8));
		fields.Add("SHUFFLE:False,K_BUG:True,G_PLANT:False,CONVERTER:False");
		if (_version >= 2)
		{
			// from version 2 the test expects a rate prompt count of 1
			fields.Add("1");
		}
		fields.Add("0");
		if (_version >= 3)
		{
			// from version 3 the test expects isFPIntroRun to be true
			fields.AddRange(new[] { "123", "True", "False", "False" });
		}
		if (_version >= 4)
		{
			// from version 4 the test expects the magnet on
			fields.AddRange(new[] { "True", "False" });
		}
		if (_version >= 5)
		{
			// from version 5 the test expects the ads-free flag
			fields.Add("True");
		}
		string data = string.Join(";", fields);
		// the hash covers only the middle data field; a given _hash replaces it to make a damaged
		// string
		return _version + "|" + data + "|" + (_hash ?? Util.getMd5Hash(data));
	}

	[Fact]
	public void settingsFlagsAndTheRatePromptCountSurviveARestart()
	{
		PlayerSetting setting = new PlayerSetting();
		setting.init();
		setting.setMagnetOn();
		setting.setAlienTypeUnlock(TileScript.CELL_TYPE.ALIEN_06);
		setting.setPowerUpItemIntroTutorialDone(ItemID.G_PLANT);
		setting.Save();
		restart();
		setting = new PlayerSetting();
		setting.init();
		// the rate count is incremented in a second session, so both sessions' changes must
		// survive
		setting.incrementRate5StarPopCount();
		setting.Save();
		restart();
		setting = new PlayerSetting();
		setting.init();

		Assert.True(setting.isMagnetOn);
		Assert.True(setting.isThisAlienTypeUnlock(TileScript.CELL_TYPE.ALIEN_05));
		Assert.False(setting.isThisAlienTypeUnlock(TileScript.CELL_TYPE.ALIEN_07));
		Assert.True(setting.isItemIDIntroTutorialDone(ItemID.G_PLANT));
		Assert.False(setting.isBasicTutorialDone);
		Assert.Equal(1, setting.Rate5StarPopCount);
	}

	[Theory]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	[InlineData(4)]
	[InlineData(5)]
	[InlineData(6)]
	public void olderSettingsMigrateToVersionSevenWithTheirFlags(int _version)
	{
		// loading an older version rewrites the pref as version 7 at once, before any restart
		PlayerSetting setting = loaded<PlayerSetting>("_hSU", legacySetting(_version));
		Assert.StartsWith("7|", saved("_hSU"));
		restart();
		setting = new PlayerSetting();
		setting.init();

		Assert.True(setting.isEnergyBoosterOn());
		Assert.True(setting.isBasicTutorialDone);
		Assert.True(setting.isThisAlienTypeUnlock(TileScript.CELL_TYPE.ALIEN_05));
		Assert.False(setting.isThisAlienTypeUnlock(TileScript.CELL_TYPE.ALIEN_06));
		Assert.True(setting.isItemIDIntroTutorialDone(ItemID.K_BUG));
		Assert.Equal(_version >= 2 ? 1 : 0, setting.Rate5StarPopCount);
		Assert.Equal(_version >= 3, setting.isFPIntroRun);
		Assert.Equal(_version >= 4, setting.isMagnetOn);
		Assert.Equal(_version >= 5, setting.isAdsFreeVersion);
	}

	// meta data of each version with GAMECOUNT 7 and supreme alien 2 found three times
	[Theory]
	[InlineData("0|GAMECOUNT--7-" + GAMECOUNT_30 + "%1;ALIEN_EVOLVE_2:3|")]
	[InlineData("1|GAMECOUNT--7-" + GAMECOUNT_30 + "%1;ALIEN_EVOLVE_2:3|")]
	[InlineData("2|GAMECOUNT--7-" + GAMECOUNT_30 + "*False;ALIEN_EVOLVE_2:3")]
	[InlineData("3|2:3|02eaa2934adcabdcd2d34d09d9bddd8c|6--7-" + GAMECOUNT_30 + "%1|f7e91be8afc52e33d42e399f21213078")]
	public void metaDataOfEveryVersionIsReadAndKeptAsVersionThree(string _data)
	{
		// versions 0 and 1 get the MD5 hash of their middle field after the trailing bar, so
		// "0|X|" becomes "0|X|" followed by the hash of X
		if (_data[0] < '2')
		{
			_data += Util.getMd5Hash(_data.Split('|')[1]);
		}
		PlayerMetaData meta = loaded<PlayerMetaData>("_hMD", _data);
		// one game is added, so the loaded count of 7 must read 8 after the restart
		meta.addIntoAchievement(AchievementType.GAMECOUNT);
		restart();
		meta = new PlayerMetaData();
		meta.init();

		Assert.StartsWith("3|", saved("_hMD"));
		Assert.Equal(8, meta.getAchievementCounter(AchievementType.GAMECOUNT));
		Assert.Equal(3, meta.getMaxAlienByType(SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_2).m_counter);
	}

	[Fact]
	public void damagedPartsResetToTheirDefaults()
	{
		string metaV0 = "GAMECOUNT--7-" + GAMECOUNT_30 + "%1;ALIEN_EVOLVE_2:3";

		// a setting with a wrong hash, a meta string with a wrong hash, a version 3 string missing
		// its last part, an inventory with a wrong hash and unreadable scores each load as
		// defaults
		PlayerSetting setting = loaded<PlayerSetting>("_hSU", legacySetting(6, "0123456789abcdef0123456789abcdef"));
		PlayerMetaData wrongHash = loaded<PlayerMetaData>("_hMD", "0|" + metaV0 + "|0123456789abcdef0123456789abcdef");
		PlayerMetaData truncated = loaded<PlayerMetaData>("_hMD", "3|2:3|" + Util.getMd5Hash("2:3") + "|6--7-" + GAMECOUNT_30 + "%1");
		PlayerInventory inventory = loaded<PlayerInventory>("_hSI", "0|GOLD:500;|0123456789abcdef0123456789abcdef");
		PlayerHighScore scores = loaded<PlayerHighScore>("_hSS", "1|12:x,:,13;");

		Assert.False(setting.isEnergyBoosterOn());
		Assert.False(setting.isBasicTutorialDone);
		Assert.Equal(0, wrongHash.getAchievementCounter(AchievementType.GAMECOUNT));
		Assert.Equal(0, truncated.getAchievementCounter(AchievementType.GAMECOUNT));
		Assert.Equal(0, truncated.getMaxAlienByType(SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_2).m_counter);
		Assert.Equal(0, inventory.getItemAmount(ItemID.GOLD));
		Assert.Empty(scores.getAllHighScores());
		// the reset parts are written back under the current version prefixes
		Assert.StartsWith("7|", saved("_hSU"));
		Assert.StartsWith("1|", saved("_hSS"));
	}

	[Fact]
	public void anAchievementIsSubmittedOnlyWhenItsCountReachesTheTotal()
	{
		PlayGamesPlatform.StorageFolder = Directory.CreateTempSubdirectory("gplay").FullName;
		GameAgent.Instance.setupClient(true, true, false, 1, true);
		GameAgent.Instance.connect();
		EngineHost.Frame();
		List<string> reports = PlayGamesPlatform.Instance.Reports;
		PlayerMetaData meta = loaded<PlayerMetaData>("_hMD", "");

		// reports made while connecting are skipped by starting from this count
		int from = reports.Count;
		meta.addIntoAchievement(AchievementType.COLLECT_GOLD, "", 500);
		meta.setIntoAchievement(AchievementType.HIVE_LEVEL, "", 3);
		// counts still below their totals must not produce an achievement report
		Assert.DoesNotContain(reports.Skip(from), _r => _r.StartsWith("achievement"));

		// 500 plus 49500 brings gold to 50000; with the level set to 5 the test expects both
		// achievements reported at 100
		meta.addIntoAchievement(AchievementType.COLLECT_GOLD, "", 49500);
		meta.setIntoAchievement(AchievementType.HIVE_LEVEL, "", 5);
		// repeated reports are folded together before the comparison
		List<string> unlocked = reports.Skip(from).Where(_r => _r.StartsWith("achievement")).Distinct().ToList();
		Assert.Equal(new[] { "achievement CgkIj8K7itoBEAIQPA 100", "achievement CgkIj8K7itoBEAIQAg 100" }, unlocked);
		Assert.Equal(50000, meta.getAchievementCounter(AchievementType.COLLECT_GOLD));
	}

	[Fact]
	public void theHighScoreTableKeepsTheTenBestInOrderAcrossARestart()
	{
		PlayerHighScore scores = loaded<PlayerHighScore>("_hSS", "");
		int[] played = { 700, 1200, 0, 300, 1500, 900, 100, 1100, 200, 1300, 800, 400, 600 };
		// each result tells whether the score is a new best: 700 and 1200 are, 0 and 300 are not,
		// 1500 is, and nothing after it beats 1500
		List<bool> best = played.Select(scores.addNewScore).ToList();
		scores.Save();
		restart();
		scores = new PlayerHighScore();
		scores.init();

		Assert.Equal(new[] { true, true, false, false, true, false, false, false, false, false, false, false, false }, best);
		// of the 13 scores only the ten best are kept, so 200, 100 and 0 are dropped
		Assert.Equal(new[] { 1500, 1300, 1200, 1100, 900, 800, 700, 600, 400, 300 }, scores.getAllHighScores().Select(_e => _e.score));
	}

	[Fact]
	public void aBlitzTimeWithAFractionKeepsItsEntryAcrossARestartWhereTheDecimalSeparatorIsAComma()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		// a culture with a comma as decimal separator checks that the time 75.5 is written and
		// read back unchanged; the finally block restores the caller's culture
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		CultureInfo.CurrentCulture = comma;
		try
		{
			PlayerHighScore scores = loaded<PlayerHighScore>("_hSS", "");
			bool best, bestTime;
			scores.addNewScoreFP(900, 75.5f, PowerSelection.PowerSelection01, new[] { PowerSelection.NONE, PowerSelection.NONE, PowerSelection.NONE }, out best, out bestTime);
			scores.Save();
			restart();
			scores = new PlayerHighScore();
			scores.init();

			Assert.Equal(75.5f, scores.getAllHighScoresFP().Single().totalTime);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void supremeAliensAreFoundBatchByBatchAndKeptAcrossARestart()
	{
		PlayerMetaData meta = loaded<PlayerMetaData>("_hMD", "");
		List<SupremeScript.SUPREME_TYPE> found = new List<SupremeScript.SUPREME_TYPE>();
		// 13 draws: the first 12 must be distinct types up to ALIEN_EVOLVE_12, and the thirteenth
		// must come after them
		for (int i = 0; i < 13; ++i)
		{
			SupremeScript.SUPREME_TYPE next = meta.getNextEvolveAlien();
			found.Add(next);
			meta.addGeneratedAlienType(next);
		}
		restart();
		meta = new PlayerMetaData();
		meta.init();

		Assert.Equal(SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_1, found[0]);
		Assert.Equal(12, found.Take(12).Distinct().Count(_t => _t <= SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_12));
		Assert.True(found[12] > SupremeScript.SUPREME_TYPE.ALIEN_EVOLVE_12);
		Assert.True(meta.isBatchOneSupremeUnlocks);
		// each of the 13 found types counts once toward the species achievement
		Assert.Equal(13, meta.getAchievementCounter(AchievementType.ALIEN_SPECIES));
		Assert.Equal(1, meta.getMaxAlienByType(found[12]).m_counter);
	}

	[Fact]
	public void powerItemsAreFullWhenTheSixPowerItemsAreAtTheirCap()
	{
		PlayerInventory inventory = loaded<PlayerInventory>("_hSI", "");
		ItemID[] power = { ItemID.FRUIT, ItemID.FORK, ItemID.SHUFFLE, ItemID.K_BUG, ItemID.G_PLANT, ItemID.CONVERTER };
		foreach (ItemID item in power)
		{
			// 29 of each of the six items is one short of the cap, so the first check is false
			inventory.addItemAmount(item, 29);
		}
		bool fullAt29 = inventory.checkPowerItemisFull();
		foreach (ItemID item in power)
		{
			// adding 5 more leaves each item at 30, not 34, which makes the check true
			inventory.addItemAmount(item, 5);
		}

		Assert.False(fullAt29);
		Assert.True(inventory.checkPowerItemisFull());
		Assert.Equal(30, inventory.getItemAmount(ItemID.FORK));
	}
}
