/*
 * Lists every unit as a face icon in a scroll view, in the current sort order, with a unit count
 * and a sort button. On enter the icons are built in sorted order; picking a new sort binds the
 * same icons to the re-sorted units instead of recreating them. Subclasses change the return
 * target, tap action, filtering and per-icon disabling through virtual hooks. While a sort other
 * than types 0 and 1 is active, an update loop alternately fades each icon's level and status
 * text. The asset list must hold every unit's face icon path before the scene enters.
 */
using UniRx;
using UniRx.Triggers;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Jalriren.VO;
using Jalriren.Core;


namespace Jalriren.SceneController
{
	public class UnitListSceneController : SceneControllerBase
	{
		public override string sceneName { get { return "UnitList"; } }
		public override string explainText { get { return string.Empty; } }

		private GameObject          _unitListScrollViewGO;
		private GameObject          _scrollViewContentGO;
		private GameObject          _unitFaceIconPrefab;
		private GameObject          _unitCountGO;
		private UnitSortButton      _unitSortButton;
		private int                 _currentSortType;
		/// <summary>
		/// Elapsed seconds that drive the blink phase; reset to zero on every enter.
		/// </summary>
		private float               _sec;
		/// <summary>
		/// Holds icons in the order of the sorted unit list, which UpdateUnitIconsList relies on to
		/// pair icons and units by index.
		/// </summary>
		private List<UnitFaceIcon>  _unitFaceIconList = new List<UnitFaceIcon>();

		protected override void Awake()
		{
			base.Awake();
			this._unitListScrollViewGO = this.rootGO.FindDeep("UnitListScrollView", true);
			this._scrollViewContentGO = this._unitListScrollViewGO.FindDeep("Content", true);
			this._unitFaceIconPrefab = Resources.Load<GameObject>("Prefabs/UnitFaceIcon");
			this._unitSortButton = this.transform.FindDeep("UnitSortButton", false).GetComponent<UnitSortButton>();
			this._unitCountGO = this.transform.FindDeep("UnitCount", false);

			// bindings
			this.onBeforeEnter += () => {
				this._sec = 0;
				this._unitSortButton.Initialize (this.OnClickSortTypeButtonCallBack);
				this.InstantiateUnitFaceIcons();
			};

			this.onReturnButtonClickDefault = () => {
				this.SetReturnEvent ();
			};

            this.transform.UpdateAsObservable().Where(_ => this._unitFaceIconList != null && this.IsBlink()).Subscribe(_ => {
				// Alpha is 5·cos(t) clamped to 0..1, so the level text stays fully visible while
				// cos(t) is at least 0.2, about 1.37 s either side of each cycle start, then fades
				// out in about 0.2 s; one cycle takes 2π, about 6.28 s. At t = 0, level is 1 and
				// status is 0.
				float levelAlpha = 5 * Mathf.Cos(this._sec);
				if (levelAlpha > 1) {
					levelAlpha = 1;
				} else if (levelAlpha < 0) {
					levelAlpha = 0;
				}

				// Shifted by π so status runs opposite to level: at t = π status is 1 and level is
				// 0.
				float statusAlpha = 5 * Mathf.Cos(this._sec + Mathf.PI);
				if (statusAlpha > 1) {
					statusAlpha = 1;
				} else if (statusAlpha < 0) {
					statusAlpha = 0;
				}

				this._unitFaceIconList.ForEach( unitFaceIcon => unitFaceIcon.BlinkLevelAndSatusText(levelAlpha, statusAlpha) );
				this._sec += Time.deltaTime;
			});
		}

		/// <summary>
		/// Sets戻るボタンのイベント
		/// </summary>
		protected virtual void SetReturnEvent()
		{
			SceneLoader.Instance.LoadSceneAsync("UnitMenu");
		}

		/// <summary>
		/// Sets onClickイベントの設定
		/// </summary>
		/// <param name="unitFaceIcon">Unit face icon.</param>
		protected virtual void SetOnClickEvent(UnitFaceIcon unitFaceIcon)
		{
			unitFaceIcon.onClick += () => {
				// The return callback reloads this.sceneName, which subclasses override, so the
				// player comes back to the same list variant with its asset list rebuilt.
				UnitDetailSceneController.Load(unitFaceIcon.unitVO, GetUnitVOs(), () => {
                    SceneLoader.Instance.LoadSceneAsync(this.sceneName, controller => {
						var unitListSceneController = controller as UnitListSceneController;
						unitListSceneController.BuildLoadAsseBundleNameList();
					}, p => {
                    }, true);
				});
			};
		}

		/// <summary>
		/// Sets on long tapイベント
		/// </summary>
		/// <param name="unitFaceIcon">Unit face icon.</param>
		protected virtual void SetOnLongTapEvent(UnitFaceIcon unitFaceIcon)
		{
			// A long tap opens the same unit detail as the default tap, so subclasses that
			// override only the tap keep this behaviour.
			unitFaceIcon.onLongTap += () => {
				UnitDetailSceneController.Load(unitFaceIcon.unitVO, GetUnitVOs(), () => {
					SceneLoader.Instance.LoadSceneAsync(this.sceneName, controller => {
						var unitListSceneController = controller as UnitListSceneController;
						unitListSceneController.BuildLoadAsseBundleNameList();
					}, p => {
					}, true);
				});
			};
		}

