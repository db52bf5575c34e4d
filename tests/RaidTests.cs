using System.Linq;
using System.Reflection;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.School.Raidmatching;
using Scenes.Shared.RaidWatch;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 24-26: hosting and joining a raid, and the raid watch list.
	/// </summary>
	public class RaidTests
	{
		[Fact]
		public void HostOpensARoomThatStartsOnceASecondPlayerJoinsAndFightsTheBoss()
		{
			using (Game game = LoggedIn())
			{
				SceneLoader.Instance.LoadSceneAsync("RaidMenu");
				Reach(game, "RaidMenu");
				game.Click("OnClickRecruitButton");
				game.RunUntil(() => game.Scene == "RecruitBossList" && Cells().Length == 2);
				Tap(Cells()[0], "_button");
				Reach(game, "SelectRaidParty");
				game.Click("OnClickDecideButton");
				Reach(game, "RecruitRoom");
				game.Frames(1f);
				Assert.Equal("大天狗", game.Text("_bossNameText"));
				// One player of at least two: the start button stays off.
				Assert.False(EngineLoop.activeScene.GetComponentsInChildren<Button>(true).First(b => b.name == "_leaveButton").interactable);

				// A second player (player 4, through the web API) joins: the start opens, the raid runs to its result.
				JoinAs(game, "uuid-0004", App.core.currentMatchingVO.id);
				game.RunUntil(() => EngineLoop.activeScene.GetComponentsInChildren<Button>(true).First(b => b.name == "_leaveButton").interactable);
				game.Click("OnClickBattleStartButton");
				game.RunUntil(() => game.Scene == "RaidBattle", 30f);
				// The boss (5000 HP, hitting for 630) beats two parties: lost, back to the raid menu.
				game.RunUntil(() => game.Scene != "RaidBattle" && game.Scene != null, 120f);
				Assert.Equal("RaidMenu", game.Scene);
				Assert.Equal(2, App.core.currentBattleVO.battleResultVO.battle_result);
			}
		}

		[Fact]
		public void JoinerIsRefusedAFullRoomAndEntersItOnceASeatIsFree()
		{
			using (Game game = LoggedIn())
			{
				JoinBossListSceneController.Load();
				game.RunUntil(() => game.Scene == "JoinBossList" && Cells().Length == 2);
				Tap(Cells()[0], "_button");
				Reach(game, "SelectRaidParty");
				game.Click("OnClickDecideButton");
				game.RunUntil(() => game.Scene == "JoinRoomList" && Find<JoinRoomsListItem>().Length > 0);

				// Three others fill the room to its four: refused with the reason.
				JoinAs(game, "uuid-0004", 9001);
				JoinAs(game, "uuid-0006", 9001);
				string seventh = JoinAs(game, "uuid-0007", 9001);
				Find<JoinRoomsListItem>()[0].OnClickButton();
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("人数が満員に達しています", game.Text("MessageText"));
				game.Click("CloseButton");

				using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
				{
					Post(http, game, "matching/quit", "token=" + seventh);
				}
				game.RunUntil(() => game.TopWindow == null && Find<JoinRoomsListItem>().Length > 0);
				Find<JoinRoomsListItem>()[0].OnClickButton();
				Reach(game, "JoinRoom");
				Assert.Equal(9001, App.core.currentMatchingVO.id);
			}
		}

		[Fact]
		public void WatchListHoldsAtMostFiveBossesAndShowsTheWatchedOpenOnes()
		{
			using (Game game = LoggedIn())
			{
				RaidWatchCodes.Instance.codes.Clear();
				RaidWatchCodes.Instance.codes.AddRange(new[] { 1, 2, 3, 4 });
				JoinBossListSceneController.Load();
				game.RunUntil(() => game.Scene == "JoinBossList" && Cells().Length == 2);
				JoinBossesListItem first = (JoinBossesListItem)Cells()[0];
				JoinBossesListItem second = (JoinBossesListItem)Cells()[1];
				first.OnClickResistButton();
				Assert.Equal(5, RaidWatchCodes.Instance.codes.Count);
				second.OnClickResistButton();
				game.WaitForWindow<ConfirmWindow>();
				Assert.Equal("登録可能数は最大で5つまでとなります。", game.Text("MessageText"));
				Assert.Equal(5, RaidWatchCodes.Instance.codes.Count);
				game.Click("CloseButton");

				// The shared panel, as the scene file holds it: only the watched bosses open now stay.
				RaidWatch panel = GameObject.Find("RaidWatch").GetComponent<RaidWatch>();
				game.Frames(0.2f);
				panel.OnClickRaidWatchButton();
				game.RunUntil(() => panel.GetComponentsInChildren<RaidWatchListItem>().Length == 1);
				Assert.Equal(new[] { 701 }, RaidWatchCodes.Instance.codes);
				Assert.Equal("1/5", game.Text("resistNum"));
				panel.GetComponentInChildren<RaidWatchListItem>().GetComponentInChildren<Button>().onClick.Invoke();
				Reach(game, "SelectRaidParty");
			}
		}

		private static Jalriren.UI.TableViewCell<Jalriren.VO.PopBossesListItemVO>[] Cells()
		{
			return Find<Jalriren.UI.TableViewCell<Jalriren.VO.PopBossesListItemVO>>();
		}

		/// <summary>Another player, logged in by uuid, joins the room through the web API.</summary>
		private static string JoinAs(Game game, string uuid, int matchingId)
		{
			using (System.Net.Http.HttpClient http = new System.Net.Http.HttpClient())
			{
				string token = (string)Post(http, game, "auth/login", "uuid=" + uuid)["token"];
				Post(http, game, "matching/join", "token=" + token + "&matching_id=" + matchingId);
				return token;
			}
		}

		private static LitJson.JsonData Post(System.Net.Http.HttpClient http, Game game, string endpoint, string form)
		{
			System.Net.Http.StringContent content = new System.Net.Http.StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
			string answer = http.PostAsync(game.server.Url + "/api/" + endpoint, content).Result.Content.ReadAsStringAsync().Result;
			return LitJson.JsonMapper.ToObject(answer)["response"]["body"];
		}

		private static Game LoggedIn()
		{
			Game game = new Game("uuid-0001");
			game.Click("OnClick");
			game.RunUntil(() => game.Scene == "MainMenu", 40f);
			return game;
		}

		/// <summary>Runs until the scene NAME is in and entered (its assets loaded, no load queued).</summary>
		private static void Reach(Game game, string name, float seconds = 20f)
		{
			FieldInfo loading = typeof(SceneLoader).GetField("_loading", BindingFlags.Instance | BindingFlags.NonPublic);
			game.RunUntil(() => game.Scene == name && !(bool)loading.GetValue(SceneLoader.Instance), seconds);
		}

		private static T[] Find<T>() where T : Component
		{
			return EngineLoop.activeScene.GetComponentsInChildren<T>();
		}

		/// <summary>Presses the button a row holds in its private field.</summary>
		private static void Tap(object owner, string buttonField)
		{
			((Button)owner.GetType().GetField(buttonField, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner)).onClick.Invoke();
		}
	}
}
