/*
 * Lets the player pick a sort type, reports the label and the type through the callbacks given to
 * Initialize, then closes itself. SortBy holds the ordering rules the unit list uses: type 0 is
 * job-code order, 1 is level descending and 2 is max HP descending.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;
using System.Collections.Generic;

namespace Jalriren.SceneController
{
	public class UnitSortWindow : WindowBase
	{
		public const int SORT_TYPE_DEFAULT = 0;
		public const string SORT_TYPE_DEFAULT_LABEL = "標準";
		public const int SORT_TYPE_LEVEL_DECENDING = 1;
		public const string SORT_TYPE_LEVEL_DECENDING_LABEL = "レベル:高";
		public const int SORT_TYPE_HP_DECENDING = 2;
		public const string SORT_TYPE_HP_DECENDING_LABEL = "HP:高";

		private System.Action<int> _sortTypeChangeCallBack;
		private System.Action<string> _buttonLabelChangeCallBack;

		public void Initialize(System.Action<int> updateListCallBack, System.Action<string> buttonLabelChangeCallBack)
		{
			this._sortTypeChangeCallBack = updateListCallBack;
			this._buttonLabelChangeCallBack = buttonLabelChangeCallBack;
		}


		public void OnClickSortType(int sortType)
		{
			// An unknown sort type leaves the label empty but is still passed on.
			var label = string.Empty;
			if (sortType == SORT_TYPE_DEFAULT) {
				label = SORT_TYPE_DEFAULT_LABEL;

			} else if (sortType == SORT_TYPE_LEVEL_DECENDING) {
				label = SORT_TYPE_LEVEL_DECENDING_LABEL;

			} else if (sortType == SORT_TYPE_HP_DECENDING) {
				label = SORT_TYPE_HP_DECENDING_LABEL;
			}

			// The label changes before the list re-sorts; either callback may be missing.
			if (this._buttonLabelChangeCallBack != null) {
				this._buttonLabelChangeCallBack (label);
			}

			if (this._sortTypeChangeCallBack != null) {
				this._sortTypeChangeCallBack (sortType);
			}

			this.AnimationClose();
		}

		/// <summary>
		/// ソート
		/// </summary>
		/// <param name="sortType">Sort type.</param>
		/// <param name="unitVOs">Unit V os.</param>
		public static List<UnitVO> SortBy(int sortType, List<UnitVO> unitVOs)
		{
			// Sorts a copy so the caller's list keeps its order.
			var tmpUnitVOs = new List<UnitVO>();
			tmpUnitVOs.AddRange(unitVOs);
			if (sortType == UnitSortWindow.SORT_TYPE_DEFAULT) {//標準
				tmpUnitVOs.Sort(delegate(UnitVO vo1, UnitVO vo2) {
					// Ascending job_code by subtraction; e.g. codes 5 and 3 give 2, so the unit
					// with code 3 comes first.
					return vo1.job_code - vo2.job_code;
				});
			} else if (sortType == UnitSortWindow.SORT_TYPE_LEVEL_DECENDING) {//レベル
				tmpUnitVOs.Sort(delegate(UnitVO vo1, UnitVO vo2) {
					// Higher level first, ties broken by ascending job_code; e.g. vo1 at level 10
					// and vo2 at 7 give −3, so vo1 comes first.
					return (vo2.job_level - vo1.job_level == 0) ? vo1.job_code - vo2.job_code : vo2.job_level - vo1.job_level;
				});
			} else if (sortType == UnitSortWindow.SORT_TYPE_HP_DECENDING) {//HP
				tmpUnitVOs.Sort(delegate(UnitVO vo1, UnitVO vo2) {
					// Higher max_hp first, with equal HP falling back to ascending job_code.
					return (vo1.max_hp - vo2.max_hp == 0) ? vo1.job_code - vo2.job_code : vo2.max_hp - vo1.max_hp;
				});
			}
			// Any other sort type returns the copy in its original order.
			return tmpUnitVOs;
		}

		protected override void Dispose()
		{
			base.Dispose();
			// The window object is destroyed after base cleanup, so each opening creates a fresh
			// instance.
			Destroy(this.gameObject);
		}
	}
}
