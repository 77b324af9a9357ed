using System.Collections.Generic;
using UnityEngine;
using GlobalDefination;

// The shop pops (every PopType the game opens as a PopUpShop: two tabs of ButtonShopEntry children, a Done button, the
// lucky pop-in) and the free gold pop. Gold-priced entries carry their buy limit, cash entries their store price.
public static partial class Prefabs
{
	static readonly ShopId[] ITEMS = { ShopId.ITEM_1, ShopId.ITEM_2, ShopId.ITEM_3, ShopId.ITEM_4, ShopId.ITEM_5, ShopId.ITEM_6,
		ShopId.ITEM_LUCKYPACK, ShopId.ITEM_ENERGYAMP, ShopId.ITEM_GOLDBOOST, ShopId.ITEM_MAGNET };
	static readonly ShopId[] GOLD = { ShopId.GOLD_1, ShopId.GOLD_2, ShopId.GOLD_3, ShopId.GOLD_4, ShopId.GOLD_5, ShopId.GOLD_FREEGOLD };
	static readonly ShopId[] SPARKS = { ShopId.ITEM_FPTICKET_1, ShopId.ITEM_FPTICKET_2, ShopId.ITEM_FPTICKET_3, ShopId.ITEM_FPTICKET_4,
		ShopId.ITEM_FPTICKET_5, ShopId.ITEM_FPTICKET_FREE };

	static partial void shop()
	{
		shopPop(PopType.POP_SHOP, "Items", ITEMS, "Gold", GOLD, false);
		shopPop(PopType.POP_MENU_STORE, "Items", ITEMS, "Gold", GOLD, false);
		shopPop(PopType.POP_SHOP_NOT_ENOUGH_GOLD, "Items", ITEMS, "Gold", GOLD, true);
		shopPop(PopType.POP_FASTPACE_SHOP, "Sparks", SPARKS, "Gold", GOLD, false);
		// opened on its gold tab: there it offers the sparks that are missing
		shopPop(PopType.POP_SHOP_NOT_ENOUGH_SPARK, "Gold", GOLD, "Sparks", SPARKS, true);

		Build.pop(PopType.POP_FREEGOLD, typeof(PopUpFreeGold), (_pop, _t) =>
		{
			PopUpFreeGold free = (PopUpFreeGold)_pop;
			free.m_FacebookButton = Build.popButton(_t, "Facebook", -70, 80, ControllerAction.onFreeGoldFacebookClick, "btn_freegold_facebook");
			free.m_TwitterButton = Build.popButton(_t, "Twitter", 70, 80, ControllerAction.onFreeGoldTwitterClick, "btn_freegold_twitter");
			free.m_YoutubeButton = Build.popButton(_t, "Youtube", -70, 0, ControllerAction.onFreeGoldYoutubeClick, "btn_freegold_youtube");
			Build.popButton(_t, "Video", 70, 0, ControllerAction.onFreeGoldTapjoyClick, "btn_freegold_video");
			Build.popButton(_t, "Done", 0, -160, ControllerAction.closeThePop, "btn_done");
		});
	}

	static void shopPop(PopType _type, string _itemLabel, ShopId[] _items, string _goldLabel, ShopId[] _gold, bool _message)
	{
		Build.pop(_type, typeof(PopUpShop), (_pop, _t) =>
		{
			PopUpShop shop = (PopUpShop)_pop;
			shop.m_itemTab = shopTab(_t, _itemLabel, -70, ControllerAction.onShopTabItemClick, _items);
			shop.m_goldTab = shopTab(_t, _goldLabel, 70, ControllerAction.onShopTabGoldClick, _gold);
			if (_message)
			{
				shop.m_txtMsg = Build.text(_t, "Message", 0, -172);
			}
			Build.popButton(_t, "BtnDone", 0, -212, ControllerAction.closeThePop, "btn_done");

			LuckyPopInPop lucky = shop.m_luckyPopinPop = Build.node(_t, "LuckyPop", 0, 0, -5).AddComponent<LuckyPopInPop>();
			lucky.m_popBg = Build.quad(lucky.transform, "Bg", 0, 0, 200, 90, "lucky_pop_bg").AddComponent<BasicSpriteSetup>();
			lucky.m_contents = new List<BasicSpriteSetup>();
			for (int i = 0; i < 3; ++i)
			{
				lucky.m_contents.Add(Build.quad(lucky.transform, "Content" + i, -60 + 60 * i, 0, 48, 48, null, -1).AddComponent<BasicSpriteSetup>());
			}
			FloatingObjects amount = lucky.m_contentWithText = Build.node(lucky.transform, "Amount", 0, 0, -1).AddComponent<FloatingObjects>();
			amount.m_object = Build.quad(amount.transform, "Icon", -40, 0, 32, 32);
			amount.m_textMesh = Build.text(amount.transform, "Text", 20, 0);
		});
	}

