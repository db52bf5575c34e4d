/*
 * Sends an idle unit on travel and collects a returning one from the travel confirm list. The list
 * rows keep their button and unit in private fields, so the helpers read _button and _unitVO by
 * reflection. Rows is queried afresh on every call so it always reflects the current scene.
 */
using System.Linq;
using System.Reflection;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.UnitMenu.TravelUnitsList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Job 23: sending a unit on travel (修行).
	/// </summary>
	public class TravelTests
	{
		[Fact]
		public void AnIdleUnitLeavesOnTravel()
		{
			using (Game game = new Game("uuid-0001"))
			{
				game.Click("OnClick");
				game.RunUntil(() => game.Scene == "MainMenu", 40f);
				// No loader in this code: loaded as its list needs (face icons first).
				SceneLoader.Instance.LoadSceneAsync("TravelConfirm", c => ((TravelConfirmSceneController)c).BuildLoadAsseBundleNameList());
				// Waiting for at least one row keeps Rows from being read before the list is
				// built.
				game.RunUntil(() => game.Scene == "TravelConfirm" && Rows().Length > 0);
				// No row may hold the player's own unit.
				Assert.DoesNotContain(Rows(), r => Unit(r).player_unit_flg);
				Tap("桜姫");
				game.WaitForWindow<BeforeTravelWindow>();
				game.Click("OnClickLeaveButton");
				game.RunUntil(() => App.core.unitVOs.First(u => u.name == "桜姫").traveling);

				// A unit back from travel comes home with its rewards.
				game.RunUntil(() => Rows().Any(r => Unit(r).name == "炎姫"));
				Tap("炎姫");
				game.WaitForWindow<TravelRewardWindow>();
				Assert.False(App.core.unitVOs.First(u => u.name == "炎姫").traveling);
			}
		}

		private static void Tap(string unit)
		{
			// First throws when no row shows the unit, which fails the test.
			TravelUnitsListItem row = Rows().First(r => Unit(r).name == unit);
			((Button)typeof(TravelUnitsListItem).GetField("_button", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row)).onClick.Invoke();
		}

		private static TravelUnitsListItem[] Rows()
		{
			return EngineLoop.activeScene.GetComponentsInChildren<TravelUnitsListItem>();
		}

		private static UnitVO Unit(TravelUnitsListItem row)
		{
			// GetField returns null if the field is renamed, so a rename surfaces here as an
			// exception.
			return (UnitVO)typeof(TravelUnitsListItem).GetField("_unitVO", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(row);
		}
	}
}
