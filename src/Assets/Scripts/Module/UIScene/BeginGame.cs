using UnityEngine;
using GlobalDefination;

/// <summary>
/// Script of the BEGIN_GAME scene (Hive pre-game): rolls the boost slots, then Play starts a game with them.
/// Base of FastPaceSelection, which has its own Start and overrides the buttons.
/// </summary>
public class BeginGame : MonoBehaviour
{
	// pictures on a reel, seconds a reel spins (the next one 0.3 s more)
	private const int REEL_PICTURES = 6;
	private const float SPIN_TIME = 1f;

	/// <summary>
	/// Set in Start; the static helpers do nothing while it is null.
	/// </summary>
	protected static BeginGame m_instance;

	public TextMesh m_goldText;
	public btnSlotBoost[] m_slots;
	public btnBoost[] m_boostButtons;
	public TextMesh[] m_boostNames;
	public ButtonBasic m_playButton;
	public ButtonBasic m_rollButton;

	protected HiveBoostId[] m_boosts;
	protected int m_spinning;

	private void Start()
	{
		m_instance = this;
		BoostSystem.Instance.initBoosts();
		m_boosts = new HiveBoostId[m_slots.Length];
		for (int i = 0; i < m_slots.Length; ++i)
		{
			m_slots[i].m_index = i;
			m_boostButtons[i].m_index = i;
			m_slots[i].m_animationDoneFunc = onSlotAnimationDone;
		}
		onRefresh();
		roll();
	}

	// the picks go back to the pool, whichever way the scene is left
	private void OnDestroy()
	{
		// m_boosts is null if this Start never ran.
		for (int i = 0; m_boosts != null && i < m_boosts.Length; ++i)
		{
			if (m_boosts[i] != HiveBoostId.NONE)
			{
				BoostSystem.Instance.returnSlot(m_boosts[i]);
			}
		}
	}

	public static void backToMainMenu()
	{
		if (m_instance != null)
		{
			m_instance.onlvlSelectBack();
		}
	}

	public static void refreshBeginGamePanel()
	{
		if (m_instance != null)
		{
			m_instance.onRefresh();
		}
	}

	protected void onRefresh()
	{
		m_goldText.text = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.GOLD).ToString("N0");
	}

	protected virtual void onRefreshFromShop()
	{
		onRefresh();
	}

	/// <summary>
	/// Spins every slot not locked; what it held goes back to the pool first. The very first roll puts a supreme
	/// alien's boost in the first slot; a Boost_08 already in a slot withholds the other copy (BoostSystem's doomed rule).
	/// </summary>
	protected void roll()
	{
		// Unlocked picks all go back to the pool before any new draw, so they can be drawn again
		// in this roll.
		for (int i = 0; i < m_slots.Length; ++i)
		{
			if (!m_slots[i].m_isLocked && m_boosts[i] != HiveBoostId.NONE)
			{
				BoostSystem.Instance.returnSlot(m_boosts[i]);
				m_boosts[i] = HiveBoostId.NONE;
			}
		}
		PlayerSetting setting = PlayerSystem.getInstance().getSetting();
		for (int i = 0; i < m_slots.Length; ++i)
		{
			if (m_slots[i].m_isLocked)
			{
				continue;
			}
			SlotAnimationInfo[] pictures;
			int selected;
			// Checked again for each slot, so a Boost_08 drawn into an earlier slot during this
			// roll also counts.
			bool doomed = System.Array.IndexOf(m_boosts, HiveBoostId.Boost_08) != -1;
			// The first-roll flag is passed only for slot 0.
			m_boosts[i] = BoostSystem.Instance.getNewSlotResult(REEL_PICTURES, i == 0 && !setting.isHiveBoostRolled, doomed, out pictures, out selected);
			m_boostNames[i].text = string.Empty;
			m_slots[i].setFunctionLock(true);
			m_slots[i].startSpin(pictures, selected);
			// Reels stop one after another: three spinning slots stop at 1.0 s, 1.3 s and 1.6 s.
			// m_spinning counts the reels still turning.
			m_slots[i].Invoke("stopSpin", SPIN_TIME + 0.3f * m_spinning++);
		}
		// The flag is saved only after the draws, so the first-roll pick happens once.
		if (!setting.isHiveBoostRolled)
		{
			setting.setHiveBoostRolled();
			setting.Save();
			PlayerSaveSystem.getInstance().Save();
		}
		// With every slot locked nothing spins, so the buttons are enabled at once.
		setButtonsAvailable(m_spinning == 0);
	}

	private void setButtonsAvailable(bool _available)
	{
		m_playButton.setAvailable(_available);
		m_rollButton.setAvailable(_available);
	}

	private void onSlotAnimationDone(int _index)
	{
		m_slots[_index].setFunctionLock(false);
		m_boostNames[_index].text = BoostSystem.Instance.getHiveBoostName(m_boosts[_index]).ToUpper();
		m_boostButtons[_index].setTexture(TileSpriteSheet.Instance.boostTex);
		m_boostButtons[_index].m_filter.mesh.uv = BoostSystem.Instance.getUVsByHiveBoostId(m_boosts[_index]);
		// Play and Roll come back only when the last reel stops.
		if (--m_spinning == 0)
		{
			setButtonsAvailable(true);
		}
	}

	// a slot: locks it (kept by the next roll) or frees it
	private void onBeginGameSlotClick(int _index)
	{
		// The function lock is held while a slot spins and after Play, so the slot cannot be
		// toggled then.
		if (!m_slots[_index].m_funcLock)
		{
			m_slots[_index].toogleLock();
		}
	}

	// the button under a slot: what its boost does
	private void onBeginGameBoostClick(int _index)
	{
		if (m_spinning > 0)
		{
			return;
		}
		PopUpBoostInfo pop = PopUpManager.getInstance().openPop(PopType.POP_BOOST_INFO, PopInsertType.QUEUE) as PopUpBoostInfo;
		pop.setTextMessage(BoostSystem.Instance.getHiveBoostName(m_boosts[_index]).ToUpper(), BoostSystem.Instance.getHiveBoostDescription(m_boosts[_index]).ToUpper());
	}

	// a free re-roll of the slots not locked
	private void onBeginGameRoll()
	{
		if (m_spinning == 0)
		{
			roll();
		}
	}

	protected virtual void onlvlSelectBuyGold()
	{
		PopUpShop pop = PopUpManager.getInstance().openPop(PopType.POP_SHOP, PopInsertType.QUEUE) as PopUpShop;
		pop.setShopTabType(ShopTabType.GOLD);
		pop.setTheCallback(onRefreshFromShop);
		pop.setOpenPlace(PopUpShop.ShopOpenPlace.HIVE_BOOST);
	}

	protected virtual void onlvlSelectPlayGame()
	{
		if (m_spinning > 0)
		{
			return;
		}
		setButtonsAvailable(false);
		// Slots are locked so none can toggle during the scene change.
		System.Array.ForEach(m_slots, _s => _s.setFunctionLock(true));
		GameSystem.endAdvertisementInterstitialPeriod();
		PlayerSystem.getInstance().getGameData().newGame();
		calcBoosts();
		GameSystem.changeScene(Scene.IN_GAME, 0.5f, 0.5f);
	}

	protected virtual void onlvlSelectBack()
	{
		GameSystem.changeScene(Scene.MAIN_MENU, 0.5f, 0.5f);
	}

	protected virtual void calcBoosts()
	{
		PlayerSystem.getInstance().getGameData().resetHiveBoostsVars(m_boosts);
	}
}
