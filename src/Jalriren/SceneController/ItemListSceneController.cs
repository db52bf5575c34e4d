/*
 * Item menu screen that opens the use-item or sell-item list scenes by name. Back defaults to the
 * main menu, and the controller disposes itself once quitting completes.
 */
using Jalriren.Core;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The item menu: using items or selling them.
	/// </summary>
	public class ItemListSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "ItemList"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		/// <summary>
		/// Load uses the same name as sceneName, so the two must change together.
		/// </summary>
		public static void Load()
		{
			SceneLoader.Instance.LoadSceneAsync("ItemList");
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
