/*
 * Walks the unit menu from a logged-in Game: the unit list with HP sort and detail swipes, party
 * editing and its limits, and spending merit points on statuses and abilities. Scenes are loaded
 * through SceneLoader or reached by taps. Each step waits with RunUntil on a scene name plus a
 * text that appears only once the data has arrived. The path helpers walk the active scene's
 * hierarchy by name, hidden objects included, so assertions can read objects that are not
 * currently shown.
 */
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.UnitMenu.MeritAbilitiesList;
using Scenes.UnitMenu.MeritStatusesList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 5, 6 and 9: browse units, edit parties, spend merit points. Jobs 7 and 8 stop at serialized lists
	/// the engine leaves empty (ActiveAbilityChange._strategyIcons, PassiveAbilityChange._emptyListItems).
	/// </summary>
	public class UnitsTests
	{
		[Fact]
		public void UnitListSortsByHpAndItsDetailSwipesThroughThatOrderBackToTheList()
		{
			using (Game game = LoggedIn())
			{
				SceneLoader.Instance.LoadSceneAsync("UnitMenu");
				game.RunUntil(() => game.Scene == "UnitMenu");
				game.Click("OnClickUnitListButton");
				// The list is ready once it reports all 8 units.
				game.RunUntil(() => game.Text("CurrentUnitNumber") == "8");
				Assert.Equal("/30", game.Text("MaxUnitNumber"));
				game.Click("OpenUnitSortWindow");
				// WaitForWindow returns the sort window, so the sort is chosen by calling it
				// rather than by tapping.
				game.WaitForWindow<UnitSortWindow>().OnClickSortType(UnitSortWindow.SORT_TYPE_HP_DECENDING);
				game.RunUntil(() => game.TopWindow == null);
				Assert.Equal("HP:高", game.Text("UnitSortButton/Text"));
				Assert.Equal("HP 750", game.Text("UnitFaceIcon_102/_statusText"));

				game.Click("UnitFaceIcon_103");
				// The detail counts as ready only when unit 103's HP of 630 is shown, not merely
				// when the scene name changes.
				game.RunUntil(() => game.Scene == "UnitDetail" && game.Text("HpValue") == "630");
				Assert.Equal("5510/6600", game.Text("ExpValue"));
				Assert.Equal("月姫", game.Text("BaseInfo/_charName"));

				// A swipe while the previous one still loads is ignored; HP order 102, 101 (hero), 103.
				game.Click("OnSwipeRight");
				// This second swipe arrives during the load and must change nothing. From 103,
				// last in HP order, one swipe right gives the hero, and after waiting the name is
				// still the hero's.
				game.Click("OnSwipeRight");
				game.RunUntil(() => game.Text("BaseInfo/_charName") == "主人公");
				game.Frames(2f);
				Assert.Equal("主人公", game.Text("BaseInfo/_charName"));
				// The lock toggle is hidden for the hero and shown again for 月姫.
				Assert.False(FindInScene("UnitLockToggle").activeSelf);
				game.Click("OnSwipeLeft");
				game.RunUntil(() => game.Text("BaseInfo/_charName") == "月姫");
				Assert.True(FindInScene("UnitLockToggle").activeSelf);
				game.Click("OnClickPageButton");
				// The page button brings up the ability counts, 1 of 2 each.
				game.RunUntil(() => game.Text("MagicAbilities/NumValue") == "1/2");
				Assert.Equal("1/2", game.Text("PassiveAbilities/NumValue"));

				game.Click("ScreenTapReturnButton");
				game.RunUntil(() => game.Scene == "UnitList" && game.Text("CurrentUnitNumber") == "8");
			}
		}

		[Fact]
		public void PartyUnitSelectFillsAnEmptySlotAndTheServerKeepsItWithTheSupportUnit()
		{
			using (Game game = LoggedIn())
			{
				OpenPartyList(game);
				Assert.Equal("月姫", TextAt("Party1/Unit1/_charName"));
				Press("Party1/Unit4/PartyUnit");
				// CurrentUnitNumber reads null until the select list exists.
				game.RunUntil(() => game.Scene == "PartyUnitSelect" && game.Text("CurrentUnitNumber") != null);
				// Units already in a party or away on travel carry an over text on their icons.
				Assert.Equal("討伐隊", game.Text("UnitFaceIcon_103/_overText"));
				Assert.Equal("修行中", game.Text("UnitFaceIcon_106/_overText"));
				game.Click("UnitFaceIcon_104");
				game.RunUntil(() => game.Scene == "PartyList" && TextAt("Party1/Unit4/_charName") == "風姫");
				Press("Party1/Unit4/SupportUnitButton");
				// Pressing support on slot 4 disables that slot's button.
				game.RunUntil(() => !ButtonAt("Party1/Unit4/SupportUnitButton").interactable);

				game.Click("returnButtonGO");
				game.RunUntil(() => game.Scene == "UnitMenu");
				// Leaving and reopening the list shows what was kept: slot 4 holds the unit and
				// the support, and slot 3's button is free again.
				OpenPartyList(game);
				Assert.Equal("風姫", TextAt("Party1/Unit4/_charName"));
				Assert.False(ButtonAt("Party1/Unit4/SupportUnitButton").interactable);
				Assert.True(ButtonAt("Party1/Unit3/SupportUnitButton").interactable);
			}
		}

		[Fact]
		public void TheLastShikihimeOfAPartyCannotBeTakenOut()
		{
			using (Game game = LoggedIn())
			{
				OpenPartyList(game);
				Press("Party2/Unit3/PartyUnit");
				// The over text marks unit 104 as the unit placed in this slot.
				game.RunUntil(() => game.Scene == "PartyUnitSelect" && game.Text("UnitFaceIcon_104/_overText") == "はずす");
				game.Click("UnitFaceIcon_104");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("討伐隊には1体以上の式姫が\n編成されている必要があります", game.Text("MessageText"));
				// Removing anyway leaves the test on the select scene.
				game.Click("OnClickRemoveButton");
				game.Frames(1f);
				Assert.Equal("PartyUnitSelect", game.Scene);
			}
		}

		[Fact]
		public void MeritPointsRaiseAStatusAndAnAbilityOfTheChosenUnit()
		{
			using (Game game = LoggedIn())
			{
				OpenMeritTypeSelect(game, "UnitFaceIcon_102");
				// Worked example: 120 merit points; one HP step leaves 100, so the step from 1 to
				// 2 cost 20. The ability step later leaves 80, another 20.
				Assert.Equal("120/500", game.Text("_meritExpText"));
				game.Click("OnClickMeritStatusesButton");
				game.RunUntil(() => game.Scene == "MeritStatusesChange" && game.Text("Hp/LevelValue") == "1/10");
				Assert.Equal("心技体ポイントを割り振りました", GainStatus(game, "Hp"));
				Assert.Equal("2/10", game.Text("Hp/LevelValue"));
				Assert.Equal("100", game.Text("MeritExpValue"));

				game.Click("returnButtonGO");
				// Waiting for the icon as well as the scene name keeps the tap from landing before
				// the list exists.
				game.RunUntil(() => game.Scene == "MeritUnitSelect" && FindInScene("UnitFaceIcon_102") != null);
				game.Click("UnitFaceIcon_102");
				game.RunUntil(() => game.Scene == "MeritTypeSelect" && game.Text("_meritExpText") == "100/500");
				game.Click("OnClickMeritAbilitiesButton");
				game.RunUntil(() => game.Scene == "MeritAbilitiesChange" && game.Text("AbilityNameText") == "一閃");
				Assert.Equal("Lv.2/6", game.Text("MeritLevelValue"));
				// OnPointerClick is called with null to select the first ability row without a
				// pointer event.
				EngineLoop.activeScene.GetComponentsInChildren<MeritAbilitiesListItem>().First().OnPointerClick(null);
				game.Click("OnClickGainButton");
				game.WaitForWindow<GainMeritAbilityWindow>();
				Assert.Equal("一閃 等級2→3", game.Text("_abilityName"));
				game.Click("OnClickYesButton");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("心技体ポイントで\n技・術の等級を上げました", game.Text("MessageText"));
				game.Click("CloseButton");
				game.RunUntil(() => game.TopWindow == null);
				Assert.Equal("Lv.3/6", game.Text("MeritLevelValue"));
				Assert.Equal("40", game.Text("MeritCurrentValue"));
				Assert.Equal("80", game.Text("MeritExpValue"));
			}
		}

		[Fact]
		public void AStatusStepCostingMoreThanTheMeritPointsLeftCannotBeGained()
		{
			using (Game game = LoggedIn())
			{
				OpenMeritTypeSelect(game, "UnitFaceIcon_103");
				game.Click("OnClickMeritStatusesButton");
				game.RunUntil(() => game.Scene == "MeritStatusesChange" && game.Text("Hp/LevelValue") == "1/10");
				GainStatus(game, "Hp");
				GainStatus(game, "Hp");
				GainStatus(game, "Hp");
				// After three HP steps 30 points remain while the next HP step needs 50, so gain
				// stays disabled; the Mp step is affordable and enables it.
				Assert.Equal("30", game.Text("MeritExpValue"));
				Assert.Equal("50", game.Text("Hp/RequirePointValue"));
				FindInScene("Hp").GetComponent<MeritStatusesListItem>().onClick();
				Assert.False(FindInScene("GainMeritButton").GetComponent<Button>().interactable);
				FindInScene("Mp").GetComponent<MeritStatusesListItem>().onClick();
				Assert.True(FindInScene("GainMeritButton").GetComponent<Button>().interactable);
			}
		}

		/// <summary>
		/// Opens the merit type screen for the unit with the named icon; waiting on a non-empty
		/// merit text ensures that unit's data is shown.
		/// </summary>
		private static void OpenMeritTypeSelect(Game game, string unitIcon)
		{
			SceneLoader.Instance.LoadSceneAsync("UnitMenu");
			game.RunUntil(() => game.Scene == "UnitMenu");
			game.Click("OnClickMeritButton");
			game.RunUntil(() => game.Scene == "MeritUnitSelect" && game.Text("CurrentUnitNumber") != null);
			game.Click(unitIcon);
			game.RunUntil(() => game.Scene == "MeritTypeSelect" && !string.IsNullOrEmpty(game.Text("_meritExpText")));
		}

		/// <summary>Taps the status row, gains a step through the window: the confirmation's message.</summary>
		private static string GainStatus(Game game, string row)
		{
			FindInScene(row).GetComponent<MeritStatusesListItem>().onClick();
			game.Click("OnClickGainMeritButton");
			game.WaitForWindow<GainMeritStatusWindow>();
			game.Click("OnClickYesButton");
			game.WaitForWindow<ConfirmWindow>();
			string message = game.Text("MessageText");
			// Closing the confirmation and waiting for no top window leaves the screen ready for
			// the next gain, which the repeated calls rely on.
			game.Click("CloseButton");
			game.RunUntil(() => game.TopWindow == null);
			return message;
		}

		private static void OpenPartyList(Game game)
		{
			// Loading is skipped when the unit menu is already shown, as it is after returning
			// from the party list.
			if (game.Scene != "UnitMenu")
			{
				SceneLoader.Instance.LoadSceneAsync("UnitMenu");
			}
			game.RunUntil(() => game.Scene == "UnitMenu");
			game.Click("OnClickPartyButton");
			// The hero's name in party 1, slot 2 marks the list as filled.
			game.RunUntil(() => game.Scene == "PartyList" && TextAt("Party1/Unit2/_charName") == "主人公");
		}

		/// <summary>Presses the button at PATH ("Party1/Unit4/PartyUnit") of the scene.</summary>
		private static void Press(string path)
		{
			ButtonAt(path).onClick.Invoke();
		}

		private static Button ButtonAt(string path)
		{
			Transform found = EngineLoop.activeScene.transform;
			foreach (string name in path.Split('/'))
			{
				// GetComponentsInChildren includes the node itself, so it is excluded. The search
				// covers inactive descendants at any depth, not only direct children, and takes
				// the first match.
				found = found.GetComponentsInChildren<Transform>(true).First(t => t.name == name && t != found);
			}
			// The Button must sit on the found object itself; First throws if there is none.
			return found.GetComponentsInChildren<Button>(true).First(b => b.transform == found);
		}

		/// <summary>The text at PATH of the scene, hidden or not.</summary>
		private static string TextAt(string path)
		{
			Transform found = EngineLoop.activeScene.transform;
			foreach (string name in path.Split('/'))
			{
				// Unlike ButtonAt, a missing segment returns null instead of throwing, so RunUntil
				// conditions can poll before the objects exist.
				found = found.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name && t != found);
				if (found == null)
				{
					return null;
				}
			}
			Text text = found.GetComponentsInChildren<Text>(true).FirstOrDefault(t => t.transform == found);
			return text == null ? null : text.text;
		}

		private static GameObject FindInScene(string name)
		{
			// Searches the whole scene, inactive objects included, and returns null when nothing
			// has the name.
			Transform found = EngineLoop.activeScene.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name);
			return found == null ? null : found.gameObject;
		}

		private static Game LoggedIn()
		{
			// Shared login: a Game with the stored uuid taps through to the main menu, and the
			// caller disposes it through its using block.
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			game.Frames(1f);
			return game;
		}
	}
}
