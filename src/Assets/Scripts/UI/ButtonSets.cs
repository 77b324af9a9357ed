/*
 * Subclasses of ButtonBasic for menus, shops and inventory. Each one overrides the hover, leave
 * and release handlers. Some change how or when the grey hover tint applies. Others send their
 * action to messagee with an id (an item, a power selection, a shop entry or an index) instead of
 * the bare message. Several refresh labels, textures and clickability from PlayerSystem and
 * ShopSystem when callers ask.
 */
using UnityEngine;

public class ButtonFadeInOut : ButtonBasic
{
	public float m_multiplier = 1;
	public float m_transparency;

	protected override void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();

		// The pulse starts as soon as the sprite is ready, so the button never sits still at full
		// alpha.
		onFadeIn();
	}

	public override bool onMouseEnter()
	{
		if (!m_isDisabled)
		{
			// Hovering stops the pulse and forces full opacity until the pointer leaves, which
			// restarts the loop from onFadeIn.
			iTween.Stop(gameObject);
			gameObject.renderer.material.color = new Color(1, 1, 1, 1);
		}

		return true;
	}
	
	public override void onMouseExit()
	{
		if (!m_isDisabled)
		{
			onFadeIn();
		}
	}
	
	public override void onMouseUp()
	{
		base.onMouseUp();
	}

	protected void onFadeOut()
	{
		// onFadeOut and onFadeIn call each other on completion. With a multiplier of 1, one cycle
		// is 2 s down to m_transparency plus 1.5 s back to 1.
		iTween.FadeTo(gameObject, iTween.Hash("alpha", 1f, "time", 1.5f * m_multiplier, "oncompletetarget", gameObject, "oncomplete", "onFadeIn", "easeType", iTween.EaseType.easeInOutCubic));
	}
	
	private void onFadeIn()
	{
		iTween.FadeTo(gameObject, iTween.Hash("alpha", m_transparency, "time", 2f * m_multiplier, "oncompletetarget", gameObject, "oncomplete", "onFadeOut", "easeType", iTween.EaseType.easeInOutCubic));
	}

	public void disableButtonFunc()
	{
		// Stopping the tween and setting alpha 0 hides the button. The m_isDisabled flag also
		// makes the hover handlers do nothing until enableButtonFunc restarts the pulse.
		m_isDisabled = true;
		iTween.Stop(gameObject);
		gameObject.renderer.material.color = new Color(1, 1, 1, 0);
	}

	public void enableButtonFunc()
	{
		m_isDisabled = false;
		onFadeIn();
	}

	public bool isDisable
	{
		get { return m_isDisabled; }
	}
}

/// <summary>
/// Sends a separate message for press, leave and release to messagee, and applies no tint of its
/// own.
/// </summary>
public class ButtonHelpPage : ButtonBasic
{
	public override bool onMouseEnter()
	{
		if (messagee != null)
		{
			messagee.SendMessage("onHelpPageDown");
		}

		return true;
	}
	
	public override void onMouseExit()
	{
		if (messagee != null)
		{
			messagee.SendMessage("onHelpPageExit");
		}
	}
	
	public override void onMouseUp()
	{
		if (messagee != null)
		{
			messagee.SendMessage("onHelpPageUp");
		}
	}
}

public class ButtonInventory : ButtonBasic
{
	public GameObject m_textObject;
	public ItemID m_correspondingId;
	public GlobalDefination.ItemUseType m_useType;
	public Material m_normalTextMaterial;
	public Material m_warningTextMaterial;
	public GameObject m_lockObject;
	
