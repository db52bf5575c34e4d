/*
 * Opens the sort window and shows the current sort's label on the button. Initialize must run
 * first to store the callback that the window later uses to re-sort the list.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	[RequireComponent (typeof (Button))]
	public class UnitSortButton : MonoBehaviour
	{
		[SerializeField]
		private Button _button;
		[SerializeField]
		private GameObject _unitSortWindowPrefab;

		private System.Action<int> _sortTypeChangeCallBack;

		public void Initialize(System.Action<int> sortTypeChangeCallBack)
		{
			this._sortTypeChangeCallBack = sortTypeChangeCallBack;
			// Same text as UnitSortWindow.SORT_TYPE_DEFAULT_LABEL, matching the default sort a new
			// list starts with.
			this.SetSortTypeLabel ("標準");
		}

		public void OpenUnitSortWindow()
		{
			var unitSortWindow = GameObject.Instantiate(this._unitSortWindowPrefab).GetComponent<UnitSortWindow>();
			// The window also gets SetSortTypeLabel, so a choice updates this button's text.
			unitSortWindow.Initialize(this._sortTypeChangeCallBack, this.SetSortTypeLabel);
			WindowManager.OpenWithModal(unitSortWindow, true);
		}

		public void SetSortTypeLabel(string label)
		{
			this.transform.FindDeep ("Text", false).GetComponent<Text> ().text = label;
		}
	}
}
