using UnityEngine;
using GlobalDefination;

/// <summary>
/// The Hive mode in-game panel: energy, warp, items, score and level, supreme aliens.
/// Buttons (messagee = this object): item buttons onUiPanelItemClick (ButtonInventory sends its id),
/// warp button onUiPanelWarpClick, gold button onUiPanelGoldClick, setting button openOptionPop.
/// </summary>
public class UiPanel : MonoBehaviour
{
	// inspector: the widgets of the IN_GAME scene
	public BoardSystem m_boardScript;
	public EnergyUi m_energyUi;
	public ScoringScript m_scoringScript;
	public ExpScript m_expScript;
	public ButtonWarp m_warpButton;
	public ButtonInventory[] m_itemButtons;		// one per FRUIT, FORK, K_BUG, SHUFFLE, CONVERTER, G_PLANT
	public HighestAlienPanel m_highestAlienPanel;
	public ButtonBasic m_settingButton;
	public ButtonPlatformGold m_goldButton;
	public GameObject m_floatingPrefab;			// a FloatingObjects for "+gold" (none: no effect)

	// the wormhole's price, as the warp tutorial shows it (TutorialSystem WORMHOLE_INIT, WORMHOLE_01a)
	private const int WARP_GOLD = 1000;
	private const int WARP_ENERGY = 20;
	// a level up's bonus: 20 energy and 50 gold a level (boosters add half)
	private const int LEVEL_UP_ENERGY = 20;
	private const int LEVEL_UP_GOLD = 50;

	protected ItemID m_selectedItemId = ItemID.NONE;
	protected bool m_isLevelUping;
	protected bool m_itemsLocked;
	protected bool m_isInit;
	protected bool m_warpShown;
	protected bool m_pendingWarp;

	protected PlayerInGameState GameData
	{
		get { return PlayerSystem.getInstance().getGameData(); }
	}

	public bool isGameOver
	{
		// a flying supreme alien's wormhole (HighestAlienPanel.onMaxAlienAdded) is a warp to come: the game goes on
		get { return GameData.getEnergyLeftValue() <= 0 && !GameData.isWarpActive() && !m_pendingWarp && !m_highestAlienPanel.isAnyAlienFlySky(); }
	}

	public bool isLevelUping
	{
		get { return m_isLevelUping; }
	}

	public ItemID SelectedItemId
	{
		get { return m_selectedItemId; }
	}

	private void Awake()
	{
		GameSystem.setInGamePanel(this);
	}

	private void Start()
	{
		init();
		m_highestAlienPanel.initAliensPanel();
	}

	// the wormhole's look (mask, tiles in front) follows the game once the board is idle
	private void Update()
	{
		// nothing changes while the board is busy, so the mask and tiles never switch mid-move
		if (m_boardScript == null || !m_boardScript.isInit || !BaseBoardSystem.isAvailableForInput)
		{
			return;
		}
		// a pending warp waits until no item is picked and the press is released, so it never
		// opens mid-drag; it costs no meter
		if (m_pendingWarp && m_selectedItemId == ItemID.NONE && !Input.GetMouseButton(0))
		{
			m_pendingWarp = false;
			turnOnWarp(false);
		}
		// m_warpShown flips only on a change, so each fade runs once per switch
		if (m_warpShown != GameData.isWarpActive())
		{
			m_warpShown = !m_warpShown;
			if (m_warpShown)
			{
				PopUpManager.getInstance().startMaskFadeInWarpPowerUse();
			}
			else
			{
				PopUpManager.getInstance().startMaskFadeOutWarpPowerUse();
				// ButtonWarp.Start takes the collider away while a resumed wormhole is on
				m_warpButton.setAvailable(true);
			}
			m_boardScript.onBoardWormHoleMoveTile(m_warpShown);
			m_warpButton.updateDisplay();
		}
	}

