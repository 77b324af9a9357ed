using System;
using System.Collections.Generic;
using UnityEngine;
using GlobalDefination;

// The levels, by build index (the order of GlobalDefination.Scene), with the objects and inspector fields the code uses.
// Every level has its Main Camera (orthographic, z -100; CameraScript fits it to the screen, about 320 x 533 world units);
// its objects lie at z 10 and beyond, behind the pops (z 0) and their mask (z 5).
public static partial class Scenes
{
	public static bool s_debugButton;

	public static void build(int _level)
	{
		GameObject camera = Build.node(null, "Main Camera", 0, 0, -100);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraScript>();
		switch ((Scene)_level)
		{
		case Scene.SPLASH_SCREEN:
			splash();
			break;
		case Scene.MAIN_MENU:
			mainMenu();
			break;
		case Scene.IN_GAME:
			inGame();
			break;
		case Scene.BEGIN_GAME:
			beginGame();
			break;
		case Scene.ALIENS_COLLECTION:
			aliensCollection();
			break;
		case Scene.FASTPACE_SELECTION:
			fastPaceSelection();
			break;
		case Scene.FASTPACE_MODE:
			fastPaceMode();
			break;
		}
	}

	// the other levels, each in the file of the issue that fills it
	static partial void inGame();
	static partial void beginGame();
	static partial void aliensCollection();
	static partial void fastPaceSelection();
	static partial void fastPaceMode();

	private static void splash()
	{
		Build.quad(null, "SplashScreen", 0, 0, 320, 533, "splash").AddComponent<SplashScreen>();

		// the sound and the tile sprite sheets live on one object that AudioManager keeps through every load
		GameObject audio = Build.node(null, "AudioManager");
		AudioManager manager = audio.AddComponent<AudioManager>();
		manager.m_bgm = audio.AddComponent<AudioSource>();
		manager.m_soundEffect = audio.AddComponent<AudioSource>();
		manager.m_loopSound = Build.node(audio.transform, "LoopSound");
		manager.setMusic((Music[])Enum.GetValues(typeof(Music)), clips(Enum.GetNames(typeof(Music))));
		List<Audio> sounds = new List<Audio>();
		foreach (Audio id in Enum.GetValues(typeof(Audio)))
		{
			if (id != Audio.NONE)
			{
				sounds.Add(id);
			}
		}
		manager.setSound(sounds.ToArray(), clips(sounds.ConvertAll(_id => _id.ToString())));
		manager.setLoopSound(new LoopAudio[0], new AudioClip[0]);

		TileSpriteSheet sheet = audio.AddComponent<TileSpriteSheet>();
		sheet.m_texturePackConfigFile = sheet.m_textureSupremeConfigFile = sheet.m_textureBoostConfigFile = "sheet";
		sheet.m_listTileAnimation = animations(Enum.GetNames(typeof(TileScript.CELL_TYPE)), Enum.GetNames(typeof(TILE_TYPE)));
		sheet.m_listSupremeAnimation = animations(Enum.GetNames(typeof(SupremeScript.SUPREME_TYPE)), Enum.GetNames(typeof(TILE_TYPE)));
		sheet.m_listBoosts = animations(Enum.GetNames(typeof(HiveBoostId)), new[] { "", "s" });
	}

	private static AudioClip[] clips(IList<string> _names)
	{
		AudioClip[] result = new AudioClip[_names.Count];
		for (int i = 0; i < result.Length; ++i)
		{
			result[i] = new AudioClip { name = _names[i] };
		}
		return result;
	}

	// "<name>_<suffix>" (or "<name>" for an empty suffix) for every pair, each one frame of the placeholder sheet
	private static List<tileAnimation> animations(string[] _names, string[] _suffixes)
	{
		List<tileAnimation> result = new List<tileAnimation>();
		foreach (string name in _names)
		{
			foreach (string suffix in _suffixes)
			{
				result.Add(new tileAnimation { m_animationName = suffix == "" ? name : name + "_" + suffix, m_animationTextureList = new List<string> { "tile" } });
			}
		}
		return result;
	}

	private static void mainMenu()
	{
		MainMenu menu = Build.node(null, "MainMenu").AddComponent<MainMenu>();
		GameObject m = menu.gameObject;
		Transform t = m.transform;
		menu.m_bgBack = Build.quad(t, "BgBack", 0, 24, 320, 533, "menu_bg_back", 30);
		menu.m_bgMiddle = Build.quad(t, "BgMiddle", 80, 24, 480, 533, "menu_bg_middle", 20);
		menu.m_bgFront = Build.quad(t, "BgFront", 160, 24, 640, 533, "menu_bg_front", 10);
		menu.m_logoObject = Build.quad(t, "Logo", 0, 190, 280, 120, "menu_logo");

		menu.m_mainMenuButtons = Build.node(t, "Buttons");
		Transform b = menu.m_mainMenuButtons.transform;
		Build.button<ButtonBasic>(b, "Play", 0, 30, 200, 70, m, ControllerAction.onMainMenuClickPlay, "btn_play");
		menu.m_moreGamesObj = Build.button<ButtonBasic>(b, "MoreGames", 0, -70, 200, 50, m, ControllerAction.onMainMenuClickAliensCollection, "btn_more_games").gameObject;
		Build.button<ButtonBasic>(b, "Options", -100, -170, 60, 60, m, ControllerAction.openOptionPop, "btn_options");
		Build.button<ButtonBasic>(b, "Help", 0, -170, 60, 60, m, ControllerAction.onMainMenuClickHelp, "btn_help");
		menu.m_gplayButton = Build.button<ButtonBasic>(b, "GooglePlay", 100, -170, 60, 60, m, ControllerAction.onMainMenuGPlayClick, "btn_gplay").gameObject;
		// the developers' debug reset (host option --debug): the player starts over, the first-game tutorial set up
		if (s_debugButton)
		{
			Build.button<ButtonBasic>(b, "Debug", 135, -240, 30, 30, m, ControllerAction.toggleDebugConsole, "btn_debug");
		}

		// the mode selection lies on the foreground, right of the screen, until Play slides it in
		menu.m_hiveModeButton = front(menu, Build.button<ButtonFadeInOut>(null, "Hive", 320, 60, 200, 70, m, ControllerAction.changeToBeginGame, "btn_hive"));
		menu.m_fastPaceButton = front(menu, Build.button<ButtonFadeInOut>(null, "Blitz", 320, -40, 200, 70, m, ControllerAction.onMainMenuClickFastPace, "btn_blitz"));
		menu.m_backToMainMenuButton = front(menu, Build.button<ButtonBasic>(null, "Back", 240, -170, 60, 60, m, ControllerAction.onMainMenuClickBack, "btn_back"));
		menu.m_storeButton = front(menu, Build.button<ButtonBasic>(null, "Store", 400, -170, 60, 60, m, ControllerAction.onMainMenuStoreClick, "btn_store"));
		t.position = new Vector3(0, 0, 10);
	}

	// a button made at its world place, then put on the foreground (keeping its place and size)
	private static T front<T>(MainMenu _menu, T _button) where T : ButtonBasic
	{
		_button.transform.parent = _menu.m_bgFront.transform;
		return _button;
	}
}