	protected override void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();
	}
	
	public override bool onMouseEnter()
	{
		// Buy items behave like a plain button on hover. Every other use type fires its action
		// with the item id on press, not on release, and returns false instead of the base's true.
		if (m_useType == GlobalDefination.ItemUseType.IUT_BUY)
		{
			return base.onMouseEnter();
		}
		
		if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
		{
			messagee.SendMessage(message.ToString(), m_correspondingId);
		}
		
		return false;
	}
	
	public override void onMouseExit()
	{
		if (m_useType == GlobalDefination.ItemUseType.IUT_BUY)
		{
			base.onMouseExit();
		}
	}
	
	public override void onMouseUp()
	{
		// Only buy items act on release, so other use types never fire twice.
		if (m_useType == GlobalDefination.ItemUseType.IUT_BUY)
		{
			if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
			{
				messagee.SendMessage(message.ToString(), m_correspondingId);
				MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUTTON);
			}
		}
	}
	
	public virtual void updateAmount()
	{
		m_textObject.GetComponent<TextMesh>().text = PlayerSystem.getInstance().getInventory().getItemAmount(m_correspondingId).ToString();

		// The label switches to the warning material once the inventory reports this item at its
		// maximum.
		if (PlayerSystem.getInstance().getInventory().isItemReachMax(m_correspondingId))
		{
			m_textObject.renderer.material = m_warningTextMaterial;
		}
		else
		{
			m_textObject.renderer.material = m_normalTextMaterial;
		}
	}
}

public class ButtonPlatformGold : ButtonToggle
{
	public GameObject m_textObject;

	protected override void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();
	}
	
	public override bool onMouseEnter()
	{
		base.onMouseEnter();

		// The gold label dims with the button and is restored in onMouseExit.
		m_textObject.renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
		return true;
	}
	
	public override void onMouseExit()
	{
		base.onMouseExit();

		m_textObject.renderer.material.color = new Color(1, 1, 1);
	}

	public void updateGoldAmount()
	{
		// "N0" formats with group separators and no decimals, so in an English culture 12345 shows
		// as 12,345.
		m_textObject.GetComponent<TextMesh>().text = PlayerSystem.getInstance().getInventory().getItemAmount(ItemID.GOLD).ToString("N0");
	}
}
public class ButtonPowerSelectionEntry : ButtonBasic
{
	public PowerSelection	m_powerSelectionId;
	public TextMesh m_priceText;
	
	/// <summary>
	/// While true, the button stays in its tinted state and ignores the pointer entering and
	/// leaving.
	/// </summary>
	protected bool m_setSelected;

	protected override void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();
		m_setSelected = false;
	}
	
	public override bool onMouseEnter()
	{
		if (!m_setSelected)
		{
			return base.onMouseEnter();
		}
		
		return true;
	}
	
	public override void onMouseExit()
	{
		if (!m_setSelected)
		{
			base.onMouseExit();
		}
	}

	public override void onMouseUp()
	{
		if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
		{
			messagee.SendMessage(message.ToString(), m_powerSelectionId);
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUTTON);
		}
	}

	public void setText(string _str)
	{
		m_priceText.text = _str;
	}

	/// <summary>
	/// Calls the base handlers directly to skip this class's guard. base.onMouseEnter dims the
	/// button. base.onMouseExit restores it unless the button is disabled or set to no mouse over.
	/// </summary>
	public void setSelected(bool _selected)
	{
		m_setSelected = _selected;
		
		if (m_setSelected)
		{
			base.onMouseEnter();
		}
		else
		{
			base.onMouseExit();
		}
	}
}
public class ButtonShopEntry : ButtonBasic
{
	public ShopId m_shopItemId;
	public ButtonToggle m_buyIcon;
	public GameObject m_disabledLayer;
	public GameObject m_removeAdsLayer;
	public GameObject m_infoButton;
	public TextMesh m_buyLimitTextObject;
	public TextMesh m_priceTextObject;

	protected bool m_isBuyLimitReach;
	
	protected override void readyBasicSpriteSetup()
	{
		base.readyBasicSpriteSetup();
	}
	
	public void updateShopIcon()
	{
		setTextureByName(ShopSystem.getInstance().getShopItemTextureById(m_shopItemId));
	}
	
	public void updateShopPrice()
	{
		if (m_priceTextObject != null)
		{
			m_priceTextObject.text = ShopSystem.getInstance().getShopItemPriceById(m_shopItemId);
		}
	}
	
