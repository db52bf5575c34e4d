using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 5 to 9: browse units, edit parties, set active and passive abilities, spend merit points.
	/// </summary>
	public class UnitsTests
	{
		private readonly ITestOutputHelper _out;

		public UnitsTests(ITestOutputHelper output)
		{
			_out = output;
		}

		[Fact]
		public void UnitListSortsByHpAndItsDetailSwipesThroughThatOrderBackToTheList()
		{
			using (Game game = LoggedIn())
			{
				SceneLoader.Instance.LoadSceneAsync("UnitMenu");
				game.RunUntil(() => game.Scene == "UnitMenu");
				game.Click("OnClickUnitListButton");
				game.RunUntil(() => game.Text("CurrentUnitNumber") == "8");
				Assert.Equal("/30", game.Text("MaxUnitNumber"));
				game.Click("OpenUnitSortWindow");
				game.WaitForWindow<UnitSortWindow>().OnClickSortType(UnitSortWindow.SORT_TYPE_HP_DECENDING);
				game.RunUntil(() => game.TopWindow == null);
				Assert.Equal("HP:高", game.Text("UnitSortButton/Text"));
				Assert.Equal("HP 750", game.Text("UnitFaceIcon_102/_statusText"));

				game.Click("UnitFaceIcon_103");
				game.RunUntil(() => game.Scene == "UnitDetail" && game.Text("HpValue") == "630");
				Assert.Equal("5510/6600", game.Text("ExpValue"));
				Assert.Equal("月姫", game.Text("BaseInfo/_charName"));

				// A swipe while the previous one still loads is ignored; HP order 102, 101 (hero), 103.
				game.Click("OnSwipeRight");
				game.Click("OnSwipeRight");
				game.Frames(2f);
				Assert.Equal("主人公", game.Text("BaseInfo/_charName"));
				Assert.False(FindInScene("UnitLockToggle").activeSelf);
				game.Click("OnSwipeLeft");
				game.Frames(2f);
				Assert.Equal("月姫", game.Text("BaseInfo/_charName"));
				Assert.True(FindInScene("UnitLockToggle").activeSelf);
				game.Click("OnClickPageButton");
				game.Frames(1f);
				Assert.Equal("1/2", game.Text("MagicAbilities/NumValue"));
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
				game.RunUntil(() => game.Scene == "PartyUnitSelect" && game.Text("CurrentUnitNumber") != null);
				Assert.Equal("討伐隊", game.Text("UnitFaceIcon_103/_overText"));
				Assert.Equal("修行中", game.Text("UnitFaceIcon_106/_overText"));
				game.Click("UnitFaceIcon_104");
				game.RunUntil(() => game.Scene == "PartyList" && TextAt("Party1/Unit4/_charName") == "風姫");
				Press("Party1/Unit4/SupportUnitButton");
				game.RunUntil(() => !ButtonAt("Party1/Unit4/SupportUnitButton").interactable);

				game.Click("returnButtonGO");
				game.RunUntil(() => game.Scene == "UnitMenu");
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
				game.RunUntil(() => game.Scene == "PartyUnitSelect" && game.Text("UnitFaceIcon_104/_overText") == "はずす");
				game.Click("UnitFaceIcon_104");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("討伐隊には1体以上の式姫が\n編成されている必要があります", game.Text("MessageText"));
				game.Click("OnClickRemoveButton");
				game.Frames(1f);
				Assert.Equal("PartyUnitSelect", game.Scene);
			}
		}

		private static void OpenPartyList(Game game)
		{
			if (game.Scene != "UnitMenu")
			{
				SceneLoader.Instance.LoadSceneAsync("UnitMenu");
			}
			game.RunUntil(() => game.Scene == "UnitMenu");
			game.Click("OnClickPartyButton");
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
				found = found.GetComponentsInChildren<Transform>(true).First(t => t.name == name && t != found);
			}
			return found.GetComponentsInChildren<Button>(true).First(b => b.transform == found);
		}

		/// <summary>The text at PATH of the scene, hidden or not.</summary>
		private static string TextAt(string path)
		{
			Transform found = EngineLoop.activeScene.transform;
			foreach (string name in path.Split('/'))
			{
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
			Transform found = EngineLoop.activeScene.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == name);
			return found == null ? null : found.gameObject;
		}

		private void Dump(Game game)
		{
			Tree(EngineLoop.activeScene.transform, 0);
			foreach (var w in WindowManager.windows) Tree(w.transform, 0);
		}

		private void Tree(Transform t, int d)
		{
			string line = new string(' ', d * 2) + t.name + (t.gameObject.activeSelf ? "" : " (off)") + " [" + string.Join(",", t.GetComponentsInChildren<Component>(true).Where(c => c.transform == t).Select(c => c.GetType().Name).Where(n => n != "Transform" && n != "RectTransform")) + "]";
			Text x = t.GetComponentsInChildren<Text>(true).FirstOrDefault(c => c.transform == t);
			if (x != null) line += " \"" + x.text + "\"";
			_out.WriteLine(line);
			if (d < 12) foreach (Transform c in t) Tree(c, d + 1);
		}

		private static string Path(Transform t)
		{
			return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
		}

		private static Game LoggedIn()
		{
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			game.Frames(1f);
			return game;
		}
	}
}
