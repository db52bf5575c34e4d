/*
 * Shows one exchange offer: up to three required items with the held and required counts, the
 * reward item, and a stepper that picks how many times to trade. Load brings the scene up
 * asynchronously and then calls Init. Awake must already have resolved the child icon and text
 * components that Init writes into. Init fills the display and sets the stepper state that the
 * plus, minus and trade handlers share. A confirmed trade calls exchangeProxy.Exchange, and its
 * callback opens a confirmation window that returns to the list scene.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Core;

namespace Jalriren.SceneController
{
	public class ExchangeSoulDetailSceneController : SceneControllerBase
	{
		[SerializeField] private ItemIconTextures itemIconTextures;
		[SerializeField] private Text balloonSerif;
		[SerializeField] private BalloonMove balloonMove;

		/// <summary>
		/// Each holder must have descendants named ItemIcon and ItemNum, which Awake looks up once;
		/// a missing child fails there.
		/// </summary>
		[SerializeField] private GameObject haveSoulGO1;
		[SerializeField] private GameObject haveSoulGO2;
		[SerializeField] private GameObject haveSoulGO3;

		[SerializeField] private GameObject requireSoulGO1;
		[SerializeField] private GameObject requireSoulGO2;
		[SerializeField] private GameObject requireSoulGO3;

		[SerializeField] private Text detailInfo;

		[SerializeField] private ItemIcon rewardIcon;
		[SerializeField] private Text rewardItemName;
		[SerializeField] private Text rewardItemNum;
		[SerializeField] private Text haveRewardItemNum;
		[SerializeField] private Text availableRewardItemNum;
		[SerializeField] private Text tradeItemNum;

		[SerializeField] private ColorOutlinedTextButton plusButton;
		[SerializeField] private ColorOutlinedTextButton minusButton;
		/// <summary>
		/// Active only while the chosen count would push the held reward past its limit, as decided
		/// by IsOverCarryLimit.
		/// </summary>
		[SerializeField] private GameObject overCarryLimitTextGO;
		[SerializeField] private ColorOutlinedTextButton tradeButton;

		/// <summary>
		/// Set by Init and cleared by Dispose; the stepper, the trade handler and IsOverCarryLimit
		/// all read it.
		/// </summary>
		private ExchangeItemVO _exchangeItemVO;

		private ItemIcon _haveSoulIcon1;
		private ItemIcon _haveSoulIcon2;
		private ItemIcon _haveSoulIcon3;
		private Text _haveSoulNumText1;
		private Text _haveSoulNumText2;
		private Text _haveSoulNumText3;

		private ItemIcon _requireSoulIcon1;
		private ItemIcon _requireSoulIcon2;
		private ItemIcon _requireSoulIcon3;
		private Text _requireSoulNumText1;
		private Text _requireSoulNumText2;
		private Text _requireSoulNumText3;

		/// <summary>
		/// Trade count chosen with the stepper, kept between 0 and tradeAvailableNum and mirrored
		/// in tradeItemNum, which the trade handler parses back.
		/// </summary>
		private int currentTradeNum;
		/// <summary>
		/// Upper bound for currentTradeNum, copied from the item in Init or forced to 0 there.
		/// </summary>
		private int tradeAvailableNum;

		public override string sceneName
		{
			get { return "ExchangeSoulDetail"; }
		}

		public override string explainText
		{
			get { return string.Empty; }
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
        }

		public override void Dispose()
		{
			_exchangeItemVO = null;
			base.Dispose();
		}

		/// <summary>
		/// Resolves the per-slot child components and wires the stepper buttons to step by exactly
		/// 1.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			_haveSoulIcon1 = haveSoulGO1.FindDeep("ItemIcon", false).GetComponent<ItemIcon>();
			_haveSoulIcon2 = haveSoulGO2.FindDeep("ItemIcon", false).GetComponent<ItemIcon>();
			_haveSoulIcon3 = haveSoulGO3.FindDeep("ItemIcon", false).GetComponent<ItemIcon>();
			_haveSoulNumText1 = haveSoulGO1.FindDeep("ItemNum", false).GetComponent<Text>();
			_haveSoulNumText2 = haveSoulGO2.FindDeep("ItemNum", false).GetComponent<Text>();
			_haveSoulNumText3 = haveSoulGO3.FindDeep("ItemNum", false).GetComponent<Text>();
			_requireSoulIcon1 = requireSoulGO1.FindDeep("ItemIcon", false).GetComponent<ItemIcon>();
			_requireSoulIcon2 = requireSoulGO2.FindDeep("ItemIcon", false).GetComponent<ItemIcon>();
			_requireSoulIcon3 = requireSoulGO3.FindDeep("ItemIcon", false).GetComponent<ItemIcon>();
			_requireSoulNumText1 = requireSoulGO1.FindDeep("ItemNum", false).GetComponent<Text>();
			_requireSoulNumText2 = requireSoulGO2.FindDeep("ItemNum", false).GetComponent<Text>();
			_requireSoulNumText3 = requireSoulGO3.FindDeep("ItemNum", false).GetComponent<Text>();

			onReturnButtonClickDefault = ExchangeSoulListSceneController.Load;

			plusButton.onClick.AddListener(() => { OnClickPlusButton(1); });
			minusButton.onClick.AddListener(() => { OnClickMinusButton(1); });
			tradeButton.onClick.AddListener(OnClickTradeButton);
		}

		/// <summary>
		/// The cast assumes the scene loaded under this name carries this controller; Init runs
		/// only after loading finishes.
		/// </summary>
		public static void Load(ExchangeItemVO exchangeItemVO)
		{
			SceneLoader.Instance.LoadSceneAsync(
				"ExchangeSoulDetail",
				(controller) =>
				{
					var c = controller as ExchangeSoulDetailSceneController;
					c.Init(exchangeItemVO);
					
				});
		}
		
		public void Init(ExchangeItemVO exchangeItemVO)
		{
			_exchangeItemVO = exchangeItemVO;
			var exchangeVO = _exchangeItemVO.exchangeItemMasterVO;
			// A requirement slot is shown only when its icon path is non-null; otherwise both its
			// held and required displays are hidden. The colour is reset to white before the
			// comparison, so with 5 required and 3 held the held count turns to the warning
			// colour, while with 3 required and 5 held it stays white.
			if (_exchangeItemVO.exchange_require_item_icon_path1 != null)
			{
				_haveSoulIcon1.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path1, 0, itemIconTextures);
				_haveSoulNumText1.text = _exchangeItemVO.has_require_item_num1.ToString();
				_requireSoulIcon1.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path1, 0, itemIconTextures);
				_requireSoulNumText1.text = " x " + exchangeVO.require_count1;
				_haveSoulNumText1.color = Color.white;
				if (exchangeVO.require_count1 > _exchangeItemVO.has_require_item_num1)
					_haveSoulNumText1.color = Utils.ConvertHexToColor(0xff4e4eff);
				haveSoulGO1.SetActive(true);
				requireSoulGO1.SetActive(true);
			}
			else
			{
				haveSoulGO1.SetActive(false);
				requireSoulGO1.SetActive(false);
			}
				
			// Same handling as the first slot, for the second requirement.
			if (_exchangeItemVO.exchange_require_item_icon_path2 != null)
			{
				_haveSoulIcon2.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path2, 0, itemIconTextures);
				_haveSoulNumText2.text = _exchangeItemVO.has_require_item_num2.ToString();
				_requireSoulIcon2.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path2, 0, itemIconTextures);
				_requireSoulNumText2.text = " x " + exchangeVO.require_count2;
				_haveSoulNumText2.color = Color.white;
				if (exchangeVO.require_count2 > _exchangeItemVO.has_require_item_num2)
					_haveSoulNumText2.color = Utils.ConvertHexToColor(0xff4e4eff);
				haveSoulGO2.SetActive(true);
				requireSoulGO2.SetActive(true);
			}
			else
			{
				haveSoulGO2.SetActive(false);
				requireSoulGO2.SetActive(false);
			}
			
			// Same handling as the first slot, for the third requirement.
			if (_exchangeItemVO.exchange_require_item_icon_path3 != null)
			{
				_haveSoulIcon3.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path3, 0, itemIconTextures);
				_haveSoulNumText3.text = _exchangeItemVO.has_require_item_num3.ToString();
				_requireSoulIcon3.SetItemIcon(_exchangeItemVO.exchange_require_item_icon_path3, 0, itemIconTextures);
				_requireSoulNumText3.text = " x " + exchangeVO.require_count3;
				_haveSoulNumText3.color = Color.white;
				if (exchangeVO.require_count3 > _exchangeItemVO.has_require_item_num3)
					_haveSoulNumText3.color = Utils.ConvertHexToColor(0xff4e4eff);
				haveSoulGO3.SetActive(true);
				requireSoulGO3.SetActive(true);
			}
			else
			{
				haveSoulGO3.SetActive(false);
				requireSoulGO3.SetActive(false);
			}

			detailInfo.text = _exchangeItemVO.exchangeItemMasterVO.content;

			rewardIcon.SetItemIcon(_exchangeItemVO.exchange_reward_item_icon_path,
									_exchangeItemVO.exchange_reward_item_rarity,
									itemIconTextures);
			
			// The name ends in " x " and the count sits in its own text, so the two read together
			// as, for example, "Name x 3".
			rewardItemName.text = _exchangeItemVO.exchange_reward_item_name + " x ";
			
			rewardItemNum.text = exchangeVO.reward_item_count.ToString();

			// Starts at "0" to match the currentTradeNum reset below, since the trade handler
			// parses this text.
			tradeItemNum.text = "0";
			
			// Held against limit, for example "4 / 10".
			haveRewardItemNum.text = 	_exchangeItemVO.has_reward_item_num + " / " + 
										_exchangeItemVO.reward_item_limit_quantity;

			availableRewardItemNum.text = _exchangeItemVO.tradeAvailableNum.ToString();
			
			balloonSerif.text = "霊珠をくださるのですね？\nこのアイテムがあなたの役に立ちますように。";

			// Animation Complete Callback
			onEnterComplete += () => { balloonMove.StartAnimation(); };

			//ResetExchangeNum
			currentTradeNum = 0;
			// A first requirement count of 0 forces the bound to 0, so both stepper handlers
			// return at once and no trade can be chosen.
			if (exchangeVO.require_count1 == 0)
				tradeAvailableNum = 0;
			else
				tradeAvailableNum = _exchangeItemVO.tradeAvailableNum;

			// Trade starts disabled because the count is 0; plus is turned on only when achived is
			// set and at least one trade is available.
			tradeButton.interactable = false;
			if (_exchangeItemVO.achived)
			{
				if (tradeAvailableNum > 0)
					plusButton.interactable = true;
			}
			else
			{
				plusButton.interactable = false;
			}

			minusButton.interactable = false;
		}

		/// <summary>
		/// On yes, the count sent is parsed from tradeItemNum rather than read from
		/// currentTradeNum; the stepper handlers keep the two equal.
		/// </summary>
		private void OnClickTradeButton()
		{
			if (_exchangeItemVO != null)
			{
				WindowManager.OpenWithModal
				(
					YesNoWindow.Build("確認", "交換を実行しますか？", () =>
						{
							Exchange(_exchangeItemVO.exchange_reward_item_name,
									    _exchangeItemVO.exchangeItemMasterVO.code,
									    int.Parse(tradeItemNum.text));
						}),
					true
				);
			}
		}

		/// <summary>
		/// The confirmation is shown only from the proxy's callback; its button loads the list
		/// scene, which fetches the items again.
		/// </summary>
		private void Exchange(string itemName, int code, int count)
		{
			App.proxy.exchangeProxy.Exchange(code, count, () => { ShowConfirmDlg(itemName, count); });
		}

		private void ShowConfirmDlg(string itemName, int count)
		{
			var confirmWindow = ConfirmWindow.Build("確認",
													itemName + "を" + count + "個交換しました。",
													ExchangeSoulListSceneController.Load);
			WindowManager.OpenWithModal(confirmWindow, true);
		}

		/// <summary>
		/// Ignores the click when nothing is available or the maximum is already reached, then adds
		/// and clamps. Example: available 3, current 2, add 1 gives 3, which is clamped to 3 and
		/// disables plus. Minus is then enabled, and the trade button and warning are refreshed.
		/// </summary>
		private void OnClickPlusButton(int addValue)
		{
			if (tradeAvailableNum <= 0)
				return;

			if (tradeAvailableNum <= currentTradeNum)
				return;

			currentTradeNum += addValue;

			if (tradeAvailableNum <= currentTradeNum)
			{
				currentTradeNum = tradeAvailableNum;
				plusButton.interactable = false;
			}
				
			tradeItemNum.text = currentTradeNum.ToString();
			minusButton.interactable = true;
			UpdateTradeButton();
			UpdateOverCarryLimitTextGO();
		}

		/// <summary>
		/// Mirror of the plus handler: ignores the click at 0, subtracts, re-enables plus, and
		/// clamps at 0 while disabling minus. Example: current 1, subtract 1 gives 0, so minus
		/// turns off.
		/// </summary>
		private void OnClickMinusButton(int subtractValue)
		{
			if (tradeAvailableNum <= 0)
				return;
			if (currentTradeNum <= 0)
				return;
			
			currentTradeNum -= subtractValue;

			plusButton.interactable = true;
			if (currentTradeNum <= 0)
			{
				currentTradeNum = 0;
				minusButton.interactable = false;
			}

			tradeItemNum.text = currentTradeNum.ToString();
			UpdateTradeButton();
			UpdateOverCarryLimitTextGO();
		}

		/// <summary>
		/// Trade needs a positive count that keeps the held reward within its limit.
		/// </summary>
		private void UpdateTradeButton()
		{
			tradeButton.interactable = currentTradeNum > 0 && (IsOverCarryLimit() == false);
		}

		private void UpdateOverCarryLimitTextGO()
		{
			overCarryLimitTextGO.SetActive(IsOverCarryLimit());
		}

		/// <summary>
		/// Held plus count times reward per trade is compared with the limit. Example: held 8,
		/// reward 1, limit 10: a count of 2 gives 10, which is allowed, while a count of 3 gives
		/// 11, which is over.
		/// </summary>
		private bool IsOverCarryLimit()
		{
			return _exchangeItemVO.has_reward_item_num + currentTradeNum * _exchangeItemVO.exchangeItemMasterVO.reward_item_count > _exchangeItemVO.reward_item_limit_quantity;
		}
	}
}
