/*
 * One row of the exchange list, backed by a Button component. Awake resolves the requirement icons
 * and count texts by child name. UpdateContent fills the row from an item. Clicking the row opens
 * the detail scene for the item it shows.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.UI;
using Jalriren.SceneController;
using Jalriren.Util;

namespace Scenes.School.Exchange
{
	[RequireComponent(typeof(Button))]
	public class ExchangeSoulListItem : TableViewCell<ExchangeItemVO>
	{
		private ExchangeItemVO _exchangeItemVO;
		public ExchangeItemVO exchangeItemVO
		{
			get { return _exchangeItemVO; }
		}

		private ExchangeItemMasterVO _exchangeItemMasterVO;
		public ExchangeItemMasterVO exchangeItemMasterVO
		{
			get { return _exchangeItemMasterVO; }
		}

		[SerializeField] private Button _button;
		
		[SerializeField] private GameObject _requireSoulGO1;
		[SerializeField] private GameObject _requireSoulGO2;
		[SerializeField] private GameObject _requireSoulGO3;
		[SerializeField] private ItemIcon _rewardIcon;

		private ItemIcon _requireIcon1;
		private ItemIcon _requireIcon2;
		private ItemIcon _requireIcon3;
		private Text _requireNumText1;
		private Text _requireNumText2;
		private Text _requireNumText3;

		[SerializeField] private GameObject _exclamationGO;
		[SerializeField] private Text _rewardNameText;
		[SerializeField] private Text _rewardItemNumText;
		[SerializeField] private Text _limitNumText;

		/// <summary>
		/// Each requirement holder needs a RequireItemIcon descendant and a Num text under
		/// RequireItemNum.
		/// </summary>
		private void Awake()
		{
			_requireIcon1 =_requireSoulGO1.FindDeep("RequireItemIcon", true).GetComponent<ItemIcon>();
			_requireIcon2 =_requireSoulGO2.FindDeep("RequireItemIcon", true).GetComponent<ItemIcon>();
			_requireIcon3 =_requireSoulGO3.FindDeep("RequireItemIcon", true).GetComponent<ItemIcon>();
			_requireNumText1 = _requireSoulGO1.FindDeep("RequireItemNum", true).FindDeep("Num", true).GetComponent<Text>();
			_requireNumText2 = _requireSoulGO2.FindDeep("RequireItemNum", true).FindDeep("Num", true).GetComponent<Text>();
			_requireNumText3 = _requireSoulGO3.FindDeep("RequireItemNum", true).FindDeep("Num", true).GetComponent<Text>();
		}

		/// <summary>
		/// Can be called again with another item, so every shown value and the click listener are
		/// rewritten here.
		/// </summary>
		public override void UpdateContent(ExchangeItemVO vo)
		{
			_exchangeItemVO = vo;
			_exchangeItemMasterVO = vo.exchangeItemMasterVO;
			_rewardNameText.text = _exchangeItemVO.exchange_reward_item_name;
			_rewardItemNumText.text = _exchangeItemMasterVO.reward_item_count.ToString();
			
			// Without a texture holder, the icons and requirement slot visibility are left as they
			// were; only the texts outside this block change.
			if (vo.itemIconTexture != null)
			{
				if (_exchangeItemVO.exchange_require_item_icon_path1 != null)
				{
					_requireIcon1.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path1,
											0,
											vo.itemIconTexture);
					_requireNumText1.text = _exchangeItemMasterVO.require_count1.ToString();
					// Reset to black first; the warning colour applies only when the required
					// count exceeds the held count, for example 5 required and 2 held.
					_requireNumText1.color = Color.black;
					if (_exchangeItemMasterVO.require_count1 > _exchangeItemVO.has_require_item_num1)
						_requireNumText1.color = Utils.ConvertHexToColor(0xff4e4eff);
					_requireSoulGO1.SetActive(true);
				}
				else
				{
					_requireSoulGO1.SetActive(false);
				}
				
				if (_exchangeItemVO.exchange_require_item_icon_path2 != null)
				{
					_requireIcon2.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path2,
											0,
											vo.itemIconTexture);
					_requireNumText2.text = _exchangeItemMasterVO.require_count2.ToString();
					_requireNumText2.color = Color.black;
					if (_exchangeItemMasterVO.require_count2 > _exchangeItemVO.has_require_item_num2)
						_requireNumText2.color = Utils.ConvertHexToColor(0xff4e4eff);
					_requireSoulGO2.SetActive(true);
				}
				else
				{
					_requireSoulGO2.SetActive(false);
				}
				
				if (_exchangeItemVO.exchange_require_item_icon_path3 != null)
				{
					_requireIcon3.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path3,
											0,
											vo.itemIconTexture);
					_requireNumText3.text = _exchangeItemMasterVO.require_count3.ToString();
					_requireNumText3.color = Color.black;
					if (_exchangeItemMasterVO.require_count3 > _exchangeItemVO.has_require_item_num3)
						_requireNumText3.color = Utils.ConvertHexToColor(0xff4e4eff);
					_requireSoulGO3.SetActive(true);
				}
				else
				{
					_requireSoulGO3.SetActive(false);
				}

				_rewardIcon.SetItemIcon(_exchangeItemVO.exchange_reward_item_icon_path,
										_exchangeItemVO.exchange_reward_item_rarity,
										vo.itemIconTexture);

			}

			// A positive limit shows its number; 0 or a negative value shows the fixed unlimited
			// text instead.
			if (_exchangeItemVO.exchenge_limit_num > 0)
				_limitNumText.text = _exchangeItemVO.exchenge_limit_num.ToString();
			else
				_limitNumText.text = "無制限";
				
			
			// The marker is visible exactly when achived is set.
			if (_exchangeItemVO.achived)
			{
				_exclamationGO.SetActive(true);
			}
			else
			{
				_exclamationGO.SetActive(false);
			}

			// Clearing first keeps a single listener however often the row is updated, and the
			// lambda reads the field at click time.
			_button.onClick.RemoveAllListeners();
			_button.onClick.AddListener(() =>
			{
                ExchangeSoulDetailSceneController.Load(this._exchangeItemVO);
			});
		}
	}
}
