using System;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The quests of one NPC. Back runs the action it was loaded with, or goes to the main menu.
	/// </summary>
	public class QuestSceneController : SceneControllerBase
	{
		public int npcCode { get; private set; }

		public override string sceneName
		{
			get { return "Quest"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		public static void Load(int npcCode, Action onReturn)
		{
			SceneLoader.Instance.LoadSceneAsync("Quest", controller =>
			{
				var quest = controller as QuestSceneController;
				quest.npcCode = npcCode;
				quest.onReturnButtonClick = onReturn;
			});
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