	public void updateScene()
	{
		// Product-type shop items are dimmed and made unclickable in any scene other than the main
		// menu, the fastpace selection and the game itself.
		if (GameSystem.CurrentScene != GlobalDefination.Scene.MAIN_MENU && 
		    GameSystem.CurrentScene != GlobalDefination.Scene.FASTPACE_SELECTION && 
		    GameSystem.CurrentScene != GlobalDefination.Scene.IN_GAME && 
		    ShopSystem.getInstance().isShopItemProduct(m_shopItemId))
		{
			setButtonEnabledDim(false);
		}
	}
	
	/// <summary>
	/// Without a limit label, nothing is checked and false is returned. An entry at its limit is
	/// always dimmed. An entry under its limit is re-enabled only while no tutorial runs, so a
	/// tutorial's own dimming is left alone.
	/// </summary>
	public bool updateShopLimitBuy(bool _active)
	{
		m_isBuyLimitReach = false;
		
		if (m_buyLimitTextObject != null)
		{
			int buyInventoryCount = 0;
			m_isBuyLimitReach = ShopSystem.getInstance().checkIsShopItemLimitReach(m_shopItemId, out buyInventoryCount);

			if (m_isBuyLimitReach)
			{
				setButtonEnabledDim(false);
			}
			else if(!TutorialSystem.isTutorialRunning)
			{
				setButtonEnabledDim(!m_isBuyLimitReach);
			}
			
			m_buyLimitTextObject.gameObject.SetActive(_active);
			m_buyLimitTextObject.text = buyInventoryCount.ToString();
		}
		
		return m_isBuyLimitReach;
	}
	
	public void updateShopDisabledLayer()
	{
		if (m_disabledLayer != null)
		{
			m_disabledLayer.GetComponent<BasicSpriteSetup>().setTextureByName(ShopSystem.getInstance().getShopItemDisabledLayerName());
		}
	}

	public override bool onMouseEnter()
	{
		if (m_buyIcon.gameObject.activeInHierarchy)
		{
			m_buyIcon.renderer.material.color = new Color(0.5f, 0.5f, 0.5f);
		}
		return base.onMouseEnter();
	}
	
	public override void onMouseExit()
	{
		// Once the limit is reached, leaving does not restore brightness, so the dim from
		// setButtonEnabledDim(false) stays.
		if(!m_isBuyLimitReach)
		{
			base.onMouseExit();
		}
		
		if (m_buyIcon.gameObject.activeInHierarchy)
		{
			m_buyIcon.renderer.material.color = new Color(1, 1, 1);
		}
	}

	public override void onMouseUp()
	{
		if (messagee != null && message != GlobalDefination.ControllerAction.NONE)
		{
			messagee.SendMessage(message.ToString(), m_shopItemId);
			MonoSingleton<AudioManager>.Instance.PlaySoundEffect(Audio.BUTTON);
		}
	}
	
	/// <summary>
	/// Always hides the buy icon. The collider and normal tint come back only when the entry is
	/// under its buy limit and no tutorial is running.
	/// </summary>
	public void setActiveResursively(bool _active)
	{
		gameObject.SetActive(_active);
		
		if (m_priceTextObject != null)
		{
			m_priceTextObject.gameObject.SetActive(_active);
		}
		
		m_buyIcon.gameObject.SetActive(false);
		
		if (!updateShopLimitBuy(_active) && !TutorialSystem.isTutorialRunning)
		{
			setAvailable(true);
			base.onMouseExit();
		}
	}

	/// <summary>
	/// The icon shows m_toggleTex1 when buying keeps the inventory under its limit. Otherwise it
	/// shows m_toggleTex2 and the entry loses its collider. Hiding the icon restores the collider
	/// and the normal tint.
	/// </summary>
	public void showBuyIcon(bool _active)
	{
		m_buyIcon.gameObject.SetActive(_active);

		if (_active)
		{
			bool isReachInventory = ShopSystem.getInstance().checkInventoryReachLimitAfterBuy(m_shopItemId);
			m_buyIcon.setTexture(!isReachInventory);
			
			if (isReachInventory)
			{
				setAvailable(false);
			}
		}
		else
		{
			setAvailable(true);
			base.onMouseExit();
		}
	}

