using UnityEngine;
using GlobalDefination;

// The tutorial's markers (Prefab/Tutorial/...) and its prompt pops. Markers lie in front of the board (the hoarding at z 50,
// the code puts the guide at 35 and the tile glow at 40), the hand and the arrow in front of the pops too (z -60), so they
// point at pop buttons; none of them has a collider.
public static partial class Prefabs
{
	static partial void tutorial()
	{
		Build.prefab("Prefab/Tutorial/ArrowPointer", _root =>
		{
			_root.transform.position = new Vector3(0, 0, -60);
			_root.AddComponent<ArrowPointer>().m_arrow = Build.quad(_root.transform, "Arrow", 0, 20, 30, 40, "ttr_arrow");
		});

		Build.prefab("Prefab/Tutorial/HandPointer", _root =>
		{
			_root.transform.position = new Vector3(0, 0, -60);
			HandPointer hand = _root.AddComponent<HandPointer>();
			hand.m_handContainer = Build.node(_root.transform, "HandContainer");
			hand.m_handObject = Build.quad(hand.m_handContainer.transform, "Hand", 10, -20, 40, 50, "ttr_hand");
			hand.m_clickObject = Build.quad(hand.m_handContainer.transform, "Click", 0, 0, 30, 30, "ttr_click", 1);
		});

		Build.prefab("Prefab/Tutorial/TileHoarding", _root =>
		{
			_root.transform.position = new Vector3(0, 0, 50);
			TileHoarding hoarding = _root.AddComponent<TileHoarding>();
			hoarding.m_hoardingLinkPrefab = Build.quad(null, "HoardingLink", 0, 0, 1, 1, "ttr_hoarding");
			hoarding.m_hoardingCoverPrefab = Build.quad(null, "HoardingCover", 0, 0, 12, 72, "ttr_hoarding_cover");
		});

		Build.prefab("Prefab/Tutorial/GuidePop", _root =>
		{
			Build.quad(_root.transform, "GuideBg", 0, 0, 300, 60, "ttr_guide_bg", 1);
			_root.AddComponent<MeshRenderer>();
			_root.AddComponent<UiWithText>().m_textMesh = Build.text(_root.transform, "Text", 0, 0);
		});

		Build.prefab("Prefab/Tutorial/TutorialTilePointEffect", _root => Build.quad(_root.transform, "Glow", 0, 0, 46, 46, "ttr_tile_point"));

		foreach (PopType type in new[] { PopType.POP_TUTORIAL_SMALL_POP, PopType.POP_TUTORIAL_BIG_POP })
		{
			bool big = type == PopType.POP_TUTORIAL_BIG_POP;
			Build.pop(type, big ? typeof(PopUpTutorialBigPrompt) : typeof(PopUpTutorialSmallPrompt), (_pop, _t) =>
			{
				PopUpTutorialSmallPrompt prompt = (PopUpTutorialSmallPrompt)_pop;
				_t.Find("pop_bg").gameObject.AddComponent<BasicSpriteSetup>();
				prompt.m_textMesh = Build.text(_t, "Text", 0, big ? -40 : 20);
				if (big)
				{
					PopUpTutorialBigPrompt bigPrompt = (PopUpTutorialBigPrompt)prompt;
					bigPrompt.m_titleObj = Build.text(_t, "Title", 0, 160).gameObject;
					bigPrompt.m_tutorialPic = Build.quad(_t, "Picture", 0, 70, 160, 120, null, -1);
				}
				Build.popButton(_t, "Btn_continue", 0, big ? -160 : -60, ControllerAction.onTutorialContinueClick, "btn_continue");
			});
		}
	}
}
