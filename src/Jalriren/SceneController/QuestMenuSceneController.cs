using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The quest board hub: opens the quests of the NPC it was loaded with and comes back here.
	/// </summary>
	public class QuestMenuSceneController : SceneControllerBase
	{
		private int _npcCode;

		public override string sceneName
		{
			get { return "QuestMenu"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		public static void Load(int npcCode)
		{
			SceneLoader.Instance.LoadSceneAsync("QuestMenu", controller =>
			{
				(controller as QuestMenuSceneController)._npcCode = npcCode;
			});
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		public void OnClickQuestButton()
		{
			int npcCode = _npcCode;
			QuestSceneController.Load(npcCode, () => Load(npcCode));
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
