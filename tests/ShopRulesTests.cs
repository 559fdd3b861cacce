/*
 * Checks the shop in this process: each test starts a new game with the carried-over shop data
 * emptied. OpenShop loads the host's street and makes the screen from the prefab that the izShop
 * zone would spawn, so no walking is needed. Helpers find list rows by their title text and buy
 * through OnBtnBuy with entries looked up in the scenario's shop data. Dispose empties the
 * carried-over data again and, only when a street was loaded, swaps in an empty scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Headliner;
using HeadlinerEp2;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>A new game in this process; the shop screen opened in the host's street (as its zone spawns it); an empty scene after.</summary>
	public class ShopRulesTests : IDisposable
	{
		CMHeadlinerEp2ShopScreenLogic _Shop;

		public ShopRulesTests()
		{
			World.NewGame(World.TempDir());
			// An empty string carries no items, so nothing starts bought.
			CPersistentData.Get()._ShopData = "";
		}

		public void Dispose()
		{
			CPersistentData.Get()._ShopData = "";
			// A test that never opened the shop set no builder and has no street to unload.
			if (Engine.SceneBuilder == null) return;
			SceneManager.LoadScene("Empty");
			Frames(2);
			Engine.SceneBuilder = null;
		}

		static void Frames(int inCount) { Host.Script.Frames(inCount); }

		/// <summary>The street, then the shop screen through its fade-in and first refresh.</summary>
		void OpenShop()
		{
			Engine.SceneBuilder = Host.Scenes.Build;
			SceneManager.LoadScene("Street");
			// Ten frames for the street, then fifty for the screen's fade-in and first refresh.
			Frames(10);
			GameObject prefab = GameObject.Find("izShop").GetComponent<CMStreetInteractZone>()._SpawnPrefab;
			_Shop = UnityEngine.Object.Instantiate(prefab).GetComponent<CMHeadlinerEp2ShopScreenLogic>();
			Frames(50);
		}

		/// <summary>
		/// Only children named Item(Clone) under the list's content count as rows.
		/// </summary>
		IEnumerable<GameObject> Items { get { return _Shop.transform.Find("Items/Content").Cast<Transform>().Where(t => t.name == "Item(Clone)").Select(t => t.gameObject); } }
		Text Title(GameObject inItem) { return K.Unity.GetChildComponentRecursive<Text>(inItem, "txtItemTitle"); }
		GameObject Item(string inTitle) { return Items.First(i => Title(i).text == inTitle); }
		GameObject BuyButton(string inTitle) { return K.Unity.GetChildComponentRecursive<Button>(Item(inTitle), "btnBuy").gameObject; }
		/// <summary>
		/// Hidden rows stay under the content, so only active ones are listed, in their order.
		/// </summary>
		string[] Listed { get { return Items.Where(i => i.activeSelf).Select(i => Title(i).text).ToArray(); } }
		/// <summary>
		/// Buys as the row's button would, with the entry looked up by ID.
		/// </summary>
		void Buy(string inID) { _Shop.OnBtnBuy(CMScenarioInfo.Get().GetComponent<CMShopData>().GetEntryByID(inID)); }

		[Fact]
		public void APlainPersistentDataLoadsAndBecomesTheInstance()
		{
			CPersistentData boot = CPersistentData.sInstance;
			// With the boot instance held aside and the slot empty, adding the component must
			// register the new one; the finally removes it and puts the boot instance back.
			CPersistentData.sInstance = null;
			GameObject go = new GameObject("PersistentData");
			try
			{
				Assert.Same(go.AddComponent<CPersistentData>(), CPersistentData.sInstance);
			}
			finally
			{
				UnityEngine.Object.DestroyImmediate(go);
				CPersistentData.sInstance = boot;
			}
		}

		[Fact]
		public void TheListHoldsTheItemsWhoseDayAndRequirementPassUnderTheirCap()
		{
			World.Vars._CurrentDay = 9;
			World.Vars._EvieDating = CMHeadlinerEp2ScenarioVars.EEvieDateStatus.Hate;
			World.Vars._DronnoAdopted = true;
			// Day 9, the hated date and the adopted drone decide which rows pass; with five
			// bought, plain Dog Food isn't listed.
			CMShopDataState.Get().Purchase("DOG_FOOD0", 5);
			OpenShop();
			Assert.Equal(new[] { "Dog Food Bundle", "Wall Paint", "Drone Battery", "Lottery Ticket", "Deluxe Radio" }, Listed);
			// From day 9 a shopkeeper who sells alcohol has the liquor store's sign.
			Assert.False(_Shop._StoreLogoNormal.gameObject.activeSelf);
			Assert.True(_Shop._StoreLogoLiquorOnly.gameObject.activeSelf);
		}

		[Fact]
		public void BuyingTakesExactlyThePriceTheShopkeeperSmilesAWhileAndWithoutMoneyNothingIsBought()
		{
			// Eight money: the bundle's title is white, as it can be paid for, while Wall Paint's
			// is red.
			World.Vars._Money = 8;
			OpenShop();
			Assert.Equal(Color.white, Title(Item("Dog Food Bundle")).color);
			Assert.Equal(Color.red, Title(Item("Wall Paint")).color);
			Assert.Same(BuyButton("Dog Food"), EventSystem.current.currentSelectedGameObject);

			// The bundle takes all 8, adds two dog food, and leaves the list after one purchase;
			// the portrait smiles and the selection moves to the exit button.
			Buy("dog_bundle0");
			Assert.Equal(0, World.Vars._Money);
			Assert.Equal(1, CMShopDataState.Get().GetPurchasedCount("dog_bundle0"));
			Assert.Equal(2, CMShopDataState.Get().GetPurchasedCount("dog_food0"));
			Assert.DoesNotContain("Dog Food Bundle", Listed);
			Assert.StartsWith("ShopkeeperHappy", _Shop._ShopkeeperPortrait.sprite.name);
			Assert.Same(_Shop._ExitButton.gameObject, EventSystem.current.currentSelectedGameObject);
			// Thirty-one frames, just over a second, bring the default portrait back.
			Frames(31);
			Assert.Equal("ShopkeeperDefault", _Shop._ShopkeeperPortrait.sprite.name);

			// With no money left, nothing is bought and the not-enough-money sound plays instead.
			Buy("dog_food0");
			Assert.Equal(0, World.Vars._Money);
			Assert.Equal(2, CMShopDataState.Get().GetPurchasedCount("dog_food0"));
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "sfxShopNotEnoughMoney");
		}

		[Fact]
		public void WithTheKeysTheListScrollsToTheSelectedItem()
		{
			OpenShop();
			// A key press first puts the list under key control, so selecting a row scrolls it.
			Input.Press("DownArrow");
			Frames(1);
			Input.Release("DownArrow");
			ScrollRect scroll = _Shop.GetComponentInChildren<ScrollRect>();
			EventSystem.current.SetSelectedGameObject(BuyButton("Bunch of Flowers"));
			Frames(30);
			// Five items 150 high: the fourth's middle is 450 below the first's, of 600 to scroll.
			Assert.Equal(0.25f, scroll.verticalNormalizedPosition, 3);
			EventSystem.current.SetSelectedGameObject(BuyButton("Dog Food"));
			Frames(30);
			// Dog Food is the first row, so selecting it scrolls to the top.
			Assert.Equal(1f, scroll.verticalNormalizedPosition, 3);
			// An item itself selected, right under the list's content, is scrolled to as its button is.
			EventSystem.current.SetSelectedGameObject(Item("Bunch of Flowers"));
			Frames(30);
			Assert.Equal(0.25f, scroll.verticalNormalizedPosition, 3);
		}

		[Fact]
		public void PersistentItemsStillHeldAtTheEndComeIntoTheNextNewGame()
		{
			CMShopDataState state = CMShopDataState.Get();
			// Bought once and unbought twice, wall paint is no longer held at the end, so nothing
			// is carried.
			state.Purchase("wall_paint0");
			CScriptEvaluator.Get().Effect("SHOP_UNBUY wall_paint0 2");
			state.OnEndGame();
			Assert.Equal("", CPersistentData.Get()._ShopData);

			// The carried string is read with its space and capital removed, and is written back
			// as lowercase IDs joined by ;; flowers0 is not kept.
			CPersistentData.Get()._ShopData = " Lottery0";
			state.Purchase("wall_paint0");
			state.Purchase("flowers0");
			state.OnEndGame();
			Assert.Equal("lottery0;wall_paint0", CPersistentData.Get()._ShopData);

			// The next new game starts with the carried items bought.
			World.NewGame(World.TempDir());
			Assert.True(CMShopDataState.Get().HasPurchased("wall_paint0"));
			Assert.True(CMShopDataState.Get().HasPurchased("lottery0"));
			Assert.False(CMShopDataState.Get().HasPurchased("flowers0"));

			// A shop that keeps nothing across playthroughs carries nothing in.
			CMScenarioInfo.DestroyScenarioInfoAndProgress();
			// One step lets the destroyed scenario objects go before new ones are made from the
			// prefabs; the shop data is told not to keep items before progress starts a new game.
			Engine.Step(1f / 30f);
			UnityEngine.Object.Instantiate(CGameBuildInfo.Get()._ScenarioInfoPrefab.gameObject).GetComponent<CMShopData>()._SavePersistent = false;
			UnityEngine.Object.Instantiate(CGameBuildInfo.Get()._ScenarioInfoProgressPrefab.gameObject);
			CMShopDataState.Get().OnStartNewGame();
			Assert.False(CMShopDataState.Get().HasPurchased("wall_paint0"));
		}

		[Fact]
		public void TheDebugPreBuyListIsBoughtWhenTheProgressWakes()
		{
			// IDs split by commas and newlines, in any case, are bought once each when the new
			// game's progress wakes; the finally removes the key so later games don't pre-buy.
			Globals.sCfg.SetStr("DEBUG.ShopPreBuyList", "dog_food0, Flowers0\nlottery0");
			try
			{
				World.NewGame(World.TempDir());
			}
			finally
			{
				Globals.sCfg.Remove("DEBUG.ShopPreBuyList");
			}
			Assert.Equal(1, CMShopDataState.Get().GetPurchasedCount("dog_food0"));
			Assert.True(CMShopDataState.Get().HasPurchased("flowers0"));
			Assert.True(CMShopDataState.Get().HasPurchased("lottery0"));
		}

		[Fact]
		public void TheCatalogueComesFromItsBundledFileWhenItsAddressAnswersAnError()
		{
			using StandInServer server = new StandInServer();
			CMShopData shop = new GameObject("ShopData").AddComponent<CMShopData>();
			shop._SourceCSVURL = server.Url + "shop.csv";
			shop._SourceAsset = Host.Scenes.Data("shop.csv");
			for (int i = 0; i < 90 && !shop.IsReady; ++i) Frames(1);
			UnityEngine.Object.DestroyImmediate(shop.gameObject);
			Assert.NotNull(shop.GetEntryByID("dog_food0"));
		}
	}
}
