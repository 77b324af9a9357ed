/*
 * Builds the Hive begin-game level, the aliens collection level and the boost info pop. Each level
 * is one root node carrying its controller script, and every button sends its message to that
 * root. The arrays the controller indexes are filled in the same order as their buttons are made.
 * The begin-game root is moved to z 10 only after its children exist, while the collection root is
 * created there.
 */
using UnityEngine;
using GlobalDefination;

// The Hive begin-game screen (boost slots) and the aliens collection, with the pops they open.
public static partial class Scenes
{
	/// <summary>
	/// Four reel columns 76 apart, centred on 0. Its length sizes the slot, boost and name arrays,
	/// so adding an x adds a whole column.
	/// </summary>
	private static readonly float[] SLOT_X = { -114, -38, 38, 114 };

	static partial void beginGame()
	{
		BeginGame begin = Build.node(null, "BeginGame").AddComponent<BeginGame>();
		GameObject m = begin.gameObject;
		Transform t = m.transform;
		Build.quad(t, "Bg", 0, 24, 320, 533, "begin_bg", 30);
		Build.button<ButtonBasic>(t, "Gold", 110, 230, 80, 36, m, ControllerAction.onlvlSelectBuyGold, "btn_gold");
		begin.m_goldText = Build.text(t, "GoldText", 110, 230);
		int count = SLOT_X.Length;
		begin.m_slots = new btnSlotBoost[count];
		begin.m_boostButtons = new btnBoost[count];
		begin.m_boostNames = new TextMesh[count];
		for (int i = 0; i < count; ++i)
		{
			begin.m_slots[i] = slot(t, "Slot" + i, SLOT_X[i], 100, m);
			begin.m_boostButtons[i] = Build.button<btnBoost>(t, "Info" + i, SLOT_X[i], 40, 40, 40, m, ControllerAction.onBeginGameBoostClick);
			begin.m_boostNames[i] = Build.text(t, "Name" + i, SLOT_X[i], 10);
		}
		begin.m_rollButton = Build.button<ButtonBasic>(t, "Roll", 0, -60, 120, 50, m, ControllerAction.onBeginGameRoll, "btn_roll");
		begin.m_playButton = Build.button<ButtonBasic>(t, "Play", 0, -150, 160, 60, m, ControllerAction.onlvlSelectPlayGame, "btn_play");
		Build.button<ButtonBasic>(t, "Back", -120, -210, 50, 50, m, ControllerAction.onlvlSelectBack, "btn_back");
		// Moving the parent last carries every child with it: the background's local z 30 ends at
		// world z 40.
		t.position = new Vector3(0, 0, 10);
	}

	// a reel: the shown boost and the one scrolling in above it (each with its level), under the frame that is tapped to
	// lock; the pictures are made first, as their Awake must come before the reel's
	private static btnSlotBoost slot(Transform _parent, string _name, float _x, float _y, GameObject _messagee)
	{
		// These are made with no parent at the same x, y the frame gets under _parent. The two
		// agree only while _parent sits at the origin, as the begin-game root does until the end
		// of beginGame.
		BasicSpriteSetup shown = reelPicture("Boost", _x, _y);
		BasicSpriteSetup next = reelPicture("Next", _x, _y + 64);
		btnSlotBoost reel = Build.button<btnSlotBoost>(_parent, _name, _x, _y, 64, 64, _messagee, ControllerAction.onBeginGameSlotClick, "slot_frame");
		// Setting parent keeps world place and size, so under the 64-unit frame the shown picture
		// ends at local (0, 0) and the next one at local y 1.
		shown.transform.parent = next.transform.parent = reel.transform;
		reel.m_selectedBoost = shown;
		reel.m_animationHelper = next;
		// These lookups need the child names reelPicture gives; a missing child makes Find return
		// null and the GetComponent call throw.
		reel.m_selectedLvlPic = shown.transform.Find("LevelPic").GetComponent<BasicSpriteSetup>();
		reel.m_selectedLvlText = shown.transform.Find("Level").GetComponent<TextMesh>();
		reel.m_animationLvlPic = next.transform.Find("LevelPic").GetComponent<BasicSpriteSetup>();
		reel.m_animationLvlText = next.transform.Find("Level").GetComponent<TextMesh>();
		// These are local units of the 64-unit frame: 0.4 is 25.6 world units up and right, and
		// 0.3 is 19.2 units across.
		reel.m_lockPic = Build.quad(reel.transform, "Lock", 0.4f, 0.4f, 0.3f, 0.3f, null, -3).AddComponent<BasicSpriteSetup>();
		reel.m_unlockTexName = "slot_unlocked";
		reel.m_lockTexName = "slot_locked";
		return reel;
	}

	private static BasicSpriteSetup reelPicture(string _name, float _x, float _y)
	{
		BasicSpriteSetup picture = Build.quad(null, _name, _x, _y, 64, 64, null, -1).AddComponent<BasicSpriteSetup>();
		Build.quad(picture.transform, "LevelPic", -0.35f, -0.35f, 0.3f, 0.3f, "slot_level", -1).AddComponent<BasicSpriteSetup>();
		Build.text(picture.transform, "Level", -0.35f, -0.35f);
		return picture;
	}

	static partial void aliensCollection()
	{
		AliensCollection collection = Build.node(null, "AliensCollection", 0, 0, 10).AddComponent<AliensCollection>();
		GameObject m = collection.gameObject;
		Transform t = m.transform;
		Build.quad(t, "Bg", 0, 24, 320, 533, "collection_bg", 30);
		// There is one tile for each enum member but one, and tile i is named after the value i +
		// 1.
		int count = System.Enum.GetValues(typeof(SupremeScript.SUPREME_TYPE)).Length - 1;
		collection.m_aliens = new ButtonAlienCollection[count];
		for (int i = 0; i < count; ++i)
		{
			// Four columns 70 apart, with rows stepping down 70: tile 5 sits in column 1, row 1,
			// at x -35, y 140.
			ButtonAlienCollection tile = Build.button<ButtonAlienCollection>(t, ((SupremeScript.SUPREME_TYPE)(i + 1)).ToString(), -105 + 70 * (i % 4), 210 - 70 * (i / 4), 50, 50, m, ControllerAction.onAliensCollectionClick, "supreme");
			tile.m_script = tile.gameObject.AddComponent<SupremeScript>();
			tile.m_textObject = Build.text(tile.transform, "Count", 0.4f, -0.4f);
			tile.m_textNameObject = Build.text(tile.transform, "Name", 0, -0.6f);
			collection.m_aliens[i] = tile;
		}
		Build.button<ButtonBasic>(t, "Back", -120, -215, 50, 50, m, ControllerAction.onAliensCollectionBack, "btn_back");
	}
}

public static partial class Prefabs
{
	static partial void menus()
	{
		Build.pop(PopType.POP_BOOST_INFO, typeof(PopUpBoostInfo), (_pop, _t) =>
		{
			PopUpBoostInfo info = (PopUpBoostInfo)_pop;
			info.m_txtTitle = Build.text(_t, "Title", 0, 80);
			info.m_txtMessage = Build.text(_t, "Text", 0, 20);
			Build.popButton(_t, "Ok", 0, -140, ControllerAction.closeThePop, "btn_ok");
		});
	}
}
