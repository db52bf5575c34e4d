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

		private static GameObject FindInScene(string name)
		{
			return EngineLoop.activeScene.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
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
