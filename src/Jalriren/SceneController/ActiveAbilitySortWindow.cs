/*
 * Shows a sort choice for active abilities and applies it. Build loads and instantiates the prefab
 * and stores the callback. Each of the three click handlers passes its constant and label to
 * Select, which reports the choice and closes the window. SortBy is static and can be used without
 * a window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Sort choice for the active ability lists. A choice calls back with the sort type and its label, then
	/// the window closes.
	/// </summary>
	public class ActiveAbilitySortWindow : WindowBase
	{
		public const int SORT_TYPE_DEFAULT = 0;
		public const string SORT_TYPE_DEFAULT_LABEL = "標準";
		public const int SORT_TYPE_LEVEL_DECENDING = 1;
		public const string SORT_TYPE_LEVEL_DECENDING_LABEL = "等級:高";
		public const int SORT_TYPE_RARITY_DECENDING = 2;
		public const string SORT_TYPE_RARITY_DECENDING_LABEL = "レア度:高";

		private Action<int, string> _onSelected;

		public static ActiveAbilitySortWindow Build(Action<int, string> onSelected)
		{
			GameObject prefab = Resources.Load<GameObject>("Prefabs/ActiveAbilitySortWindow");
			var window = Instantiate(prefab).GetComponent<ActiveAbilitySortWindow>();
			window._onSelected = onSelected;
			return window;
		}

		/// <summary>
		/// Ties are broken by code, ascending. Any sort type other than 1 or 2 falls back to plain
		/// code order. The result is a deferred LINQ query, so changes made to the list before it
		/// is enumerated will show up in the sorted output.
		/// </summary>
		public static IEnumerable<ActiveAbilityVO> SortBy(int sortType, List<ActiveAbilityVO> vos)
		{
			if (sortType == SORT_TYPE_LEVEL_DECENDING)
			{
				return vos.OrderByDescending(vo => vo.level).ThenBy(vo => vo.code);
			}
			if (sortType == SORT_TYPE_RARITY_DECENDING)
			{
				return vos.OrderByDescending(vo => vo.rarity).ThenBy(vo => vo.code);
			}
			return vos.OrderBy(vo => vo.code);
		}

		public void OnClickDefault()
		{
			Select(SORT_TYPE_DEFAULT, SORT_TYPE_DEFAULT_LABEL);
		}

		public void OnClickLevel()
		{
			Select(SORT_TYPE_LEVEL_DECENDING, SORT_TYPE_LEVEL_DECENDING_LABEL);
		}

		public void OnClickRarity()
		{
			Select(SORT_TYPE_RARITY_DECENDING, SORT_TYPE_RARITY_DECENDING_LABEL);
		}

		/// <summary>
		/// The callback is optional, and the window closes even when no callback was given.
		/// </summary>
		private void Select(int sortType, string label)
		{
			if (_onSelected != null)
			{
				_onSelected(sortType, label);
			}
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			// The callback is dropped before the GameObject is destroyed.
			_onSelected = null;
			Destroy(gameObject);
		}
	}
}
