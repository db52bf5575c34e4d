/*
 * Load fetches the friend list from the server and passes it to Initialize once the scene has
 * loaded. Initialize and each removal hand the list to SortButton.Init, which returns the list to
 * draw and receives Redraw as its callback. Redraw rebuilds every row from a template, labels it
 * with the friend's name and job level, and updates the count against the player's friend limit.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.FriendMenu;
using Scenes.FriendMenu.FriendList;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// The friend list: one row per friend (sortable); a row opens FriendDetail, which can remove the friend
	/// or write to them.
	/// </summary>
	public class FriendListSceneController : SceneControllerBase
	{
		[SerializeField]
		private GameObject _friendRowPrefab;
		[SerializeField]
		private Transform _content;
		[SerializeField]
		private GameObject _friendDetailPrefab;
		[SerializeField]
		private SortButton _sortButton;
		[SerializeField]
		private Text _friendCountText;

		/// <summary>
		/// The unsorted list held by this screen; removals change it.
		/// </summary>
		private List<FriendVO> _friendVOs = new List<FriendVO>();
		private readonly List<GameObject> _rows = new List<GameObject>();

		public override string sceneName
		{
			get { return "FriendList"; }
		}

		public override DisplayType displayType
		{
			get { return DisplayType.Main; }
		}

		public static void Load()
		{
			App.proxy.friendProxy.FriendList(friendVOs =>
			{
				SceneLoader.Instance.LoadSceneAsync("FriendList", null, controller =>
				{
					(controller as FriendListSceneController).Initialize(friendVOs);
				});
			});
		}

		protected override void Awake()
		{
			base.Awake();
			onReturnButtonClickDefault = FriendMenuSceneController.Load;
		}

		public void Initialize(List<FriendVO> friendVOs)
		{
			// A null list is drawn as empty.
			_friendVOs = friendVOs ?? new List<FriendVO>();
			Redraw(_sortButton.Init(_friendVOs, Redraw));
		}

		/// <summary>
		/// Removes a friend (FriendDetail's delete button, after its confirmation). The web API has no
		/// removal call, so the friend leaves the list held by this screen.
		/// </summary>
		public void OnClickRemoveButton(int friendId)
		{
			// Removes every entry with that id, then sorts and redraws what remains.
			_friendVOs.RemoveAll(vo => vo.friend_id == friendId);
			Redraw(_sortButton.Init(_friendVOs, Redraw));
			WindowManager.OpenWithModal(ConfirmWindow.Build(string.Empty, "フレンドを解除しました", null, "閉じる"), true);
		}

		private void Redraw(List<FriendVO> sorted)
		{
			// Old rows are destroyed first, so the screen shows only the newly sorted rows.
			foreach (GameObject row in _rows)
			{
				Destroy(row);
			}
			_rows.Clear();
			if (_friendRowPrefab.transform.parent == _content)
			{
				_friendRowPrefab.SetActive(false);
			}
			foreach (FriendVO friendVO in sorted)
			{
				// A per-row copy captured by the click listener.
				FriendVO vo = friendVO;
				GameObject row = Instantiate(_friendRowPrefab);
				row.name = "Friend_" + vo.friend_id;
				row.transform.SetParent(_content, false);
				row.SetActive(true);
				Text label = row.GetComponentInChildren<Text>();
				if (label != null)
				{
					// A friend at job level 12 reads as the name followed by " Lv.12".
					label.text = vo.friend_player_vo.name + " Lv." + vo.friend_unit_vo.job_level;
				}
				Button button = row.GetComponent<Button>() ?? row.AddComponent<Button>();
				button.onClick.AddListener(() => OpenFriendDetail(vo));
				_rows.Add(row);
			}
			// For example, 18 friends with a limit of 30 shows "18/30".
			_friendCountText.text = sorted.Count + "/" + App.core.playerVO.friend_max_num;
		}

		private void OpenFriendDetail(FriendVO vo)
		{
			// The detail window receives this screen, through which its delete button calls
			// OnClickRemoveButton.
			WindowManager.OpenWithModal(FriendDetail.Build(_friendDetailPrefab, this, vo), true);
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			foreach (GameObject row in _rows)
			{
				Destroy(row);
			}
			_rows.Clear();
			base.Dispose();
		}
	}
}
