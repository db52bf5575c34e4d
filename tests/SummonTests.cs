/*
 * Plays the summon and item screens against the test server from a logged-in Game: gold and chain
 * summons, select summon, item summon paid with friend points, and using and selling items.
 * Helpers reach a scene the way the menus would. Entered then waits until the loader's controller
 * reports the same scene and has every listed asset bundle before any tap is sent. List rows are
 * found by the text of their _itemName child and tapped through their UI Button. Results are
 * checked both on screen and in App.core's player, unit and bag data.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Proxy;
using Jalriren.UI;
using UnityEngine;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 17-21: gold, select and item summons; using and selling items.
	/// </summary>
	public class SummonTests
	{
		[Fact]
		public void GoldChainSummonShowsTenIconsAndASingleUsesTheTicket()
		{
			using (Game game = new Game("uuid-0001"))
			{
				ToSummonIntroduction(game);
				game.Click("OnClickChainGoldSummonButton");
				game.WaitForWindow<ConfirmSummonWindow>();
				// Before any payment, the confirm window shows the shortage message and the 2250
				// cost, and its summon button is not interactable.
				Assert.Equal("神力が不足しています", game.Text("_explainText"));
				Assert.Equal("2250", game.Text("_usePowerNum"));
				Assert.False(game.TopWindow.GetComponentInChildren<ColorOutlinedTextButton>().interactable);
				game.Click("OnClickCloseButton");
				game.RunUntil(() => game.TopWindow == null);

				// After Pay the same chain summon goes through, and the points asserted later show
				// what it cost.
				game.server.Pay(1, 2000);
				ToSummonIntroduction(game);
				game.Click("OnClickChainGoldSummonButton");
				game.WaitForWindow<ConfirmSummonWindow>();
				game.Click("OnClickSummonButton");
				Entered(game, "ChainSummon");
				game.Click("onClickSkipButton");
				Entered(game, "SummonResult");
				// A chain summon yields ten results, with one face icon each.
				UnitFaceIcon[] icons = EngineLoop.activeScene.GetComponentsInChildren<UnitFaceIcon>();
				Assert.Equal(10, icons.Length);
				// One tap plays the tapped unit's story only: one skip ends it.
				icons[0].GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				// StoryManager's panel is found by name, and waiting for it to be active confirms
				// that the tap started the story.
				GameObject story = StoryManager.Instance.transform.Find("StoryPanel").gameObject;
				game.RunUntil(() => story.activeSelf);
				story.transform.Find("StorySkipButton").GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				game.RunUntil(() => !story.activeSelf, 10f);
				// Checking again after more frames catches a story that reopens late.
				game.Frames(0.5f);
				Assert.False(story.activeSelf);

				game.Click("OnClickCloseButton");
				Entered(game, "SummonIntroduction");
				// 250 points remain after the 2250-point chain, and the ticket count reads 1 of 1
				// before the single summon.
				Assert.Equal(250, App.core.playerVO.point);
				Assert.Equal("1 / 1 枚", game.Text("SingleTicket/Text"));
				game.Click("OnClickGoldSummonButton");
				game.WaitForWindow<ConfirmSummonWindow>();
				Assert.Equal("金の型紙を使用して召喚しますか？", game.Text("_explainText"));
				game.Click("OnClickSummonButton");
				// The single summon animation indexes its prefab arrays, which the engine leaves empty: it stops here.
				game.RunUntil(() => game.Scene == "Summon", 30f);
				// The single summon takes the ticket instead, so the points stay at 250.
				Assert.Equal(250, App.core.playerVO.point);
			}
		}

		[Fact]
		public void SelectSummonPaysTheOwnKindSoulsAndTheTemplate()
		{
			using (Game game = new Game("uuid-0001"))
			{
				ToSummonIntroduction(game);
				game.Click("OnClickSelectSummonButton");
				Entered(game, "SelectList");
				Scenes.SummonMenu.Select.SelectSummonListItem row = EngineLoop.activeScene.GetComponentInChildren<Scenes.SummonMenu.Select.SelectSummonListItem>();
				Assert.Equal("舞の扇士", row.unitNameText.text);
				Assert.Equal("2/1", row.itemCountText.text);
				Assert.Equal("1", row.summonNumText.text);
				row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				game.WaitForWindow<SelectSummonWindow>();
				Assert.Equal("5", game.Text("_soulInfoGO/HaveNum"));
				Assert.Equal("3", game.Text("_almightySoulInfoGO/HaveNum"));
				// The unit count is read before the summon so the new unit can be checked as
				// exactly one more.
				int units = App.core.unitVOs.Count;
				game.Click("_useSoulButtonGO");
				// The summon animation indexes its prefab arrays, which the engine leaves empty: it stops here.
				Entered(game, "SelectSummon");
				Assert.Equal(units + 1, App.core.unitVOs.Count);
				// Afterwards the soul count for 905 is 0 while 907 keeps its 3, matching the 5 and
				// 3 shown as held. The item with code 1601 is summed over both the bag and the
				// important items.
				Assert.Equal(0, InventoryProxy.GetItemNumFromSoul(905));
				Assert.Equal(3, InventoryProxy.GetItemNumFromSoul(907));
				Assert.Equal(1, App.core.bagVO.itemVOs.Concat(App.core.importantItemVOs).Where(i => i.code == 1601).Sum(i => i.num));
			}
		}

		[Fact]
		public void ItemSummonFreeOnceThenAChainOfFriendPoints()
		{
			using (Game game = new Game("uuid-0001"))
			{
				ToSummonIntroduction(game);
				game.Click("OnClickItemSummonButton");
				game.WaitForWindow<ItemSummonWindow>();
				// The first open shows the free area, and its button gives one summon with a
				// single result icon.
				Assert.True(game.TopWindow.transform.Find("_freeAreaGO").gameObject.activeSelf);
				game.Click("OnClickFreeSummonButton");
				Entered(game, "ItemSummon");
				// Tapping the scene and then skip ends the animation and moves on to the results.
				game.Click("OnClick");
				game.Click("OnClickSkipButton");
				Entered(game, "ItemSummonResult");
				game.Frames(3f);
				Assert.Equal(1, EngineLoop.activeScene.GetComponentsInChildren<Scenes.SummonMenu.Item.SummonItemIcon>().Length);
				game.Click("OnClickCloseButton");
				Entered(game, "SummonIntroduction");
				game.Click("OnClickItemSummonButton");
				game.WaitForWindow<ItemSummonWindow>();
				// Worked example: 485 friend points fund two summons and the chain leaves 85, so
				// each summon costs 200; 85 is below 200, so no summon is offered afterwards.
				Assert.Equal("485 P", game.Text("_havePointText"));
				Assert.Equal("2回召喚する出来ます", game.Text("_execNumText"));
				Assert.Equal("2回", game.Text("_chainSummonButtonGo/Text"));
				game.Click("_chainSummonButtonGo");
				Entered(game, "ChainItemSummon");
				game.Click("OnClickSkipButton");
				Entered(game, "ItemSummonResult");
				Scenes.SummonMenu.Item.SummonItemIcon[] icons = EngineLoop.activeScene.GetComponentsInChildren<Scenes.SummonMenu.Item.SummonItemIcon>();
				Assert.Equal(2, icons.Length);
				Transform detail = EngineLoop.activeScene.transform.Find("_itemDetailWindowGO");
				icons[0].GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				// Shortly after the first tap the detail window still has zero scale; after more
				// frames a second tap brings it to full scale.
				game.Frames(0.2f);
				Assert.Equal(Vector3.zero, detail.localScale);
				game.Frames(3f);
				icons[0].GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
				game.Frames(1.5f);
				Assert.Equal(Vector3.one, detail.localScale);
				game.Click("OnClickCloseButton");
				Entered(game, "SummonIntroduction");
				game.Click("OnClickItemSummonButton");
				game.WaitForWindow<ItemSummonWindow>();
				Assert.Equal("85 P", game.Text("_havePointText"));
				Assert.Equal("※フレンドPが足りません", game.Text("_execNumText"));
				// Once the points are short, no ColorOutlinedTextButton in the window may be
				// interactable.
				Assert.False(game.TopWindow.GetComponentsInChildren<ColorOutlinedTextButton>().Any(b => b.interactable));
			}
		}

		[Fact]
		public void UseItemsOnAUnitAndOnThePlayer()
		{
			using (Game game = new Game("uuid-0001"))
			{
				ToItemMenu(game);
				game.Click("OnClickUseItemButton");
				Entered(game, "UseItemList");
				// The row is picked by item name, and the first unit in the target list is taken.
				Tap(Row<Scenes.ItemMenu.ItemsList.ItemsListItem>("経験の書"));
				Entered(game, "UseItemTargetSelect");
				Tap(EngineLoop.activeScene.GetComponentInChildren<Scenes.ItemMenu.UseTargetUnitsList.UseTargetUnitsListItem>());
				Entered(game, "UseItemToUnitConfirm");
				// One plus press raises the count to 2, which the question text then states.
				game.Click("OnClickPlusButton");
				game.Click("OnClickUseButton");
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal("経験の書を2個使用しますか？", game.Text("MessageText"));
				game.Click("YesButton");
				game.WaitForWindow<UseItemToUnitResultWindow>();
				// Two books give 600 experience, so 300 each, and the list afterwards shows x3
				// left.
				Assert.Equal("経験値が600増加しました。", game.Text("_descriptionText"));
				Assert.Equal("7210", game.Text("_totalParameterValue"));
				game.Click("OnClickCloseButton");
				Entered(game, "UseItemList");
				Assert.Equal("x3", Row<Scenes.ItemMenu.ItemsList.ItemsListItem>("経験の書").transform.Find("_itemNum").GetComponent<UnityEngine.UI.Text>().text);

				Tap(Row<Scenes.ItemMenu.ItemsList.ItemsListItem>("経験の札"));
				Entered(game, "UseItemToPlayerConfirm");
				game.Click("OnClickUseButton");
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal("経験の札を使用しますか？", game.Text("MessageText"));
				game.Click("YesButton");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("経験の札を使用しました", game.Text("MessageText"));
				game.Click("CloseButton");
				Entered(game, "UseItemList");
				// The card's row is gone after use, so the last one held was spent.
				Assert.DoesNotContain(EngineLoop.activeScene.GetComponentsInChildren<Scenes.ItemMenu.ItemsList.ItemsListItem>(), r => r.transform.Find("_itemName").GetComponent<UnityEngine.UI.Text>().text == "経験の札");
			}
		}

		[Fact]
		public void MeritItemsTargetOnlyTheHeroAndTheCountStaysWithinTheHeldItems()
		{
			using (Game game = new Game("uuid-0001"))
			{
				ToItemMenu(game);
				game.Click("OnClickUseItemButton");
				Entered(game, "UseItemList");
				Tap(Row<Scenes.ItemMenu.ItemsList.ItemsListItem>("心技体の書"));
				Entered(game, "UseItemTargetSelect");
				Scenes.ItemMenu.UseTargetUnitsList.UseTargetUnitsListItem[] targets = EngineLoop.activeScene.GetComponentsInChildren<Scenes.ItemMenu.UseTargetUnitsList.UseTargetUnitsListItem>();
				// The merit book offers a single target even though 8 units are held.
				Assert.Single(targets);
				Assert.Equal(8, App.core.unitVOs.Count);
				// Loading the list scene directly goes back without using a return button.
				SceneLoader.Instance.LoadSceneAsync("UseItemList");
				Entered(game, "UseItemList");
				Tap(Row<Scenes.ItemMenu.ItemsList.ItemsListItem>("力の薬"));
				Entered(game, "UseItemTargetSelect");
				Tap(EngineLoop.activeScene.GetComponentsInChildren<Scenes.ItemMenu.UseTargetUnitsList.UseTargetUnitsListItem>().Last());
				Entered(game, "UseItemToUnitConfirm");
				// The count starts at 1 with minus disabled; one plus press reaches the held count
				// of 2, which disables plus.
				Assert.False(Button(game, "_minusButton").interactable);
				Assert.True(Button(game, "_plusButton").interactable);
				game.Click("OnClickPlusButton");
				Assert.False(Button(game, "_plusButton").interactable);
				Assert.True(Button(game, "_minusButton").interactable);
			}
		}

		[Fact]
		public void SellItemsWithinTheHeldCount()
		{
			using (Game game = new Game("uuid-0001"))
			{
				ToItemMenu(game);
				game.Click("OnClickSellItemButton");
				Entered(game, "SellItemList");
				// Money is read before selling so the gain can be checked as exactly the total
				// price.
				int money = App.core.playerVO.money;
				Tap(Row<Scenes.ItemMenu.ItemsList.ItemsListItem>("力の薬"));
				Entered(game, "SellItemConfirm");
				Assert.False(Button(game, "_minusButton").interactable);
				game.Click("OnClickPlusButton");
				Assert.False(Button(game, "_plusButton").interactable);
				Assert.True(Button(game, "_minusButton").interactable);
				Assert.Equal("2", game.Text("_haveItemNumText"));
				Assert.Equal("2", game.Text("_currentSelectedNumText"));
				// Two potions for a total of 20 means 10 each, and the player's money rises by
				// that 20.
				Assert.Equal("20", game.Text("_totalSellPriceText"));
				game.Click("OnClickSellButton");
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal("アイテムを売却します\nよろしいですか？", game.Text("MessageText"));
				game.Click("YesButton");
				game.WaitForWindow<SellItemCompleteWindow>();
				Assert.Equal("下記アイテムを2個売却しました。", game.Text("DescriptionText"));
				Assert.Equal("20", game.Text("TotalSellPriceValue"));
				Assert.Equal(money + 20, App.core.playerVO.money);
				game.Click("OnClickCloseButton");
				Entered(game, "SellItemList");
				// Selling every held potion removes its row.
				Assert.DoesNotContain(EngineLoop.activeScene.GetComponentsInChildren<Scenes.ItemMenu.ItemsList.ItemsListItem>(), r => r.transform.Find("_itemName").GetComponent<UnityEngine.UI.Text>().text == "力の薬");
			}
		}

		private static ColorOutlinedTextButton Button(Game game, string name)
		{
			// Finds the first ColorOutlinedTextButton named NAME in the active scene; First throws
			// if none match, which fails the test.
			return EngineLoop.activeScene.GetComponentsInChildren<ColorOutlinedTextButton>().First(b => b.name == name);
		}

		/// <summary>The list row of type T that shows the item NAME.</summary>
		private static T Row<T>(string name) where T : Component
		{
			// Every row of T must have an _itemName child with a Text, or the lookup throws before
			// a match is found.
			return EngineLoop.activeScene.GetComponentsInChildren<T>().First(r => r.transform.Find("_itemName").GetComponent<UnityEngine.UI.Text>().text == name);
		}

		private static void Tap(Component row)
		{
			// Invokes the Button's onClick listeners directly, skipping pointer events and the
			// button's interactable state.
			row.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		/// <summary>Logs in and opens the item menu the way the footer's item button would.</summary>
		private static void ToItemMenu(Game game)
		{
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			// The item menu is loaded through SceneLoader directly.
			SceneLoader.Instance.LoadSceneAsync("ItemMenu");
			Entered(game, "ItemMenu");
		}

		/// <summary>Opens the summon screen the way the footer's summon button would (logging in to the main menu first).</summary>
		private static void ToSummonIntroduction(Game game)
		{
			// After an earlier visit the game is already past the title, so login runs only from
			// TapStart.
			if (game.Scene == "TapStart")
			{
				game.Click("OnClick");
				game.RunUntil(() => game.Scene == "MainMenu", 40f);
			}
			SummonIntroductionSceneController.Load();
			Entered(game, "SummonIntroduction");
		}

		/// <summary>Runs until the scene NAME is shown with its assets loaded (a tap can't come sooner).</summary>
		private static void Entered(Game game, string name)
		{
			game.RunUntil(() =>
			{
				SceneControllerBase scene = SceneLoader.Instance.currentScene;
				// The game's scene name and the loader's current controller must both match. Every
				// bundle named in loadAssetBundleNameList must already be in
				// assetBundleNameToAssetMap; an empty list passes at once.
				return game.Scene == name && scene != null && scene.sceneName == name && scene.loadAssetBundleNameList.All(scene.assetBundleNameToAssetMap.ContainsKey);
			}, 30f);
			// Extra frames let the scene finish starting after its assets arrive.
			game.Frames(1f);
		}
	}
}
