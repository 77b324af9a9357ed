/*
 * Runs the in-game shop popup, which has an item tab and a gold tab of shop entry buttons and
 * shows only the active tab's entries. Buying takes two taps: the first tap marks an entry with a
 * buy icon, and a second tap on the same entry buys it. The free-gold entry opens its own popup
 * instead, and the free-ticket entry plays a rewarded AdColony video. Gold-priced purchases are
 * paid and granted here, and their save waits until the popup closes; cash-priced ones go through
 * ShopSystem's in-app purchase and save at once. After a purchase the callback from setTheCallback
 * runs, and tutorial hooks can lock the UI and reroute single buttons.
 */
using System.Collections;
using UnityEngine;

public class PopUpShop : PopUpBase
{
	/// <summary>
	/// Where the shop was opened from; setOpenPlace stores it in m_openPlace.
	/// </summary>
	public enum ShopOpenPlace
	{
		NONE = 0,
		HIVE_SHOP = 1,
		HIVE_BOOST = 2,
		HIVE_2NDLIFE = 3,
		BLITZ_SHOP = 4,
		BLITZ_BOOST = 5,
		BLITZ_2NDLIFE = 6,
		HIVE_WARP = 7,
		MAIN_MENU = 8
	}

	/// <summary>
	/// Same signature as onInAppPurchasedFinished, the handler passed to triggerInAppPurchase.
	/// </summary>
	public delegate void onInAppPurchasedDone(ShopEntry _shopEntry);

	public ButtonTab m_itemTab;

	public ButtonTab m_goldTab;

	public TextMesh m_txtMsg;

	public LuckyPopInPop m_luckyPopinPop;

	protected GlobalDefination.ShopTabType m_currentType;

	/// <summary>
	/// Entry waiting for its confirming second tap, or NONE when nothing is selected.
	/// </summary>
	protected ShopId m_currentSelectedId;

	protected GlobalDefination.onVoidFunction m_callback;

	protected ShopOpenPlace m_openPlace;

	/// <summary>
	/// Set by gold-priced purchases, which skip saving; closeThePop saves once and clears it.
	/// </summary>
	protected bool m_needSaved;

	public override void readyThePop()
	{
		base.readyThePop();
		// Refreshes every entry and then hides it, so no entry shows until a tab switch or
		// onShowActivePop makes a tab visible again.
		initShopItems();
		m_callback = null;
		m_needSaved = false;
	}

	public void setOpenPlace(ShopOpenPlace _place)
	{
		m_openPlace = _place;
	}

	protected void initShopItems()
	{
		for (int i = 0; i < m_itemTab.transform.childCount; i++)
		{
			m_itemTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().updateShopIcon();
			m_itemTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().updateShopPrice();
			m_itemTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().updateShopDisabledLayer();
			m_itemTab.transform.GetChild(i).gameObject.SetActive(false);
		}
		for (int j = 0; j < m_goldTab.transform.childCount; j++)
		{
			m_goldTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().updateShopIcon();
			m_goldTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().updateShopPrice();
			m_goldTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().updateShopDisabledLayer();
			m_goldTab.transform.GetChild(j).gameObject.SetActive(false);
		}
	}

	public void setTheCallback(GlobalDefination.onVoidFunction _callback)
	{
		m_callback = _callback;
	}

	protected void onShopTabItemClick()
	{
		// Tapping the tab that is already active does nothing, so the current selection and entry
		// states stay as they are.
		if (m_currentType == GlobalDefination.ShopTabType.ITEM)
		{
			return;
		}
		// Switching tabs drops any pending selection, because its button is about to be hidden.
		m_currentSelectedId = ShopId.NONE;
		LogUtil.Log("onShopTabItemClick");
		m_currentType = GlobalDefination.ShopTabType.ITEM;
		m_itemTab.setTexture(true);
		m_goldTab.setTexture(false);
		for (int i = 0; i < m_itemTab.transform.childCount; i++)
		{
			m_itemTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(true);
			m_itemTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().updateScene();
		}
		for (int j = 0; j < m_goldTab.transform.childCount; j++)
		{
			m_goldTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(false);
		}
		checkServicesButtons();
	}

