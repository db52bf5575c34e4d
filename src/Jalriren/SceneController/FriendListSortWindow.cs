/*
 * Build attaches the selection callback to a new window. Each of the three buttons passes its
 * SortType and label to that callback and closes the window. SortBy is static and returns a new
 * list in descending order of rank, job level or last login.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Sort choice for the friend lists.
	/// </summary>
	public class FriendListSortWindow : WindowBase
	{
		public enum SortType
		{
			LastLogin,
			Rank,
			Level,
		}

		/// <summary>
		/// Labels indexed by (int)SortType.
		/// </summary>
		public static string[] sortTypeLabel = { "ログイン順", "ランク:高", "レベル:高" };

		private Action<SortType, string> _onSelected;

		public static FriendListSortWindow Build(GameObject prefab, Action<SortType, string> onSelected)
		{
			var window = Instantiate(prefab).GetComponent<FriendListSortWindow>();
			window._onSelected = onSelected;
			return window;
		}

		public static List<FriendVO> SortBy(SortType sortType, List<FriendVO> vos)
		{
			switch (sortType)
			{
				case SortType.Rank:
					// OrderByDescending is stable, so friends with equal values keep their
					// incoming order.
					return vos.OrderByDescending(vo => vo.friend_player_vo.rank).ToList();
				case SortType.Level:
					return vos.OrderByDescending(vo => vo.friend_unit_vo.job_level).ToList();
				// Any other value, LastLogin included, lands here; a null last_login sorts as an
				// empty string and so comes last.
				default:
					// last_login is a sortable date-time string: the latest first.
					return vos.OrderByDescending(vo => vo.friend_player_vo.last_login ?? "", StringComparer.Ordinal).ToList();
			}
		}

		public void OnClickLastLogin()
		{
			Select(SortType.LastLogin);
		}

		public void OnClickRank()
		{
			Select(SortType.Rank);
		}

		public void OnClickLevel()
		{
			Select(SortType.Level);
		}

		private void Select(SortType sortType)
		{
			if (_onSelected != null)
			{
				// Depends on the labels following the enum order; for example, Level (2) gives
				// "レベル:高".
				_onSelected(sortType, sortTypeLabel[(int)sortType]);
			}
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			_onSelected = null;
			Destroy(gameObject);
		}
	}
}
