/*
 * Checks the start flow from the splash screen to the main menu through the host's tap, key, wait
 * and show commands: that gold saved before a restart is loaded again, that Play, Back and the
 * Back key move between the menus, how Options toggles sound and stores it in the prefs file, how
 * music and loop sounds respond to direct calls on the audio manager, and how repeated Back
 * presses close pops and then ask to quit.
 */
using System;
using System.IO;
using Xunit;
using static Player;

// The start (splash to main menu), the main menu, Options and the Back key, driven through the host's commands.
public class StartTest
{
	[Fact]
	public void startReachesTheMainMenuWithTheSaveLoaded()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START, "show");
		Assert.Contains("scene MAIN_MENU", output);
		Assert.Contains("Buttons/Play*", output);
		Assert.True((bool)run.call("TutorialSystem", "isInstanceReady"));
		// Gold is read before and after adding 1234 and restarting, so whatever the start grants
		// cancels out of the check.
		int before = gold(run);
		addItem(run, "GOLD", 1234);
		GameRun.invoke(player(run, "getInventory"), "Save");
		save(run);

		run = run.restart();
		string restarted = run.cmd(START, "show");
		Assert.Contains("scene MAIN_MENU", restarted);
		Assert.Equal(before + 1234, gold(run));
		Assert.DoesNotContain("Exception", output + restarted);
	}

	[Fact]
	public void playShowsTheModesAndBackReturns()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START, "tap Play", "wait 1.5", "show");
		Assert.Contains("BgFront/Hive*", output);
		Assert.DoesNotContain("Buttons/Play", output);
		// Tapping Hive on the main menu after going back is reported as off the screen, which
		// shows the mode buttons really left.
		string back = run.cmd("tap Back", "wait 1.5", "show", "tap Hive");
		Assert.Contains("Buttons/Play*", back);
		Assert.Contains("Hive is off the screen", back);
		string key = run.cmd("tap Play", "wait 1.5", "key escape", "wait 1.5", "show");
		Assert.Contains("Buttons/Play*", key);
		Assert.DoesNotContain("BgFront/Hive*", key);
		// Blitz stays locked until a Hive game has been played, so a new player only gets an
		// information pop.
		string locked = run.cmd("tap Play", "wait 1.5", "tap Blitz", "show");
		Assert.Contains("pop POP_INFORMATION", locked);
		Assert.Contains("PLAY A HIVE GAME FIRST", locked);
		Assert.DoesNotContain("Exception", output + back + key + locked);
	}

	[Fact]
	public void optionsTogglesSoundOffAndOn()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START, "tap Options", "tap Sound", "show");
		Assert.Contains("Sound* [opt_sound_off]", output);
		// The prefs file stores the sound setting as an integer, 0 when off and 1 when on.
		Assert.Contains("SoundSet\ti\t0", File.ReadAllText(Path.Combine(run.m_folder, "prefs.txt")));
		output += run.cmd("tap Sound", "show", "tap Help", "wait 0.5", "tap Next", "show");
		Assert.Contains("Sound* [opt_sound_on]", output);
		Assert.Contains("SoundSet\ti\t1", File.ReadAllText(Path.Combine(run.m_folder, "prefs.txt")));
		Assert.Contains("Page* [help_page_2]", output);
		Assert.DoesNotContain("Exception", output);
	}

	// music turned off or stopped stops its source; a change of music goes on while the game's time stands still;
	// a loop sound stopped while the sound is off stays stopped when the sound comes back
	[Fact]
	public void musicAndLoopSoundsStopAndChangeAsAsked()
	{
		GameRun run = new GameRun();
		run.cmd(START, "tap Options", "tap Music", "wait 1");
		object audio = run.call("AudioManager", "Instance");
		object bgm = GameRun.invoke(audio, "m_bgm");
		// With the music turned off in Options, a volume change does not start the music source.
		GameRun.invoke(audio, "TuneUpBgm", 1f, 0.5f);
		Assert.False((bool)GameRun.invoke(bgm, "isPlaying"));
		run.cmd("tap Music", "wait 1");
		GameRun.invoke(audio, "StopBGM", false, 0.6f);
		Assert.False((bool)GameRun.invoke(bgm, "isPlaying"));

		// Time is frozen before the change so the test checks that the music change still finishes
		// within two seconds of waiting.
		run.type("UnityEngine.Time").GetProperty("timeScale").SetValue(null, 0f);
		GameRun.invoke(audio, "ChangeBGM", value(run, "Music", "FASTPACE_SELECTION"), 0.6f, 0.6f);
		run.cmd("wait 2");
		Assert.Equal("FASTPACE_SELECTION", GameRun.invoke(GameRun.invoke(bgm, "clip"), "name"));
		Assert.True((bool)GameRun.invoke(bgm, "isPlaying"));

		// A loop sound is registered by hand under the first LoopAudio value, borrowing the music
		// clip, so that playing and stopping it can be checked.
		object loop = Enum.ToObject(run.type("LoopAudio"), 0);
		object source = GameRun.invoke(GameRun.invoke(audio, "m_loopSound"), "AddComponent", run.type("UnityEngine.AudioSource"));
		source.GetType().GetProperty("clip").SetValue(source, GameRun.invoke(bgm, "clip"));
		GameRun.invoke(GameRun.invoke(audio, "m_loopSoundClipList"), "Add", loop, source);
		GameRun.invoke(audio, "PlayLoopSound", loop);
		run.cmd("tap Sound");
		// Stopped while the sound is off, the loop must stay stopped when the sound is turned back
		// on.
		GameRun.invoke(audio, "StopLoopSound", loop);
		run.cmd("tap Sound");
		Assert.False((bool)GameRun.invoke(source, "isPlaying"));
	}

	[Fact]
	public void backClosesThePopThenAsksToQuit()
	{
		GameRun run = new GameRun();
		string output = run.cmd(START, "tap Options", "tap Credit", "wait 0.5", "show");
		Assert.Contains("pop POP_CREDIT", output);
		Assert.Contains("Version 1.0", output);
		string back = run.cmd("key escape", "wait 0.5", "show");
		Assert.Contains("pop POP_OPTION", back);
		Assert.DoesNotContain("POP_CREDIT", back);
		// A tap with no name shows that no button is active while the options pop is open.
		Assert.Contains("nothing active is called", run.cmd("tap"));
		// The first press closes Options and the second, on the bare main menu, asks whether to
		// quit.
		back += run.cmd("key escape", "key escape", "show");
		Assert.Contains("dialog \"\" \"Quit Alien Hive?\" [Yes] [No]", back);
		back += run.cmd("answer yes");
		Assert.True((bool)run.call("UnityEngine.EngineHost", "QuitRequested"));
		Assert.DoesNotContain("Exception", output + back);
	}
}
