/*
 * Shows the result of using an item on a unit: a message, the unit card, a parameter line with
 * total, gain and maximum, and a floating "+N" label animated by two Go tween chains. Initialize
 * must be called once with all data. It stores the fields and works out the gain, taken from the
 * unit for item_type 90 and from the caller otherwise. It then sets the message, starts the
 * animation, and fills the unit card and parameter line. Level blinking is enabled only when
 * leveluped is true. Closing plays the close animation and loads the UseItemList scene.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;

namespace Jalriren.SceneController
{
	public class UseItemToUnitResultWindow : WindowBase
	{
		// テキスト表示用のパラメータ
		[SerializeField] private GameObject _unitInfoGO;
		[SerializeField] private Text _descriptionText;
		[SerializeField] private Text _parameterTitle;
		[SerializeField] private Text _totalParameterValue;
		[SerializeField] private Text _gainParameterValue;
		[SerializeField] private Text _maxParameterValue;
		[SerializeField] private GameObject _jobLevelGO;
		[SerializeField] private GameObject _proficientLevelGO;

		#region アニメーションパフォーマンス制御用
		/** アイテムをつかって主に加算される値 */
		[SerializeField]
		private GameObject _animateGainParameterGO;
		/// <summary>
		/// Filled lazily by animateGainParameterText, so GetComponent runs once.
		/// </summary>
		private Text _animateGainParameterText; // Tween用アニメーションで使うテキスト
	
		#endregion

		#region アニメーションパフォーマンス用アクセッサ
		private RectTransform animationGainParemeterRT { 
			get { 
				return _animateGainParameterGO.transform as RectTransform; 
			}	
		}

		private Text animateGainParameterText {
			get {
				if (_animateGainParameterText == null) {
					_animateGainParameterText = _animateGainParameterGO.GetComponent<Text>();
				}
				return _animateGainParameterText;
			}
		}
		#endregion

		private ItemVO _itemVO;
		private UnitVO _unitVO;
		private Texture2D _unitTexture;
		private int _gainParameter;
		private bool _leveluped;



		public void Initialize(ItemVO itemVO, UnitVO unitVO, int gainParameter, Texture2D unitTexture, bool leveluped)
		{
			_itemVO = itemVO;
			_unitVO = unitVO;
			_unitTexture = unitTexture;
			_leveluped = leveluped;
			// For type 90 the passed gainParameter is ignored and the amount is read back from the
			// unit. This relies on _itemVO and _unitVO having been assigned above.
			if (_itemVO.item_type == 90) {
				_gainParameter = GetDopingTargetChangeStatus ();
			} else {
				_gainParameter = gainParameter;
			}

			_animateGainParameterGO.GetComponent<Text>().text = "＋" + _gainParameter;

			// Item types not listed here leave the description text unchanged.
			switch (_itemVO.item_type) {
			case 100:
				_descriptionText.text = "経験値が" + _gainParameter + "増加しました。";
				break;
			case 101:
				_descriptionText.text = "心技体ポイントが" + _gainParameter + "増加しました。";
				break;
			case 105:
				_descriptionText.text = _itemVO.GetItemTargetParameterTitle () + "の属性経験値が" + _gainParameter + "増加しました。";
				break;
			case 90:
				_descriptionText.text = _itemVO.GetItemTargetParameterTitle () + "が" + _gainParameter + "増加しました。";
				break;
			default:
				break;
			}
				
			// The job level blink is reset before every display. SetParameter turns it back on
			// only for type 100 with a level-up.
			_jobLevelGO.GetComponent<BlinkGraphic>().enabled = false;
			_jobLevelGO.GetComponent<Text>().color = Color.white;

			RegisterAndStartGOTweenChain();

			SetUnitData();
			SetParameter();
		}

		/// <summary>
		/// Both chains run side by side with matching timings: 1 s in, a 1 s hold, then 1 s out.
		/// The label fades to opaque and back to transparent while moving to y = -130 and then to y
		/// = -60. These are absolute targets, and x keeps the value read when the chain is built.
		/// </summary>
		private void RegisterAndStartGOTweenChain()
		{
			// 不透明→透明のアニメーションを順に再生
			var tweenAlphaFade = new GoTweenChain();
			tweenAlphaFade.append(CreateAlphaFadeTween(1.0f, new Color(1.0f, 1.0f, 1.0f, 1.0f)));
			tweenAlphaFade.appendDelay(1.0f);
			tweenAlphaFade.append(CreateAlphaFadeTween(1.0f, new Color(1.0f, 1.0f, 1.0f, 0.0f)));
			tweenAlphaFade.play();

			var tweenAnchoredPos = new GoTweenChain();
			tweenAnchoredPos.append(CreateAnchoredPosTween(1.0f, new Vector2(animationGainParemeterRT.anchoredPosition.x, -130)));
			tweenAnchoredPos.appendDelay(1.0f);
			tweenAnchoredPos.append(CreateAnchoredPosTween(1.0f, new Vector2(animationGainParemeterRT.anchoredPosition.x, -60)));
			tweenAnchoredPos.play();
		}

		/** ユニットの画像やステータスを表示 */
		private void SetUnitData()
		{
			_unitInfoGO.GetComponent<UnitInfoGameObject>().SetData(_unitVO, _unitTexture);
			// player_unit_flg chooses between the two fixed label texts.
			if (_unitVO.player_unit_flg) {
				_unitInfoGO.FindDeep ("Label").FindDeep ("Text").GetComponent<Text> ().text = "主人公";
			} else {
				_unitInfoGO.FindDeep ("Label").FindDeep ("Text").GetComponent<Text> ().text = "式姫";

			}
		}

		/** 合計・増加・最大値を表示 */
		private void SetParameter()
		{
			// アイテム属性経験値経験だったら「Lv.」「○属性」をつける、静のLv.は毎レベルアップで変わらないため不要
			if (_itemVO.item_type == 105) {
				_parameterTitle.text = _itemVO.GetItemTargetParameterTitle() + " Lv.";
				// The level and experience for type 105 are both looked up by the item's
				// target_kind and exp_attr.
				var unitLevel = _unitVO.attr_level (_itemVO.target_kind, _itemVO.exp_attr);
				_proficientLevelGO.GetComponent<Text> ().text = unitLevel.ToString ();
				_proficientLevelGO.SetActive (true);
				if (_leveluped) {
					_proficientLevelGO.GetComponent<BlinkGraphic> ().enabled = true;
				} else {
					_proficientLevelGO.GetComponent<BlinkGraphic> ().enabled = false;
					_proficientLevelGO.GetComponent<Text> ().color = Color.white;
				}
			} else {
				_proficientLevelGO.SetActive (false);
				_parameterTitle.text = _itemVO.GetItemTargetParameterTitle ();
				if (_itemVO.item_type == 100) {
					if (_leveluped) {
						_jobLevelGO.GetComponent<BlinkGraphic> ().enabled = true;
					} else {
						_jobLevelGO.GetComponent<BlinkGraphic> ().enabled = false;
						_jobLevelGO.GetComponent<Text> ().color = Color.white;
					}
				}
			}

			_gainParameterValue.text = "+" + _gainParameter;

			// For type 90 the total is the unit's current value for the doping target, and the
			// maximum is hidden. Types 100, 101 and 105 show a current/required pair. Any other
			// type keeps the maximum label visible with its previous text.
			if (_itemVO.item_type == 90) {
				_totalParameterValue.text = _itemVO.GetDopingItemUnitValue (_unitVO).ToString ();
				_maxParameterValue.enabled = false;
			} else {
				_maxParameterValue.enabled = true;
				if (_itemVO.item_type == 100) {
					_totalParameterValue.text = _unitVO.exp.ToString();
					_maxParameterValue.text = "/" + _unitVO.next_exp;
				} else if (_itemVO.item_type == 101) {
					_totalParameterValue.text = _unitVO.merit_exp.ToString();
					_maxParameterValue.text = "/" + _unitVO.merit_exp_max;
				} else if (_itemVO.item_type == 105) {
					_totalParameterValue.text = _unitVO.attr_exp (_itemVO.target_kind, _itemVO.exp_attr).ToString ();
					_maxParameterValue.text = "/" + _unitVO.attr_req_exp (_itemVO.target_kind, _itemVO.exp_attr);
				}
			}
		}

		/** アニメーションパフォーマンスを設定 */
		private GoTween CreateAnchoredPosTween(float sec, Vector2 anchoredPos)
		{
			var config = new GoTweenConfig();
			// false makes the target position absolute rather than an offset from the current one.
			config.vector2Prop("anchoredPosition", anchoredPos, false);
			return Go.to(animationGainParemeterRT, sec, config);
		}

		private GoTween CreateAlphaFadeTween(float sec, Color color)
		{
			var config = new GoTweenConfig();
			config.colorProp("color", color, false);
			return Go.to(animateGainParameterText, sec, config);
		}

		/// <summary>
		/// 各ドーピング種類依ってステータスを返す
		/// </summary>
		/// <returns>各ドーピング種類依ってステータス</returns>
		public int GetDopingTargetChangeStatus ()
		{
			int amount = 0;

			// Each doping_type code maps to the unit's matching change_* field. Any unlisted code
			// yields 0, which then shows as "+0".
			switch (this._itemVO.doping_type) {
			case 1:
				amount = this._unitVO.change_max_hp;
				break;
			case 2:
				amount = this._unitVO.change_max_mp;
				break;
			case 3:
				amount = this._unitVO.change_total_strength;
				break;
			case 5:
				amount = this._unitVO.change_total_intellect;
				break;
			case 6:
				amount = this._unitVO.change_total_agility;
				break;
			case 4:
				amount = this._unitVO.change_total_dexterity;
				break;
			case 7:
				amount = this._unitVO.change_total_mind;
				break;
			case 11:
				amount = this._unitVO.change_total_offense_attr1;
				break;
			case 12:
				amount = this._unitVO.change_total_offense_attr2;
				break;
			case 13:
				amount = this._unitVO.change_total_offense_attr3;
				break;
			case 14:
				amount = this._unitVO.change_total_offense_attr10;
				break;
			case 15:
				amount = this._unitVO.change_total_offense_attr11;
				break;
			case 16:
				amount = this._unitVO.change_total_offense_attr12;
				break;
			case 17:
				amount = this._unitVO.change_total_offense_attr20;
				break;
			case 18:
				amount = this._unitVO.change_total_offense_attr21;
				break;
			case 21:
				amount = this._unitVO.change_total_defense_attr1;
				break;
			case 22:
				amount = this._unitVO.change_total_defense_attr2;
				break;
			case 23:
				amount = this._unitVO.change_total_defense_attr3;
				break;
			case 24:
				amount = this._unitVO.change_total_defense_attr10;
				break;
			case 25:
				amount = this._unitVO.change_total_defense_attr11;
				break;
			case 26:
				amount = this._unitVO.change_total_defense_attr12;
				break;
			case 27:
				amount = this._unitVO.change_total_defense_attr20;
				break;
			case 28:
				amount = this._unitVO.change_total_defense_attr21;
				break;
			default:
				amount = 0;
				break;
			}

			return amount;
		}

		public void OnClickCloseButton()
		{
			AnimationClose ();	// SceneLoader.LoadSceneAsyncでのDestroyで消えてしまうため、先にアニメーションを決めておく
			SceneLoader.Instance.LoadSceneAsync("UseItemList");
		}

		// ウィンドウが破棄される時にオブジェクトを破棄する
		override protected void Dispose() {
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
