/*
 * Checks two core mechanisms end to end on a booted game. The first test checks the order of the
 * scene loader's callbacks while it leaves one screen and enters another, and that it reuses a
 * screen it has already built. The second checks that modal windows stack, close from the top, and
 * can all be cleared at once. OrderProbeSceneController writes its entry hooks into a shared
 * static log, which the first test reads together with the old screen's quit hooks.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.SceneController;
using UnityEngine;
using Xunit;

namespace Jalriren.Tests
{
	/// <summary>A screen with no content of its own, to watch the loader's steps.</summary>
	public class OrderProbeSceneController : SceneControllerBase
	{
		/// <summary>
		/// Static, so every instance writes to one list that outlives the controller; the test
		/// clears it before use so that earlier runs leave nothing behind.
		/// </summary>
		public static readonly List<string> log = new List<string>();

		public override string sceneName
		{
			get { return "OrderProbe"; }
		}

		protected override void Awake()
		{
			base.Awake();
			// Subscribed in Awake, after base.Awake, so both hooks are attached by the time the
			// loader enters this screen and can log beforeEnter and then entered.
			onBeforeEnter += () => log.Add("beforeEnter");
			onEnterComplete += () => log.Add("entered");
		}
	}

	/// <summary>
	/// The rules every screen rests on: the scene loader's steps and cache, the modal window stack.
	/// </summary>
	public class CoreTests
	{
		[Fact]
		public void SceneLoaderQuitsThenLoadsAssetsBetweenItsCallbacksThenEntersAndReusesTheCachedScene()
		{
			using (Game game = new Game("uuid-0001"))
			{
				game.Click("OnClick");
				game.RunUntil(() => game.Scene == "MainMenu", 40f);
				List<string> log = OrderProbeSceneController.log;
				log.Clear();
				SceneControllerBase mainMenu = EngineLoop.activeScene.GetComponent<SceneControllerBase>();
				mainMenu.onBeforeQuit += () => log.Add("quit");
				mainMenu.onQuitComplete += () => log.Add("quitComplete");
				// The first callback adds this face-icon bundle to the load list, so the second
				// callback can check that listed bundles are already in the asset map; the log
				// then holds "assets True".
				string asset = AssetBundlePaths.face_icon_path + "c_0_101_0001";

				SceneLoader.Instance.LoadSceneAsync("OrderProbe",
					c => { log.Add("loaded"); c.loadAssetBundleNameList.Add(asset); },
					c => log.Add("assets " + c.assetBundleNameToAssetMap.ContainsKey(asset)));
				game.RunUntil(() => log.Contains("entered"));

				// The old screen's quit hooks must fire first, then the first callback, then the
				// asset callback, and only then the new screen's entry hooks.
				Assert.Equal(new[] { "quit", "quitComplete", "loaded", "assets True", "beforeEnter", "entered" }, log);
				Assert.False(mainMenu.gameObject.activeSelf);
				Assert.Equal("OrderProbe", game.Scene);

				SceneControllerBase reused = null;
				// Asking for MainMenu again must hand back the very controller seen before, which
				// was only deactivated, not rebuilt.
				SceneLoader.Instance.LoadSceneAsync("MainMenu", c => reused = c, c => log.Add("assets again"));
				game.RunUntil(() => log.Contains("assets again"));
				Assert.Same(mainMenu, reused);
				Assert.Equal("MainMenu", game.Scene);
			}
		}

		[Fact]
		public void WindowsStackAboveEachOtherAndCloseFromTheTop()
		{
			using (Game game = new Game())
			{
				bool yes = false;
				ConfirmWindow lower = ConfirmWindow.Build("A", "lower");
				WindowManager.OpenWithModal(lower);
				YesNoWindow upper = YesNoWindow.Build("B", "upper", () => yes = true);
				WindowManager.OpenWithModal(upper, false);
				// windows keeps opening order with the lowest first, which is why TopWindow is its
				// last entry.
				Assert.Equal(new WindowBase[] { lower, upper }, WindowManager.windows);

				game.WaitForWindow<YesNoWindow>();
				game.Click("YesButton");
				game.RunUntil(() => game.TopWindow == lower);
				Assert.True(yes);
				game.Frames(0.1f);
				// Compared with == rather than Assert.Null so that a destroyed window counts as
				// null once its close has run over the following frames.
				Assert.True(upper == null);

				WindowManager.OpenWithModal(YesNoWindow.Build("C", "again"));
				WindowManager.CloseAllWindow();
				game.Frames(0.1f);
				Assert.Empty(WindowManager.windows);
				Assert.True(lower == null);
			}
		}
	}
}