	protected void onShopTabGoldClick()
	{
		if (m_currentType == GlobalDefination.ShopTabType.GOLD)
		{
			return;
		}
		m_currentSelectedId = ShopId.NONE;
		LogUtil.Log("onShopTabGoldClick");
		m_currentType = GlobalDefination.ShopTabType.GOLD;
		m_itemTab.setTexture(false);
		m_goldTab.setTexture(true);
		for (int i = 0; i < m_itemTab.transform.childCount; i++)
		{
			m_itemTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(false);
		}
		for (int j = 0; j < m_goldTab.transform.childCount; j++)
		{
			m_goldTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(true);
		}
		checkServicesButtons();
	}

	protected void onShopItemEntryClick(ShopId _shopId)
	{
		if (m_isAnimating)
		{
			return;
		}
		LogUtil.Log("onShopItemClick: " + _shopId);
		// A tap on the selected entry confirms the purchase and returns. A tap on a different
		// entry only clears the old selection and then handles the new entry as a first tap.
		if (m_currentSelectedId != ShopId.NONE)
		{
			ButtonShopEntry shopButtonWithId = getShopButtonWithId(m_currentSelectedId);
			shopButtonWithId.showBuyIcon(false);
			if (m_currentSelectedId != _shopId)
			{
				m_currentSelectedId = ShopId.NONE;
			}
			else
			{
				onConfirmBuyShopItems(true);
				return;
			}
		}
		ShopEntry shopEntryById = ShopSystem.getInstance().getShopEntryById(_shopId);
		if (shopEntryById.m_shopId == ShopId.GOLD_FREEGOLD)
		{
			PopUpFreeGold popUpFreeGold = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_FREEGOLD, GlobalDefination.PopInsertType.IMMEDIATE) as PopUpFreeGold;
			popUpFreeGold.setTheCallback(onFinishPurchase);
		}
		else if (shopEntryById.m_shopId == ShopId.ITEM_FPTICKET_FREE)
		{
			// The handler is subscribed only when a video is available, and onV4VCResult removes
			// it again, so each video gets exactly one result.
			if (AdColony.IsV4VCAvailable("YOUR_ADCOLONY_ZONE_ID"))
			{
				AdColony.OnV4VCResult += onV4VCResult;
				AudioListener.pause = true;
				GameSystem.m_isWatchingVideo = true;
				AdColony.ShowV4VC(false, "YOUR_ADCOLONY_ZONE_ID");
			}
			else
			{
				PluginAgent.Instance.callDialogBox(string.Empty, StringTable.getString(244), StringTable.getString(49), null, false);
			}
		}
		else if (shopEntryById.m_itemPriceType == ShopPriceType.SOFT && !PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.GOLD, shopEntryById.m_itemPriceAmount))
		{
			PopUpConfirmation popUpConfirmation = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_CONFIRMATION, GlobalDefination.PopInsertType.IMMEDIATE) as PopUpConfirmation;
			popUpConfirmation.setTheCallback(onConfirmGotoGoldTab);
			string text = StringTable.getString(62);
			popUpConfirmation.setTextMessage(text.ToUpper());
		}
		else
		{
			// First tap on an affordable entry: remember it and show its buy icon, waiting for the
			// confirming tap.
			m_currentSelectedId = shopEntryById.m_shopId;
			ButtonShopEntry shopButtonWithId2 = getShopButtonWithId(m_currentSelectedId);
			shopButtonWithId2.showBuyIcon(true);
		}
	}

	private void onV4VCResult(bool _success, string _name, int _amount)
	{
		// Undoes the audio pause and video flag set before ShowV4VC, whether or not the reward was
		// earned.
		AudioListener.pause = false;
		GameSystem.m_isWatchingVideo = false;
		AdColony.OnV4VCResult -= onV4VCResult;
		if (_success)
		{
			StartCoroutine(onV4VCDone());
		}
	}

	private IEnumerator onV4VCDone()
	{
		// The reward is granted only after one fixed-update step has passed.
		yield return new WaitForFixedUpdate();
		PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.FP_EXENTRY, 1);
		PlayerSystem.getInstance().getInventory().Save();
		GAAgent.Instance.sendEvent("Extra", "FreeSpark", "AdColony");
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		m_luckyPopinPop.setTheContents(ItemID.FP_EXENTRY, 1);
		m_luckyPopinPop.startAnimate();
		// onFinishPurchase saves the player again and runs the shop callback.
		onFinishPurchase();
	}

	/// <summary>
	/// Searches the gold tab before the item tab and returns the first button whose id matches, or
	/// null if neither tab has one.
	/// </summary>
	protected ButtonShopEntry getShopButtonWithId(ShopId _id)
	{
		for (int i = 0; i < m_goldTab.transform.childCount; i++)
		{
			ButtonShopEntry component = m_goldTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>();
			if (component.m_shopItemId == _id)
			{
				return component;
			}
		}
		for (int j = 0; j < m_itemTab.transform.childCount; j++)
		{
			ButtonShopEntry component2 = m_itemTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>();
			if (component2.m_shopItemId == _id)
			{
				return component2;
			}
		}
		return null;
	}

	protected void onConfirmGotoGoldTab(bool _ok)
	{
		if (_ok)
		{
			onShopTabGoldClick();
		}
	}

	protected void onConfirmBuyShopItems(bool _ok)
	{
		if (_ok)
		{
			ShopEntry shopEntryById = ShopSystem.getInstance().getShopEntryById(m_currentSelectedId);
			if (shopEntryById.m_itemPriceType == ShopPriceType.SOFT)
			{
				// Gold-priced purchase: the price is taken from gold here, and the item is granted
				// here too.
				PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, -shopEntryById.m_itemPriceAmount);
				LuckyPackEntry[] array = null;
				if (shopEntryById.m_shopId != ShopId.ITEM_LUCKYPACK)
				{
					PlayerSystem.getInstance().getInventory().addItemAmount(shopEntryById.m_itemId, shopEntryById.m_itemAmount);
					// The three entries only feed the lucky-pop display, each showing one of the
					// bought item; the inventory already got the full m_itemAmount above.
					array = new LuckyPackEntry[3];
					for (int i = 0; i < array.Length; i++)
					{
						array[i].m_itemId = shopEntryById.m_itemId;
						array[i].m_itemAmount = 1;
					}
				}
				else
				{
					// A lucky pack grants each randomly chosen entry, and the same array is shown
					// in the lucky pop.
					array = ShopSystem.getInstance().getRandomLuckyPacks(shopEntryById.m_itemAmount);
					for (int j = 0; j < array.Length; j++)
					{
						PlayerSystem.getInstance().getInventory().addItemAmount(array[j].m_itemId, array[j].m_itemAmount);
					}
				}
				if (!TutorialSystem.isTutorialRunning)
				{
					GAAgent.Instance.sendEvent("HiveMode_InGame", "BuyItem", shopEntryById.m_itemName);
				}
				m_luckyPopinPop.setTheContents(array);
				m_luckyPopinPop.startAnimate();
				ShopSystem.getInstance().onBuyShopItemSuccess(m_currentSelectedId);
				ButtonShopEntry shopButtonWithId = getShopButtonWithId(m_currentSelectedId);
				shopButtonWithId.updateShopLimitBuy(true);
				// The save is left to closeThePop through m_needSaved.
				onFinishPurchaseWithoutSave();
			}
			else if (!ShopSystem.getInstance().isShopCanMakePayment)
			{
				string text = StringTable.getString(63);
				PluginAgent.Instance.callDialogBox(string.Empty, text, StringTable.getString(49), null, false);
			}
			else if (GameSystem.getInstance().checkInternetConnection(true))
			{
				ShopSystem.getInstance().triggerInAppPurchase(m_currentSelectedId, onInAppPurchasedFinished);
			}
		}
		// Runs for every answer, including a cancel, so the next tap always starts a new
		// selection.
		m_currentSelectedId = ShopId.NONE;
	}

	/// <summary>
	/// Goes through the tab click handlers, so asking for the tab that is already active changes
	/// nothing.
	/// </summary>
	public void setShopTabType(GlobalDefination.ShopTabType _type)
	{
		if (_type == GlobalDefination.ShopTabType.ITEM)
		{
			onShopTabItemClick();
		}
		else if (_type == GlobalDefination.ShopTabType.GOLD)
		{
			onShopTabGoldClick();
		}
	}

	protected override void onShowActivePop()
	{
		base.onShowActivePop();
		// The lucky pop starts hidden each time the shop appears. Then the entries are shown or
		// hidden to match the tab that was active.
		m_luckyPopinPop.gameObject.SetActive(false);
		if (m_currentType == GlobalDefination.ShopTabType.GOLD)
		{
			for (int i = 0; i < m_goldTab.transform.childCount; i++)
			{
				m_goldTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(true);
			}
			for (int j = 0; j < m_itemTab.transform.childCount; j++)
			{
				m_itemTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(false);
			}
		}
		else if (m_currentType == GlobalDefination.ShopTabType.ITEM)
		{
			for (int k = 0; k < m_goldTab.transform.childCount; k++)
			{
				m_goldTab.transform.GetChild(k).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(false);
			}
			for (int l = 0; l < m_itemTab.transform.childCount; l++)
			{
				m_itemTab.transform.GetChild(l).gameObject.GetComponent<ButtonShopEntry>().setActiveResursively(true);
			}
		}
		checkServicesButtons();
	}

	/// <summary>
	/// Used for purchases that are saved at once: free gold, the video reward and in-app purchases.
	/// </summary>
	protected void onFinishPurchase()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		PlayerSystem.getInstance().saveAfterShop();
		if (m_callback != null)
		{
			m_callback();
		}
	}

	protected void onFinishPurchaseWithoutSave()
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		m_needSaved = true;
		if (m_callback != null)
		{
			m_callback();
		}
	}

	/// <summary>
	/// Locks every tab, entry and the Done button. The colliders of the item tab's info buttons are
	/// destroyed, so later setAvailable calls cannot bring those buttons back.
	/// </summary>
	public void disableAllClickable()
	{
		m_goldTab.setAvailable(false);
		m_itemTab.setAvailable(false);
		for (int i = 0; i < m_goldTab.transform.childCount; i++)
		{
			m_goldTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().setAvailable(false);
		}
		for (int j = 0; j < m_itemTab.transform.childCount; j++)
		{
			m_itemTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().setAvailable(false);
			if (m_itemTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().m_infoButton != null)
			{
				Object.Destroy(m_itemTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().m_infoButton.collider);
			}
		}
		// Transform.Find with a plain name looks only at direct children, so BtnDone must sit
		// directly under the popup.
		base.gameObject.transform.Find("BtnDone").GetComponent<ButtonBasic>().setAvailable(false);
	}

	public void updateAllCashProductPrice()
	{
		for (int i = 0; i < m_goldTab.transform.childCount; i++)
		{
			m_goldTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().updateShopPrice();
		}
		for (int j = 0; j < m_itemTab.transform.childCount; j++)
		{
			m_itemTab.transform.GetChild(j).gameObject.GetComponent<ButtonShopEntry>().updateShopPrice();
		}
	}

	public void setShopIdEnabled(ShopId _shopId, bool _enable)
	{
		ButtonShopEntry shopButtonWithId = getShopButtonWithId(_shopId);
		// Lets a single entry be clicked again after disableAllClickable.
		shopButtonWithId.setAvailable(_enable);
	}

	public Vector3 getShopIdPosition(ShopId _shopId)
	{
		ButtonShopEntry shopButtonWithId = getShopButtonWithId(_shopId);
		// Converts the button's local position through its parent, giving its world position.
		return shopButtonWithId.gameObject.transform.parent.TransformPoint(shopButtonWithId.gameObject.transform.localPosition);
	}

	/// <summary>
	/// Unlocks the Done button, routes its tap to onTutorialCloseShop, and returns its world
	/// position.
	/// </summary>
	public Vector3 setTutorialClosePop()
	{
		ButtonBasic component = base.gameObject.transform.Find("BtnDone").GetComponent<ButtonBasic>();
		component.setAvailable(true);
		component.message = GlobalDefination.ControllerAction.onTutorialCloseShop;
		return base.gameObject.transform.TransformPoint(component.gameObject.transform.localPosition);
	}

	/// <summary>
	/// Unlocks the item tab with its action swapped for the tutorial one, and returns its world
	/// position.
	/// </summary>
	public Vector3 setNextStepClickItemTab()
	{
		m_itemTab.setAvailable(true);
		m_itemTab.message = GlobalDefination.ControllerAction.onTutorialClickItemTab;
		return m_itemTab.transform.position;
	}

	private void onTutorialClickItemTab()
	{
		// Restores the normal tab action first, so later taps on the item tab behave as usual.
		m_itemTab.message = GlobalDefination.ControllerAction.onShopTabItemClick;
		onShopTabItemClick();
		TutorialSystem.getInstance().onTutorialStepFinish(true);
	}

	private void onTutorialCloseShop()
	{
		if (m_callback != null)
		{
			m_callback();
		}
		// closeThePop also writes any save left pending by gold-priced purchases.
		closeThePop();
	}

	private void onInAppPurchasedFinished(ShopEntry _shopEntry)
	{
		if (_shopEntry.m_itemType == ShopItemType.PRODUCT)
		{
			// Only gold gets the booster bonus, which adds half the amount rounded down. For
			// example, 100 becomes 150 and 15 becomes 22.
			int num = _shopEntry.m_itemAmount;
			if (_shopEntry.m_itemId == ItemID.GOLD)
			{
				bool flag = PlayerSystem.getInstance().getSetting().isGoldBoosterOn();
				if (flag)
				{
					num += (int)((float)num * 0.5f);
				}
			}
			m_luckyPopinPop.setTheContents(_shopEntry.m_itemId, num);
			m_luckyPopinPop.startAnimate();
		}
		else
		{
			// Non-product purchases such as boosters show no lucky pop; the service buttons are
			// refreshed instead so their disabled layers match the new settings.
			checkServicesButtons();
		}
		onFinishPurchase();
	}

	public void checkServicesButtons()
	{
		// Each of the three booster entries gets a disabled layer while its setting is on. The
		// second argument is whether the item tab is the visible one. An entry that is not found
		// is skipped.
		ButtonShopEntry buttonShopEntry = getShopButtonWithId(ShopId.ITEM_ENERGYAMP);
		if (buttonShopEntry)
		{
			buttonShopEntry.showDisabledLayer(PlayerSystem.getInstance().getSetting().isEnergyBoosterOn(), m_currentType == GlobalDefination.ShopTabType.ITEM);
		}
		buttonShopEntry = getShopButtonWithId(ShopId.ITEM_MAGNET);
		if (buttonShopEntry)
		{
			buttonShopEntry.showDisabledLayer(PlayerSystem.getInstance().getSetting().isMagnetOn, m_currentType == GlobalDefination.ShopTabType.ITEM);
		}
		buttonShopEntry = getShopButtonWithId(ShopId.ITEM_GOLDBOOST);
		if (buttonShopEntry)
		{
			buttonShopEntry.showDisabledLayer(PlayerSystem.getInstance().getSetting().isGoldBoosterOn(), m_currentType == GlobalDefination.ShopTabType.ITEM);
		}
		// Gold tab icons are refreshed after the service states change.
		for (int i = 0; i < m_goldTab.transform.childCount; i++)
		{
			m_goldTab.transform.GetChild(i).gameObject.GetComponent<ButtonShopEntry>().updateShopIcon();
		}
	}

	protected void onShopCoreWormholeInfoClick()
	{
		PopUpHelp popUpHelp = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_HELP, GlobalDefination.PopInsertType.IMMEDIATE) as PopUpHelp;
		popUpHelp.setPageNum(PopUpHelp.CORE_WORMHOLE_PAGE);
		popUpHelp.setFlipPage(false);
	}

	public void setTxtMsg(string _txt)
	{
		if (m_txtMsg)
		{
			m_txtMsg.text = _txt;
		}
	}

	public override void closeThePop()
	{
		// Writes the save deferred by gold-priced purchases before the base class closes the
		// popup.
		if (m_needSaved)
		{
			m_needSaved = false;
			PlayerSystem.getInstance().saveAfterShop();
		}
		base.closeThePop();
	}
}
