/*
 * Runs the pre-game screen of the fast-pace mode: the player picks passive powers into a fixed set
 * of slots and at most one active power, sees their summed gold price, and spends one entry or
 * extra entry to start. Entries regenerate on a 1200-second clock whose start is saved as ticks in
 * the player settings; Update counts it down and updateCurrentFPEntry credits whole elapsed
 * periods from the wall clock. initPowerSelections must run before onRefreshPowerSelections, which
 * reads the catalogue and selection lists built there. m_goldAmount is an accumulator that every
 * caller zeroes before onRefreshPowerSelections adds each selected price. On play, calcBoosts
 * hands the selection to FastPaceBackEnd before fadeOutLastSpark changes scene.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FastPaceSelection : BeginGame 
{
	
	//------------------
	public ButtonPowerSelectionEntry[] m_selectedPowerUps;
	/// <summary>
	/// Passive power buttons; each carries the m_powerSelectionId that
	/// findPowerSelectionButtonFromId matches on.
	/// </summary>
	public List<ButtonPowerSelectionEntry> m_powerItems;
	public TextMesh m_cost;
	public Material m_fontNormal;
	public Material m_fontWarning;
	public TextMesh m_name;
	public TextMesh m_desc;
	
	/// <summary>
	/// Catalogue from FastPacePowerUps; indices from findPowerSelectionFromId point into this list.
	/// </summary>
	protected List<PowerSelectionStruct> m_powerSelections;
	/// <summary>
	/// One entry per passive slot, with NONE marking an empty slot; its length comes from
	/// FastPaceBackEnd.Instance.PassivePowerUpIds and is only overwritten here, never grown or
	/// shrunk.
	/// </summary>
	protected List<PowerSelection> m_selectedPowerIds;
	protected int m_goldAmount;


	//--------------------------------------------
	// Active Power
	public ButtonPowerSelectionEntry m_selectedActivePowerUp;
	public List<ButtonPowerSelectionEntry> m_activePowerItems;
	//--------------------------------------------
	// Extra Entry
	public ButtonWithText m_btnExEntry;
	//--------------------------------------------
	// FP Entry
	public BasicSpriteSetup[] m_entryTickets;
	/// <summary>
	/// Shows the countdown to the next entry as mm:ss, or "--:--" while the clock is stopped.
	/// </summary>
	public TextMesh m_entryTimer;
	protected float m_nextEntryTime;
	/// <summary>
	/// False while the entry count is at its maximum, which freezes the countdown in Update.
	/// </summary>
	protected bool m_isUpdateEntryTimeNeeded;

	public ButtonBasic m_startButton;
	//--------------------------------------------


	protected PowerSelection m_selectedActivePowerId;

	/// <summary>
	/// Set in initEntry to the entry count held at that moment.
	/// </summary>
	public int m_currentSparkCount;

	/// <summary>
	/// Instantiated as a child overlay on each power button that is locked for the current game
	/// count.
	/// </summary>
	public GameObject m_powerLockedPrefab;

	private void Start()
	{
		MonoSingleton<AudioManager>.Instance.PlayBGM(true, 0.6f);
		// The catalogue and button states must exist before the slot refresh below reads them.
		initPowerSelections();
		onRefresh();	
		// Zeroed after the base refresh and before onRefreshPowerSelections, which adds prices
		// onto it.
		m_goldAmount = 0;
		m_currentSparkCount = 0;

		onRefreshPowerSelections();

		initEntry();

		m_instance = this;
	}

	private void Update()
	{
		// The countdown only drives the display; each time it reaches zero, updateCurrentFPEntry
		// recomputes from the saved timestamp and plays the new-ticket effect.
		if(m_isUpdateEntryTimeNeeded)
		{
			m_nextEntryTime -= Time.deltaTime;
			if(m_nextEntryTime <= 0) 
			{
				updateCurrentFPEntry();
			}
			
			updateEntryTimer();
		}
	}

	private void OnApplicationPause(bool _isPause)
	{
		// Frame time does not count the paused interval, so on resume the entry state is
		// recomputed from the wall clock without the animation, and every ticket is redrawn.
		if(!_isPause && m_isUpdateEntryTimeNeeded)
		{
			updateCurrentFPEntry(true);
			updateEntryTimer();
			updateEntryCount();
		}
	}

	protected void initEntry()
	{
		// Set first because updateCurrentFPEntry only recomputes while this flag is true; it
		// clears the flag again if the entries are full.
		m_isUpdateEntryTimeNeeded = true;
		updateCurrentFPEntry(true);
		updateExtraEntry();
		updateEntryTimer();
		updateEntryCount();
		m_currentSparkCount = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.FP_ENTRY);
	}

	protected void updateCurrentFPEntry(bool _isInit = false)
	{
		if(m_isUpdateEntryTimeNeeded)
		{
			System.DateTime currentTime = DateTime.UtcNow;
			// The saved setting holds DateTime ticks in UTC, matching the UtcNow it is compared
			// with.
			System.DateTime entryTime = new System.DateTime(PlayerSystem.getInstance().getSetting().getFPEntryTimer());
			
			float timeDifferenceInSeconds = (float)currentTime.Subtract(entryTime).TotalSeconds;
			
			LogUtil.Log("different Time: " + timeDifferenceInSeconds);
			
			// Example: 2700 s elapsed gives 2 entries and m_nextEntryTime = 1200 - 300 = 900; the
			// saved start moves forward 2400 s so the 300 leftover seconds carry into the next
			// period. Exactly 1200 s falls to the else branch with 0 remaining.
			if(timeDifferenceInSeconds > 1200f)
			{
				int generatedEntry = (int)(timeDifferenceInSeconds / 1200f);
				m_nextEntryTime = 1200f - timeDifferenceInSeconds % 1200f;
				
				PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.FP_ENTRY, generatedEntry);
				PlayerSystem.getInstance().getInventory().Save();

				entryTime = entryTime.AddSeconds(generatedEntry * 1200);
				PlayerSystem.getInstance().getSetting().setFPEntryTimer(entryTime.Ticks);
				PlayerSystem.getInstance().getSetting().Save();

				// Skipped on init and resume, where updateEntryCount redraws all tickets instead
				// of animating one.
				if(!_isInit)
					StartCoroutine(startSparkGenerateEffect());
			}
			else
			{
				// A saved start that lies in the future makes the difference negative and this
				// value exceeds 1200. Example: -90000 s gives 91200, which is capped to 86400
				// while a punishment timer is saved 85200 s ahead.
				m_nextEntryTime = 1200f - timeDifferenceInSeconds;
				LogUtil.Log("next Entry Time: " + m_nextEntryTime);
				if(m_nextEntryTime > 86400f)
				{
					m_nextEntryTime = 86400f;

					PlayerSystem.getInstance().getSetting().setPunishmentTimer(System.DateTime.UtcNow.AddSeconds(85200d).Ticks);
					PlayerSystem.getInstance().getSetting().Save();
					PlayerSaveSystem.getInstance().Save();
				}
			}
		}
		
		
		
		// Whatever branch ran above, the entry maximum decides whether the clock keeps running; at
		// maximum it is parked at a full 1200-second period.
		if(!PlayerSystem.getInstance().getInventory().isItemReachMax(ItemID.FP_ENTRY))
		{
			m_isUpdateEntryTimeNeeded = true;
		}
		else
		{
			m_isUpdateEntryTimeNeeded = false;
			m_nextEntryTime = 1200f;
		}
	}

	IEnumerator startSparkGenerateEffect()
	{
		// Makes the newest ticket, at index count - 1, visible and animates it in; when several
		// entries arrive at once only that last one animates, and the count must be between 1 and
		// m_entryTickets.Length.
		int newEntryCount = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.FP_ENTRY);

		m_entryTickets[newEntryCount - 1].gameObject.SetActive(true);

		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_ADD_SPARK);

		iTween.FadeFrom(m_entryTickets[newEntryCount - 1].gameObject, 0.0f, 0.5f);
		iTween.ScaleFrom(m_entryTickets[newEntryCount - 1].gameObject, m_entryTickets[newEntryCount - 1].gameObject.transform.localScale * 1.2f, 0.5f);
		yield return null;
	}

	private void updateEntryCount()
	{
		// Ticket i shows when i is below the count; with 3 entries, tickets 0, 1 and 2 show.
		int currentEntry = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.FP_ENTRY);
		
		for(int i = 0; i < m_entryTickets.Length; i++)
			m_entryTickets[i].gameObject.SetActive(i < currentEntry);
	}

	protected void updateEntryTimer()
	{
		// Minutes are not wrapped into hours: 900 s shows "15:00" and the 86400 cap shows
		// "1440:00".
		if(m_isUpdateEntryTimeNeeded)
			m_entryTimer.text = string.Format("{0:00}:{1:00}", Mathf.Floor(m_nextEntryTime /60), Mathf.Floor(m_nextEntryTime % 60));
		else
			m_entryTimer.text = "--:--";
	}

	protected void openOptionPop()
	{
		PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_OPTION, GlobalDefination.PopInsertType.QUEUE);
	}

	protected override void onRefreshFromShop()
	{
		// The shop may have changed gold, entries and extra entries, so the price is rebuilt from
		// zero and both counters are redrawn before the base refresh.
		m_goldAmount = 0;
		updateExtraEntry();
		onRefreshPowerSelections();
		base.onRefreshFromShop();
	}

	protected void updateExtraEntry()
	{
		int count = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.FP_EXENTRY);
		// Extra entries are shown as "+N" on their button.
		m_btnExEntry.setTextStr(string.Format("+{0}", count));
	}
//==================================================================================
	
	protected void initPowerSelections()
	{
		// Button state depends on the achievement game counter: above 1 restores earlier
		// selections, exactly 1 locks only the powers isPowerLockedInSecondGame flags, and 0 or
		// less locks every button.
		m_powerSelections = new List<PowerSelectionStruct>();
		m_powerSelections.AddRange(FastPacePowerUps.getAllFastPacePowerSelections());
		
		m_selectedPowerIds = new List<PowerSelection>();
		m_selectedPowerIds.AddRange(FastPaceBackEnd.Instance.PassivePowerUpIds);

		int gameCounter = PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.FP_GAMECOUNT, string.Empty);
		
		for(int i = 0; i < m_powerItems.Count; i++)
		{   int __index = findPowerSelectionFromId(m_powerItems[i].m_powerSelectionId);
			// A button whose id is not in the catalogue keeps its default look and is never
			// locked.
			if(__index == -1) continue;
			
			m_powerItems[i].setTextureByName(m_powerSelections[__index].m_powerTexStr);
			m_powerItems[i].setText(m_powerSelections[__index].m_priceAmount.ToString("N0"));

			if(gameCounter > 1)
			{
				m_powerItems[i].setSelected(m_selectedPowerIds.FindIndex(ni => ni == m_powerItems[i].m_powerSelectionId) != -1);
			}
			else if(gameCounter == 1)
			{
				if(FastPacePowerUps.isPowerLockedInSecondGame(m_powerItems[i].m_powerSelectionId))
				{
					m_powerItems[i].setButtonDisabled();
					GameObject gameObj = GameObject.Instantiate(m_powerLockedPrefab) as GameObject;
					gameObj.transform.parent = m_powerItems[i].gameObject.transform;
					// The overlay sits at z -1 in the button's space, in front of the button face.
					gameObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				}
			}
			else
			{
				m_powerItems[i].setButtonDisabled();
				GameObject gameObj = GameObject.Instantiate(m_powerLockedPrefab) as GameObject;
				gameObj.transform.parent = m_powerItems[i].gameObject.transform;
				gameObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			}
		}

		// The active choice is restored from the back end, like the passive slot ids above.
		m_selectedActivePowerId = FastPaceBackEnd.Instance.ActivePowerUpId;
		for(int i = 0; i < m_activePowerItems.Count; i ++)
		{
			int _index = findPowerSelectionFromId(m_activePowerItems[i].m_powerSelectionId);
			if(_index == -1) continue;
			
			m_activePowerItems[i].setTextureByName(m_powerSelections[_index].m_powerTexStr);
			m_activePowerItems[i].setText(m_powerSelections[_index].m_priceAmount.ToString("N0"));

			if(gameCounter > 1)
			{
				m_activePowerItems[i].setSelected(m_activePowerItems[i].m_powerSelectionId == m_selectedActivePowerId);
			}
			else if(gameCounter == 1)
			{
				if(FastPacePowerUps.isPowerLockedInSecondGame(m_activePowerItems[i].m_powerSelectionId))
				{
					m_activePowerItems[i].setButtonDisabled();
					GameObject gameObj = GameObject.Instantiate(m_powerLockedPrefab) as GameObject;
					gameObj.transform.parent = m_activePowerItems[i].gameObject.transform;
					gameObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
				}
			}
			else
			{
				m_activePowerItems[i].setButtonDisabled();
				GameObject gameObj = GameObject.Instantiate(m_powerLockedPrefab) as GameObject;
				gameObj.transform.parent = m_activePowerItems[i].gameObject.transform;
				gameObj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			}
		}
		setDefaultText();
	}
	
	protected void setDefaultText()
	{
		setText(string.Empty, StringTable.getString((int)StringTable.StringEnum.FASTPACE_SELECT_POWERUP));
	}
	
	protected void onRefreshPowerSelections()
	{
		// The active slot shows only for an id other than NONE that is found in the catalogue;
		// only shown powers add to the price.
		if(m_selectedActivePowerId != PowerSelection.NONE)
		{
			int _index = findPowerSelectionFromId(m_selectedActivePowerId);
			if(_index != -1)
			{
				m_selectedActivePowerUp.gameObject.SetActive(true);
				m_selectedActivePowerUp.setTextureByName(m_powerSelections[_index].m_powerTexStr);
				m_selectedActivePowerUp.m_powerSelectionId = m_selectedActivePowerId;
				m_goldAmount += m_powerSelections[_index].m_priceAmount;
			}
			else
			{
				m_selectedActivePowerUp.gameObject.SetActive(false);
			}
		}
		else
		{
			m_selectedActivePowerUp.gameObject.SetActive(false);
		}


		int i = 0;
		// Slot display i mirrors m_selectedPowerIds[i]; the loop below hides any display past the
		// end of that list.
		for(i = 0; i < m_selectedPowerIds.Count; i++)
		{
			if(m_selectedPowerIds[i] != PowerSelection.NONE)
			{
				int _index = findPowerSelectionFromId(m_selectedPowerIds[i]);
				if(_index != -1)
				{
					m_selectedPowerUps[i].gameObject.SetActive(true);
					m_selectedPowerUps[i].setTextureByName(m_powerSelections[_index].m_powerTexStr);
					m_selectedPowerUps[i].m_powerSelectionId = m_selectedPowerIds[i];
					m_goldAmount += m_powerSelections[_index].m_priceAmount;
				}
				else
				{
					m_selectedPowerUps[i].gameObject.SetActive(false);
				}
			}
			else
			{
				m_selectedPowerUps[i].gameObject.SetActive(false);
			}
		}
		
		for(; i < m_selectedPowerUps.Length; i++)
		{
			m_selectedPowerUps[i].gameObject.SetActive(false);
		}

		// Example: passives at 500 and 1,000 plus an active at 2,000 total 3,500, formatted with
		// group separators and drawn in the warning material if the player's gold is short.
		m_cost.text = m_goldAmount.ToString("N0");
		if(PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.GOLD, m_goldAmount))
		{
			m_cost.renderer.material = m_fontNormal;
		}
		else
		{
			m_cost.renderer.material = m_fontWarning;
		}
	}

	protected void onlvlClickPowerSelections(PowerSelection _id)
	{
		// Active powers act as one slot: clicking the chosen one clears it, clicking any while
		// none is chosen selects it, and clicking a different one while another is chosen changes
		// nothing but the text.
		if(isActivePowerId(_id))
		{
			int _index = findPowerSelectionFromId(_id);
			//if Click on the selected one
			if(m_selectedActivePowerId == _id)
			{
				onlvlClickSelectedPower(_id);
			}
			//if nothing is selected
			else if(m_selectedActivePowerId == PowerSelection.NONE)
			{
				int _activePowerSelectionIndex = findActivePowerSelectionButtonFromId(_id);
				m_selectedActivePowerId = _id;
				m_activePowerItems[_activePowerSelectionIndex].setSelected(true);
				m_goldAmount = 0;
				
				onRefreshPowerSelections();
			}
			
			// Runs after a deselect too, so the power's text replaces the default text that
			// onlvlClickSelectedPower set.
			if(_index != -1)
			{
				setText(m_powerSelections[_index].m_powerName, m_powerSelections[_index].m_powerDesc);
			}
		}
		else
		{
			int _index = findPowerSelectionFromId(_id);
			
			bool _exits = false; 
			
			
			// Yields the first empty slot, or -1 with _exits true when already chosen, or -1 when
			// every slot is full, in which case only the text changes.
			int _alreadySelectedIndex = checkAvailableSlot(_id, out _exits);
			
			//Already selected
			if(_exits)
			{
				onlvlClickSelectedPower(_id);
			}
			else if(_alreadySelectedIndex != -1)
			{
				int _powerSelectionIndex = findPowerSelectionButtonFromId(_id);
				m_powerItems[_powerSelectionIndex].setSelected(true);
				m_selectedPowerIds[_alreadySelectedIndex] = _id;
				m_goldAmount = 0;
				
				onRefreshPowerSelections();
			}
			
			
			if(_index != -1)
			{
				setText(m_powerSelections[_index].m_powerName, m_powerSelections[_index].m_powerDesc);
			}
		}
	}
	
	protected void onlvlClickSelectedPower(PowerSelection _id)
	{
		if(isActivePowerId(_id))
		{
			int _index = findActivePowerSelectionButtonFromId(_id);
			m_activePowerItems[_index].setSelected(false);
			// Unselects the button, empties the slot and rebuilds the price from zero.
			clearSlot(_id, true);
			m_goldAmount = 0;
			
			onRefreshPowerSelections();
			
			setDefaultText();
		}
		else
		{
			int _index = findPowerSelectionButtonFromId(_id);
			m_powerItems[_index].setSelected(false);
			clearSlot(_id);
			m_goldAmount = 0;
			
			onRefreshPowerSelections();
			
			setDefaultText();
			
		}
		
		
	}
	
	protected void clearSlot(PowerSelection _id, bool _active = false)
	{
		// An active id clears the single active slot; a passive id clears every slot that holds
		// it.
		if(_active)
		{
			m_selectedActivePowerId = PowerSelection.NONE;
		}
		else
		{
			for(int i = 0; i < m_selectedPowerIds.Count; i++)
			{
				if(m_selectedPowerIds[i] == _id)
					m_selectedPowerIds[i] = PowerSelection.NONE;
			}
		}
	}

	protected override void onlvlSelectBuyGold()
	{
		// Opens the shop on its gold tab; onRefreshFromShop redraws prices and entries when the
		// shop reports back.
		PopUpShop pop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_FASTPACE_SHOP, GlobalDefination.PopInsertType.QUEUE) as PopUpShop;
		pop.setShopTabType(GlobalDefination.ShopTabType.GOLD);
		pop.setTheCallback(onRefreshFromShop);
		pop.setOpenPlace(PopUpShop.ShopOpenPlace.BLITZ_SHOP);
	}

	protected void onFastPaceClickBuyTicket()
	{
		// Same shop on the item tab, for buying entries.
		PopUpShop pop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_FASTPACE_SHOP, GlobalDefination.PopInsertType.QUEUE) as PopUpShop;
		pop.setShopTabType(GlobalDefination.ShopTabType.ITEM);
		pop.setTheCallback(onRefreshFromShop);
		pop.setOpenPlace(PopUpShop.ShopOpenPlace.BLITZ_SHOP);
	}
	
	
	protected override void onlvlSelectPlayGame()
	{
		// The price is recomputed before the checks so the gold test and the deduction below use
		// the current selection.
		m_goldAmount = 0;
		onRefreshPowerSelections();
		bool hasEnoughEntry = PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.FP_ENTRY, 1);
		bool hasEnoughExEntry = PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.FP_EXENTRY, 1);
		bool hasEnoughGold = PlayerSystem.getInstance().getInventory().isItemEnough(ItemID.GOLD, m_goldAmount);
		
		// Missing entries of both kinds is checked before gold, so a player short of both sees
		// only the entry shop.
		if(!hasEnoughEntry && !hasEnoughExEntry)
		{
			setText(string.Empty, StringTable.getString((int)StringTable.StringEnum.NOT_ENOUGH_TICKET), true);
			
			PopUpShop popShop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_SHOP_NOT_ENOUGH_SPARK, GlobalDefination.PopInsertType.QUEUE) as PopUpShop;
			popShop.setShopTabType(GlobalDefination.ShopTabType.GOLD);
			popShop.setTheCallback(onRefreshFromShop);
			popShop.setTxtMsg(StringTable.getString((int)StringTable.StringEnum.NOT_ENOUGH_TICKET).ToUpper());
			popShop.setOpenPlace(PopUpShop.ShopOpenPlace.BLITZ_BOOST);
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ERROR_TILE);
		}
		else if(!hasEnoughGold)
		{
			setText(string.Empty, StringTable.getString((int)StringTable.StringEnum.NOT_ENOUGH_GOLD_), true);
			
			PopUpShop popShop = PopUpManager.getInstance().openPop(GlobalDefination.PopType.POP_SHOP_NOT_ENOUGH_GOLD, GlobalDefination.PopInsertType.QUEUE) as PopUpShop;
			popShop.setShopTabType(GlobalDefination.ShopTabType.GOLD);
			popShop.setTheCallback(onRefreshFromShop);
			popShop.setTxtMsg(StringTable.getString((int)StringTable.StringEnum.NOT_ENOUGH_GOLD_).ToUpper());
			popShop.setOpenPlace(PopUpShop.ShopOpenPlace.BLITZ_BOOST);
			
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ERROR_TILE);
		}
		else
		{
			m_startButton.setButtonDisabled();
			
			GameSystem.endAdvertisementInterstitialPeriod();

			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_PLAY);

			// A regular entry is spent before an extra entry.
			if(hasEnoughEntry)
			{
				// While full, the clock was stopped, so it restarts now and the next 1200-second
				// period counts from this spend.
				if(PlayerSystem.getInstance().getInventory().isItemReachMax(ItemID.FP_ENTRY))
				{
					PlayerSystem.getInstance().getSetting().setFPEntryTimer(DateTime.UtcNow.Ticks);
					PlayerSystem.getInstance().getSetting().Save();
				}

				PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.FP_ENTRY, -1);
			}
			else
			{
				PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.FP_EXENTRY, -1);
				updateExtraEntry();
			}
				
			// Deducts the selection price, saves, and hands the boosts to the back end before the
			// scene change starts.
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, -m_goldAmount);
			onRefresh();
			PlayerSystem.getInstance().getInventory().Save();
			PlayerSaveSystem.getInstance().Save();
			calcBoosts();

			StartCoroutine(fadeOutLastSpark());
		}
	}

	IEnumerator fadeOutLastSpark()
	{
		// After the decrement the count equals the index of the ticket just spent: 3 entries
		// become 2, so ticket 2 fades out.
		int newEntryCount = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.FP_ENTRY);
		iTween.FadeTo(m_entryTickets[newEntryCount].gameObject, 0.0f, 0.5f);
		iTween.ScaleTo(m_entryTickets[newEntryCount].gameObject, m_entryTickets[newEntryCount].gameObject.transform.localScale * 1.2f, 0.5f);

		// Waits out the 0.5 s tweens before fading the music and loading the mode.
		yield return new WaitForSeconds(0.5f);

		MonoSingleton<AudioManager>.Instance.StopBGM(true, 0.6f);

		GameSystem.changeScene(GlobalDefination.Scene.FASTPACE_MODE, 0.5f, 0.5f);
	}

	private bool isActivePowerId(PowerSelection _id)
	{
		// Relies on the four active ids being contiguous in the enum between
		// ActivePowerSelection01 and ActivePowerSelection04.
		return _id >= PowerSelection.ActivePowerSelection01 && _id <= PowerSelection.ActivePowerSelection04;
	}
	
	protected int findActivePowerSelectionButtonFromId(PowerSelection _id)
	{
		return m_activePowerItems.FindIndex(ni => ni.m_powerSelectionId == _id);
	}

	protected override void onlvlSelectBack()
	{
		// The back end is torn down before the base class handles the back action.
		FastPaceBackEnd.Instance.selfDestroy();
		base.onlvlSelectBack();
		MonoSingleton<AudioManager>.Instance.ChangeBGM(Music.HIVE_MODE, 1.5f, 0.5f);
	}

	protected override void calcBoosts()
	{
		// Resets the back end before the selected passives are applied to it.
		FastPaceBackEnd.Instance.initialization();
		
		for(int i = 0; i < m_selectedPowerIds.Count; i++)
		{
			// Each chosen passive sets its back-end flag and sends one analytics event; NONE slots
			// match no case.
			switch(m_selectedPowerIds[i])
			{
			case PowerSelection.PowerSelection01:
				FastPaceBackEnd.Instance.setTimeBooster();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "TimeBooster", 1);
				break;
			case PowerSelection.PowerSelection02:
				FastPaceBackEnd.Instance.setJumboCombo();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "JumboCombo", 1);
				break;
			case PowerSelection.PowerSelection03:
				FastPaceBackEnd.Instance.setEarlyBoost();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "EarlyBoost", 1);
				break;
			case PowerSelection.PowerSelection04:
				FastPaceBackEnd.Instance.setPureCrystal();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "PureCrystal", 1);
				break;
			case PowerSelection.PowerSelection05:
				FastPaceBackEnd.Instance.setEarlyBorn();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "EarlyBorn", 1);
				break;
			case PowerSelection.PowerSelection06:
				FastPaceBackEnd.Instance.setAmazingAlien();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "AmazingAlien", 1);
				break;
			case PowerSelection.PowerSelection07:
				FastPaceBackEnd.Instance.setMegaFruit();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "MegaFruit", 1);
				break;
			case PowerSelection.PowerSelection08:
				FastPaceBackEnd.Instance.setMysteryStone();
				GAAgent.Instance.sendEvent("BlitzMode_StartGame", "PassivePowerUse", "MysteryStone", 1);
				break;
			}
		}
		
		// Slot order, NONE entries included, is stored, so the next visit restores the same
		// layout.
		FastPaceBackEnd.Instance.setPassivePowerUpIds(m_selectedPowerIds.ToArray());
		
		switch(m_selectedActivePowerId)
		{
		case PowerSelection.ActivePowerSelection01:
			GAAgent.Instance.sendEvent("BlitzMode_StartGame", "ActivePowerUse", "Shockwave", 1);
			break;
		case PowerSelection.ActivePowerSelection02:
			GAAgent.Instance.sendEvent("BlitzMode_StartGame", "ActivePowerUse", "MightyBot", 1);
			break;
		case PowerSelection.ActivePowerSelection03:
			GAAgent.Instance.sendEvent("BlitzMode_StartGame", "ActivePowerUse", "Fertilizer", 1);
			break;
		case PowerSelection.ActivePowerSelection04:
			GAAgent.Instance.sendEvent("BlitzMode_StartGame", "ActivePowerUse", "Converter", 1);
			break;
		}
		// Stored even when NONE, which leaves the next visit with no active power chosen.
		FastPaceBackEnd.Instance.setActivePowerUpId(m_selectedActivePowerId);
		
	}

	protected void setText(string _name, string _desc, bool isWarning = false)
	{
		// Warning text uses the same material as the unaffordable price.
		if(isWarning)
		{
			m_name.renderer.material = m_fontWarning;
			m_desc.renderer.material = m_fontWarning;
		}
		else
		{			
			m_name.renderer.material = m_fontNormal;
			m_desc.renderer.material = m_fontNormal;
		}
		
		// Both strings are upper-cased before display.
		m_name.text = _name.ToUpper();
		m_desc.text = _desc.ToUpper();
	}
	
	protected int checkAvailableSlot(PowerSelection _id, out bool _exits)
	{
		_exits = false;
		int _availableIndex = -1;
		
		for(int i = 0; i < m_selectedPowerIds.Count; i++)
		{
			// Example: slots [P02, NONE, NONE] return 1 for P05; for P02 the loop stops with
			// _exits true and the result is -1.
			if(m_selectedPowerIds[i] == _id)
			{
				_exits = true; break;
			}
			else if(m_selectedPowerIds[i] == PowerSelection.NONE && _availableIndex == - 1)
			{
				_availableIndex = i;
			}
		}
		
		if(_exits == false && _availableIndex != -1)
		{
			return _availableIndex;
		}
		
		return -1;
	}
	
	protected int findPowerSelectionFromId(PowerSelection _id)
	{
		// Returns the catalogue index of the id, or -1 when absent.
		return m_powerSelections.FindIndex(ni => ni.m_id == _id);
	}
	
	
	protected int findPowerSelectionButtonFromId(PowerSelection _id)
	{
		// Returns the passive button index of the id, or -1 when no button carries it.
		return m_powerItems.FindIndex(ni => ni.m_powerSelectionId == _id);
	}
	
}
