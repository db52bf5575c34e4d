using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Core;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Stories: the story list (into App.core.storyVOs) and one story with its scenes; the first read of a
	/// story marks it read on the server (open_areas and is_achieve_reward are filled that once).
	/// </summary>
	public class StoryProxy : ProxyBase
	{
		public void LoadList(Action callback)
		{
			Request("story/list", null, body =>
			{
				App.core.storyVOs = JsonHelper.ToList<StoryVO>(body, "storyVOs");
				Call(callback);
			});
		}

		public void StoryScenes(int storyCode, Action<StoryVO> callback)
		{
			Request("story/scenes", Args("story_code", storyCode), body =>
			{
				StoryVO storyVO = JsonHelper.Read<StoryVO>(body, "storyVO") ?? new StoryVO();
				if (storyVO.sceneVOs == null)
				{
					storyVO.sceneVOs = new List<SceneVO>();
				}
				if (storyVO.open_areas == null)
				{
					storyVO.open_areas = new List<Dictionary<string, string>>();
				}
				callback(storyVO);
			});
		}
	}
}
