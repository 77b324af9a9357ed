/*
 * Builds the Hive game scene and its prefabs. inGame makes the drop system before the board, then
 * the board with its background and four warp strips, and fills the drop lists. It then builds the
 * UI panel, whose scripts get references to each other, the board and the movement system.
 * dropList turns the "NAME COUNT" strings used by both modes into drop entries, and under
 * reparents an object while keeping its world place. Prefabs.hive registers the tile templates
 * shaped by sprite, the gold floating text, one empty effect template for every Hive slot of
 * EffectSystem, and the level-up, confirmation and max-alien pop-ups.
 */
using System.Collections.Generic;
using UnityEngine;
using GlobalDefination;

// The Hive game (IN_GAME): the 6x6 board (cell (x,y) at Util.getTilePosAt), its drops and moves, the panel above and below it.
// The board and the panel lie at z 90: behind the wormhole's mask (z 80), which the tiles and the warp button pass when it opens.
public static partial class Scenes
{
	static partial void inGame()
	{
		// made first: it starts before the board, so a new game's first drops come from the "first" lists
		DropSystem drops = Build.node(null, "DropSystem", 0, 0, 90).AddComponent<DropSystem>();
		// The board node at z 90. Its background at local z 10 and its warp strips at local z 5
		// end at world 100 and 95.
		GameObject board = Build.node(null, "BoardSystem", 0, 0, 90);
		BoardSystem system = board.AddComponent<BoardSystem>();
		system.m_tileInstancePrefab = (GameObject)Resources.Load("Prefab/Tile");
		system.m_bgObject = Build.quad(board.transform, "HiveBg", 0, 0, 290, 290, "hive_bg", 10).AddComponent<BasicSpriteSetup>();
		system.m_movementScript = Build.node(null, "MovementSystem").AddComponent<MovementSystem>();
		for (int i = 0; i < 4; ++i)
		{
			// side is -1 for even i and 1 for odd i. So i 0 and 1 give horizontal strips at y -145
			// and 145, and i 2 and 3 give vertical strips at x -145 and 145: the four edges of the
			// 290 background.
			int side = i % 2 * 2 - 1;
			GameObject zone = i < 2 ? Build.quad(board.transform, "WarpZone", 0, 145 * side, 290, 6, null, 5) : Build.quad(board.transform, "WarpZone", 145 * side, 0, 6, 290, null, 5);
			// All four strips share the tag and the edge texture name.
			zone.tag = "warpzone";
			zone.AddComponent<BasicSpriteSetup>().m_textureName = "wormhole_edge";
		}

		// the drop queue: its lists by game set (names are CELL_TYPE names, no entry over half its list)
		system.m_dropScript = drops;
		// The set texts hang under the drop system, so they also sit at z 90; the name starts with
		// its renderer off.
		drops.m_setCountTextMesh = Build.text(drops.transform, "SetCount", 120, 250);
		drops.m_setNameTextMesh = Build.text(drops.transform, "SetName", 60, 250);
		drops.m_setNameTextMesh.renderer.enabled = false;
		// One List object is assigned to all three first-drop fields, so changing its entries
		// changes all three. It holds four entries totalling 13.
		drops.m_superEasyFirstDrops = drops.m_beforeSupremeFirstDrops = drops.m_firstTimeDrops = dropList("ALIEN_01 6 ALIEN_02 1 FRUIT_01 4 MINE_DAY 2");
		// The three subsequent lists differ only in the BUG_DAY_IDLE count: 2, 3 and 4.
		drops.m_superEasySubsequenceDrops = dropList("ALIEN_01 6 FRUIT_01 4 MINE_DAY 3 BUG_DAY_IDLE 2");
		drops.m_beforeSupremeSubsequenceDrops = dropList("ALIEN_01 6 FRUIT_01 4 MINE_DAY 3 BUG_DAY_IDLE 3");
		drops.m_subsequenceTimeDrops = dropList("ALIEN_01 6 FRUIT_01 4 MINE_DAY 3 BUG_DAY_IDLE 4");
		// The Blitz-only lists are left empty, not null.
		drops.m_fastPaceStoneDrops = new List<DropElementType>();
		drops.m_fastPaceStaticDrops = new List<DropElementType>();

		// the panel: energy, score, experience and level above the board; items, warp, options and gold below it
		UiPanel ui = system.m_uiPanelScript = Build.node(null, "UiPanel").AddComponent<UiPanel>();
		GameObject u = ui.gameObject;
		Transform t = u.transform;
		ui.m_boardScript = system;

		EnergyUi energy = ui.m_energyUi = Build.node(t, "Energy", -115, 162).AddComponent<EnergyUi>();
		// A ButtonToggle on a plain quad, with no collider or message, holding its two texture
		// names.
		energy.m_energyImage = Build.quad(energy.transform, "EnergyIcon", -20, 0, 30, 30).AddComponent<ButtonToggle>();
		energy.m_energyImage.m_toggleTex1 = "ui_energy_amp";
		energy.m_energyImage.m_toggleTex2 = "ui_energy";
		energy.m_textObject = Build.text(energy.transform, "EnergyText", 15, 0).gameObject;
		// Inactive from the start.
		energy.m_energyCriticalEffect = Build.quad(energy.transform, "EnergyCritical", 0, 0, 80, 40, "energy_critical", -1);
		energy.m_energyCriticalEffect.SetActive(false);
		energy.m_warnTextColor = Color.red;

		// The score text gets ScoringScript, and m_tx points to the same object's TextMesh.
		ui.m_scoringScript = Build.text(t, "Score", 40, 175).gameObject.AddComponent<ScoringScript>();
		ui.m_scoringScript.m_tx = ui.m_scoringScript.GetComponent<TextMesh>();
		ExpScript exp = ui.m_expScript = Build.node(t, "Exp", 40, 157).AddComponent<ExpScript>();
		exp.m_expBar = Build.quad(exp.transform, "ExpBar", 0, 0, 120, 8, "ui_exp_bar");
		exp.m_tx = Build.text(exp.transform, "ExpText", 0, -10);
		exp.m_lvlText = Build.text(exp.transform, "Level", -75, 0).gameObject;

		// Placed at the panel's origin; it shares the board's movement system and points back to
		// the panel.
		HighestAlienPanel aliens = ui.m_highestAlienPanel = Build.node(t, "HighestAlienPanel").AddComponent<HighestAlienPanel>();
		aliens.m_tilePrefab = (GameObject)Resources.Load("Prefab/SupremeTile");
		aliens.m_moveSystem = system.m_movementScript;
		aliens.m_uiPanelScript = ui;

		ItemID[] items = { ItemID.FRUIT, ItemID.FORK, ItemID.K_BUG, ItemID.SHUFFLE, ItemID.CONVERTER, ItemID.G_PLANT };
		ui.m_itemButtons = new ButtonInventory[items.Length];
		// Six buttons 50 apart from x -125 to 125 on y -172. E.g. K_BUG at i 2 sits at x -25 with
		// texture item_k_bug, its amount text at (-11, -190) and its lock over it at local z -1.
		for (int i = 0; i < items.Length; ++i)
		{
			float x = -125 + 50 * i;
			ButtonInventory item = ui.m_itemButtons[i] = Build.button<ButtonInventory>(t, items[i].ToString(), x, -172, 44, 44, u, ControllerAction.onUiPanelItemClick, "item_" + items[i].ToString().ToLower());
			item.m_correspondingId = items[i];
			item.m_textObject = Build.text(t, items[i] + "Amount", x + 14, -190).gameObject;
			// Each button gets its own two materials, the warning one red, which makes twelve
			// materials in all.
			item.m_normalTextMaterial = new Material(Shader.Find("GUI/Text Shader"));
			item.m_warningTextMaterial = new Material(Shader.Find("GUI/Text Shader")) { color = Color.red };
			item.m_lockObject = Build.quad(t, items[i] + "Lock", x, -172, 20, 20, "item_lock", -1);
		}

		// One button is both the panel's warp button and the highest-alien panel's wormhole part,
		// a step forward at local z -1.
		ButtonWarp warp = ui.m_warpButton = aliens.m_wormHolePart = Build.button<ButtonWarp>(t, "Warp", 0, -228, 70, 70, u, ControllerAction.onUiPanelWarpClick, null, -1);
		warp.m_textureName = "wormhole_ui_bg";
		// Made with no parent, at world points that equal panel-local ones only because the panel
		// is still at the origin. under then reparents each to the warp button while keeping that
		// place, with the fill at z -2 and the active layer at -3 in front of it; the later move
		// to z 90 shifts them with the panel.
		warp.m_btnFill = under(warp, Build.quad(null, "WarpFill", 0, -228, 60, 60, null, -2));
		warp.m_btnActive = under(warp, Build.quad(null, "WarpActive", 0, -228, 60, 60, null, -3));
		warp.m_btnActive.SetActive(false);
		// under returns the GameObject, so the TextMesh is fetched back from it.
		warp.m_warpText = under(warp, Build.text(null, "WarpText", 0, -228).gameObject).GetComponent<TextMesh>();
		warp.m_maxWarpText = under(warp, Build.text(null, "MaxWarpText", 0, -208).gameObject).GetComponent<TextMesh>();
		warp.m_warpTextNormalColor = Color.white;
		warp.m_warpTextXColor = Color.yellow;
		warp.m_fillTextureName = "wormhole_fill";
		warp.m_activeTextureName = "wormhole_active";
		warp.m_wormholeEdgeTextureNameX = "wormhole_edge_x";
		warp.m_wormholeUiBgTextureNameX = "wormhole_ui_bg_x";
		warp.m_wormholeFillTextureNameX = "wormhole_fill_x";
		warp.m_wormholeActiveTextureNameX = "wormhole_active_x";
		warp.m_wormholeUiBgTexture02 = "wormhole_ui_bg_02";
		warp.m_wormholeUiBgTexture02X = "wormhole_ui_bg_02_x";

		ui.m_settingButton = Build.button<ButtonBasic>(t, "Settings", -120, -232, 44, 44, u, ControllerAction.openOptionPop, "btn_options");
		ButtonPlatformGold gold = ui.m_goldButton = Build.button<ButtonPlatformGold>(t, "Gold", 110, -232, 80, 36, u, ControllerAction.onUiPanelGoldClick);
		// m_textureName and the first toggle texture are the same name.
		gold.m_toggleTex1 = gold.m_textureName = "ui_gold";
		gold.m_toggleTex2 = "ui_gold_off";
		gold.m_textObject = Build.text(t, "GoldText", 120, -232).gameObject;

		ui.m_floatingPrefab = (GameObject)Resources.Load("Prefab/Floating");
		// Starts with zero height (y scale 0) at the warp button's place, in front at local z -4.
		// It is stored on the board, not the panel, though it lies under the panel.
		system.m_magnetEffect = Build.quad(t, "MagnetArrow", 0, -228, 10, 0, "magnet_arrow", -4).AddComponent<MagnetArrow>();
		// Moves the panel and everything under it to z 90 last, as in the Blitz HUD.
		t.position = new Vector3(0, 0, 90);
	}

