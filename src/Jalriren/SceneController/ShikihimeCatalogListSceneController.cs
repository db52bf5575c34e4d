/*
 * Opens the catalog at a scroll position where 0 is the top and 1 the bottom. Load hands the
 * position to Initialize once the scene is in, and the assets are released once the screen has
 * left.
 */
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The shikihime catalog, opened at a scroll position (0 = top).
	/// </summary>
	public class ShikihimeCatalogListSceneController : SceneControllerBase
	{
		[SerializeField]
		private ScrollRect _scrollRect;

		public override string sceneName
		{
			get { return "ShikihimeCatalogList"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		public static void Load(float scrollPosition)
		{
			SceneLoader.Instance.LoadSceneAsync("ShikihimeCatalogList", null, controller =>
			{
				(controller as ShikihimeCatalogListSceneController).Initialize(scrollPosition);
			});
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = () => MainMenuSceneController.Load();
		}

		/// <summary>
		/// Scrolls the list; 0 is the top, 1 the bottom.
		/// </summary>
		public void Initialize(float scrollPosition)
		{
			// ScrollRect counts 1 as the top, so the clamped value is inverted: 0.25 becomes 0.75,
			// and -2 is clamped to 0 and shows the top.
			_scrollRect.verticalNormalizedPosition = 1f - Mathf.Max(0f, System.Math.Min(1f, scrollPosition));
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
	}
}
