/*
 * Lays out the two Blitz screens and the Blitz prefabs from Build's helpers, filling the inspector
 * fields each game script reads. fastPaceSelection hangs everything under one FastPaceSelection
 * node, and every button there sends its message to that node. fastPaceMode makes the board with
 * its movement and drop systems, then the HUD panel, and last the pause and result panels; each of
 * those two gets the board and the panel, and the panel keeps both. Prefabs.blitz registers the
 * floating and lock templates and points the Blitz effect slots of the registered EffectSystem
 * prefab at templates made here. The drop lists are parsed by dropList in the Hive part of Scenes.
 */
using UnityEngine;
using GlobalDefination;

// Blitz: the selection screen (powers, sparks, Play) and the timed game (board, HUD, pause and result panels). The board
// and the HUD lie at z 90, the pause panel where the code puts it (80, shown at 60), the result panel in front (50).
public static partial class Scenes
{
	/// <summary>
	/// Four column centres 76 apart, symmetric about 0. The power grid picks a column by i % 4,
	/// while the chosen slots and the used-power icons use the index directly, so all three line
	/// up; e.g. entry 6 takes column 2, x 38.
	/// </summary>
	private static readonly float[] COLUMN_X = { -114, -38, 38, 114 };

	static partial void fastPaceSelection()
	{
		// Root of the screen at z 10; every child below is placed relative to it through t, so
		// their local z values are offsets from 10.
		FastPaceSelection select = Build.node(null, "FastPaceSelection", 0, 0, 10).AddComponent<FastPaceSelection>();
		GameObject m = select.gameObject;
		Transform t = m.transform;
		// Full-screen backdrop at local z 30, behind the controls, which stay at local z 0 unless
		// given another.
		Build.quad(t, "Bg", 0, 24, 320, 533, "fp_selection_bg", 30);
		// Build.button sends the message to m, the selection object itself, as does every button
		// on this screen.
		Build.button<ButtonBasic>(t, "Gold", 110, 240, 80, 30, m, ControllerAction.onlvlSelectBuyGold, "btn_gold");
		select.m_goldText = Build.text(t, "GoldText", 120, 240);

		// sparks (FP_ENTRY), the time to the next one, the extra entries
		select.m_entryTickets = new BasicSpriteSetup[5];
		// Five spark icons from x -135 in steps of 24 (-135, -111, -87, -63, -39), a step forward
		// at local z -1. quad gets no texture here; the name goes in m_textureName instead.
		for (int i = 0; i < 5; ++i)
		{
			select.m_entryTickets[i] = Build.quad(t, "Spark" + i, -135 + 24 * i, 200, 20, 20, null, -1).AddComponent<BasicSpriteSetup>();
			select.m_entryTickets[i].m_textureName = "fp_spark";
		}
		select.m_entryTimer = Build.text(t, "SparkTimer", 0, 200);
		// The extra-entry label is a separate child of t, 10 to the right of the button's centre
		// rather than under the button; only its GameObject is stored.
		ButtonWithText extra = select.m_btnExEntry = Build.button<ButtonWithText>(t, "ExtraEntry", 110, 200, 60, 30, m, ControllerAction.onFastPaceClickBuyTicket, "fp_extra_entry");
		extra.m_textObject = Build.text(t, "ExtraEntryText", 120, 200).gameObject;

		// eight passive powers in two rows, four active ones below, each with its price
		select.m_powerItems = new System.Collections.Generic.List<ButtonPowerSelectionEntry>();
		select.m_activePowerItems = new System.Collections.Generic.List<ButtonPowerSelectionEntry>();
		// Twelve entries in rows of four: row i / 4 sets y to 140, 70 or 0, with the price 35
		// lower. E.g. i = 9 lands at x -38, y 0 with its price at y -35, and since it is 8 or more
		// it joins the active list; entries 0 to 7 are passive and 8 to 11 active.
		for (int i = 0; i < 12; ++i)
		{
			// Enum arithmetic: the twelve power values from PowerSelection01 on must be
			// consecutive for i to name the right power.
			PowerSelection id = PowerSelection.PowerSelection01 + i;
			ButtonPowerSelectionEntry item = powerEntry(t, id.ToString(), COLUMN_X[i % 4], 140 - 70 * (i / 4), m, ControllerAction.onlvlClickPowerSelections, id);
			item.m_priceText = Build.text(t, id + "Price", COLUMN_X[i % 4], 105 - 70 * (i / 4));
			(i < 8 ? select.m_powerItems : select.m_activePowerItems).Add(item);
		}
		// The lock template registered by Prefabs.blitz under this path, so prefabs have to be
		// registered before this scene is built.
		select.m_powerLockedPrefab = (GameObject)Resources.Load("Prefab/FastPaceLock");

		// the chosen: three passive slots and the active one
		select.m_selectedPowerUps = new ButtonPowerSelectionEntry[3];
		// The chosen slots reuse the grid's first three columns at y -80 and start empty with
		// PowerSelection.NONE; the active slot takes column 3. Tapping any of them sends
		// onlvlClickSelectedPower.
		for (int i = 0; i < 3; ++i)
		{
			select.m_selectedPowerUps[i] = powerEntry(t, "Slot" + i, COLUMN_X[i], -80, m, ControllerAction.onlvlClickSelectedPower, PowerSelection.NONE);
		}
		select.m_selectedActivePowerUp = powerEntry(t, "ActiveSlot", COLUMN_X[3], -80, m, ControllerAction.onlvlClickSelectedPower, PowerSelection.NONE);

		select.m_name = Build.text(t, "PowerName", 0, -125);
		select.m_desc = Build.text(t, "PowerDescription", 0, -145);
		select.m_cost = Build.text(t, "Cost", 0, -175);
		// Two separate Material instances on the GUI text shader, so making the warning one red
		// leaves the normal one unchanged.
		select.m_fontNormal = new Material(Shader.Find("GUI/Text Shader"));
		select.m_fontWarning = new Material(Shader.Find("GUI/Text Shader")) { color = Color.red };
		select.m_startButton = Build.button<ButtonBasic>(t, "Play", 0, -215, 140, 50, m, ControllerAction.onlvlSelectPlayGame, "btn_play");
		Build.button<ButtonBasic>(t, "Back", -125, -230, 44, 44, m, ControllerAction.onlvlSelectBack, "btn_back");
	}

