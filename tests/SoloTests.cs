/*
 * Runs the solo expedition through the game, from the region and area lists to the helper, the
 * party, the field, a battle and the exit result screens. The first test taps its way through the
 * UI. The other two skip it through EnterArea, which asks the field, rental and solo battle
 * proxies in turn and stores the answers in App.core as the field would. Reach waits until a scene
 * is shown and the loader is idle.
 */
using System.Linq;
using System.Reflection;
using Jalriren.Battle.Solo;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Solo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Job 22: the solo expedition, from the region list to the field and a solo battle to its result.
	/// </summary>
	public class SoloTests
	{
		[Fact]
		public void RegionAreaHelperAndPartyEnterTheAreasField()
		{
			using (Game game = LoggedIn())
			{
				SoloBattleRegionListScene.Load();
				Reach(game, "SoloBattleRegionList");
				// The region buttons appear only after the scene's data arrives, so the test waits
				// for both of them.
				game.RunUntil(() => Find<RegionListButton>().Length == 2);
				RegionListButton[] regions = Find<RegionListButton>();
				Assert.Equal(new[] { "嵐山", "京の都" }, regions.Select(r => r.GetComponentInChildren<Text>().text));
				regions[1].GetComponent<Button>().onClick.Invoke();
				game.RunUntil(() => game.Scene == "SoloBattleAreaList" && Find<AreaListButton>().Length == 2);
				AreaListButton rashomon = Find<AreaListButton>()[1];

				// Too few action points: refused with a dialog, no helper list.
				int ap = App.core.playerVO.ap;
				// Action points are set to 0 to force the refusal, then restored so that the
				// second tap on the same area gets through.
				App.core.playerVO.ap = 0;
				Tap(rashomon, "woodButton");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("行動力が不足しています", game.Text("MessageText"));
				game.Click("CloseButton");
				App.core.playerVO.ap = ap;

				Tap(rashomon, "woodButton");
				game.RunUntil(() => game.Scene == "PlayerRentalList" && Find<PlayerRentalListItem>().Length > 0);
				PlayerRentalListItem helper = Find<PlayerRentalListItem>()[0];
				// The helper row's OnClick is non-public, so it is called by reflection.
				helper.GetType().GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(helper, null);
				Reach(game, "SelectParty");
				game.Click("OnClickEnterAreaButton");
				game.RunUntil(() => game.Scene == "SoloBattleField", 30f);
				Assert.Equal("羅城門", App.core.currentAreaVO.name);
				Assert.Equal("羅城門", App.core.currentSoloBattleFieldVO.map_name);
				Assert.Equal(4, App.core.currentSoloBattleFieldVO.points.Count);
			}
		}

		[Fact]
		public void SoloBattleStartedThroughTheProxyRunsToAWinAndBackToTheField()
		{
			using (Game game = LoggedIn())
			{
				// The field data is set up without any screens, and the battle scene is then
				// loaded straight from the field state.
				EnterArea(game, 1, 12);
				SoloBattleScene.Load(2, 504);
				Reach(game, "SoloBattle", 30f);
				Assert.NotNull(App.core.currentSoloBattle);
				game.RunUntil(() => game.Scene == "SoloBattleField", 120f);

				// After the win the battle object is cleared, and the save data records no loss,
				// some money and the units.
				Assert.Null(App.core.currentSoloBattle);
				Assert.False(SaveData.Instance.loseFlg);
				Assert.True(SaveData.Instance.rewardMon > 0);
				Assert.True(SaveData.Instance.unitDatas.Count > 0);
			}
		}

		[Fact]
		public void LeavingTheFieldShowsTheResultsFriendRequestRankUpAndNewArea()
		{
			using (Game game = LoggedIn())
			{
				EnterArea(game, 1, 12);
				int rank = App.core.playerVO.rank;
				// What the field's exit point does (its map stops at the limit above): the server's result, then the screens.
				ExpeditionResultVO result = null;
				// Exit answers through a callback, so the result is polled until it is set.
				App.proxy.soloBattleProxy.Exit(vo => result = vo);
				game.RunUntil(() => result != null);
				Assert.Equal(80, result.money);
				// The first callback builds the asset list from the result, and the second
				// initializes the screen with it.
				SceneLoader.Instance.LoadSceneAsync("ExpeditionResultExp",
					c => ((ExpeditionResultExpSceneController)c).BuildLoadAsseBundleNameList(result),
					c => ((ExpeditionResultExpSceneController)c).Initialize(result, -1));
				Reach(game, "ExpeditionResultExp");
				game.Click("OnClickNextButton");
				Reach(game, "ExpeditionResultDrop");
				game.Frames(3f);
				game.Click("OnClickNextPage");

				// The helper's owner is no friend: the request screen, then the area list.
				Reach(game, "FriendApplication");
				Assert.Equal("れん", game.Text("_playerNameText"));
				game.Click("OnClickApplicationButton");
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("フレンド申請を行いました", game.Text("MessageText"));
				game.Click("CloseButton");
				game.WaitForWindow<RankUpWindow>();
				Assert.Equal("ランクが1上がりました", game.Text("_rankText"));
				// The rank-up window opens over the area list, not over a screen of its own.
				Assert.Equal("SoloBattleAreaList", game.Scene);
				game.Click("OnClickCloseButton");
				game.WaitForWindow<OpenAreaDialog>();
				Assert.Contains(game.TopWindow.GetComponentsInChildren<Text>(), t => t.text.Contains("京の都 鴨川"));
				// The rank change may arrive after the dialogs, so the test waits for it to rise
				// by exactly one.
				game.RunUntil(() => App.core.playerVO.rank == rank + 1);
			}
		}

		private static Game LoggedIn()
		{
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			return game;
		}

		/// <summary>What SelectParty's enter button asks of the server (first helper, party 1), to the field's data.</summary>
		private static void EnterArea(Game game, int region, int area)
		{
			AreaVO areaVO = null;
			PlayerRentalVO rental = null;
			bool entered = false;
			App.proxy.fieldProxy.GetRegions(region, false, areas => areaVO = areas.First(a => a.code == area));
			// The first helper that is not a friend is chosen, which is why the exit results offer
			// a friend request.
			App.proxy.playerRentalProxy.List(rentals => rental = rentals.First(r => !r.is_friend));
			game.RunUntil(() => areaVO != null && rental != null);
			// The party is set first, and the area is entered only inside its callback. entered is
			// set last, after App.core holds all three values.
			App.proxy.playerRentalProxy.setFieldParty(0, rental, area, units =>
			{
				App.proxy.soloBattleProxy.EnterArea(areaVO, (a, field, reward) =>
				{
					App.core.currentAreaVO = a;
					App.core.currentSoloBattleFieldVO = field;
					App.core.currentSoloBattleRewardVO = reward;
					entered = true;
				}, null);
			});
			game.RunUntil(() => entered);
		}

		/// <summary>Runs until the scene NAME is in and entered (its assets loaded, no load queued).</summary>
		private static void Reach(Game game, string name, float seconds = 20f)
		{
			FieldInfo loading = typeof(SceneLoader).GetField("_loading", BindingFlags.Instance | BindingFlags.NonPublic);
			// _loading is private, so it is read by reflection.
			game.RunUntil(() => game.Scene == name && !(bool)loading.GetValue(SceneLoader.Instance), seconds);
		}

		private static T[] Find<T>() where T : Component
		{
			// Only active objects are returned, because the includeInactive flag is not passed.
			return EngineLoop.activeScene.GetComponentsInChildren<T>();
		}

		/// <summary>Presses the button a row holds in its private field.</summary>
		private static void Tap(object owner, string buttonField)
		{
			((Button)owner.GetType().GetField(buttonField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).onClick.Invoke();
		}
	}
}
