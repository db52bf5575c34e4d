using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Json;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// Completes a quest; its rewards (money, items, souls) change the player and the bag, both re-read
	/// before the callback gets the story (null when none) and the result (a story without scenes keeps an empty
	/// sceneVOs, which the caller reports).
	/// </summary>
	public class QuestProxy : ProxyBase
	{
		public void Complete(int questId, Action<StoryVO, ExpeditionResultVO> callback)
		{
			Request("quest/complete", Args("quest_id", questId), body =>
			{
				StoryVO storyVO = JsonHelper.Read<StoryVO>(body, "storyVO");
				if (storyVO != null && storyVO.sceneVOs == null)
				{
					storyVO.sceneVOs = new List<SceneVO>();
				}
				ExpeditionResultVO resultVO = JsonHelper.Read<ExpeditionResultVO>(body, "expeditionResultVO");
				ReloadPlayer(() => ReloadInventory(() => callback(storyVO, resultVO)));
			});
		}
	}
}