	/// <summary>
	/// A 52 x 52 untextured button carrying a power id, shared by the grid entries and the empty
	/// slots so both have the same size and tap area.
	/// </summary>
	private static ButtonPowerSelectionEntry powerEntry(Transform _parent, string _name, float _x, float _y, GameObject _messagee, ControllerAction _message, PowerSelection _id)
	{
		ButtonPowerSelectionEntry entry = Build.button<ButtonPowerSelectionEntry>(_parent, _name, _x, _y, 52, 52, _messagee, _message);
		entry.m_powerSelectionId = _id;
		return entry;
	}

	/// <summary>
	/// Built in this order because the panel takes the board, and the pause and result panels take
	/// both.
	/// </summary>
	static partial void fastPaceMode()
	{
		// the board: cell (x,y) at Util.getTilePosAt, its fast-pace drops and moves
		FastPaceBoard board = Build.node(null, "FastPaceBoard", 0, 0, 90).AddComponent<FastPaceBoard>();
		// The same Prefab/Tile template as the Hive board, registered by Prefabs.hive.
		board.m_tileInstancePrefab = (GameObject)Resources.Load("Prefab/Tile");
		board.m_bgObject = Build.quad(board.transform, "BoardBg", 0, 0, 290, 290, null, 10).AddComponent<BasicSpriteSetup>();
		board.m_bgObject.m_textureName = "fp_board_bg";
		// Movement and drop systems are separate root objects at the origin, not children of the
		// board; the board only holds references to them.
		board.m_movementScript = Build.node(null, "MovementSystem").AddComponent<MovementSystem>();
		DropSystem drops = board.m_dropScript = Build.node(null, "DropSystem").AddComponent<DropSystem>();
		drops.m_isFastPace = true;
		// dropList turns this into name and count pairs: ALIEN_01 8, FRUIT_01 6, MINE_DAY 3 and
		// STONE 3, 20 in all.
		drops.m_firstTimeDrops = dropList("ALIEN_01 8 FRUIT_01 6 MINE_DAY 3 STONE 3");
		drops.m_subsequenceTimeDrops = dropList("ALIEN_01 8 ALIEN_02 2 FRUIT_01 6 MINE_DAY 4");
		// a broken stone becomes a tile a step or two up; each new set brings one special tile
		drops.m_fastPaceStoneDrops = dropList("ALIEN_02 3 ALIEN_03 1 FRUIT_02 2 FRUIT_03 1 MINE_DAY 1");
		// Five names with a count of 1 each.
		drops.m_fastPaceStaticDrops = dropList("ALIEN_04 1 FRUIT_03 1 ALIEN_05 1 FRUIT_04 1 ALIEN_06 1");

		// The HUD is its own root; it and the board point at each other through m_uiPanel and
		// m_board.
		FastPaceUiPanel ui = board.m_uiPanel = Build.node(null, "FastPaceUiPanel").AddComponent<FastPaceUiPanel>();
		GameObject u = ui.gameObject;
		Transform t = u.transform;
		ui.m_board = board;

		// above the board: pause, score, gold, level with its bar, the timer and supreme timer bars
		ui.m_pauseButton = Build.button<ButtonBasic>(t, "Pause", -135, 245, 36, 36, u, ControllerAction.onFastPacePause, "btn_pause");
		ui.m_scoreTextMesh = Build.text(t, "Score", 0, 245);
		// Added to a plain quad, so it gets neither the BoxCollider nor the message Build.button
		// would give; it holds only its two texture names.
		ui.m_goldTexture = Build.quad(t, "GoldIcon", 90, 245, 24, 24).AddComponent<ButtonToggle>();
		ui.m_goldTexture.m_toggleTex1 = "ui_gold_booster";
		ui.m_goldTexture.m_toggleTex2 = "ui_gold";
		ui.m_goldTextMesh = Build.text(t, "Gold", 125, 245);
		ui.m_levelTextMesh = Build.text(t, "Level", -135, 205);
		// Only each bar's MeshFilter is kept. The level bar stands 10 x 40 below the level text,
		// while the timer and supreme bars lie one above the other at x 15, both 240 wide.
		ui.m_levelMeshFilter = Build.quad(t, "LevelBar", -135, 170, 10, 40, "fp_level_bar").GetComponent<MeshFilter>();
		ui.m_timerMeshFilter = Build.quad(t, "TimerBar", 15, 205, 240, 14, "fp_timer_bar").GetComponent<MeshFilter>();
		ui.m_timerTextMesh = Build.text(t, "Timer", 15, 205);
		ui.m_supremeTimerMeshFilter = Build.quad(t, "SupremeBar", 15, 190, 240, 6, "fp_supreme_bar").GetComponent<MeshFilter>();
		// World points for effects at the score, the gold icon and the timer, at z 80 so they lie
		// in front of the HUD at z 90.
		ui.m_scoreEffectsPosition = new Vector3(0, 245, 80);
		ui.m_earnedGoldEffectsPosition = new Vector3(90, 245, 80);
		ui.m_timerEffectsPosition = new Vector3(15, 205, 80);
		ui.m_FloatingPrefab = (GameObject)Resources.Load("Prefab/FastPaceFloating");

		// the supreme mode: speakers, wording, the alien that stamps (frame 5 is its hit) and its dust
		ui.m_speakerObj = Build.quad(t, "Speaker1", -90, 160, 40, 40, "fp_speaker", -2);
		ui.m_speakerObj2 = Build.quad(t, "Speaker2", 0, 160, 40, 40, "fp_speaker", -2);
		ui.m_speakerObj3 = Build.quad(t, "Speaker3", 90, 160, 40, 40, "fp_speaker", -2);
		ui.m_supremeTextMesh = Build.text(t, "SupremeText", 0, 160);
		// A 200 x 200 sprite at the panel's centre with eight frames named fp_supreme_alien_01 to
		// _08; i = 7 gives "0" + 8. The fixed "0" only fits frame numbers up to 9.
		AnimatedSprites alien = ui.m_supremeAlienEffect = Build.quad(t, "SupremeAlien", 0, 0, 200, 200, null, -5).AddComponent<AnimatedSprites>();
		alien.m_animatedTextureStrings = new string[8];
		for (int i = 0; i < 8; ++i)
		{
			alien.m_animatedTextureStrings[i] = "fp_supreme_alien_0" + (i + 1);
		}
		alien.m_isLooping = true;
		// Both particle systems sit at local z -6, one step in front of the alien at -5; the dust
		// lies 80 below its centre.
		ui.m_supremeAlienParticleSystem = Build.node(t, "SupremeDust", 0, -80, -6).AddComponent<ParticleSystem>();
		ui.m_supremeAlienParticleSystem2 = Build.node(t, "SupremeStars", 0, 0, -6).AddComponent<ParticleSystem>();
		// A full-screen backdrop like the selection screen's, at local z 20. After the panel moves
		// to z 90 it lies at world 110, behind the board at 90 and the board background at 100.
		ui.m_warningBg = Build.quad(t, "WarningBg", 0, 24, 320, 533, "fp_warning_bg", 20);

		// the 3-2-1-GO and time's-up banner
		ui.m_counterBg = Build.quad(t, "CounterBg", 0, 0, 260, 100, "fp_counter_bg", -20);
		ui.m_startCounterTextMesh = Build.text(t, "Counter", 0, 0);
		// Set in world space while the panel is still at the origin, so this equals local z -21.
		// After the panel moves to z 90, the counter text sits at 69, just in front of its
		// background at 70.
		ui.m_startCounterTextMesh.transform.position = new Vector3(0, 0, -21);

		// below the board (hidden under the panels): the passive powers and the active one with its uses
		ui.m_bottomPanel = Build.node(t, "Bottom");
		Transform b = ui.m_bottomPanel.transform;
		ui.m_passivePowerUps = new BasicSpriteSetup[3];
		for (int i = 0; i < 3; ++i)
		{
			// Passive icons at x -125, -80 and -35 on y -200, inside the Bottom group so that
			// moving or deactivating the group carries them along.
			ui.m_passivePowerUps[i] = Build.quad(b, "Passive" + i, -125 + 45 * i, -200, 36, 36).AddComponent<BasicSpriteSetup>();
		}
		// No texture is given here for the active power button.
		ui.m_activePowerUpButtons = Build.button<ButtonBasic>(b, "ActivePower", 100, -200, 56, 56, u, ControllerAction.onFastPaceActivePower);
		ui.m_activePowerUpTextMesh = Build.text(b, "PowerUses", 130, -225);

		// Moves the whole panel to z 90 only after every child is placed. Children keep their
		// local positions, so each shifts by 90 in z; e.g. the speakers end at 88.
		t.position = new Vector3(0, 0, 90);
		// The pause and result panels are separate roots built last, each handed the board and
		// this panel, and stored back on the panel.
		ui.m_pausePanel = pausePanel(board, ui);
		ui.m_endPanel = endPanel(board, ui);
	}

