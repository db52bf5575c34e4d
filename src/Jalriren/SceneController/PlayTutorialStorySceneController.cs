/*
 * Opens the tutorial story scene for a given story code. Init loads the story list, fetches the
 * scenes for that code, and hands the result to StoryManager, which runs the caller's callback
 * when the story ends.
 */
using System;
using Jalriren.Core;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class PlayTutorialStorySceneController : SceneControllerBase
	{
		public override string sceneName { get { return "PlayTutorialStory"; } }

		public override string bgmName { get { return bgmNone; } }

		public static void Load(int storyCode, Action callback)
		{
			SceneLoader.Instance.LoadSceneAsync("PlayTutorialStory", (SceneControllerBase c) =>
			{
				var sceneController = c as PlayTutorialStorySceneController;
				sceneController.Init(storyCode, callback);
			});
		}

		public void Init(int storyCode, Action callback = null)
		{
			// The list is reloaded before the scenes are requested.
			App.proxy.storyProxy.LoadList(null);
			App.proxy.storyProxy.StoryScenes(storyCode, (StoryVO storyVO) =>
			{
				// The caller's callback passes straight through to the story player.
				StoryManager.Instance.storyPlay(storyVO, callback);
			});
		}
	}
}
