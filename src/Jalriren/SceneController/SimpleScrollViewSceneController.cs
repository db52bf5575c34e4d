using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 行を縦に並べるだけのスクロール画面。onBeforeEnter で前の行を消してから scrollView() で行を作り直すので、
	/// CallOnBeforeEnter() で一覧を更新できる
	/// </summary>
	public abstract class SimpleScrollViewSceneController : SceneControllerBase
	{
		[SerializeField] protected ScrollRect _scrollRect;
		[SerializeField] protected GameObject _scrollItemPrefab;

		/// <summary>
		/// サブクラスが addScrollItem() で行を加える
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
		/// 行のプレハブをひとつ作ってスクロールの中身に加え、返す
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