	// a tab and its entries: two to a row below the tabs (wide enough for the tutorial's hand, 50 right of an entry's centre);
	// the tab is scaled, so children are placed in world units
	static ButtonTab shopTab(Transform _pop, string _label, float _x, ControllerAction _message, ShopId[] _ids)
	{
		ButtonTab tab = Build.tab(_pop, "Tab" + _label, _x, _message, "tab_" + _label.ToLower());
		const int columns = 2;
		float width = 280f / columns;
		for (int i = 0; i < _ids.Length; ++i)
		{
			ShopId id = _ids[i];
			float x = (i % columns - (columns - 1) * 0.5f) * width;
			ButtonShopEntry entry = Build.button<ButtonShopEntry>(tab.transform, id.ToString(), 0, 0, 1, 1, _pop.gameObject, ControllerAction.onShopItemEntryClick);
			place(entry.gameObject, x - _x, -60 - i / columns * 60, width - 10, 56);
			entry.m_shopItemId = id;
			GameObject icon = Build.quad(entry.transform, "Buy", 0, 0, 1, 1, null, -1);
			place(icon, 0, -18, 44, 20);
			entry.m_buyIcon = icon.AddComponent<ButtonToggle>();
			entry.m_buyIcon.m_toggleTex1 = "shop_buy";
			entry.m_buyIcon.m_toggleTex2 = "shop_full";
			if (id >= ShopId.ITEM_1 && id <= ShopId.ITEM_LUCKYPACK)
			{
				place((entry.m_buyLimitTextObject = Build.text(entry.transform, "Limit", 0, 0)).gameObject, 24, 26, 1, 1);
			}
			else if (id != ShopId.GOLD_FREEGOLD && id != ShopId.ITEM_FPTICKET_FREE)
			{
				place((entry.m_priceTextObject = Build.text(entry.transform, "Price", 0, 0)).gameObject, 0, -20, 1, 1);
			}
			if (id >= ShopId.ITEM_ENERGYAMP && id <= ShopId.ITEM_MAGNET)
			{
				GameObject owned = Build.quad(entry.transform, "Owned", 0, 0, 1, 1, null, -2);
				place(owned, 0, 0, width - 10, 56);
				owned.AddComponent<BasicSpriteSetup>();
				entry.m_disabledLayer = owned;
			}
			if (id == ShopId.ITEM_MAGNET)
			{
				// the magnet's info: the help page about the core wormhole
				ButtonBasic info = Build.button<ButtonBasic>(entry.transform, "MagnetInfo", 0, 0, 1, 1, _pop.gameObject, ControllerAction.onShopCoreWormholeInfoClick, "btn_info", -3);
				place(info.gameObject, -50, 16, 24, 24);
				entry.m_infoButton = info.gameObject;
			}
		}
		return tab;
	}

	// puts a child _x, _y world units from its parent, _w by _h world units in size
	static void place(GameObject _go, float _x, float _y, float _w, float _h)
	{
		Transform parent = _go.transform.parent;
		Vector3 scale = parent.lossyScale;
		_go.transform.localPosition = new Vector3(_x / scale.x, _y / scale.y, _go.transform.localPosition.z);
		_go.transform.localScale = new Vector3(_w / scale.x, _h / scale.y, 1f);
	}
}
