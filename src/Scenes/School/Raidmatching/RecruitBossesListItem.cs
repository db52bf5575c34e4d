/*
 * Table cell for one recruitable raid boss. UpdateContent stores the item data and refreshes the
 * boss name, icon, reward text, required item and player lamps. Clicks call back through the
 * delegates held in the item data. The cell is disabled, tinted and marked as lacking when the
 * player holds fewer of the required item than the boss needs.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;

using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;

namespace Scenes.School.Raidmatching
{
	public class RecruitBossesListItem : TableViewCell<PopBossesListItemVO>
	{
		/// <summary>
		/// Packed color values that Utils.ConvertHexToColor turns into the enabled and disabled
		/// background colors.
		/// </summary>
		private const uint ENABLE_COLOR = 0xE2AF69FF;
		private const uint DISABLE_COLOR = 0x9C8E7CFF;

		[SerializeField]
		private RequirePlayerLamps _requirePlayerLamps;
		[SerializeField]
		private Button _button;
		[SerializeField]
		private Image _back;
		[SerializeField]
		private RawImage _iconImage;
		[SerializeField]
		private Text _bossNameText;
		[SerializeField]
		private Text _rewardItemText;
		[SerializeField]
		private GameObject _lackItemTextGO;
		[SerializeField]
		private Text _requireItemNameText;
		[SerializeField]
		private Text _haveNumValue;
		[SerializeField]
		private Text _requireNumValue;
        [SerializeField]
        private Text _otherRecruitNumText;

		private PopBossesListItemVO _popBossesListItemVO;
		public PopBossesListItemVO popBossesListItemVO {
			get {
				return _popBossesListItemVO;
			}
		}
		public MatchingVO matchingVO {
			get {
				return _popBossesListItemVO.matchingVO;
			}
		}

		public override void UpdateContent(PopBossesListItemVO popBossesListItemVO)
		{
			_popBossesListItemVO = popBossesListItemVO;
			SetData();
		}

		private void SetData()
		{
			_bossNameText.text = matchingVO.enemyUnitVO.name;
			_iconImage.texture = _popBossesListItemVO.iconTexture;
            _otherRecruitNumText.text = matchingVO.other_recruit_num.ToString();
			// Cells are rebound through UpdateContent, so old listeners are removed first;
			// otherwise one click would fire once for each earlier binding.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() => {
				_popBossesListItemVO.onClick(_popBossesListItemVO.matchingVO);
			});

			// One drop shows its name. Several drops show the first name followed by "...他". With
			// no drops the text is left unchanged.
			if (matchingVO.enemyPopVO.drop_items.Count > 0)
			{
				if (matchingVO.enemyPopVO.drop_items.Count == 1)
				{
					_rewardItemText.text = matchingVO.enemyPopVO.drop_items[0].name;
				}
				else
				{
					_rewardItemText.text = matchingVO.enemyPopVO.drop_items[0].name + "...他";
				}
			}
			SetRequireItem();
			// The lamps are built from the matching with 0 passed as the second argument.
			_requirePlayerLamps.InstantiatePlayerLamps(matchingVO, 0, _popBossesListItemVO.lampTextures);
		}

		private void SetRequireItem()
		{
			_requireItemNameText.text = matchingVO.enemyPopVO.require_item.name;
			_haveNumValue.text = matchingVO.have_require_item_num.ToString();
			// For example, holding 2 when 3 are needed makes the count red, disables the button
			// and shows the lack notice. Holding 3 or more enables the button.
			if (matchingVO.have_require_item_num < matchingVO.enemyPopVO.require_item.num)
			{
				_haveNumValue.color = Color.red;
				_back.color = Utils.ConvertHexToColor(DISABLE_COLOR);
				// Disabling the Button component stops it from raising click events.
				_button.enabled = false;
				_lackItemTextGO.SetActive(true);
			}
			else
			{
				_haveNumValue.color = Color.white;
				_back.color = Utils.ConvertHexToColor(ENABLE_COLOR);
				_button.enabled = true;
				_lackItemTextGO.SetActive(false);
			}
			// Shown after the held count, for example "/3".
			_requireNumValue.text = "/" + matchingVO.enemyPopVO.require_item.num;
		}

		public void OnClickDetailButton()
		{
			_popBossesListItemVO.onClickDetailButton(_popBossesListItemVO.matchingVO, _popBossesListItemVO.iconTexture);
		}

		/// <summary>
		/// 削除
		/// </summary>
		public void Dispose()
		{
			// Drops the data and the listeners before destroying the cell's GameObject.
			_popBossesListItemVO = null;
			_button.onClick.RemoveAllListeners();
			Destroy(this.gameObject);
		}
	}
}
