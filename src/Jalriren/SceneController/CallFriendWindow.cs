/*
 * Builds one row per friend from a template row, putting the face icon in the row's first RawImage
 * and the name in its first Text. Clicking a row's button adds that friend to calledFriends and
 * disables the button, so each row adds its friend at most once.
 */
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Lists the friends that can be called into the raid lobby, one row each (face and name); a row's button
	/// marks that friend called.
	/// </summary>
	public class CallFriendWindow : WindowBase
	{
		[SerializeField]
		private GameObject _rowPrefab;
		[SerializeField]
		private Transform _content;

		private readonly List<GameObject> _rows = new List<GameObject>();

		public List<FriendVO> calledFriends { get; private set; }

		public void Initialize(List<FriendVO> friends)
		{
			calledFriends = new List<FriendVO>();
			// A template placed inside the content is hidden so it does not show as an extra row;
			// the clones are activated below.
			if (_rowPrefab.transform.parent == _content)
			{
				_rowPrefab.SetActive(false);
			}
			foreach (FriendVO friend in friends)
			{
				// A per-row copy that the listener captures, so each button adds its own friend.
				FriendVO target = friend;
				GameObject row = Instantiate(_rowPrefab);
				row.name = "Friend_" + friend.friend_player_id;
				row.transform.SetParent(_content, false);
				row.SetActive(true);
				RawImage face = row.GetComponentInChildren<RawImage>();
				if (face != null)
				{
					face.texture = friend.friend_face_icon;
				}
				Text label = row.GetComponentInChildren<Text>();
				if (label != null)
				{
					label.text = friend.friend_player_vo.name;
				}
				// A row without a Button gets one added, so every row is clickable.
				Button button = row.GetComponent<Button>() ?? row.AddComponent<Button>();
				button.onClick.AddListener(() =>
				{
					calledFriends.Add(target);
					button.interactable = false;
					Debug.Log("CallFriendWindow: called " + target.friend_player_vo.name);
				});
				_rows.Add(row);
			}
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
