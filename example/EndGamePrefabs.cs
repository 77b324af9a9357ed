/*
 * Registers the end-of-game results pop as a prefab. Build.pop makes the root with its
 * PopUpEndGame script and background, then the lambda creates each display and stores it in that
 * script's fields. Positions are in pop units around its centre, from the score row at y 170 down
 * to the buttons at -160. Quads at z -1 or -2 sit in front of the background at 0.
 */
using System.Collections.Generic;
using UnityEngine;
using GlobalDefination;

// The end of a Hive game: the results pop (score, level, aliens, energy, power items, gold booster, total gold).
public static partial class Prefabs
{
	static partial void endGame()
	{
		Build.pop(PopType.POP_ENDGAME, typeof(PopUpEndGame), (_pop, _t) =>
		{
			// The cast cannot fail, since Build.pop passes the component it made from
			// typeof(PopUpEndGame).
			PopUpEndGame end = (PopUpEndGame)_pop;
			end.m_Score = Build.text(_t, "Score", 0, 170);
			end.m_bestResult = Build.quad(_t, "BestResult", 100, 170, 60, 30, "best_result", -2).AddComponent<StampingEffectSprite>();
			end.m_scoreTween = tween(_t, "ScoreBonus", 60, 185);
			end.m_hiveLevel = Build.text(_t, "HiveLevel", -60, 135);
			end.m_hiveLevelReward = Build.text(_t, "HiveLevelGold", 60, 135);

			end.m_alienList = new List<UiWithDoubleText>();
			for (int i = 0; i < 5; ++i)
			{
				// Five columns 60 apart and centred: i from 0 to 4 gives x -120, -60, 0, 60, 120,
				// and the names run Alien4 to Alien8.
				float x = -120 + 60 * i;
				string name = "Alien" + (i + 4);
				UiWithDoubleText alien = Build.quad(_t, name, x, 95, 36, 36, "end_alien_unknown", -1).AddComponent<UiWithDoubleText>();
				alien.m_textMesh1 = Build.text(_t, name + "Count", x, 68);
				alien.m_textMesh2 = Build.text(_t, name + "Gold", x, 50);
				end.m_alienList.Add(alien);
			}

			end.m_energyRewards = Build.text(_t, "EnergyGold", 60, 20);
			end.m_powerUpRewards = new List<StampingEffectSprite>();
			for (int i = 0; i < 4; ++i)
			{
				// Four slots 50 apart at x -120, -70, -20 and 30, with the extra slot kept apart
				// at 100.
				end.m_powerUpRewards.Add(Build.quad(_t, "PowerItem" + i, -120 + 50 * i, -25, 40, 40, null, -1).AddComponent<StampingEffectSprite>());
			}
			end.m_extraPowerUpReward = Build.quad(_t, "ExtraPowerItem", 100, -25, 40, 40, null, -1).AddComponent<BasicSpriteSetup>();

			// The messagee is the pop root, so the press reaches PopUpEndGame; the gold label is a
			// separate text laid over the button.
			end.m_goldBooster = Build.button<ButtonWithText>(_t, "GoldBooster", -70, -80, 110, 40, _t.gameObject, ControllerAction.onEndGameClickGoldBooster, "btn_goldbooster", -1);
			end.m_goldBooster.m_textObject = Build.text(_t, "GoldBoosterGold", -50, -80).gameObject;
			end.m_totalRewards = Build.text(_t, "TotalGold", 70, -80);
			end.m_goldTween = tween(_t, "GoldBonus", 70, -60);

			end.m_btnShare = Build.popButton(_t, "Share", -100, -160, ControllerAction.onEndGameShareButtonClick, "btn_share");
			Build.popButton(_t, "ViewMyHive", 0, -160, ControllerAction.onEndGameViewMyHiveClick, "btn_viewhive");
			end.m_btnContinue = Build.popButton(_t, "Continue", 100, -160, ControllerAction.onEndGamePlayButtonClick, "btn_continue");
		});
	}

	// "+n%" rising above the value it adds to
	static FloatingObjects tween(Transform _pop, string _name, float _x, float _y)
	{
		// The icon is a child of this text, which keeps scale 1, so its offset of -30 is in world
		// units.
		TextMesh text = Build.text(_pop, _name, _x, _y);
		FloatingObjects floating = text.gameObject.AddComponent<FloatingObjects>();
		floating.m_textMesh = text;
		floating.m_object = Build.quad(text.transform, "Icon", -30, 0, 20, 20, null, -1);
		return floating;
	}
}
