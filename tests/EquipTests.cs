/*
 * Drives a logged-in player through the unit and equipment screens end to end. Each test opens a
 * screen, taps buttons or calls their public handlers through Game, and answers the confirmation
 * windows. It then checks the screen's texts and reloads the server's data through the proxies to
 * see that the change was stored. The private helpers log in as uuid-0001 and open scenes through
 * SceneLoader with the bundle list that each controller builds. They also wait for a scene plus a
 * fixed real-time margin and find objects by name in the active scene's hierarchy.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 10, 11, 13, 14 and 16: compose and evolve units, enchant and disenchant equipment, the heroine's
	/// profile. Their hubs (UnitMenu, EquipmentMenu, the footer) are missing, so each screen is opened the
	/// way its own return buttons open it.
	/// </summary>
	public class EquipTests
	{
		[Fact]
		public void HeroineMenuShowsTheProfileAndSavesTheEditedComment()
		{
			using (Game game = LogIn())
			{
				HeroineMenuScene.Load();
				Wait(game, "HeroineMenu");
				Assert.Equal("あかり", game.Text("playerName"));
				Assert.Equal("ID:100001", game.Text("id"));
				Assert.Equal("Lv.12", game.Text("level"));
				Assert.Equal("剣士", game.Text("className"));
				// The long-tap handler fills the two drop-down texts that are read right after it.
				game.Click("OnLongTapRankArea");
				Assert.Equal("12", game.Text("rankTextInDropDown"));
				Assert.Equal("180", game.Text("requireExpTextInDropDown"));

				game.Click("OnClickEditComment");
				// Type sets the field and raises onEndEdit with the text, so the edit is sent
				// without any further button press.
				game.Type("comment", "今日もがんばります");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("コメントを修正しました。", game.Text("MessageText"));
				bool loaded = false;
				// The profile is read back from the server, so the assertion checks what was
				// stored rather than what the field shows.
				App.proxy.playerProxy.LoadSelf(() => loaded = true);
				game.RunUntil(() => loaded);
				Assert.Equal("今日もがんばります", App.core.playerVO.emotionVO.emotion_comment);
			}
		}

		[Fact]
		public void ComposingAFreeUnitIntoTheBaseConsumesItAndReturnsToTheBaseList()
		{
			using (Game game = OpenComposeMaterials())
			{
				Tap(game, "UnitFaceIcon_105");
				Wait(game, "BeforeCompose");
				// Setting isOn directly chooses the secret book, which the confirmation text then
				// reports along with a held count of 2.
				Find("_useSecretBookToggle").GetComponent<Toggle>().isOn = true;
				game.Click("OnClickComposeButton");
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal("選択した式姫を合体しますか？\n\n※式姫合体の秘伝書を1個使用します\n\n所持数: 2", game.Text("MessageText"));
				game.Click("YesButton");
				Wait(game, "ComposeResult");
				game.Click("OnClickCloseButton");
				Wait(game, "ComposeBaseUnitSelect");
				// The consumed material is also gone from the base list after the return.
				Assert.Null(Find("UnitFaceIcon_105"));
				ReloadUnits(game);
				Assert.Null(App.core.unitVOs.FirstOrDefault(unitVO => unitVO.id == 105));
				Assert.Equal(10510 + 100, App.core.unitVOs.First(unitVO => unitVO.id == 102).exp);
				// The book count falls from the 2 shown in the prompt to 1.
				Assert.Equal(1, InventoryProxy.GetItemNumFromSoul(1401));
			}
		}

		[Fact]
		public void MaterialsThatCannotBeUsedAreLabelledAndComposeWaitsForAMaterial()
		{
			using (Game game = OpenComposeMaterials())
			{
				Assert.Equal("ベース式姫", OverText("UnitFaceIcon_102"));
				Assert.Equal("討伐隊", OverText("UnitFaceIcon_103"));
				Assert.Equal("修行中", OverText("UnitFaceIcon_106"));
				Assert.Equal("ロック中", OverText("UnitFaceIcon_108"));
				// A locked unit's icon is disabled, while a free unit such as 105 stays tappable.
				Assert.False(Icon("UnitFaceIcon_108").GetComponent<Button>().interactable);
				Assert.True(Icon("UnitFaceIcon_105").GetComponent<Button>().interactable);

				game.Click("OnClickReturn");
				Wait(game, "BeforeCompose");
				game.Click("OnClickComposeButton");
				// With no material chosen, compose opens no window even after a second of frames.
				game.Frames(1f);
				Assert.Null(game.TopWindow);
			}
		}

		[Fact]
		public void EvolvingAUnitShowsItsNewJobThenItsStoryThenTheUnitList()
		{
			using (Game game = LogIn())
			{
				EvolveUnitSelectSceneController.Load();
				Wait(game, "EvolveUnitSelect");
				// Unit 103 is labelled and disabled, so 102 is the one tapped next.
				Assert.Equal("進化\nできません", OverText("UnitFaceIcon_103"));
				Assert.False(Icon("UnitFaceIcon_103").GetComponent<Button>().interactable);
				Tap(game, "UnitFaceIcon_102");
				Wait(game, "BeforeEvolve");
				Assert.True(Find("EvolveButton").GetComponent<Button>().interactable);
				game.Click("OnClickEvolveButton");
				game.WaitForWindow<YesNoWindow>();
				game.Click("YesButton");
				// The evolve scene is skipped as soon as the loader reports it current, without
				// waiting out its animation.
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "Evolve");
				game.Click("OnClickSkipButton");
				Wait(game, "EvolveResult");
				// Three seconds of frames give the result screen time to fill in the new job name.
				game.Frames(3f);
				Assert.Equal("桜鬼", game.Text("BaseInfo/_jobName"));

				game.Click("OnClickCloseButton");
				// Closing the result starts a story under StoryManager; its skip button is pressed
				// directly once it exists.
				game.RunUntil(() => StoryButton("StorySkipButton") != null);
				StoryButton("StorySkipButton").onClick.Invoke();
				Wait(game, "EvolveUnitSelect");
				ReloadUnits(game);
				Assert.Equal(2101, App.core.unitVOs.First(unitVO => unitVO.id == 102).job_code);
			}
		}

		[Fact]
		public void EvolveIsOnlyOfferedForTheSoulKindThePlayerHasEnoughOf()
		{
			using (Game game = LogIn())
			{
				EvolveUnitSelectSceneController.Load();
				Wait(game, "EvolveUnitSelect");
				Tap(game, "UnitFaceIcon_104");
				Wait(game, "BeforeEvolve");
				Button evolve = Find("EvolveButton").GetComponent<Button>();
				// Unit 104's button starts disabled on the tab shown first and is enabled only
				// after the switch to the selected soul tab.
				Assert.False(evolve.interactable);
				game.Click("OnClickSelectedSoulTab");
				Assert.True(evolve.interactable);
			}
		}

		[Fact]
		public void EnchantingWithAMagatamaShowsItsRateAndTheResultAndUsesItUp()
		{
			using (Game game = LogIn())
			{
				OpenEquipmentList(game, "EnchantTargetEquipmentList");
				// Rows are matched by the text of their NameText child, not by object name.
				Row("桜花の刀").onClick.Invoke();
				Wait(game, "BeforeEnchant");
				Button cell = Cell("Cell0");
				Assert.False(Find("EnchantButton").GetComponent<Button>().interactable);
				// The enchant button stays disabled until a magatama cell is chosen; choosing
				// Cell0 also fills the rate and the description.
				cell.onClick.Invoke();
				Assert.True(Find("EnchantButton").GetComponent<Button>().interactable);
				Assert.Equal("5%", game.Text("RateValue"));
				Assert.Equal("攻撃力+5%", game.Text("DescriptionText"));
				game.Click("OnClickEnchantButton");
				game.WaitForWindow<YesNoWindow>();
				Assert.Equal("付呪を実行しますか？", game.Text("MessageText"));
				game.Click("YesButton");
				EnchantResultWindow window = null;
				game.RunUntil(() => (window = game.TopWindow as EnchantResultWindow) != null);
				// The result window is searched by text content, because its labels are not looked
				// up by name.
				Assert.Contains("1 → 2", window.GetComponentsInChildren<Text>().Select(t => t.text));
				Assert.Contains("攻撃力+5%", window.GetComponentsInChildren<Text>().Select(t => t.text));
				// App.core's bag already shows the lowered count of item 1301, with no reload
				// needed.
				Assert.Equal(2, App.core.bagVO.itemVOs.First(itemVO => itemVO.code == 1301).num);
				game.Click("OnClickCloseButton");
				Wait(game, "EnchantTargetEquipmentList");
			}
		}

		[Fact]
		public void GearWithoutAFittingMagatamaSendsThePlayerBackToTheList()
		{
			using (Game game = LogIn())
			{
				OpenEquipmentList(game, "EnchantTargetEquipmentList");
				Row("護符").onClick.Invoke();
				game.WaitForWindow<ConfirmWindow>();
				// Gear with no fitting magatama gets a confirm window instead of the enchant
				// screen, and closing that window goes back to the list.
				Assert.Equal("勾玉を所持していません", game.Text("TitleText"));
				game.Click("CloseButton");
				Wait(game, "EnchantTargetEquipmentList");
			}
		}

		[Fact]
		public void DisenchantListsOnlyEnchantedGearAndShowsTheRemovedEnchant()
		{
			using (Game game = LogIn())
			{
				OpenEquipmentList(game, "DisenchantTargetEquipmentList");
				// Exactly one row is listed, because Rows drops buttons that have no NameText.
				Assert.Equal(new[] { "桜花の刀" }, Rows().Select(pair => pair.Key).ToArray());
				Row("桜花の刀").onClick.Invoke();
				Wait(game, "BeforeDisenchant");
				Assert.Equal("攻撃力+5%", game.Text("_enchantsText"));
				game.Click("OnClickDisenchantButton");
				game.WaitForWindow<YesNoWindow>();
				game.Click("YesButton");
				game.RunUntil(() => game.TopWindow is DisenchantResultWindow);
				Assert.Equal("攻撃力+5%", game.Text("EnchantDescription/Text"));
				game.Click("OnClickCloseButton");
				Wait(game, "DisenchantTargetEquipmentList");
				// After disenchanting, the list is empty; reloading the equipment then shows id
				// 201 with enchant_count 0.
				Assert.Empty(Rows());
				bool loaded = false;
				App.proxy.inventoryProxy.LoadAllEquipments(() => loaded = true);
				game.RunUntil(() => loaded);
				Assert.Equal(0, App.core.equipmentVOs.First(equipmentVO => equipmentVO.id == 201).enchant_count);
			}
		}

		/// <summary>What the server now holds of the player's units.</summary>
		private static void ReloadUnits(Game game)
		{
			bool loaded = false;
			// The frame loop keeps stepping until the proxy's callback sets the flag; RunUntil's
			// 20 seconds bound the wait and fail the test on a timeout.
			App.proxy.unitProxy.LoadSelfUnits(() => loaded = true);
			game.RunUntil(() => loaded);
		}

		private static Game LogIn()
		{
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			// The login path to MainMenu gets 40 seconds, then one second of frames lets the menu
			// settle.
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			game.Frames(1f);
			return game;
		}

		/// <summary>Base 桜姫 (102) chosen, on the material list.</summary>
		private static Game OpenComposeMaterials()
		{
			Game game = LogIn();
			// The first callback makes the controller build its bundle list before the loader
			// fetches the bundles.
			SceneLoader.Instance.LoadSceneAsync("ComposeBaseUnitSelect", controller => (controller as ComposeBaseUnitSelectSceneController).BuildLoadAsseBundleNameList());
			Wait(game, "ComposeBaseUnitSelect");
			Tap(game, "UnitFaceIcon_102");
			Wait(game, "BeforeCompose");
			game.Click("SelectMaterialUnit");
			Wait(game, "ComposeMaterialUnitSelect");
			return game;
		}

		/// <summary>The bag and the equipment as the equipment menu would have read them, then the list.</summary>
		private static void OpenEquipmentList(Game game, string scene)
		{
			// The inventory and then all equipment are loaded in sequence, and only after that the
			// list scene, so the list reads data that is already filled.
			App.proxy.inventoryProxy.LoadInventory(() => App.proxy.inventoryProxy.LoadAllEquipments(() =>
				SceneLoader.Instance.LoadSceneAsync(scene, controller => (controller as EquipmentListSceneControllerBase).BuildLoadAsseBundleNameList())));
			Wait(game, scene);
		}

		/// <summary>Until the scene is the loader's current one, then a real second and a half for its assets and entry.</summary>
		private static void Wait(Game game, string scene)
		{
			game.RunUntil(() => SceneLoader.Instance.currentSceneName == scene, 20f);
			// Unlike RunUntil, this phase has no condition and cannot fail; it only keeps
			// stepping, sleeping 2 ms between frames so that real-time server answers arrive.
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			while (clock.Elapsed.TotalSeconds < 1.5)
			{
				EngineLoop.Step();
				System.Threading.Thread.Sleep(2);
			}
		}

		private static Transform Find(string name)
		{
			// Searches only the active scene and not the windows, and gives null when no object
			// has the name, which the tests use to assert removal.
			return EngineLoop.activeScene.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name);
		}

		private static Transform Icon(string name)
		{
			return Find(name);
		}

		private static void Tap(Game game, string name)
		{
			// Icons appear only once the list has filled, so the tap first waits for the object to
			// exist before Game.Click looks for it.
			game.RunUntil(() => Find(name) != null);
			game.Click(name);
		}

		private static string OverText(string icon)
		{
			// Inactive Text children are included so that a hidden label can still be read; First
			// throws if the icon has no _overText.
			return Icon(icon).GetComponentsInChildren<Text>(true).First(t => t.name == "_overText").text;
		}

		/// <summary>The button of a table row (its serialized _button).</summary>
		private static Button Cell(string name)
		{
			return Find(name).GetComponentsInChildren<Button>().First(b => b.name == "_button");
		}

		private static Button StoryButton(string name)
		{
			// Searches StoryManager.Instance's children rather than the active scene, and gives
			// null until the named button exists.
			return StoryManager.Instance.GetComponentsInChildren<Button>().FirstOrDefault(b => b.name == name);
		}

		private static List<KeyValuePair<string, Button>> Rows()
		{
			// Every button in the active scene that has a NameText child becomes a row keyed by
			// that text, and the rest are dropped, so an empty result means nothing is listed.
			return EngineLoop.activeScene.GetComponentsInChildren<Button>()
				.Select(b => new KeyValuePair<string, Button>(b.GetComponentsInChildren<Text>().Where(t => t.name == "NameText").Select(t => t.text).FirstOrDefault(), b))
				.Where(pair => pair.Key != null).ToList();
		}

		private static Button Row(string name)
		{
			// Throws if no row has that name, so the test fails at the lookup itself.
			return Rows().First(pair => pair.Key == name).Value;
		}
	}
}
