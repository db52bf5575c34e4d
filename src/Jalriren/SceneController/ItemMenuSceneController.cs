/*
 * Item hub screen whose two buttons load the use-item and sell-item list scenes by name. Back
 * defaults to the main menu, and the controller disposes itself when quitting completes. It
 * defines no static Load of its own.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The item menu hub (footer "Item"): using items or selling them.
	/// </summary>
	public class ItemMenuSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "ItemMenu"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		public void OnClickUseItemButton()
		{
			SceneLoader.Instance.LoadSceneAsync("UseItemList");
		}

		public void OnClickSellItemButton()
		{
			SceneLoader.Instance.LoadSceneAsync("SellItemList");
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