	public void init()
	{
		// the widgets are set up once; the rest runs again for each new game
		if (!m_isInit)
		{
			m_isInit = true;
			m_energyUi.init();
			m_expScript.init();
		}
		m_energyUi.updateEnergyImage();
		m_selectedItemId = ItemID.NONE;
		// the first game keeps the power items locked until its end (BoardSystem.stackTutorialIfAny)
		m_itemsLocked = PlayerSystem.getInstance().getMetaData().getAchievementCounter(AchievementType.GAMECOUNT) == 0;
		foreach (ButtonInventory b in m_itemButtons)
		{
			if (b.m_lockObject != null)
			{
				b.m_lockObject.SetActive(m_itemsLocked && !isDragItem(b.m_correspondingId));
			}
		}
		onRefreshUiPanel();
		m_energyUi.checkEnergyNeedWarn();
	}

	public void setButtonAvailable(bool _available)
	{
		foreach (ButtonInventory b in m_itemButtons)
		{
			b.setAvailable(_available);
		}
		m_warpButton.setAvailable(_available);
		m_settingButton.setAvailable(_available);
		m_goldButton.setAvailable(_available);
	}

	public void onRefreshUiPanel()
	{
		m_energyUi.updateEnergyAmount();
		m_scoringScript.updateScoreAmount();
		m_expScript.updateExpAmount();
		m_expScript.updateLvlAmount();
		m_warpButton.updateDisplay();
		m_goldButton.updateGoldAmount();
		foreach (ButtonInventory b in m_itemButtons)
		{
			b.updateAmount();
			// with none left a tap offers to buy instead of using
			b.m_useType = PlayerSystem.getInstance().getInventory().getItemAmount(b.m_correspondingId) > 0 ? ItemUseType.IUT_USE : ItemUseType.IUT_BUY;
		}
	}

	// the chain of a turn is over
	public void applyTurnCalculation()
	{
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(AchievementType.COMBO, string.Empty, GameData.getComboCount());
		onRefreshUiPanel();
	}

	public void onUpdateEachEndTurn()
	{
		GameData.endTurn();
		onRefreshUiPanel();
	}

	public void onCheckMaxAliensEvolve()
	{
		m_highestAlienPanel.checkAliensEvolve();
		if (PopUpManager.getInstance().hasPopStack() && !PopUpManager.isPopRunning)
		{
			PopUpManager.getInstance().checkNextPop();
		}
	}

	//---------------------------score, experience, level---------------------------
	public void processTileCombinationCalculation(TileScript.CELL_TYPE _oriType, TileScript.CELL_TYPE _newType, int _chainCount)
	{
		int levels = GameData.addCombination(_newType, _chainCount);
		// the score is clamped so the int cast never wraps
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(AchievementType.GAME_SCORE, "ONEGAME", (int)System.Math.Min(GameData.getScoreValue(), int.MaxValue));
		if (levels > 0)
		{
			onLevelUp(levels);
		}
		m_scoringScript.updateScoreAmount();
		m_expScript.updateExpAmount();
		m_expScript.updateLvlAmount();
	}

