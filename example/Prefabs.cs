/*
 * Registers every prefab the game loads, each through Build.prefab under its Resources path. These
 * are the game system, the pop-up manager with its mask and loading overlay, the effect system,
 * and then the common pops. register() ends by calling the partial builders that other files
 * implement; a partial method that no file implements leaves its call doing nothing.
 */
using UnityEngine;
using GlobalDefination;

// The prefabs the game loads with Resources.Load("Prefab/..."). Pop-ups lie at z 0 (their buttons at -1), their mask
// behind them (z 5) and in front of the scene (z 10 and beyond); the camera is at z -100.
public static partial class Prefabs
{
	public static void register()
	{
		Build.prefab("Prefab/GameSystem", _root =>
		{
			GameSystem system = _root.AddComponent<GameSystem>();
			// The input manager lives on the same root as the GameSystem that references it.
			system.m_inputManager = _root.AddComponent<InputManager>();
			system.m_versionObject = Build.text(_root.transform, "Version", 0, -240, "1.0").gameObject;
			system.m_fpsObject = Build.text(_root.transform, "Fps", 0, 280, "60").gameObject;
			system.m_versionName = "1.0";
		});

		Build.prefab("Prefab/PopUpManager", _root =>
		{
			PopUpManager manager = _root.AddComponent<PopUpManager>();
			// At 400 x 600 the mask covers the whole 320 x 533 view, and the collider added next
			// gives it a hit area over all of it.
			manager.m_mask = Build.quad(_root.transform, "Mask", 0, 0, 400, 600, null, 5);
			manager.m_mask.AddComponent<BoxCollider>();
			Transform loading = (manager.m_loadingParentObj = Build.node(_root.transform, "Loading")).transform;
			// The loading overlay sits just in front of the camera at -100, and so in front of the
			// pops. Each piece is a little nearer the camera than the one before: -99.2, -99.5,
			// then -99.6.
			manager.m_loadingBg = Build.quad(loading, "LoadingBg", 0, 0, 320, 120, "loading_bg", -99.2f);
			manager.m_loadingText = Build.node(loading, "LoadingText", 0, 0, -99.5f).AddComponent<MaskLoadingText>();
			manager.m_loadingText.m_text = Build.text(manager.m_loadingText.transform, "Text", 0, 0);
			manager.m_loadingButton = Build.button<ButtonBasic>(loading, "Cancel", 0, -40, 120, 40, null, ControllerAction.NONE, "btn_cancel", -99.6f);
		});

		Build.prefab("Prefab/EffectSystem", _root =>
		{
			EffectSystem effects = _root.AddComponent<EffectSystem>();
			ComboEffects combo = Build.node(_root.transform, "Combo", 0, 100, 40).AddComponent<ComboEffects>();
			combo.gameObject.AddComponent<TexturePacking>().m_configFile = "sheet";
			combo.m_bg = Build.quad(combo.transform, "Bg", 0, 0, 160, 80).AddComponent<BasicSpriteSetup>();
			// The combo digits are untextured quads placed 20 left and 20 right of the centre.
			combo.m_text1 = Build.quad(combo.transform, "Number1", -20, 0, 40, 60).AddComponent<BasicSpriteSetup>();
			combo.m_text2 = Build.quad(combo.transform, "Number2", 20, 0, 40, 60).AddComponent<BasicSpriteSetup>();
			effects.m_comboEffects = combo;
			effects.m_showTouchAnyway = Build.quad(_root.transform, "TouchAnywhere", 0, -200, 240, 40, "touch_anywhere", 2).AddComponent<FadeInOutObject>();
		});

		foreach (PopType type in new[] { PopType.POP_CONFIRMATION, PopType.POP_INFORMATION, PopType.POP_CREDIT })
		{
			// Three pops share this builder, and only POP_CREDIT gets PopUpCredit. The cast below
			// needs that type to be a PopUpConfirmation, or building throws.
			Build.pop(type, type == PopType.POP_CREDIT ? typeof(PopUpCredit) : typeof(PopUpConfirmation), (_pop, _t) =>
			{
				((PopUpConfirmation)_pop).m_textMesh = Build.text(_t, "Text", 0, 60);
				// Only the confirmation gets Yes and No at x -70 and 70. Information and credit
				// get one centred btn_ok button that still sends onConfirmationYes.
				bool twoButtons = type == PopType.POP_CONFIRMATION;
				Build.popButton(_t, "Btn_yes", twoButtons ? -70 : 0, -140, ControllerAction.onConfirmationYes, twoButtons ? "btn_yes" : "btn_ok");
				if (twoButtons)
				{
					Build.popButton(_t, "Btn_no", 70, -140, ControllerAction.onConfirmationNo, "btn_no");
				}
			});
		}

		Build.pop(PopType.POP_OPTION, typeof(PopUpOption), (_pop, _t) =>
		{
			PopUpOption option = (PopUpOption)_pop;
			// Toggles take a base texture name, so this one switches between opt_sound_on and
			// opt_sound_off.
			option.m_soundToggleButton = Build.toggle(_t, "Sound", -70, 130, ControllerAction.onOptToggleSound, "opt_sound");
			option.m_musicToggleButton = Build.toggle(_t, "Music", 70, 130, ControllerAction.onOptToggleMusic, "opt_music");
			Build.popButton(_t, "HighScore", 0, 70, ControllerAction.onOptHighScore, "opt_highscore");
			Build.popButton(_t, "Collection", 100, 70, ControllerAction.onOptAliensCollection, "opt_aliens_collection");
			Build.popButton(_t, "Help", 0, 20, ControllerAction.onOptHelp, "opt_help");
			Build.popButton(_t, "Credit", 0, -30, ControllerAction.onOptCredit, "opt_credit");
			Build.popButton(_t, "Restore", 0, -80, ControllerAction.onOptRestore, "opt_restore");
			option.m_restartButton = Build.popButton(_t, "Restart", -100, -160, ControllerAction.onOptRestart, "opt_restart");
			option.m_homeButton = Build.popButton(_t, "Home", 0, -160, ControllerAction.onOptHome, "opt_home");
			option.m_doneButton = Build.popButton(_t, "Done", 100, -160, ControllerAction.closeThePop, "btn_done");
		});

		Build.pop(PopType.POP_HIGHSCORE, typeof(PopUpHighScore), (_pop, _t) =>
		{
			PopUpHighScore scores = (PopUpHighScore)_pop;
			// Build.tab puts both tabs at y 170, above the rows.
			scores.m_hiveBtn = Build.tab(_t, "TabHive", -70, ControllerAction.onHighScoreHiveClick, "tab_hive");
			scores.m_fpBtn = Build.tab(_t, "TabBlitz", 70, ControllerAction.onHighScoreFPClick, "tab_blitz");
			scores.m_highScoreLists = new HighScoreItem[10];
			for (int i = 0; i < 10; ++i)
			{
				// Ten rows 26 apart from y 130: row 10 is at 130 - 9 * 26 = -104.
				HighScoreItem item = Build.node(_t, "Score" + (i + 1), 0, 130 - i * 26).AddComponent<HighScoreItem>();
				item.m_textMesh1 = Build.text(item.transform, "Score", 60, 0);
				// Date and Time share the same place at x -60.
				item.m_textMesh2 = Build.text(item.transform, "Date", -60, 0);
				item.m_textMesh3 = Build.text(item.transform, "Time", -60, 0);
				item.m_powerUpItems = new BasicSpriteSetup[4];
				for (int k = 0; k < 4; ++k)
				{
					// The row node keeps scale 1, so the four icons sit in world units at x -130,
					// -110, -90 and -70.
					item.m_powerUpItems[k] = Build.quad(item.transform, "Power" + k, -130 + k * 20, 0, 16, 16).AddComponent<BasicSpriteSetup>();
				}
				scores.m_highScoreLists[i] = item;
			}
			Build.popButton(_t, "Done", 0, -170, ControllerAction.closeThePop, "btn_done");
		});

		Build.pop(PopType.POP_HELP, typeof(PopUpHelp), (_pop, _t) =>
		{
			PopUpHelp help = (PopUpHelp)_pop;
			// The page is a large untextured button with message NONE, sent to the pop root.
			help.m_helpPage = Build.button<ButtonHelpPage>(_t, "Page", 0, 20, 260, 300, _t.gameObject, ControllerAction.NONE);
			// Prev and Next are plain quads with ButtonBasic added directly, so they get no
			// BoxCollider and no messagee or message from here.
			help.m_prevButton = Build.quad(_t, "Prev", -100, 20, 40, 40, "btn_prev", -1).AddComponent<ButtonBasic>();
			help.m_nextButton = Build.quad(_t, "Next", 100, 20, 40, 40, "btn_next", -1).AddComponent<ButtonBasic>();
			help.m_pageText = Build.text(_t, "PageNumber", 0, -145);
			help.m_helpPageList = new System.Collections.Generic.List<string>();
			// Seven page textures, help_page_1 to help_page_7, in order.
			for (int i = 1; i <= 7; ++i)
			{
				help.m_helpPageList.Add("help_page_" + i);
			}
			Build.popButton(_t, "Ok", 0, -175, ControllerAction.onHelpClickOk, "btn_ok");
		});

		Build.pop(PopType.POP_GPLAY_SETTING, typeof(PopUpGooglePlay), (_pop, _t) =>
		{
			PopUpGooglePlay gplay = (PopUpGooglePlay)_pop;
			gplay.m_playerName = Build.text(_t, "Player", 0, 130);
			gplay.m_textMesh = Build.text(_t, "Text", 0, 70);
			// Connect is a toggle, so its textures are btn_gplay_on and btn_gplay_off.
			gplay.m_button = Build.toggle(_t, "Connect", 0, 0, ControllerAction.onGPlayButton, "btn_gplay");
			gplay.m_achvButton = Build.popButton(_t, "Achievements", -70, -80, ControllerAction.onOptAchievement, "opt_achievements");
			gplay.m_leaderButton = Build.popButton(_t, "Leaderboards", 70, -80, ControllerAction.onOptLeaderboard, "opt_leaderboards");
			gplay.m_doneButton = Build.popButton(_t, "Done", 0, -160, ControllerAction.closeThePop, "btn_done");
		});
		// These run after the shared pops, and each fills the prefabs of its own file.
		hive();
		blitz();
		shop();
		tutorial();
		menus();
		endGame();
	}

	// the prefabs of the other jobs, each in the file of the issue that needs them
	static partial void hive();
	static partial void blitz();
	static partial void shop();
	static partial void tutorial();
	static partial void menus();
	/// <summary>
	/// Partial void methods are implicitly private, so they can be called only from inside Prefabs.
	/// </summary>
	static partial void endGame();
}