	// at (0,0,80), where the code puts it; its Start hides it, so it is active at load
	private static FastPacePausePanel pausePanel(FastPaceBoard _board, FastPaceUiPanel _ui)
	{
		FastPacePausePanel pause = Build.node(null, "PausePanel", 0, 0, 80).AddComponent<FastPacePausePanel>();
		GameObject p = pause.gameObject;
		pause.m_uiPanel = _ui;
		pause.m_board = _board;
		// Background at local z 1, just behind the buttons at 0.
		pause.m_bg = Build.quad(p.transform, "Bg", 0, 0, 300, 420, "fp_pause_bg", 1);
		pause.m_buttons = Build.node(p.transform, "Buttons");
		Transform t = pause.m_buttons.transform;
		Build.button<ButtonBasic>(t, "Resume", 0, 120, 160, 50, p, ControllerAction.onOptResumeGame, "btn_resume");
		pause.m_soundToggleButton = Build.toggle(t, "Sound", -60, 50, ControllerAction.onOptToggleSound, "opt_sound");
		pause.m_musicToggleButton = Build.toggle(t, "Music", 60, 50, ControllerAction.onOptToggleMusic, "opt_music");
		// Build.toggle sends to the parent it is given, here the Buttons node. This line redirects
		// both toggles to p, the panel's root, where the other pause buttons send.
		pause.m_soundToggleButton.messagee = pause.m_musicToggleButton.messagee = p;
		Build.button<ButtonBasic>(t, "Help", 0, -10, 90, 40, p, ControllerAction.onOptHelp, "opt_help");
		Build.button<ButtonBasic>(t, "Restart", -60, -70, 90, 40, p, ControllerAction.onOptRestart, "opt_restart");
		Build.button<ButtonBasic>(t, "Quit", 60, -70, 90, 40, p, ControllerAction.onOptQuitGame, "opt_quit");
		// Labels in a left column at x -60 and values at x 60, in two rows 30 apart.
		pause.m_lblBestScore = Build.text(p.transform, "BestScoreLabel", -60, -130);
		pause.m_txtBestScore = Build.text(p.transform, "BestScore", 60, -130);
		pause.m_lblBestTime = Build.text(p.transform, "BestTimeLabel", -60, -160);
		pause.m_txtBestTime = Build.text(p.transform, "BestTime", 60, -160);
		return pause;
	}

