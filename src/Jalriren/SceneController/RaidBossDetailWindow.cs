/*
 * A modal window that shows a boss's icon, name, player lamps and drop items. When the window is
 * not opened for joining, it also shows the item needed to make the boss appear, with the owned
 * count against the required count. Initialize fills everything in one pass. Dispose clears the
 * stored references and destroys the window's GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Util;
using Scenes.School.Raidmatching.Component;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class RaidBossDetailWindow : WindowBase
	{
		[SerializeField]
		RawImage _iconImage;

		[SerializeField]
		Text _bossNameText;

		MatchingVO _matchingVO;

		Texture2D _iconTexture;

		Texture2D[] _lampTextures;

		bool _isJoin;

		[SerializeField]
		GameObject _textListItemPrefab;

		[SerializeField]
		Transform _dropItemListParent;

		[SerializeField]
		GameObject _requirePlayerGO;

		[SerializeField]
		GameObject _lackItemTextGO;

		[SerializeField]
		GameObject _requireItemGO;

		[SerializeField]
		Text _requireItemNameText;

		[SerializeField]
		Text _haveNumValue;

		[SerializeField]
		Text _requireNumValue;

		[SerializeField]
		RequirePlayerLamps _requirePlayerLamps;

		MatchingVO matchingVO
		{
			get
			{
				return _matchingVO;
			}
		}

		public void Initialize(MatchingVO matchingVO, Texture2D iconTexture, Texture2D[] lampTextures, bool isJoin)
		{
			_matchingVO = matchingVO;
			_iconTexture = iconTexture;
			_lampTextures = lampTextures;
			_isJoin = isJoin;

			_iconImage.texture = iconTexture;
			_bossNameText.text = matchingVO.enemyUnitVO.name;
			SetRequireItem();
			// Passes 0 as the second argument, where JoinRoomsListItem passes member_count.
			_requirePlayerLamps.InstantiatePlayerLamps(matchingVO, 0, _lampTextures);
			InstantiateDropItemTexts();
		}

		/// <summary>
		/// 参加時以外はボス出現に必要なアイテムを表示する
		/// </summary>
		void SetRequireItem()
		{
			if (_isJoin)
			{
				_requireItemGO.SetActive(false);
				_lackItemTextGO.SetActive(false);
				(_requirePlayerGO.transform as RectTransform).anchoredPosition = new Vector2(20, -40);
			}
			else
			{
				_requireItemNameText.text = matchingVO.enemyPopVO.require_item.name;
				_haveNumValue.text = matchingVO.have_require_item_num.ToString();
				// With 2 owned and 3 required, the owned count turns red and the lack text shows.
				// With 3 or more owned, the count is white and the lack text is hidden.
				if (matchingVO.have_require_item_num < matchingVO.enemyPopVO.require_item.num)
				{
					_haveNumValue.color = Utils.ConvertHexToColor(0xff4e4eff);
					_lackItemTextGO.SetActive(true);
				}
				else
				{
					_haveNumValue.color = Color.white;
					_lackItemTextGO.SetActive(false);
				}
				_requireNumValue.text = "/" + matchingVO.enemyPopVO.require_item.num;
			}
		}

		void InstantiateDropItemTexts()
		{
			// Existing rows are cleared first, so initializing the window again does not duplicate
			// the drop list.
			ClearDropItems();

			foreach (var itemVO in _matchingVO.enemyPopVO.drop_items)
			{
				var obj = Instantiate<GameObject>(_textListItemPrefab);
				var trans = obj.transform;
				// Passing false keeps the prefab's local layout instead of preserving its world
				// position under the new parent.
				trans.SetParent(_dropItemListParent, false);
				trans.GetComponent<Text>().text = itemVO.name;
			}
		}

		void ClearDropItems()
		{
			foreach (Transform child in _dropItemListParent.transform)
			{
				// Destroy takes effect at the end of the frame, so the children are removed after
				// this loop rather than while it runs.
				Destroy(child.gameObject);
			}
		}

		public void OnClickCloseButton()
		{
			AnimationClose();
		}

		#region PopupBase Override
		protected override void Dispose()
		{
			base.Dispose();

			_matchingVO = null;
			_iconTexture = null;
			_lampTextures = null;
			Destroy (gameObject);
		}
		#endregion
	}
}
