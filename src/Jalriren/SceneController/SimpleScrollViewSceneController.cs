using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// A plain scrolling list screen. onBeforeEnter removes the previous rows and scrollView() builds them again, so
	/// CallOnBeforeEnter() refreshes the list.
	/// </summary>
	public abstract class SimpleScrollViewSceneController : SceneControllerBase
	{
		[SerializeField] protected ScrollRect _scrollRect;
		[SerializeField] protected GameObject _scrollItemPrefab;

		/// <summary>
		/// The subclass adds its rows with addScrollItem().
		/// </summary>
		public abstract void scrollView();

		protected override void Awake()
		{
			base.Awake();
			onBeforeEnter += RebuildScrollView;
		}

		void RebuildScrollView()
		{
			foreach (Transform row in _scrollRect.content)
			{
				Destroy(row.gameObject);
			}
			scrollView();
		}

		/// <summary>
		/// Makes one row from the row prefab under the scroll content and returns it.
		/// </summary>
		protected GameObject addScrollItem()
		{
			var item = Instantiate(_scrollItemPrefab);
			item.transform.SetParent(_scrollRect.content, false);
			item.SetActive(true);
			return item;
		}
	}
}