	// in front of the board; its Start hides it (and remembers where it lies), so it is active at load
	private static FastPaceEndPanel endPanel(FastPaceBoard _board, FastPaceUiPanel _ui)
	{
		FastPaceEndPanel end = Build.node(null, "EndPanel", 0, 0, 50).AddComponent<FastPaceEndPanel>();
		GameObject e = end.gameObject;
		Transform t = e.transform;
		end.m_uiPanel = _ui;
		end.m_board = _board;
		end.m_bg = Build.quad(t, "Bg", 0, 0, 300, 460, "fp_result_bg", 1);
		end.m_score = Build.text(t, "Score", 0, 170);
		// Five rows 30 apart from y 120 down (120, 90, 60, 30, 0), with labels at x -60 and values
		// at x 60. The fields below are assigned by index, so this order must match them.
		string[] rows = { "BestScore", "BestTime", "TotalGold", "EarnedGold", "TotalTime" };
		TextMesh[] labels = new TextMesh[rows.Length];
		TextMesh[] values = new TextMesh[rows.Length];
		for (int i = 0; i < rows.Length; ++i)
		{
			labels[i] = Build.text(t, rows[i] + "Label", -60, 120 - 30 * i);
			values[i] = Build.text(t, rows[i], 60, 120 - 30 * i);
		}
		end.m_lblBestScore = labels[0];
		end.m_lblBestTime = labels[1];
		end.m_lblTotalGold = labels[2];
		end.m_lblEarnedGold = labels[3];
		end.m_lblTotalTime = labels[4];
		end.m_bestScore = values[0];
		end.m_bestTime = values[1];
		end.m_totalGold = values[2];
		end.m_earnedGold = values[3];
		end.m_totalTime = values[4];
		end.m_lblPowerUsed = Build.text(t, "PowerUsedLabel", 0, -35);
		end.m_usedPowers = new BasicSpriteSetup[4];
		for (int i = 0; i < 4; ++i)
		{
			// Four icons on the shared columns at y -75, 40 below the PowerUsed label.
			end.m_usedPowers[i] = Build.quad(t, "Power" + i, COLUMN_X[i], -75, 40, 40).AddComponent<BasicSpriteSetup>();
		}
		// Stamps on the BestScore and BestTime rows (y 120 and 90), to the right of the value
		// column.
		end.m_bestScoreStamp = stamp(t, "BestScoreStamp", 120);
		end.m_bestTimeStamp = stamp(t, "BestTimeStamp", 90);
		GameObject buttons = end.m_buttons = Build.node(t, "Buttons");
		// Result buttons send to e, the panel's root, and sit in the Buttons group; quit and
		// restart carry the same messages as in the pause panel.
		Build.button<ButtonBasic>(buttons.transform, "Quit", -90, -180, 80, 40, e, ControllerAction.onOptQuitGame, "opt_quit");
		Build.button<ButtonBasic>(buttons.transform, "Restart", 0, -180, 80, 40, e, ControllerAction.onOptRestart, "opt_restart");
		end.m_shareFbButton = Build.button<ButtonBasic>(buttons.transform, "Share", 90, -180, 80, 40, e, ControllerAction.onEndGameShareButtonClick, "btn_share_fb");
		return end;
	}

