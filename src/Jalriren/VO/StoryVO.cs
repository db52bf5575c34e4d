using System.Collections.Generic;

namespace Jalriren.VO
{
	/// <summary>
	/// A story: its scenes, and what reading it the first time opened (areas, an achievement reward).
	/// </summary>
	public class StoryVO
	{
		public int code;
		public List<SceneVO> sceneVOs = new List<SceneVO>();
		public List<Dictionary<string, string>> open_areas = new List<Dictionary<string, string>>();
		public bool is_achieve_reward;
	}
}
