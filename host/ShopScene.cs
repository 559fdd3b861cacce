// The street's shop: its interact zone, the shop screen it spawns (the item list from the shop table,
// the shopkeeper, the money, the close button), and the street's sound player the screen's sounds go through.
using Headliner;
using Headliner.Audio;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The shop's door at x 38, its zone spawning the shop screen each time it is used.</summary>
		static void StreetShop()
		{
			GameObject front = At(Obj("ShopFront"), 38f, 0f, 2f);
			Add<Canvas>(front);
			Txt(front, "txtSign", "Corner Shop");
			CMStreetInteractZone zone = InteractZone("izShop", 38f);
			zone._SpawnPrefab = ShopScreenPrefab();
			zone._DestroyOnActivate = false;
		}

		/// <summary>Named as the scene logic looks for it (an open shop screen refuses the pause menu).</summary>
		static GameObject ShopScreenPrefab()
		{
			GameObject screen = Engine.NewPrefab("HeadlinerEp2ShopScreen");
			Add<Canvas>(screen);
			Add<CanvasGroup>(screen);
			CMHeadlinerEp2ShopScreenLogic shop = Add<CMHeadlinerEp2ShopScreenLogic>(screen);
			shop._StoreLogoNormal = Logo(screen, "StoreLogoNormal", "Corner Shop");
			shop._StoreLogoLiquorOnly = Logo(screen, "StoreLogoLiquorOnly", "Liquor Store");
			shop._ShopkeeperPortrait = Add<Image>(Obj("ShopkeeperPortrait", screen), i => i.sprite = new Sprite { name = "ShopkeeperDefault" });
			shop._ShopKeeperHappySprites = new[] { new Sprite { name = "ShopkeeperHappy0" }, new Sprite { name = "ShopkeeperHappy1" } };
			shop._Moneys = Txt(screen, "txtMoneys", "");
			shop._ExitButton = Btn(screen, "btnClose", "Close", shop, "OnBtnCloseClick");
			shop._sfxBuy = AudioClip.Create("sfxShopBuy", 22050, 1, 44100, false);
			shop._sfxNotEnoughMoney = AudioClip.Create("sfxShopNotEnoughMoney", 22050, 1, 44100, false);
			foreach (string type in new[] { "food", "paint", "gift", "battery", "ticket", "upgrade" })
				shop._ItemIcons.Add(new CMHeadlinerEp2ShopScreenLogic.CItemSpriteMapping { _Key = type, _Sprite = new Sprite { name = "icon_" + type } });

			GameObject list = Obj("Items", screen);
			ScrollRect scroll = Add<ScrollRect>(list);
			// Item panels 150 high: the offset brings the first item's middle to the top of the scroll.
			Add<CMHeadlinerEp2ShopScreen_ViewportScroller>(list, v => { v._ScrollSpeed = 2f; v._YOffset = -75f; });
			GameObject content = Obj("Content", list);
			scroll.content = Add<RectTransform>(content, r => r.sizeDelta = new Vector2(800f, 0f));
			Add<VerticalLayout>(content);
			shop._VerticalScrollBar = Add<Scrollbar>(Obj("Scrollbar", list));

			GameObject item = Obj("Item", content);
			shop._ItemPanelTemplate = Add<Image>(item);
			Add<RectTransform>(item).sizeDelta = new Vector2(800f, 150f);
			Txt(item, "txtItemTitle", "");
			Txt(item, "txtItemDescription", "");
			Txt(item, "txtItemPrice", "");
			Add<Image>(Obj("imgItemIcon", item));
			Add<RectTransform>(Btn(item, "btnBuy", "Buy").gameObject).sizeDelta = new Vector2(120f, 60f);
			return screen;
		}

		static Image Logo(GameObject parent, string name, string text)
		{
			Image logo = Add<Image>(Obj(name, parent));
			Txt(logo.gameObject, "Text", text);
			return logo;
		}
	}
}
