using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.MainMenu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>
	/// Jobs 2, 3 and 4: the home screen, resuming an interrupted raid from it, and the tutorial's story and battle.
	/// The party chips on MainMenu's disc are a serialized array the engine leaves empty (DESIGN.md rule 5), so the
	/// screen stops in onBeforeEnter: neither the friend-point window nor the solo resume prompt is reached here.
	/// </summary>
	public class HomeTests
	{
		[Fact]
		public void HomeScreenNoticeButtonOpensTheNoticesAndStoresTheNewestNoticeId()
		{
			NewNoticeID.Instance.Reset();
			using (Game game = new Game("uuid-0001"))
			{
				game.Click("OnClick");
				game.RunUntil(() => game.Scene == "MainMenu", 40f);
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "MainMenu");

				game.Click("OnClickNoticeButton");
				game.RunUntil(() => App.webView.isShown);
				Assert.EndsWith("/informations", App.webView.url);
				Assert.Equal(3, NewNoticeID.Instance.id);
				Transform notice = EngineLoop.activeScene.GetComponentsInChildren<Transform>(true).First(t => t.name == "NoticeButton");
				Assert.False(notice.GetComponentsInChildren<Transform>(true).First(t => t.name == "ExclamationIcon").gameObject.activeSelf);

				// No unit is shown: the equip, skill and ability buttons do nothing.
				game.Click("OnClickEquipButton");
				game.Click("OnClickActiveAbilityButton");
				game.Click("OnClickPassiveAbilityButton");
				WaitRealTime(game, 1f);
				Assert.Equal("MainMenu", SceneLoader.Instance.currentSceneName);
			}
		}

		[Fact]
		public void AnInterruptedRaidIsResumedFromTheMainMenuOncePerAppRun()
		{
			using (Game game = new Game("uuid-0001"))
			{
				game.Click("OnClick");
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "MainMenu", 40f);
				bool started = false;
				App.proxy.battleProxy.EnemyPop(701, mode => started = true);
				game.RunUntil(() => started);

				// Back on the main menu in the same run: the restart check is not made again.
				MainMenuSceneController.Load();
				WaitRealTime(game, 2f);
				Assert.Equal("MainMenu", SceneLoader.Instance.currentSceneName);

				// The next run of the app resumes the raid battle.
				Reboot(game);
				game.Click("OnClick");
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "RaidBattle", 40f);
				Assert.True(App.core.currentRaidBattle.isBattleRestarted);
			}
		}

		[Fact]
		public void AScreenAskedForWhileAnotherLoadsOpensOnlyAfterThatOneHasEntered()
		{
			using (Game game = new Game())
			{
				string events = string.Empty;
				SceneLoader.Instance.LoadSceneAsync("PlayTutorialStory", scene =>
				{
					scene.onEnterComplete += () => events += "entered ";
					scene.onQuitComplete += () => events += "quit ";
					SceneLoader.Instance.LoadSceneAsync("EffectTest", null, null, false);
				}, null, false);
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "EffectTest");
				Assert.Equal("entered quit ", events);
			}
		}

		[Fact]
		public void ANewPlayerSeesTheTutorialStoryThenWinsTheTutorialBattle()
		{
			using (Game game = new Game())
			{
				game.Click("OnClick");
				game.WaitForWindow<TermsWindow>();
				game.Click("OnClickAgreeButton");
				game.WaitForWindow<YesNoWindow>();
				game.Click("NoButton");
				game.RunUntil(() => StoryObject("StorySerifText") != null, 40f);
				Assert.Equal("PlayTutorialStory", game.Scene);
				Assert.Equal("遠い昔、都には妖がはびこっていた。", StoryObject("StorySerifText").GetComponent<Text>().text);
				StoryObject("StorySkipButton").GetComponent<Button>().onClick.Invoke();
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "MainMenu");
				Assert.True(App.core.playerVO.is_tutorial);

				// The field starts the tutorial battle this way; the guide pauses it until the player taps on.
				TutorialSoloBattleScene.Load(1, 504);
				game.RunUntil(() => game.Scene == "TutorialSoloBattle" && App.core.currentTutorialSoloBattle.isTriggerAttack && Time.timeScale == 0f);
				game.Click("Resume");
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "SoloBattleField", 30f);
				Assert.Equal(1, App.core.currentBattleVO.battleResultVO.battle_result);
			}
		}

		[Fact]
		public void TheGuideSkipsStepsWhoseScreenIsNotOpenAndLeavesAFinishedTutorialBattleAlone()
		{
			using (Game game = new Game("uuid-0001"))
			{
				game.Click("OnClick");
				game.RunUntil(() => SceneLoader.Instance.currentSceneName == "MainMenu", 40f);

				// Step 3 belongs to the area list and step 2 to the region list: neither plays on the main menu.
				App.core.playerVO.client_tutorial_step = 3;
				TutorialManager.Instance.execStep();
				Assert.Equal(3, App.core.playerVO.client_tutorial_step);
				App.core.playerVO.client_tutorial_step = 1;
				TutorialManager.Instance.execStep();
				Assert.Equal(2, App.core.playerVO.client_tutorial_step);

				// This player has finished the tutorial battle: it runs to its end with no guide pausing it.
				bool paused = false;
				TutorialSoloBattleScene.Load(1, 504);
				game.RunUntil(() =>
				{
					paused |= Time.timeScale == 0f;
					return SceneLoader.Instance.currentSceneName == "SoloBattleField";
				}, 30f);
				Assert.False(paused);
			}
		}

		/// <summary>Runs frames for the given real seconds, so that server answers come in.</summary>
		private static void WaitRealTime(Game game, float seconds)
		{
			System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
			game.RunUntil(() => clock.Elapsed.TotalSeconds >= seconds, seconds + 5f);
		}

		/// <summary>Closes the app and starts it again against the same server, as a new run does.</summary>
		private static void Reboot(Game game)
		{
			foreach (GameObject root in EngineLoop.rootObjects)
			{
				Object.Destroy(root);
			}
			EngineLoop.Step();
			WindowManager.CloseAllWindow();
			new GameObject("App").AddComponent<App>();
			game.RunUntil(() => game.Scene == "TapStart");
		}

		/// <summary>An active object of the story view, which plays over the screen outside the scene.</summary>
		private static GameObject StoryObject(string name)
		{
			GameObject manager = EngineLoop.rootObjects.FirstOrDefault(r => r.name == "StoryManager");
			Transform found = manager == null ? null : manager.GetComponentsInChildren<Transform>().FirstOrDefault(t => t.name == name);
			return found == null || !found.gameObject.activeInHierarchy || found.GetComponent<Text>() != null && found.GetComponent<Text>().text == string.Empty ? null : found.gameObject;
		}
	}
}
