using UnityEngine;
using GlobalDefination;

/// <summary>
/// Script of the ALIENS_COLLECTION scene: a tile for each supreme alien (its count, or a silhouette when not found yet);
/// a tile opens the alien's card. Back leads to the main menu after a game, else to the scene before.
/// </summary>
public class AliensCollection : MonoBehaviour
{
	public static bool isEndGameHappens { get; private set; }

	// in the order of PlayerMetaData.ListOfMaxAliens
	public ButtonAlienCollection[] m_aliens;

	public static void setEndGameHappen()
	{
		isEndGameHappens = true;
	}

	private void Start()
	{
		maxAlienEvolutionStruct[] list = PlayerSystem.getInstance().getMetaData().ListOfMaxAliens();
		for (int i = 0; i < m_aliens.Length && i < list.Length; ++i)
		{
			m_aliens[i].setUpTile(i, list[i].m_alienType, list[i].m_counter, list[i].m_name);
		}
	}

	private void OnDestroy()
	{
		isEndGameHappens = false;
	}

	private void onAliensCollectionClick(int _index)
	{
		maxAlienEvolutionStruct alien = PlayerSystem.getInstance().getMetaData().ListOfMaxAliens()[_index];
		PopUpMaxAlien pop = PopUpManager.getInstance().openPop(PopType.POP_MAX_ALIEN_REWARD, PopInsertType.QUEUE) as PopUpMaxAlien;
		pop.setAlienDetail(alien.m_alienType, alien.m_counter == 0);
	}

	private void onAliensCollectionBack()
	{
		if (isEndGameHappens)
		{
			GameSystem.changeScene(Scene.MAIN_MENU, 0.5f, 0.5f);
		}
		else
		{
			GameSystem.backToPrevScene();
		}
	}
}
