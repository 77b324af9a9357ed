using System;
using Xunit;
using static Player;

// The end of a Hive game: the second chance, the rewards and their save, Continue to the collection, the Facebook share.
public class EndGameTest
{
	// the shared board with ALIEN_01 at (3,2): ALIEN_04, 05, 06 on row 3 beside the blank, nothing merges
	private static readonly string BOARD = Player.BOARD.Replace("FRUIT_01 ALIEN_02 FRUIT_01", "FRUIT_01 ALIEN_01 FRUIT_01");
	// (0,3) toward the blank: the last energy spent, nothing combines
	private const string SLIDE = "drag -115 -23 -69 -23";

	// a player after _games games with _gold gold, in a saved Hive game at level 3 with 1234 points, 1 energy left of 100,
	// and the saved fields _fields (" 13=Supreme_09": that boost on)
	private static GameRun lastMove(int _games, int _gold, string _fields = "")
	{
		GameRun run = new GameRun();
		run.cmd("wait 4");
		setFlags(run, "setBasicTutorialDone", "setNaughtyBotsTutorialDone", "setEnergy1TutorialDone", "setEnergy2TutorialDone",
			"setWarpFillTutorialDone", "setWarpTutorialDone", "setPowerUpIntroTutorialDone", "setFPActivatedRun");
		addAchievement(run, "GAMECOUNT", _games);
		// Adding the difference sets gold to exactly _gold.
		addItem(run, "GOLD", _gold - gold(run));
		// Fields 1, 3, 4 and 5 hold the 1234 points, level 3, 1 energy and 99 spent. Any _fields
		// start with their own space.
		saveGame(run, BOARD, "1=1234 3=3 4=1 5=99" + _fields);
		return restartInto(run, "Hive");
	}

	// the fourth game: the second chance refused, the rewards shown (and the rate prompt after this first best, answered Later)
	private static GameRun refusedEnd(out string _output)
	{
		GameRun run = lastMove(3, 100);
		// The first wait lets the last move end the game and bring up the second chance, which
		// Btn_no refuses.
		_output = run.cmd(SLIDE, "wait 5", "tap Btn_no", "wait 6", "show");
		_output += run.cmd("answer no");
		return run;
	}

	[Fact]
	public void theFirstGameEndsWithItsRewardsSaved()
	{
		GameRun run = lastMove(0, 100);
		string output = run.cmd(SLIDE, "wait 5", "show");
		Assert.Contains("pop POP_TUTORIAL_BIG_POP", output);
		output += run.cmd("tap Btn_continue", "wait 2", "show");
		foreach (string seen in new[] { "pop POP_ENDGAME", "POP_ENDGAME/Score \"1,234\"", "POP_ENDGAME/BestResult [", "HiveLevelGold \"300\"",
			"Alien4Gold \"40\"", "Alien5Gold \"120\"", "Alien6Gold \"360\"", "EnergyGold \"100\"", "TotalGold \"920\"" })
		{
			Assert.Contains(seen, output);
		}
		Assert.DoesNotContain("PowerItem0", output);
		run = run.restart();
		output += run.cmd("wait 4");
		// 100 at the start plus the 920 rewards.
		Assert.Equal(1020, gold(run));
		Assert.Equal(1234, GameRun.member(run.type("PlayerHighScore+highScoreEntry"), ((Array)GameRun.invoke(player(run, "getHighScores"), "getAllHighScores")).GetValue(0), "score"));
		Assert.Equal(1, GameRun.invoke(player(run, "getMetaData"), "getAchievementCounter", value(run, "GlobalDefination.AchievementType", "GAMECOUNT"), ""));
		Assert.Equal("", run.prefs("default_hSP"));
		Assert.True((bool)GameRun.invoke(player(run, "getSetting"), "isThisAlienTypeUnlock", value(run, "TileScript+CELL_TYPE", "ALIEN_06")));
		Assert.Equal(1, amount(run, "K_BUG"));
		Assert.DoesNotContain("Exception", output);
	}

	// Supreme 09 adds its share to the gold rewards and to the gold booster's offer alike
	[Fact]
	public void theSupreme09BoostRaisesTheGoldBoosterOfferWithTheRewards()
	{
		GameRun run = lastMove(0, 100, " 13=Supreme_09");
		string output = run.cmd(SLIDE, "wait 5", "tap Btn_continue", "wait 4", "show");
		Assert.Contains("TotalGold \"956\"", output);
		// The offer is half the raised total: 956 / 2 = 478, against 920 without the boost.
		Assert.Contains("GoldBoosterGold \"478\"", output);
		Assert.DoesNotContain("Exception", output);
	}

	[Fact]
	public void theSecondChanceTakes5000GoldForEnergyOrOpensTheShop()
	{
		GameRun run = lastMove(2, 6000);
		string output = run.cmd(SLIDE, "wait 5", "show");
		Assert.Contains("POP_CONFIRMATION/Text \"OUT OF ENERGY! PAY 5000 GOLD FOR 50 MORE ENERGY?\"", output);
		string taken = run.cmd("tap Btn_yes", "wait 2", "show");
		Assert.DoesNotContain("pop ", taken);
		Assert.Contains("EnergyText \"50\"", taken);
		// 6000 - 5000 = 1000.
		Assert.Equal(1000, gold(run));

		// 100 gold is short of the 5000, so Yes opens the gold shop, and BtnDone brings the
		// question back.
		run = lastMove(2, 100);
		string shop = run.cmd(SLIDE, "wait 5", "tap Btn_yes", "wait 2", "show");
		Assert.Contains("pop POP_SHOP_NOT_ENOUGH_GOLD", shop);
		Assert.Contains("TabGold* [tab_gold_on]", shop);
		string again = run.cmd("tap BtnDone", "wait 2", "show");
		Assert.Contains("pop POP_CONFIRMATION", again);
		Assert.DoesNotContain("Exception", output + taken + shop + again);
	}

