using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The item list's sort button (twin of UnitSortButton): a press opens ItemSortWindow, whose choice
	/// re-sorts the list and relabels this button.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class ItemSortButton : MonoBehaviour
	{
		[SerializeField]
		private GameObject _itemSortWindowPrefab;
		[SerializeField]
		private Text _label;

		private System.Action<int> _sortTypeChangeCallBack;

		private void Awake()
		{
			GetComponent<Button>().onClick.AddListener(OpenItemSortWindow);
		}

		/// <summary>
		/// The label is reset to the default on each initialization.
		/// </summary>
		public void Initialize(System.Action<int> sortTypeChangeCallBack)
		{
			_sortTypeChangeCallBack = sortTypeChangeCallBack;
			SetSortTypeLabel(ItemSortWindow.SORT_TYPE_DEFAULT_LABEL);
		}

		public void OpenItemSortWindow()
		{
			var itemSortWindow = Instantiate(_itemSortWindowPrefab).GetComponent<ItemSortWindow>();
			itemSortWindow.Initialize(_sortTypeChangeCallBack, SetSortTypeLabel);
			WindowManager.OpenWithModal(itemSortWindow, true);
		}

		public void SetSortTypeLabel(string label)
		{
			_label.text = label;
		}
	}
}