	public void showDisabledLayer(bool _servicesBought, bool _itemTabOn)
	{
		if (m_disabledLayer != null)
		{
			// The disabled layer shows only when the service is bought and the item tab is on. The
			// remove-ads layer follows the tab alone; it is greyed when bought and white
			// otherwise.
			m_disabledLayer.SetActive(_servicesBought && _itemTabOn);

			if (m_removeAdsLayer != null)
			{
				m_removeAdsLayer.SetActive(_itemTabOn);
				
				if (_servicesBought)
				{
					m_removeAdsLayer.renderer.material.color = new Color(0.5f, 0.5f, 0.5f);

					if (m_infoButton != null)
					{
						// A bought service hides its info button. Otherwise the info button shows
						// only with the item tab.
						m_infoButton.SetActive(false);
					}
				}
				else
				{
					m_removeAdsLayer.renderer.material.color = new Color(1, 1, 1);
					
					if (m_infoButton != null)
					{
						m_infoButton.SetActive(_itemTabOn);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Covers the energy amp, gold boost and magnet items: their disabled layer shows while the
	/// matching setting is on. Any other id leaves the layer as it is.
	/// </summary>
	private void updateDisabledLayer()
	{
		if (m_disabledLayer != null)
		{
			if (m_shopItemId == ShopId.ITEM_ENERGYAMP)
			{
				m_disabledLayer.SetActive(PlayerSystem.getInstance().getSetting().isEnergyBoosterOn());
			}
			else if (m_shopItemId == ShopId.ITEM_GOLDBOOST)
			{
				m_disabledLayer.SetActive(PlayerSystem.getInstance().getSetting().isGoldBoosterOn());
			}
			else if (m_shopItemId == ShopId.ITEM_MAGNET)
			{
				m_disabledLayer.SetActive(PlayerSystem.getInstance().getSetting().isMagnetOn);
			}
		}
	}
}



public class ButtonTab : ButtonBasic
{
	public string m_tabOnTex;
	public string m_tabOffTex;

	protected bool m_onOff;
	
	/// <summary>
	/// A tab fires its message as soon as the pointer presses it, through the base release handler.
	/// Leave and release are empty, so no hover tint ever applies.
	/// </summary>
	public override bool onMouseEnter()
	{
		base.onMouseUp();
		
		return false;
	}
	
	public override void onMouseExit()
	{
	}
	
	public override void onMouseUp()
	{
	}
	
	private void Awake()
	{
		// Every tab starts off, showing m_tabOffTex. setTexture reloads the texture only when the
		// state actually changes.
		m_onOff = false;
		updateTexture();
	}
	
	public void setTexture(bool onOff)
	{
		if (m_onOff != onOff)
		{
			m_onOff = onOff;
			updateTexture();
		}
	}
	
	protected void updateTexture()
	{
		Texture2D currentButtonTexture = null;

		if (m_onOff)
		{
			currentButtonTexture = Util.getTextureByName(m_tabOnTex);
		}
		else
		{
			currentButtonTexture = Util.getTextureByName(m_tabOffTex);
		}
		
		gameObject.GetComponent<MeshRenderer>().material.mainTexture = currentButtonTexture;
	}
}

public class ButtonToggle : ButtonBasic
{
	public string m_toggleTex1;
	public string m_toggleTex2;
	
	/// <summary>
	/// true selects m_toggleTex1 and false selects m_toggleTex2.
	/// </summary>
	public void setTexture(bool onOff)
	{
		if (onOff)
		{
			setTextureByName(m_toggleTex1);
		}
		else
		{
			setTextureByName(m_toggleTex2);
		}
	}
}