	// "NAME COUNT NAME COUNT ..."
	private static List<DropElementType> dropList(string _entries)
	{
		// Splits on single spaces, so a double space yields an empty word that shifts the pairing.
		// An empty string yields one empty word and so an empty list.
		string[] words = _entries.Split(' ');
		List<DropElementType> list = new List<DropElementType>();
		// Takes words two at a time; a trailing name with no count is skipped because i + 1 must
		// be a valid index.
		for (int i = 0; i + 1 < words.Length; i += 2)
		{
			// int.Parse throws a FormatException when a count is not a whole number; e.g. "STONE
			// 3" adds an entry with name STONE and count 3.
			list.Add(new DropElementType { m_elementName = words[i], m_elementCount = int.Parse(words[i + 1]) });
		}
		return list;
	}

	// made at its world place, then put under the component's object (keeping place and size)
	private static GameObject under(Component _parent, GameObject _child)
	{
		// Assigning transform.parent keeps the world position, rotation and scale, so the child
		// stays where it was made.
		_child.transform.parent = _parent.transform;
		return _child;
	}
}

public static partial class Prefabs
{
	static partial void hive()
	{
		// a board tile: one cell of the sprite sheet on a 46 x 46 quad, sharing the sheet's material
		Build.prefab("Prefab/Tile", _root => sprite(_root, 46).AddComponent<TileScript>());
		Build.prefab("Prefab/SupremeTile", _root => sprite(_root, 50).AddComponent<SupremeScript>());

		// "+amount" with its icon, rising from the gold button
		Build.prefab("Prefab/Floating", _root =>
		{
			FloatingObjects floating = _root.AddComponent<FloatingObjects>();
			floating.m_textMesh = Build.text(_root.transform, "Text", 10, 0);
			floating.m_object = Build.quad(_root.transform, "Icon", -20, 0, 24, 24);
		});

		// the effects a Hive game spawns: a mark at the place, no more
		EffectSystem effects = ((GameObject)Resources.Load("Prefab/EffectSystem")).GetComponent<EffectSystem>();
		// An empty template; every Hive effect slot below gets this same object.
		GameObject effect = Build.prefab("Prefab/Effect", _root => { });
		effects.m_combineEffPrefabPlant = effects.m_combineEffPrefabMine = effects.m_combineEffPrefabAlien = effects.m_combineEffPrefabBug = effect;
		effects.m_warpEnablePrefab = effects.m_warpEnableXPrefab = effects.m_maxAlienHenShinPrefab = effects.m_maxAlienFlyTailPrefab = effects.m_endGamePrefab = effect;
		effects.m_powerUpEffPrefabFertilizer = effects.m_powerUpEffPrefabConverter = effects.m_powerUpEffPrefabBotsKiller = effects.m_powerUpEffPrefabBlaster = effects.m_powerUpEffPrefabFruit = effect;

		Build.pop(PopType.POP_LEVEL_UP, typeof(PopUpLevelUp), (_pop, _t) =>
		{
			PopUpLevelUp level = (PopUpLevelUp)_pop;
			// Two digit sprites 40 apart at y 110, and energy and gold texts in two rows at x -60
			// and 60.
			level.m_text1 = Build.quad(_t, "Number1", -20, 110, 40, 60, null, -1).AddComponent<BasicSpriteSetup>();
			level.m_text2 = Build.quad(_t, "Number2", 20, 110, 40, 60, null, -1).AddComponent<BasicSpriteSetup>();
			level.m_energy = Build.text(_t, "Energy", -60, 40);
			level.m_gold = Build.text(_t, "Gold", 60, 40);
			level.m_energy2 = Build.text(_t, "Energy2", -60, 0);
			level.m_gold2 = Build.text(_t, "Gold2", 60, 0);
			level.m_yPosAlone = 20;
			Build.popButton(_t, "Btn_yes", 0, -140, ControllerAction.onConfirmationYes, "btn_ok");
		});

		// "none left: to the shop?" and "open the wormhole? cost: gold, energy"
		foreach (PopType type in new[] { PopType.POP_NOT_ENOUGH_CONFIRMATION, PopType.POP_BUYWARP_CONFIRMATION })
		{
			// Build.pop runs the fill at once for each type. warp picks the buy-wormhole script
			// and adds its extra texts.
			bool warp = type == PopType.POP_BUYWARP_CONFIRMATION;
			Build.pop(type, warp ? typeof(PopUpBuyWormholeConfirmation) : typeof(PopUpConfirmation), (_pop, _t) =>
			{
				((PopUpConfirmation)_pop).m_textMesh = Build.text(_t, "Text", 0, 60);
				if (warp)
				{
					PopUpBuyWormholeConfirmation buy = (PopUpBuyWormholeConfirmation)_pop;
					buy.m_popTextLine2 = Build.text(_t, "Text2", 0, 20);
					buy.m_goldText = Build.text(_t, "GoldCost", -40, -20);
					buy.m_energyText = Build.text(_t, "EnergyCost", 40, -20);
				}
				Build.popButton(_t, "Btn_yes", -70, -140, ControllerAction.onConfirmationYes, "btn_yes");
				Build.popButton(_t, "Btn_no", 70, -140, ControllerAction.onConfirmationNo, "btn_no");
			});
		}

		Build.pop(PopType.POP_MAX_ALIEN_REWARD, typeof(PopUpMaxAlien), (_pop, _t) =>
		{
			PopUpMaxAlien alien = (PopUpMaxAlien)_pop;
			// The portrait node sits 100 up at local z -1, shaped by sprite at 80 units and given
			// a SupremeScript.
			alien.m_alienPortrait = sprite(Build.node(_t, "Portrait", 0, 100, -1), 80).AddComponent<SupremeScript>();
			alien.m_alienNameText = Build.text(_t, "Name", 0, 160);
			alien.m_alienRewardText = Build.text(_t, "Reward", 0, 40);
			alien.m_alienLvlText = Build.text(_t, "Level", 0, 20);
			alien.m_alienDescText = Build.text(_t, "Description", 0, 0);
			alien.m_alienBoostText = Build.text(_t, "Boost", 0, -40);
			alien.m_alienNextLevelBoostText = Build.text(_t, "NextBoost", 0, -70);
			Build.popButton(_t, "Btn_ok", 0, -140, ControllerAction.closeThePop, "btn_ok");
		});
	}

	// a _size quad with a collider whose renderer shares one material (the sheet the script puts on it)
	private static GameObject sprite(GameObject _go, float _size)
	{
		// Scales the object to _size square, then adds a mesh filter, a renderer with a new
		// Custom/Unlit material set as its shared material, and a BoxCollider.
		_go.transform.localScale = new Vector3(_size, _size, 1f);
		_go.AddComponent<MeshFilter>();
		_go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Custom/Unlit"));
		_go.AddComponent<BoxCollider>();
		return _go;
	}
}