	protected void onLevelUp(int _levels)
	{
		int level = GameData.getLvlValue();
		// each level gives 20 energy and 50 gold times that level, counting down from the new one;
		// reaching level 5 by 2 levels gives 40 energy and 50*5 + 50*4 = 450 gold
		int energy = LEVEL_UP_ENERGY * _levels;
		int gold = 0;
		for (int i = 0; i < _levels; i++)
		{
			gold += LEVEL_UP_GOLD * (level - i);
		}
		// boosters add integer halves: 450 gold gives 225 more, 45 gives 22
		int energy2 = PlayerSystem.getInstance().getSetting().isEnergyBoosterOn() ? energy / 2 : 0;
		int gold2 = PlayerSystem.getInstance().getSetting().isGoldBoosterOn() ? gold / 2 : 0;
		GameData.addEnergyLeftValue(energy + energy2);
		PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, gold + gold2);
		PlayerSystem.getInstance().getMetaData().addIntoAchievement(AchievementType.COLLECT_GOLD, string.Empty, gold + gold2);
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(AchievementType.HIVE_LEVEL, string.Empty, level);
		if (_levels >= 2)
		{
			PlayerSystem.getInstance().getMetaData().addIntoAchievement(AchievementType.RISE_2_LEVEL);
		}
		// stays true until the level-up pop closes
		m_isLevelUping = true;
		PopUpLevelUp pop = PopUpManager.getInstance().openPop(PopType.POP_LEVEL_UP, PopInsertType.QUEUE) as PopUpLevelUp;
		// base and booster amounts are shown apart
		pop.setPopUpText(level, energy, gold, energy2, gold2);
		pop.setCloseCallback(onLevelUpDone);
		onRefreshUiPanel();
		m_energyUi.checkEnergyNeedWarn();
	}

	// the pop is gone: a tutorial step skipped meanwhile runs now
	private void onLevelUpDone()
	{
		m_isLevelUping = false;
		if (TutorialSystem.isTutorialRunning)
		{
			TutorialSystem.getInstance().launchTutorialSteps();
		}
	}

	// ALIEN_08 flies to the supreme aliens' shelf, FRUIT_05 and a combined bot fly to their item button, combined mines vanish
	public bool checkTileReachTop(TileScript.CELL_TYPE _type, out Vector3 _uiLoc, out bool _movingOut)
	{
		// true means the tile is handled here; _movingOut tells whether it flies to _uiLoc
		_uiLoc = Vector3.zero;
		_movingOut = true;
		ItemID item = ItemID.NONE;
		switch (_type)
		{
		case TileScript.CELL_TYPE.ALIEN_08:
			_uiLoc = m_highestAlienPanel.generateMaxAlien();
			return true;
		case TileScript.CELL_TYPE.FRUIT_05:
			item = ItemID.FRUIT;
			break;
		case TileScript.CELL_TYPE.COMBINED_FREEZEDBUG:
			item = ItemID.FORK;
			break;
		case TileScript.CELL_TYPE.COMBINED_MINED:
			// combined mines count as handled but fly nowhere
			_movingOut = false;
			return true;
		default:
			_movingOut = false;
			return false;
		}
		// the item is counted before the tile reaches its button
		PlayerSystem.getInstance().getInventory().addItemAmount(item, 1);
		_uiLoc = getItemButtonLocation(item);
		return true;
	}

	public void showEndGame()
	{
		m_energyUi.updateEndGame();
		setButtonAvailable(false);
	}

	//---------------------------energy and warp---------------------------
	public void reduceEnergy(int _amount)
	{
		GameData.useEnergy(_amount);
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(AchievementType.ENERGY_USED, "ONEGAME", GameData.getEnergyUsedValue());
		m_energyUi.updateEnergyAmount();
		m_energyUi.checkEnergyNeedWarn();
	}

	public void addWarpCount(int _amount)
	{
		GameData.addWarpCount(_amount);
		m_warpButton.updateDisplay();
	}

	// a wormhole move costs 1, the magnet 2
	public void applyUseWarpPower(bool _magnet)
	{
		GameData.useWarpPower(_magnet ? 2 : 1);
		// the one-game counter is set, the overall one grows by one
		PlayerSystem.getInstance().getMetaData().setIntoAchievement(AchievementType.WORMHOLE_USED, "ONEGAME", GameData.WarpPowerUseCount);
		PlayerSystem.getInstance().getMetaData().addIntoAchievement(AchievementType.WORMHOLE_USED);
		m_warpButton.updateDisplay();
	}

	// a supreme alien's reward pop closed while the warp was off: it opens once the board is idle
	public void onMaxAlienUseWarp()
	{
		m_pendingWarp = true;
	}

	protected void turnOnWarp(bool _spendMeter)
	{
		// _spendMeter is true only when the full meter opens it; a bought or rewarded warp passes
		// false
		GameData.activateWarp(_spendMeter);
		m_boardScript.activateWarpPower();
		m_warpButton.updateDisplay();
	}

	public void setWarpButtonClickable()
	{
		m_warpButton.setAvailable(true);
	}

	// warp on: the magnet (when bought); full meter: open it; else offer to buy it
	private void onUiPanelWarpClick()
	{
		if (GameData.isWarpActive())
		{
			if (PlayerSystem.getInstance().getSetting().isMagnetOn)
			{
				m_boardScript.triggerMagnet();
			}
			return;
		}
		// during the warp tutorial a tap only moves the tutorial on
		if (TutorialSystem.isTutorialRunning && !PlayerSystem.getInstance().getSetting().isWarpTutorialDone)
		{
			TutorialSystem.getInstance().onTutorialStepFinish();
			return;
		}
		if (GameData.isWarpEnabled())
		{
			turnOnWarp(true);
			return;
		}
		PopUpBuyWormholeConfirmation pop = PopUpManager.getInstance().openPop(PopType.POP_BUYWARP_CONFIRMATION, PopInsertType.QUEUE) as PopUpBuyWormholeConfirmation;
		pop.setTextMessage(StringTable.getString(29).ToUpper(), StringTable.getString(30).ToUpper(), WARP_GOLD, WARP_ENERGY);
		pop.setTheCallback(onBuyWarpConfirmation);
	}

	private void onBuyWarpConfirmation(bool _yes)
	{
		if (!_yes)
		{
			return;
		}
		// nothing is taken until both gold and energy are enough; short of gold opens the gold
		// shop, short of energy only plays an error sound
		if (!PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.GOLD, WARP_GOLD))
		{
			openShop(PopType.POP_SHOP_NOT_ENOUGH_GOLD, ShopTabType.GOLD, PopUpShop.ShopOpenPlace.HIVE_WARP).setTxtMsg(StringTable.getString(77).ToUpper());
			return;
		}
		if (GameData.getEnergyLeftValue() < WARP_ENERGY)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ERROR_TILE);
			return;
		}
		// a negative amount takes the gold away
		PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, -WARP_GOLD);
		reduceEnergy(WARP_ENERGY);
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		turnOnWarp(false);
		onRefreshUiPanel();
		TutorialSystem.buyWormholeCheckTutorial();
	}

	//---------------------------items and gold---------------------------
	protected static bool isDragItem(ItemID _itemId)
	{
		return _itemId == ItemID.FRUIT || _itemId == ItemID.FORK;
	}

	protected PopUpShop openShop(PopType _popType, ShopTabType _tab, PopUpShop.ShopOpenPlace _place)
	{
		PopUpShop shop = PopUpManager.getInstance().openPop(_popType, PopInsertType.QUEUE) as PopUpShop;
		shop.setShopTabType(_tab);
		shop.setOpenPlace(_place);
		// the panel refreshes when the shop closes, so bought items and gold show at once
		shop.setTheCallback(onRefreshUiPanel);
		return shop;
	}

	public void removeItemLockedSign()
	{
		m_itemsLocked = false;
		foreach (ButtonInventory b in m_itemButtons)
		{
			if (b.m_lockObject != null)
			{
				b.m_lockObject.SetActive(false);
			}
		}
		onRefreshUiPanel();
	}

	public void addMoneyEffect(string _amount)
	{
		if (m_floatingPrefab == null)
		{
			return;
		}
		GameObject effect = Instantiate(m_floatingPrefab, m_goldButton.transform.position, Quaternion.identity) as GameObject;
		FloatingObjects floating = effect.GetComponent<FloatingObjects>();
		floating.setFloatingText("+" + _amount);
		floating.setPicture(FloatingType.GOLD);
		floating.startAnimate();
	}

	/// <summary>
	/// An item button pressed: none left offers the shop; FRUIT and FORK are dragged onto the board,
	/// the others ask at once (after their first-tap intro).
	/// </summary>
	public void onUiPanelItemClick(ItemID _itemId)
	{
		// locked items ignore taps, except the drag items
		if (m_boardScript == null || !m_boardScript.isInit || (m_itemsLocked && !isDragItem(_itemId)))
		{
			return;
		}
		if (PlayerSystem.getInstance().getInventory().getItemAmount(_itemId) <= 0)
		{
			// an empty item in a tutorial moves the step on instead of offering the shop
			if (TutorialSystem.isTutorialRunning)
			{
				TutorialSystem.getInstance().onTutorialStepFinish();
				return;
			}
			PopUpConfirmation pop = PopUpManager.getInstance().openPop(PopType.POP_NOT_ENOUGH_CONFIRMATION, PopInsertType.QUEUE) as PopUpConfirmation;
			pop.setTextMessage(string.Format(StringTable.getString(12), PlayerSystem.getInstance().getInventory().getItemName(_itemId)).ToUpper());
			pop.setTheCallback(onNotEnoughItemConfirmation);
			return;
		}
		// a first tap that shows the item's intro uses the item not at all
		if (!isDragItem(_itemId) && TutorialSystem.checkIntroPowerItemsTutorial(_itemId))
		{
			return;
		}
		// kept until the confirmation answers or setUseItemEmpty clears it
		m_selectedItemId = _itemId;
		if (isDragItem(_itemId))
		{
			m_boardScript.dragItem(_itemId);
		}
		else
		{
			onCheckConfirmationDragItemUsed();
		}
	}

	private void onNotEnoughItemConfirmation(bool _yes)
	{
		if (_yes)
		{
			openShop(PopType.POP_SHOP, ShopTabType.ITEM, PopUpShop.ShopOpenPlace.HIVE_SHOP);
		}
	}

	private void onUiPanelGoldClick()
	{
		openShop(PopType.POP_SHOP, ShopTabType.GOLD, PopUpShop.ShopOpenPlace.HIVE_SHOP);
	}

	private void openOptionPop()
	{
		PopUpManager.getInstance().openPop(PopType.POP_OPTION, PopInsertType.QUEUE);
	}

	// _buyMode: a tap (none left) rather than a press that picks the item up
	public void setIventoryButtonAvailable(ItemID _itemId, bool _buyMode)
	{
		foreach (ButtonInventory b in m_itemButtons)
		{
			if (b.m_correspondingId == _itemId)
			{
				b.setAvailable(true);
				b.m_useType = _buyMode ? ItemUseType.IUT_BUY : ItemUseType.IUT_USE;
			}
		}
	}

	// the confirmation is the last pop (the tutorial sets its own callback on it)
	public void onCheckConfirmationDragItemUsed()
	{
		PopUpConfirmation pop = PopUpManager.getInstance().openPop(PopType.POP_CONFIRMATION, PopInsertType.QUEUE) as PopUpConfirmation;
		pop.setTextMessage((PlayerSystem.getInstance().getInventory().getItemName(m_selectedItemId) + "?").ToUpper());
		pop.setTheCallback(onUseItemConfirmation);
	}

	public void setUseItemEmpty()
	{
		m_selectedItemId = ItemID.NONE;
	}

	private void onUseItemConfirmation(bool _yes)
	{
		if (!_yes)
		{
			m_boardScript.releaseFromDragItem();
			return;
		}
		// the selection is cleared before useItem runs
		ItemID item = m_selectedItemId;
		m_selectedItemId = ItemID.NONE;
		PlayerSystem.getInstance().getInventory().addItemAmount(item, -1);
		m_boardScript.useItem(item);
		onRefreshUiPanel();
		// saved right after the item is spent
		PlayerSystem.getInstance().saveAfterShop();
		TutorialSystem.checkUsePowerItemsTutorial(item);
	}

	//---------------------------places the tutorial points at---------------------------
	public Vector3 getEnergyLocation()
	{
		return m_energyUi.getTextLocation();
	}

	public Vector3 getItemButtonLocation(ItemID _itemId)
	{
		foreach (ButtonInventory b in m_itemButtons)
		{
			if (b.m_correspondingId == _itemId)
			{
				return b.transform.position;
			}
		}
		// Vector3.zero when no button has that id
		return Vector3.zero;
	}

	public Vector3 getWarpButtonPosition()
	{
		return m_warpButton.transform.position;
	}

	public Vector3 getSettingButtonPosition()
	{
		return m_settingButton.transform.position;
	}

	public Vector3 getGoldButtonClickPosition()
	{
		return m_goldButton.transform.position;
	}
}
