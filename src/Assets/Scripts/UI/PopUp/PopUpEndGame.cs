/*
 * End-of-game results pop-up. readyThePop does all the bookkeeping in one pass. It finalizes the
 * score with any Supreme_07 bonus, adds up gold from hive level, alien counts and energy used,
 * derives the gold-booster half and applies any Supreme_09 bonus. It then grants gold and random
 * power items, submits the score, sends analytics and saves. After the entrance, onAppearingDone
 * starts showAppearingOfItems, which reveals the bonuses, the best-result stamp and the power
 * items in timed steps, then enables the share and continue buttons and may ask for a rating. The
 * view-my-hive and share paths move or hide the pop and bring it back later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using GlobalDefination;

public class PopUpEndGame: PopUpBase
{
	public List<UiWithDoubleText>	m_alienList;
	
	public ButtonWithText			m_goldBooster;
	
	public List<StampingEffectSprite>	m_powerUpRewards;
	public BasicSpriteSetup				m_extraPowerUpReward;
	public StampingEffectSprite			m_bestResult;
	
	public TextMesh					m_Score;
	public TextMesh					m_hiveLevel;
	public TextMesh					m_hiveLevelReward;
	public TextMesh					m_energyRewards;
	public TextMesh					m_totalRewards;
	public ButtonBasic				m_btnContinue;
	public ButtonBasic				m_btnShare;
	
	public FloatingObjects			m_scoreTween;
	public FloatingObjects			m_goldTween;
	
	
	/// <summary>
	/// Gold earned this game without the booster: level, alien and energy rewards, scaled up
	/// afterwards if Supreme_09 is on.
	/// </summary>
	protected int 					m_goldReward;
	/// <summary>
	/// Half of m_goldReward, computed before the Supreme_09 scaling and then scaled by the same
	/// percent; it is paid only when the booster is on or bought from this pop.
	/// </summary>
	protected int 					m_goldBoosterReward;
	
	/// <summary>
	/// Set when the matching hive boost is on, so that showAppearingOfItems plays its percent
	/// animation.
	/// </summary>
	protected bool					m_maxAlienScoreAnimation;
	protected bool					m_maxAlienGoldAnimation;
	
	/// <summary>
	/// Raw score plus the Supreme_07 bonus, capped at int.MaxValue; it goes to the high scores, the
	/// leaderboard and analytics.
	/// </summary>
	protected int					m_finalizeScore;
	
	protected bool					m_isHighScore;
	
	protected int					m_powerItemsCount;
	
	/// <summary>
	/// True while the reveal in showAppearingOfItems is still pending; onAppearingDone consumes it,
	/// so the reveal starts once.
	/// </summary>
	protected bool					m_animating;
	protected bool					m_viewingHive;
	/// <summary>
	/// Where the pop stood before sliding down to show the hive, restored on the next click
	/// anywhere.
	/// </summary>
	protected Vector3				m_popPosition;
	
	protected float					m_extraScorePercent;
	protected float					m_extraGoldPercent;
	
	//--------------------------base method------------------------------------
	public override void readyThePop()
	{
		base.readyThePop();
		
		// Disables the in-game panel's buttons while the results are up.
		if (GameSystem.InGamePanel != null)
			GameSystem.InGamePanel.setButtonAvailable(false);
			
		//3:update the end game score
		m_goldReward = 0;
		
		//4:power up rewards
		m_powerItemsCount = 0;
		
		int alienScoreExtra = 0;
		
		m_scoreTween.renderer.enabled = false;
		m_goldTween.renderer.enabled = false;
		
		m_maxAlienScoreAnimation = false;
		m_maxAlienGoldAnimation = false;
		
		int orignalScore = (int)PlayerSystem.getInstance().getGameData().getScoreValue();
		
		if(PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_07))
		{
			m_maxAlienScoreAnimation = true;
			
			HiveBoostInGame extraScore = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_07);
			m_extraScorePercent = extraScore.m_floatVar1;
			
			LogUtil.Log("Supreme 07 : " + m_extraScorePercent);
			
			// E.g. a score of 12,000 with a float var of 0.25 adds 3,000.
			alienScoreExtra = (int)(orignalScore * m_extraScorePercent);
		}
		//update the end game score and challenge score
		m_isHighScore = updateHighScores(orignalScore, alienScoreExtra);
		
		m_bestResult.renderer.enabled = false;
		
		//5:hive level
		int curHiveLvl = PlayerSystem.getInstance().getGameData().getLvlValue();
		
		// Order matters: the level, alien and energy rewards each add to m_goldReward before
		// updateGoldBoosterReward takes half of the sum and updateTotalReward shows it.
		updateHiveLevel(curHiveLvl);
		
		updateExtraPowerUp();
		updatePowerUpRewards(curHiveLvl);
		
		updateAlienCountRewards();
		
		updateEnergyUsedRewards();
		
		updateGoldBoosterReward();
		updateTotalReward();
		
		if(PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Supreme_09))
		{
			m_maxAlienGoldAnimation = true;
			
			HiveBoostInGame extraGold = PlayerSystem.getInstance().getGameData().getHiveBoostVars(HiveBoostId.Supreme_09);
			m_extraGoldPercent = extraGold.m_floatVar1;
			
			// E.g. gold 10,000 and booster 5,000 with 0.2 become 12,000 and 6,000. The total label
			// still shows the earlier value until showAppearingOfItems refreshes it.
			m_goldReward += (int)(m_goldReward * m_extraGoldPercent);
			m_goldBoosterReward += (int)(m_goldBoosterReward * m_extraGoldPercent);
			updateGoldBoosterDisplay();
			
			LogUtil.Log("Supreme 09 : " + m_extraGoldPercent);
		}
		//6:update balance
		updateBalance();
		
		//11:send to leader board
		if(PlayerSystem.getInstance().getSetting().isEnergyBoosterOn())
		{
			// Games with the energy booster on are submitted to a separate leaderboard from normal
			// games.
			GameAgent.Instance.submitScore("YOUR_ENERGY_LEADERBOARD_ID", m_finalizeScore);
		}
		else
		{
			GameAgent.Instance.submitScore("YOUR_HIVE_LEADERBOARD_ID", m_finalizeScore);
		}
		
		//report analytic
		int segment = m_finalizeScore / 10000;
		// Analytics group values into ranges: a score of 23,456 gives segment 2 and the label
		// "20000-30000". Gold uses steps of 1,000 and energy steps of 100 in the same way.
		GAAgent.Instance.sendEvent("HiveMode_EndGame", "Score", string.Format("{0}-{1}", segment * 10000, (segment + 1) * 10000),1);
		
		segment = m_goldReward / 1000;
		GAAgent.Instance.sendEvent("HiveMode_EndGame", "Gold", string.Format("{0}-{1}", segment * 1000, (segment + 1) * 1000), 1);
		
		segment = PlayerSystem.getInstance().getGameData().getEnergyUsedValue() / 100;
		GAAgent.Instance.sendEvent("HiveMode_EndGame", "EnergyUsed", string.Format("{0}-{1}", segment * 100, (segment + 1) * 100), 1);
		
		GAAgent.Instance.sendEvent("HiveMode_EndGame", "Level", curHiveLvl.ToString(), 1);
		GAAgent.Instance.sendEvent("HiveMode_EndGame", "WormHoleUsed", PlayerSystem.getInstance().getGameData().WarpPowerUseCount.ToString(), 1);
		GAAgent.Instance.sendEvent("HiveMode_EndGame", "PowerItemUsed", PlayerSystem.getInstance().getGameData().PowerItemUseCount.ToString(), 1);
		
		// Saves after the gold, power items and high score are granted, before any reveal
		// animation runs.
		PlayerSystem.getInstance().saveEndGame();
		
		if(TutorialSystem.hasTutorial && TutorialSystem.isTutorialRunning)
		{
			TutorialSystem.getInstance().clearTutorial();
		}
		
		// Arms the reveal for the first onAppearingDone.
		m_animating = true;
	}
	
	public override void openThePop()	 //end game
	{
		MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_PAUSE_IN);
		
		base.openThePop();
	}
	
	protected override void onAppearingDone()
	{
		base.onAppearingDone();
		
		if(m_animating)
		{		
			m_animating = false;
	
			m_scoreTween.renderer.enabled = false;
			m_goldTween.renderer.enabled = false;
			
			StartCoroutine(showAppearingOfItems());
		}
	}
	
	/// <summary>
	/// Timed reveal. Each step starts an effect and waits before the next one, e.g. power items
	/// appear 0.18 s apart with sound POWERUP0 + i. Share and continue stay disabled from
	/// onShowActivePop until the end of this sequence.
	/// </summary>
	private IEnumerator showAppearingOfItems()
	{
		if(m_maxAlienScoreAnimation)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.FP_SUPREME_HITSOUND);
			
			m_scoreTween.renderer.enabled = true;
			m_scoreTween.setFloatingText(string.Format("+{0}%", (m_extraScorePercent * 100)));
			m_scoreTween.startAnimate();
			
			yield return new WaitForSeconds(0.3f);
			
			// Only here does the score label change from the raw score to m_finalizeScore.
			m_Score.text = m_finalizeScore.ToString("N0");
		
			yield return new WaitForSeconds(0.5f);
		}
		
		if(m_isHighScore)
		{
			m_bestResult.startAnimate(0, 0.25f, 2.5f, Audio.BEST_RESULT);
			
			yield return new WaitForSeconds(0.35f);
		}
		
		//animate the power item
		for(int i = 0; i < m_powerItemsCount;	i++)
		{
			m_powerUpRewards[i].startAnimate(0, 0.2f, 2f, Audio.POWERUP0 + i);	//start from 0
			yield return new WaitForSeconds(0.18f);
		}
		
		//sorry we need to shake the gold booter , so let the player know he/she is not buying it
		if(!PlayerSystem.getInstance().getSetting().isGoldBoosterOn())
		{
			m_goldBooster.startShaking(0f, 0.3f);
			
			yield return new WaitForSeconds(0.5f);
		}
		
		if(m_maxAlienGoldAnimation)
		{
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
			
			m_goldTween.renderer.enabled = true;
			m_goldTween.setFloatingText(string.Format("+{0}%", (m_extraGoldPercent * 100)));
			m_goldTween.startAnimate();
			
			yield return new WaitForSeconds(0.3f);
			
			// Now the label includes the Supreme_09-scaled gold.
			updateTotalReward();
			
			yield return new WaitForSeconds(0.5f);
		}
		
		//wait then show the share and play again
		m_btnShare.Invoke("setButtonEnabled", 0);
		m_btnContinue.Invoke("setButtonEnabled", 0);
		
		yield return new WaitForSeconds(0.5f);
		
		checkShowRatePop();
	}
	
	private void checkShowRatePop()
	{
		// Asks for a rating only after a new high score, when the rating gold has not been given,
		// after more than two games, and if the prompt has been shown fewer than two times. The
		// counter is saved right away.
		if(m_isHighScore && 
			!PlayerSystem.getInstance().getSetting().is5StarGoldGive() &&
			PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT) > 2 &&
			PlayerSystem.getInstance().getSetting().Rate5StarPopCount < 2)
		{
			PluginAgent.Instance.callDialogBox(string.Empty, StringTable.getString(256), StringTable.getString(131), StringTable.getString(130), onRate5StarYes);
			
			PlayerSystem.getInstance().getSetting().incrementRate5StarPopCount();
			PlayerSystem.getInstance().getSetting().Save();
			PlayerSaveSystem.getInstance().Save();
		}
	}
	
	private void onRate5StarYes(bool _yes)
	{
		if(_yes)
		{
			// Only a yes marks the rating reward as given, saves, and opens the store page.
			PlayerSystem.getInstance().getSetting().set5StarGoldGive();
			PlayerSystem.getInstance().getSetting().Save();
			PlayerSaveSystem.getInstance().Save();
			
			Application.OpenURL("market://details?id=com.evmevan.alienhive");
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		}
	}
	
	//--------------------protected method--------------------------------------
	
	//------------------------------------------------------------------------------
	protected override void onShowActivePop()
	{
		//disable share
		if(!m_tempHide)
		{
			// On the first show the buttons stay disabled until the reveal enables them. Coming
			// back from hideThePop keeps them as they are and clears m_animating, so the reveal is
			// not replayed.
			m_btnShare.setButtonDisabled();
			m_btnContinue.setButtonDisabled();
		}else
		{
			m_animating = false;
		}
		
		base.onShowActivePop();
	}
		
	protected bool updateHighScores(int _scores, int _extraHighScores)
	{
		// The int sum is reinterpreted as uint. A sum past int.MaxValue wraps negative and reads
		// back above int.MaxValue, so it is capped: 2,000,000,000 + 500,000,000 becomes
		// 2,147,483,647. The return value from addNewScore becomes the high-score flag.
		uint tempScores = (uint)(_scores + _extraHighScores);
		
		//overflow catch up in android  adb : integer overflow exception
		if(tempScores > int.MaxValue)
		{
			m_finalizeScore = int.MaxValue;
		}else
		{
			m_finalizeScore = (int)tempScores;
		}
		
		// Shows the raw score; showAppearingOfItems replaces it only when Supreme_07 applies.
		m_Score.text = _scores.ToString("N0");
		
		return PlayerSystem.getInstance().getHighScores().addNewScore(m_finalizeScore);
	}
	
	protected void updateHiveLevel(int _level)
	{
		// Level 7 gives 700 gold.
		int levelReward = _level * 100;
		
		m_goldReward += levelReward;
		
		m_hiveLevel.text = _level.ToString();
		m_hiveLevelReward.text = levelReward.ToString("N0");
	}
	
	protected void updateExtraPowerUp()
	{
		// With Boost_07 one random lucky-pack item is added to the inventory and shown; otherwise
		// its sprite is hidden.
		if(PlayerSystem.getInstance().getGameData().isHiveBoostsEnable(HiveBoostId.Boost_07))
		{
			//random
			LuckyPackEntry[] luckyPack = ShopSystem.getInstance().getRandomLuckyPacks(1);
			
			//update inventory and set display texture
			PlayerSystem.getInstance().getInventory().addItemAmount(luckyPack[0].m_itemId, luckyPack[0].m_itemAmount);
			
			m_extraPowerUpReward.setTextureByName(PlayerSystem.getInstance().getInventory().getItemTexName(luckyPack[0].m_itemId));
		}else
		{
			m_extraPowerUpReward.renderer.enabled = false;
		}
	}
	
	//-----------------------------------------------------------------------
	protected void updatePowerUpRewards(int _level)
	{
		// Slot i takes the texture of pack i, so m_powerUpRewards needs at least as many slots as
		// packs returned.
		int amount = CalcPowerUpCount(_level);
		
		//clear count
		m_powerItemsCount = 0;
			
		//randomize power item
		LuckyPackEntry[] luckyPack = ShopSystem.getInstance().getRandomLuckyPacks(amount);
		
		for(int i = 0; i < luckyPack.Length;	i++)
		{
			//update inventory and set display texture
			PlayerSystem.getInstance().getInventory().addItemAmount(luckyPack[i].m_itemId, luckyPack[i].m_itemAmount);
			
			m_powerUpRewards[i].setTextureByName(PlayerSystem.getInstance().getInventory().getItemTexName(luckyPack[i].m_itemId));
			
			m_powerItemsCount++;
		}
		
		// Every slot renderer starts hidden; only the first m_powerItemsCount are animated later.
		for(int i = 0; i < m_powerUpRewards.Count; i++)
		{
			m_powerUpRewards[i].renderer.enabled = false;
		}
	}
	
	protected int CalcPowerUpCount(int _level)
	{
		// Below level 2, or when the game counter reads 1, no items. Levels 2–3 give 1, 4–5 give
		// 2, 6–7 give 3, and 8 and up give 4.
		if(_level < 2 ||	PlayerSystem.getInstance().getMetaData().getAchievementCounter(GlobalDefination.AchievementType.GAMECOUNT) == 1)
			return 0;
		
		if(_level >= 2 && _level <= 3)
			return 1;
		
		if(_level >= 4 && _level <= 5)
			return 2;
		
		if(_level >= 6 && _level <= 7)
			return 3;
		
		return 4;
	}
	
	//-----------------------------------------------------------------------
	protected void updateAlienCountRewards()
	{
		// Walks the counts from last to first. Each of the five alien types maps to a row, and the
		// gold per alien triples by tier: 40, 120, 360, 1080, 3240. E.g. 5 ALIEN_06 give 1,800
		// gold. Other types get no row and add no gold.
		AlienCountStruct[] countStruct = PlayerSystem.getInstance().getGameData().CalcAlienCounts();
		for(int i = countStruct.Length - 1; i >= 0;	i--)
		{
			bool isAlienUnlock = PlayerSystem.getInstance().getSetting().isThisAlienTypeUnlock(countStruct[i].m_alienType);
			// A type counted for the first time is recorded as unlocked here, before its row is
			// drawn.
			if(!isAlienUnlock && countStruct[i].m_Amount > 0)
			{
				//then we are seeing this alien type for the first time
				PlayerSystem.getInstance().getSetting().setAlienTypeUnlock(countStruct[i].m_alienType);
				//got something new
				isAlienUnlock = true;
			}
						
			int goldProduce = 0;
			int index = -1;
			switch(countStruct[i].m_alienType)
			{
				case TileScript.CELL_TYPE.ALIEN_04:
				index = 0;
				goldProduce = countStruct[i].m_Amount * 40;
				break;
				
				case TileScript.CELL_TYPE.ALIEN_05:
				index = 1;
				goldProduce = countStruct[i].m_Amount * 120;
				break;
				
				case TileScript.CELL_TYPE.ALIEN_06:
				index = 2;
				goldProduce = countStruct[i].m_Amount * 360;
				break;
				
				case TileScript.CELL_TYPE.ALIEN_07:
				index = 3;
				goldProduce = countStruct[i].m_Amount * 1080;
				break;
				
				case TileScript.CELL_TYPE.ALIEN_08:
				index = 4;
				goldProduce = countStruct[i].m_Amount * 3240;
				break;
			}
			
			if(index != -1)
			{		
				//set picture
				m_alienList[index].setPictureEnable(!isAlienUnlock);
				//set gold text
				m_alienList[index].setTextStr("x " + countStruct[i].m_Amount.ToString(), goldProduce.ToString("N0"));
				//add into gold reward
				m_goldReward += goldProduce;
			}
		}
	}
	
	protected void updateEnergyUsedRewards()
	{
		int energyUsed = PlayerSystem.getInstance().getGameData().getEnergyUsedValue();
		
		m_energyRewards.text = energyUsed.ToString("N0");
		
		// Each unit of energy used adds one gold.
		m_goldReward += energyUsed;
	}
	
	//------------------------------------------------------------------------------
	protected int updateGoldBoosterReward()
	{
		bool isOn = PlayerSystem.getInstance().getSetting().isGoldBoosterOn();
		
		// The booster button is clickable only while the booster is off, so it can still be bought
		// here.
		m_goldBooster.setButtonEnabled(!isOn);
		
		m_goldBoosterReward = 0;
		// E.g. 9,001 gold gives a booster reward of 4,500, because the half is truncated.
		m_goldBoosterReward = (int)(m_goldReward * 0.5f);
		
		updateGoldBoosterDisplay();
		
		return m_goldBoosterReward;
	}
	
	protected void updateGoldBoosterDisplay()
	{
		m_goldBooster.setTextStr(m_goldBoosterReward.ToString("N0"));
	}
	
	//---------------------------------------------------------------------------
	protected void updateTotalReward()
	{
		if(PlayerSystem.getInstance().getSetting().isGoldBoosterOn())
		{
			// Booster gold counts only when the booster is on, so a purchase made here changes
			// this label through onGoldBoosterPurchaseDone.
			m_totalRewards.text = (m_goldReward + m_goldBoosterReward).ToString("N0");
		}else
		{
			m_totalRewards.text = (m_goldReward).ToString("N0");
		}
	}
	
	protected void updateBalance()
	{
		// Pays this game's gold once and includes booster gold only if the booster was already on;
		// a later purchase pays the booster part on its own.
		int finalValue = m_goldReward;
		
		if(PlayerSystem.getInstance().getSetting().isGoldBoosterOn())
			finalValue += m_goldBoosterReward;
			
		PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, finalValue);
		//get achievement
		PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, finalValue);
	}
		
	//----------------------input from the panel--------------------------------
	protected void onEndGameShareButtonClick()
	{
		if (m_isAnimating)
			return;
		
		// Sharing waits for Facebook login; onSharingPic then requests a screenshot and fades the
		// pop out.
		FacebookActionManager.getInstance().makeSureFacebookIsLogin(onSharingPic);
	}
	
	protected void onSharingPic()
	{
		GameSystem.readyToTakeScreenShot();
		hideThePop();
	}
	
	protected void onEndGamePlayButtonClick()
	{
		if (m_isAnimating)
			return;
			
		// Cancels any pending Facebook action and records that a game ended before switching to
		// the aliens collection scene and closing.
		FacebookActionManager.getInstance().fbCancelAction();
		
		AliensCollection.setEndGameHappen();
		
		GameSystem.changeScene(GlobalDefination.Scene.ALIENS_COLLECTION);
		
		GameSystem.initBanner();
		GameSystem.startAdvertisementInterstitialPeriod(false);
		
		closeThePop();
	}
	
	protected void onEndGameViewMyHiveClick()
	{
		if (m_isAnimating)
			return;
	
		// Saves the position so onViewMyHiveClickAnywhere can slide back; moving to y = -500
		// uncovers the hive.
		m_popPosition = gameObject.transform.position;
		EffectSystem.showViewMyHiveEffects();
		
		iTween.MoveTo(gameObject, iTween.Hash("time", 0.5f, "position", new Vector3(0, -500f, 0), "oncompletetarget", gameObject, "oncomplete", "onSlidingDown", "easeType", iTween.EaseType.easeOutQuad));
	}
	
	private void onSlidingDown()
	{
		// Adds a temporary button to the shared mask so that a click on it sends
		// onViewMyHiveClickAnywhere to this pop; that handler removes the component again.
		ButtonBasic tempMaskButton = PopUpManager.getInstance().m_mask.AddComponent<ButtonBasic>();
		
		tempMaskButton.setButtonNoMouseOver();
		tempMaskButton.messagee = gameObject;
		tempMaskButton.message = ControllerAction.onViewMyHiveClickAnywhere;
	}
	
	private void onViewMyHiveClickAnywhere()
	{
		EffectSystem.hideViewMyHiveEffects();
		Destroy(PopUpManager.getInstance().m_mask.GetComponent<ButtonBasic>());
		
		// Finishing in onAppearingDone clears m_isAnimating; m_animating is already false by then,
		// so the reveal does not run again.
		iTween.MoveTo(gameObject, iTween.Hash("time", 0.5f, "position", m_popPosition, "oncompletetarget", gameObject, "oncomplete", "onAppearingDone", "easeType", iTween.EaseType.easeOutQuad));
	}
	
	protected void onEndGameClickGoldBooster()
	{
		if (m_isAnimating)
			return;
		
		// The result arrives in onGoldBoosterPurchaseDone, which checks the setting and ignores
		// the returned entry.
		ShopSystem.getInstance().triggerInAppPurchase(ShopId.ITEM_GOLDBOOST, onGoldBoosterPurchaseDone);
	}
	
	protected void onGoldBoosterPurchaseDone(ShopEntry _temp)
	{
		// Pays m_goldBoosterReward on its own because updateBalance already paid m_goldReward
		// without it.
		if(PlayerSystem.getInstance().getSetting().isGoldBoosterOn())
		{
			m_goldBooster.setButtonEnabled(false);
			
			//reward gold
			updateTotalReward();
			PlayerSystem.getInstance().getInventory().addItemAmount(ItemID.GOLD, m_goldBoosterReward);
			PlayerSystem.getInstance().getMetaData().addIntoAchievement(GlobalDefination.AchievementType.COLLECT_GOLD, string.Empty, m_goldBoosterReward);
			
			PlayerSystem.getInstance().saveAfterShop();
			
			if(GameSystem.InGamePanel != null)
				GameSystem.InGamePanel.onRefreshUiPanel();
			
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.ITEMS_PURCHASED);
		}
	}
	
	//-------------------------------------------------------------------------
	public override void onBackPressed()
	{
		//not allowed to close this galaxy ;)
	}
	
	protected override void onHidePop()
	{
		base.onHidePop();
		
		// Re-arms the reveal after a hide; onShowActivePop clears it again when the pop reopens
		// from that hide.
		m_animating = true;
	}
}