	private static StampingEffectSprite stamp(Transform _parent, string _name, float _y)
	{
		// A 50 x 30 quad a step forward at local z -1; as with the sparks, the texture name goes
		// in m_textureName.
		StampingEffectSprite stamp = Build.quad(_parent, _name, 125, _y, 50, 30, null, -1).AddComponent<StampingEffectSprite>();
		stamp.m_textureName = "fp_stamp_best";
		return stamp;
	}
}

public static partial class Prefabs
{
	/// <summary>
	/// Prefab/EffectSystem must already be registered when this runs, since its EffectSystem is
	/// fetched and written to at once.
	/// </summary>
	static partial void blitz()
	{
		// the "+N" that floats up from the score or the gold
		Build.prefab("Prefab/FastPaceFloating", _root =>
		{
			FloatingObjects floating = _root.AddComponent<FloatingObjects>();
			floating.m_object = Build.quad(_root.transform, "Icon", -20, 0, 20, 20, null, -1);
			floating.m_textMesh = Build.text(_root.transform, "Text", 10, 0);
			// Build.text placed the text at local z 0; this moves it to -1, the icon's depth.
			floating.m_textMesh.transform.localPosition = new Vector3(10, 0, -1);
		});
		Build.prefab("Prefab/FastPaceLock", _root => Build.quad(_root.transform, "Lock", 0, 0, 30, 30, "fp_power_lock"));

		// Blitz's effects: a mark that punches and fades away in a second; the supreme wording with its two lines
		EffectSystem effects = ((GameObject)Resources.Load("Prefab/EffectSystem")).GetComponent<EffectSystem>();
		// A single template with a TweenBase set to activate on awake, assigned to all six Blitz
		// effect slots below.
		GameObject effect = Build.prefab("Prefab/FastPaceEffect", _root => _root.AddComponent<TweenBase>().m_activateOnAwake = true);
		effects.m_fastPacePowerUpEffPrefabFruit = effects.m_fastPacePrefabEnergyTail = effects.m_fastPacePrefabBreakStone = effect;
		effects.m_fastPacePrefabGold = effects.m_fastPacePrefabScore = effects.m_fastPaceLevelUp = effect;
		effects.m_fastPacePrefabMaxAlienWording = Build.prefab("Prefab/FastPaceMaxAlienWording", _root =>
		{
			TweenSupremeWord word = _root.AddComponent<TweenSupremeWord>();
			word.m_activateOnAwake = true;
			word.m_timer = 2f;
			word.m_content1 = Build.text(_root.transform, "Line1", 0, 20);
			word.m_content2 = Build.text(_root.transform, "Line2", 0, -20);
		});
	}
}