	[Fact]
	public void continueGoesToTheCollectionAfterTheRewards()
	{
		GameRun run = refusedEnd(out string output);
		Assert.Contains("dialog \"\" \"Enjoying Alien Hive? Please rate us 5 stars!\" [Rate now] [Later]", output);
		Assert.Contains("POP_ENDGAME/PowerItem0 [", output);
		string away = run.cmd("tap ViewMyHive", "wait 1", "show");
		Assert.DoesNotContain("POP_ENDGAME/Score", away);
		string back = run.cmd("tap Mask", "wait 1", "show");
		Assert.Contains("POP_ENDGAME/Score", back);
		string collection = run.cmd("tap Continue", "wait 3", "show");
		Assert.Contains("scene ALIENS_COLLECTION", collection);
		string menu = run.cmd("key escape", "wait 3", "show");
		Assert.Contains("scene MAIN_MENU", menu);
		Assert.DoesNotContain("Exception", output + away + back + collection + menu);
	}

	[Fact]
	public void aHiveSharePays300GoldOncePostedAndNothingWhenCancelled()
	{
		GameRun run = refusedEnd(out string output);
		// Cancel while the picture uploads: nothing is paid and the pop comes back
		string uploading = run.cmd("tap Share", "wait 1", "show");
		Assert.Contains("Loading/Cancel* [btn_cancel]", uploading);
		string cancelled = run.cmd("tap Cancel", "wait 3", "show");
		Assert.Contains("POP_ENDGAME/Share*", cancelled);
		Assert.DoesNotContain("dialog", cancelled);
		// Still 100 + 920, as the cancel paid nothing.
		Assert.Equal(1020, gold(run));
		// the session ends before the picture goes: the error, and the pop comes back with its buttons lit
		run.cmd("tap Share", "frames 2");
		// Logged out 2 frames into the upload, so the request fails while the picture is under
		// way.
		run.call("Prime31.FacebookAndroid", "logout");
		string failed = run.cmd("wait 3", "show");
		Assert.Contains("dialog \"Error\" \"Facebook request failed. Please try again.\" [OK]", failed);
		failed += run.cmd("answer yes", "wait 2", "show");
		Assert.Contains("POP_ENDGAME/Share*", failed);
		object share = run.call("UnityEngine.GameObject", "Find", "PopUpManager/POP_ENDGAME/Share");
		// A red channel of 1 shows the Share button is not dimmed after the failure.
		Assert.Equal(1f, GameRun.invoke(GameRun.invoke(GameRun.invoke(GameRun.invoke(share, "renderer"), "material"), "color"), "r"));
		Assert.Equal(1020, gold(run));

		string posted = run.cmd("tap Share", "wait 3", "show");
		Assert.Contains("dialog \"\" \"Thanks for sharing! You got 300 gold.\" [OK]", posted);
		// 1020 + 300 = 1320, and it stays so after OK, so the share pays once.
		Assert.Equal(1320, gold(run));
		byte[] png = System.IO.File.ReadAllBytes(System.IO.Path.Combine(run.m_folder, "facebook", "post_002.png"));
		// Bytes 16 to 19 of a PNG are the big-endian width in its IHDR chunk, so the posted
		// picture is 480 pixels wide.
		Assert.Equal(480, png[16] << 24 | png[17] << 16 | png[18] << 8 | png[19]);
		posted += run.cmd("answer yes", "wait 3", "show");
		Assert.Contains("scene ALIENS_COLLECTION", posted);
		Assert.Equal(1320, gold(run));
		Assert.DoesNotContain("Exception", output + uploading + cancelled + failed + posted);
	}

	// a retry after Cancel posts the picture taken at this end game; the next game's end takes its own
	[Fact]
	public void theNextHiveGamesShareTakesANewPicture()
	{
		GameRun run = refusedEnd(out string output);
		// The lambda reads the picture again on each call, so first can be compared with later
		// values.
		Func<object> picture = () => GameRun.invoke(run.call("GameSystem", "m_instance"), "m_screenShotPic");
		output += run.cmd("tap Share", "wait 1", "tap Cancel", "wait 3");
		object first = picture();
		output += run.cmd("tap Share", "wait 3", "answer yes", "wait 3");
		// The same object: the retry reuses the picture taken at this end game.
		Assert.Same(first, picture());
		output += run.cmd("key escape", "wait 3", "tap Play", "wait 1.5", "tap Hive", "wait 5", "tap Play", "wait 3");
		// Takes 99 energy so the single drag that follows ends the game.
		GameRun.invoke(player(run, "getGameData"), "useEnergy", 99);
		output += run.cmd("drag " + cell(2, 3) + " " + cell(3, 3), "wait 5", "tap Btn_no", "wait 6", "answer no", "tap Share", "wait 3", "show");
		Assert.Contains("Thanks for sharing!", output);
		Assert.NotSame(first, picture());
		Assert.True(System.IO.File.Exists(System.IO.Path.Combine(run.m_folder, "facebook", "post_003.png")));
		Assert.DoesNotContain("Exception", output);
	}
}
