/*
 * Lets the player pick how many of an item to use on one unit, preview the resulting experience or
 * stat, and then apply it through App.proxy.itemProxy.UseToUnit. Initialize stores the item and
 * unit and sets the base value and cap for the item's type. The onBeforeEnter handler resets the
 * count to 1, chooses the doping or experience panel, and computes the first preview. The plus and
 * minus buttons change the count, recompute the preview with UpdateTotalExp, and refresh the
 * button states. ReactiveProperty fields push every value change into their bound Text components.
 * After use, a result window opens, followed by a level-up window when a level was gained.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using UniRx;

using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.SceneController;
using Scenes.ItemMenu;
using Scenes.ExpeditionMenu.Result;

namespace Jalriren.SceneController
{
	/// <summary>
	/// アイテム使用確認のシーンコントローラ
	/// </summary>
	public class UseItemToUnitConfirmSceneController : SceneControllerBase
	{
		/// <summary>
		/// アイテム VO
		/// </summary>
		private ItemVO _itemVO;

		/// <summary>
		/// 武将 VO
		/// </summary>
		private UnitVO _unitVO;

		/// <summary>
		/// アイテム使用結果ウィンドウ プレハブ
		/// </summary>
		[SerializeField]
		private GameObject _useItemToUnitResultWindowPrefab;

		/// <summary>
		/// レベルアップウィンドウ プレハブ
		/// </summary>
		[SerializeField]
		private GameObject _levelUpWindowPrefab;

		/// <summary>
		/// アイテムアイコンのテクスチャ集のプレハブ
		/// </summary>
		[SerializeField]
		private GameObject _itemIconTexturesPrefab;

		/// <summary>
		/// アイテムアイコンのテクスチャ集
		/// </summary>
		protected ItemIconTextures _itemIconTextures;

		/// <summary>
		/// 武将情報のゲームオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _unitInfoGO;

		/// <summary>
		/// アイテム情報のゲームオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _itemInfoGO;

		/// <summary>
		/// 所持アイテム数のテキスト
		/// </summary>
		[SerializeField]
		private Text _haveItemNumText;

		/// <summary>
		/// 使用予約数
		/// </summary>
		private ReactiveProperty<int> _currentSelectedNum = new ReactiveProperty<int> (0);

		/// <summary>
		/// 使用予約数のテキスト
		/// </summary>
		[SerializeField]
		private Text _currentSelectedNumText;

		/// <summary>
		/// パラメータ名のテキスト
		/// </summary>
		[SerializeField]
		private Text _parameterTitleText;

		/// <summary>
		/// ベース経験値
		/// </summary>
		int _baseTotalParameter;

		/// <summary>
		/// 経験値情報を所持するゲームオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _expValuesGO;

		/// <summary>
		/// 経験値の加算幅を表すテキスト
		/// </summary>
		[SerializeField]
		private Text _totalGainExpText;

		/// <summary>
		/// 経験値の加算幅
		/// </summary>
		private ReactiveProperty<int> _totalGainExp = new ReactiveProperty<int>(0);

		/// <summary>
		/// 経験値のテキスト
		/// </summary>
		[SerializeField]
		private Text _totalExpText;

		/// <summary>
		/// 経験値
		/// </summary>
		private ReactiveProperty<int> _totalExp = new ReactiveProperty<int>(0);

		/// <summary>
		/// 次のレベルまでに必要な経験値のテキスト
		/// </summary>
		[SerializeField]
		private Text _maxExpText;

		/// <summary>
		/// 次のレベルまでに必要な経験値
		/// </summary>
		private ReactiveProperty<int> _maxExp = new ReactiveProperty<int>(0);

		/// <summary>
		/// 修練レベルのテキスト
		/// </summary>
		[SerializeField]
		private Text _procificientLevelText;

		/// <summary>
		/// 修練レベル
		/// </summary>
		ReactiveProperty<int> _procificientLevel = new ReactiveProperty<int>();

		/// <summary>
		/// 転功レベルのテキスト
		/// </summary>
		[SerializeField]
		private Text _jobLevelText;

		/// <summary>
		/// 転功レベル
		/// </summary>
		private ReactiveProperty<int> _jobLevel = new ReactiveProperty<int>();

		/// <summary>
		/// ドーピング情報を所持するゲームオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _dopingValuesGO;

		/// <summary>
		/// ドーピング情報のビフォーのテキスト
		/// </summary>
		[SerializeField]
		private Text _currentStatusText;

		/// <summary>
		/// プラスボタン
		/// </summary>
		[SerializeField]
		private ColorOutlinedTextButton _plusButton;

		/// <summary>
		/// マイナスボタン
		/// </summary>
		[SerializeField]
		private ColorOutlinedTextButton _minusButton;

		// ==========================================================
		// get & set

		/// <summary>
		/// シーン名を返します
		/// </summary>
		public override string sceneName {
			get { return "UseItemToUnitConfirm"; }
		}

		/// <summary>
		/// 説明テキストを返します
		/// </summary>
		public override string explainText {
			get { return string.Empty; }
		}

		// ==========================================================
		// MonoBehaviour

		protected override void Awake()
		{
			base.Awake();

			// These subscriptions are made once, so later assignments to the reactive values
			// update the texts automatically.
			_currentSelectedNum.SubscribeToText (_currentSelectedNumText);
			_totalExp.SubscribeToText (_totalExpText);
			// The gain is shown with a plus prefix, so a gain of 300 displays as "+300".
			_totalGainExp
				.Select (a => "+" + a)
				.Subscribe(a => _totalGainExpText.text = a);
			_procificientLevel.SubscribeToText (_procificientLevelText);
			_jobLevel.Select(a => "Lv." + a).SubscribeToText(_jobLevelText);
			_maxExp.SubscribeToText (_maxExpText);

			onBeforeEnter += () => {
				_itemIconTextures = ((GameObject)Instantiate(_itemIconTexturesPrefab)).GetComponent<ItemIconTextures>();

				SetUnitInfo();
				// Each entry starts with a count of 1, and the minus button keeps the count at 1
				// or more.
				_currentSelectedNum.Value = 1;
				SwitchParameter();
				// The blink and highlight left over from an earlier preview are cleared before the
				// new preview is computed.
				_jobLevelText.GetComponent<BlinkGraphic>().enabled = false;
				_jobLevelText.color = Color.white;

				// Doping items show only the unit's current value. All other types compute an
				// experience preview for the count of 1.
				if (_itemVO.item_type == ItemType.DOPING_ITEM)
				{
					_currentStatusText.text = _itemVO.GetDopingItemUnitValue(_unitVO).ToString();
				}
				else
				{
					UpdateTotalExp();
				}

				// This runs after UpdateTotalExp because the merit plus-button rule reads
				// _totalExp and _maxExp.
				UpdatePlusAndMinusButton();

				SetUseItemData();
				SetItemHaveNum();
			};

			// Going back returns to target selection for the same item.
			onReturnButtonClickDefault = () => {
				ItemMenuCommand.Instance.LoadSelectTarget(_itemVO, null, null, true);
			};
		}

		// ==========================================================
		/// <summary>
		/// [初期化]アイテムと武将を設定します
		/// </summary>
		public void Initialize(ItemVO itemVO, UnitVO unitVO)
		{
			_itemVO = itemVO;
			_unitVO = unitVO;
			// Only proficiency items show the level text next to a title ending in " Lv.".
			if (_itemVO.item_type == ItemType.PROFICIENT_ITEM)
			{
                _parameterTitleText.text = _itemVO.GetItemTargetParameterTitle () + " Lv.";
				_procificientLevelText.text = _unitVO.attr_level (_itemVO.target_kind, _itemVO.exp_attr).ToString();
				_procificientLevelText.gameObject.SetActive(true);
			}
			else
			{
				_parameterTitleText.text = _itemVO.GetItemTargetParameterTitle();
				_procificientLevelText.gameObject.SetActive(false);
			}

			// The base value and cap depend on item type. A type not listed here leaves
			// _baseTotalParameter and _maxExp as they were.
			switch (_itemVO.item_type)
			{
				case ItemType.JOB_ITEM:
					_baseTotalParameter = _unitVO.exp;
					_maxExp.Value = _unitVO.next_exp;
					break;
				case ItemType.MERIT_ITEM:
					_baseTotalParameter = _unitVO.merit_exp;
					_maxExp.Value = _unitVO.merit_exp_max;
					break;
				case ItemType.PROFICIENT_ITEM:
					_baseTotalParameter = _unitVO.attr_exp (_itemVO.target_kind, _itemVO.exp_attr);
					_maxExp.Value = _unitVO.attr_req_exp (_itemVO.target_kind, _itemVO.exp_attr);
					break;
				case ItemType.DOPING_ITEM:
					// Doping items have no experience cap, so _maxExp is set to 0.
					_baseTotalParameter = _itemVO.GetDopingItemUnitValue (_unitVO);
					_maxExp.Value = 0;
					break;
			}
		}

		/// <summary>
		/// アイテム情報の設定
		/// </summary>
		private void SetUseItemData()
		{
			_itemInfoGO.GetComponent<ItemInfoGameObject> ().SetData (_itemVO, _itemIconTextures);
		}

		/// <summary>
		/// 所持アイテム数の設定
		/// </summary>
		private void SetItemHaveNum()
		{
			_haveItemNumText.text = _itemVO.num.ToString();
		}

		/// <summary>
		/// プラスボタンの処理
		/// </summary>
		public void OnClickPlusButton()
		{
			// UpdatePlusAndMinusButton disables plus once the count reaches the number held, so
			// the count cannot exceed _itemVO.num.
			_currentSelectedNum.Value += 1;

			if (_itemVO.item_type != ItemType.DOPING_ITEM)
			{
				UpdateTotalExp();
			}
			UpdatePlusAndMinusButton();
		}

		/// <summary>
		/// マイナスボタンの処理
		/// </summary>
		public void OnClickMinusButton()
		{
			_currentSelectedNum.Value -= 1;

			if (_itemVO.item_type != ItemType.DOPING_ITEM)
			{
				UpdateTotalExp();
			}
			UpdatePlusAndMinusButton();
		}

		/// <summary>
		/// [武将情報]設定
		/// </summary>
		private void SetUnitInfo()
		{
			// The face texture comes from the asset map. BuildLoadAsseBundleNameList queues its
			// path.
			_unitInfoGO.GetComponent<UnitInfoGameObject>().SetData(_unitVO, (Texture2D)assetBundleNameToAssetMap[_unitVO.face_icon_image_path]);
			if (_unitVO.player_unit_flg)
			{
				// The label text depends on player_unit_flg.
				_unitInfoGO.FindDeep("Label", false).FindDeep("Text", false).GetComponent<Text>().text = "主人公";
			}
			else
			{
				_unitInfoGO.FindDeep("Label", false).FindDeep("Text", false).GetComponent<Text>().text = "式姫";
			}

		}

		/// <summary>
		/// [使用ボタン]押下時の処理
		/// </summary>
		public void OnClickUseButton()
		{
			// The prompt shows the item name and the chosen count, and UseItem runs only when the
			// player confirms.
			WindowManager.OpenWithModal(YesNoWindow.Build("確認", _itemVO.name + "を" + _currentSelectedNum + "個使用しますか？", UseItem, null, "はい", "いいえ"));
		}

		/// <summary>
		/// アイテムを使用します
		/// </summary>
		private void UseItem()
		{
			// 使用前の値を保持
			int preJobLevel = 0;
			// The levels are captured before the call so the callback can compare the unit's level
			// afterwards. Only job and proficiency items record a level here.
			int preAttrLevel = 0;
			if (_itemVO.item_type == ItemType.JOB_ITEM)
			{
				preJobLevel = _unitVO.job_level;
			}
			else if (_itemVO.item_type == ItemType.PROFICIENT_ITEM)
			{
				preAttrLevel = _unitVO.attr_level(_itemVO.target_kind, _itemVO.exp_attr);
			}

			// The selected count is passed as the last argument. The callback receives the gained
			// experience and a level-up result object.
			App.proxy.itemProxy.UseToUnit(_itemVO, _unitVO, (exp, levelUpResultUnitVO) => {
				// レベルアップしていたらレベルアップウィンドウを開く
				bool isLevelUp = false;
				// Merit and doping items never set isLevelUp, so their result window always gets
				// false.
				if (_itemVO.item_type == ItemType.JOB_ITEM)
				{
					isLevelUp = _unitVO.job_level > preJobLevel;
				}
				else if (_itemVO.item_type == ItemType.PROFICIENT_ITEM)
				{
					isLevelUp = _unitVO.attr_level(_itemVO.target_kind, _itemVO.exp_attr) > preAttrLevel;
				}

				var useItemToUnitResultWindow = ((GameObject)Instantiate(_useItemToUnitResultWindowPrefab)).GetComponent<UseItemToUnitResultWindow>();
				useItemToUnitResultWindow.Initialize(_itemVO, _unitVO, exp, (Texture2D)assetBundleNameToAssetMap[_unitVO.face_icon_image_path], isLevelUp);

				WindowManager.OpenWithModal (useItemToUnitResultWindow);

				// The level-up window needs both a detected level gain and a non-null result. It
				// opens only after LoadPassives completes.
				if (isLevelUp && levelUpResultUnitVO != null)
				{
					App.proxy.passiveProxy.LoadPassives(() => {
						var levelUpWindow = ((GameObject)Instantiate(_levelUpWindowPrefab)).GetComponent<LevelUpWindow>();
						levelUpWindow.Initialize(_unitVO, levelUpResultUnitVO.levelup_times, levelUpResultUnitVO.diffDetailsStatusesVO, levelUpResultUnitVO.learnedActiveAbilityVOs, levelUpResultUnitVO.learnedPassiveAbilityVOs, levelUpResultUnitVO.learnedHeroinePassiveAbilityVOs, (Texture2D)assetBundleNameToAssetMap[_unitVO.face_icon_image_path]);

						WindowManager.OpenWithModal(levelUpWindow);
					});
				}
			}, _currentSelectedNum.Value);
		}

		/// <summary>
		/// [閉じるボタン]押下時の処理
		/// </summary>
		public void OnClickCloseButton()
		{
			ItemMenuCommand.Instance.LoadSelectTarget(_itemVO, null, null, true);
		}

		/// <summary>
		/// パラメータエリアの切り替え
		/// </summary>
		private void SwitchParameter()
		{
			_dopingValuesGO.SetActive(_itemVO.item_type == ItemType.DOPING_ITEM);
			_expValuesGO.SetActive(_itemVO.item_type != ItemType.DOPING_ITEM);
		}

		/// <summary>
		/// 合計獲得経験値を更新します
		/// </summary>
		private void UpdateTotalExp ()
		{
			// The raw gain is the count times the per-item value. For example, 3 items at 100 each
			// give 300.
			var result = _currentSelectedNum.Value * _itemVO.exp_value;

			// 功績の場合は上限（バー表記の上限まで）を超えた数値を表示しない
			if (_itemVO.item_type == ItemType.MERIT_ITEM)
			{
				// Example: base 850, cap 1000, raw 300. Since 1150 is at least 1000, result
				// becomes 150 and the total becomes 1000. The plus button is then disabled because
				// the total is no longer below the cap.
				if (result + _baseTotalParameter >= _maxExp.Value)
				{
					// max経験値 - 現在の累計経験値 を代入して
					// バー表記が上限を超えないようにする
					result = _maxExp.Value - _baseTotalParameter;
				}
				_totalExp.Value = result + _baseTotalParameter;
			}
			else if (_itemVO.item_type == ItemType.JOB_ITEM)
			{
				// EstimateJobValues returns a dictionary whose level, max_exp and exp entries
				// replace the displayed values.
				var estimateResultData = _unitVO.EstimateJobValues(result);
				int estimateJobLevel = estimateResultData["level"];
				var blink = _jobLevelText.GetComponent<BlinkGraphic>();
				if (estimateJobLevel > _unitVO.job_level)
				{
					blink.enabled = true;
					_jobLevelText.color = Utils.ConvertHexToColor(0x38FF41FFu); 
					// The level text copies the blink period from the gain text so the two blink
					// with the same period.
					blink.sec = _totalGainExpText.GetComponent<BlinkGraphic>().sec;
				}
				else
				{
					blink.enabled = false;
					_jobLevelText.color = Color.white;
				}
				_jobLevel.Value = estimateResultData["level"];
				_maxExp.Value = estimateResultData["max_exp"];
				_totalExp.Value = estimateResultData["exp"];
			}
			else if (_itemVO.item_type == ItemType.PROFICIENT_ITEM)
			{
				// The proficiency preview follows the same pattern as the job preview, but it
				// estimates with exp_type and exp_attr.
				var estimateResultData = _unitVO.EstimateAttrValues (_itemVO.exp_type, _itemVO.exp_attr, result);
				int estimateAttrLevel = estimateResultData["level"];
				var blink = _procificientLevelText.GetComponent<BlinkGraphic>();
				if (estimateAttrLevel > _unitVO.attr_level(_itemVO.target_kind, _itemVO.exp_attr))
				{
					_procificientLevelText.color = Utils.ConvertHexToColor(0x38FF41FFu); 
					blink.enabled = true;
					blink.sec = _totalGainExpText.GetComponent<BlinkGraphic>().sec;
				}
				else
				{
					_procificientLevelText.color = Color.white;
					blink.enabled = false;
				}
				_procificientLevel.Value = estimateResultData["level"];
				_maxExp.Value = estimateResultData["max_exp"];
				_totalExp.Value = estimateResultData["exp"];
			}

			// The displayed gain is the value after any merit clamp, so the "+" text and the total
			// agree.
			_totalGainExp.Value = result;
		}

		/// <summary>
		/// プラス、マイナスボタンのON、OFF制御
		/// </summary>
		public void UpdatePlusAndMinusButton()
		{
			if (_itemVO.item_type == ItemType.DOPING_ITEM)
			{
				// Doping items are limited only by the number held.
				_plusButton.interactable = _itemVO.num > _currentSelectedNum.Value;
			}
			else if (_itemVO.item_type == ItemType.MERIT_ITEM)
			{
				// Merit items also stop once the previewed total reaches the cap.
				_plusButton.interactable = _itemVO.num > _currentSelectedNum.Value && _totalExp.Value < _maxExp.Value;
			}
			else if (_itemVO.item_type == ItemType.PROFICIENT_ITEM)
			{
				// Proficiency and job items check the cap against the previewed level, so plus
				// turns off as soon as the preview reaches the maximum level.
				_plusButton.interactable = _itemVO.num > _currentSelectedNum.Value && !_unitVO.IsAttrLevelMax(_itemVO.exp_type, _procificientLevel.Value);
			}
			else if (_itemVO.item_type == ItemType.JOB_ITEM)
			{
				_plusButton.interactable = _itemVO.num > _currentSelectedNum.Value && !_unitVO.IsJobLevelMax(_jobLevel.Value);
			}

			// Minus is enabled only above 1, so the count never drops below 1 through the buttons.
			_minusButton.interactable = 1 < _currentSelectedNum.Value;
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		/// <summary>
		/// [読込アセット]アセットバンドル名一覧を構築します
		/// </summary>
		public void BuildLoadAsseBundleNameList(UnitVO unitVO)
		{
			// Only this unit's face icon is queued, because the unit info panel and the result
			// windows use that texture.
			loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_itemIconTextures != null)
			{
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
			// The job level value is cleared together with the textures.
			_jobLevel.Value = 0;
		}
	}
}