		/// <summary>
		/// ユニットフェイスアイコンの作成
		/// </summary>
		private void InstantiateUnitFaceIcons()
		{
			var unitVOs = this.GetUnitVOs();
			foreach (UnitVO unitVO in unitVOs)
			{
				var unitFaceIconGO = GameObject.Instantiate(this._unitFaceIconPrefab);
				var unitFaceIcon = unitFaceIconGO.GetComponent<UnitFaceIcon>();
				// Added in loop order, so list index i matches unit i of the sorted list.
				this._unitFaceIconList.Add(unitFaceIcon);
				this.SetUnitFaceIcon(unitFaceIcon, unitVO);
				unitFaceIconGO.transform.SetParent(this._scrollViewContentGO.transform, false);
				this.SetOnClickEvent(unitFaceIcon);
				this.SetOnLongTapEvent(unitFaceIcon);
			}

			this.SetUnitNumber(unitVOs.Count);
		}

		/// <summary>
		/// ユニットフェイスアイコンの設定
		/// </summary>
		/// <param name="unitFaceIcon">Unit face icon.</param>
		/// <param name="unitVO">Unit vo.</param>
		private void SetUnitFaceIcon(UnitFaceIcon unitFaceIcon, UnitVO unitVO)
		{
			// The texture key must be in assetBundleNameToAssetMap; BuildLoadAsseBundleNameList
			// adds every unit's face icon path, which covers any filtered subset.
			unitFaceIcon.Initialize(unitVO, this.assetBundleNameToAssetMap[unitVO.face_icon_image_path] as Texture2D);
			unitFaceIcon.SetStatusText(this._currentSortType);
			unitFaceIcon.InitializeBlink();
			// Also runs when icons are rebound, so disable labels follow the unit the icon now
			// shows.
			this.CheckAndSetIconDisable (unitFaceIcon);
		}

		private bool IsBlink()
		{
			// Blinking is on for every sort type except default and level; among the defined types
			// that leaves only HP.
			return this._currentSortType != 0 && this._currentSortType != 1;
		}

		protected virtual void CheckAndSetIconDisable(UnitFaceIcon unitFaceIcon)
		{
		}

        protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			foreach (Transform childTransform in this._scrollViewContentGO.transform)
			{
				// The placeholder icon named DefaultEmptyUnitFaceIcon belongs to the scene and is
				// kept.
				if (childTransform.name == "DefaultEmptyUnitFaceIcon") continue;

				Destroy(childTransform.gameObject);
			}
			this._unitFaceIconList.Clear();
			base.Dispose();
		}


		private void UpdateUnitIconsList()
		{
			var unitVOs = GetUnitVOs();
			int i = 0;
			// Icon i is rebound to unit i of the new order, which needs the filtered list to have
			// as many units as when the icons were built.
			for (; i < unitVOs.Count; i++) {
				this.SetUnitFaceIcon (this._unitFaceIconList[i], unitVOs[i]);
			}
		}

		public void OnClickSortTypeButtonCallBack(int sortType)
		{
			this._currentSortType = sortType;
			this.UpdateUnitIconsList ();
		}
			
		protected virtual IEnumerable<UnitVO> GetDefaultFilter(IEnumerable<UnitVO> currentFilter)
		{
			return currentFilter;
		}

		protected List<UnitVO> GetUnitVOs()
		{
			var unitVOs = new List<UnitVO>();
			// Copying into a new list keeps App.core.unitVOs untouched by filtering and sorting.
			unitVOs.AddRange(GetDefaultFilter(App.core.unitVOs));

			return UnitSortWindow.SortBy(this._currentSortType, unitVOs);
		}

		public void BuildLoadAsseBundleNameList()
		{
			for (int i = 0; i < App.core.unitVOs.Count; i++) {
				loadAssetBundleNameList.Add (App.core.unitVOs[i].face_icon_image_path);
			}
		}

		private void SetUnitNumber(int unitNumber)
		{
			// The shown maximum comes from playerVO, while the red highlight below compares
			// against gameInfoVO.
			this._unitCountGO.FindDeep("MaxUnitNumber", false).GetComponent<Text>().text = "/" + Jalriren.Core.App.core.playerVO.unit_max_num;
			var currentUnitNumber = this._unitCountGO.FindDeep("CurrentUnitNumber", false).GetComponent<Text>();
			currentUnitNumber.text = unitNumber.ToString();
			if (unitNumber == Jalriren.Core.App.core.gameInfoVO.unit_max_num) {
				currentUnitNumber.color = Color.red;

			} else {
				currentUnitNumber.color = Color.white;
			}
		}
	}
}
