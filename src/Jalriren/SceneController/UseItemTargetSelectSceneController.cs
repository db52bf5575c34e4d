/*
 * Shows the chosen item and a scrollable, sortable list of units it can be used on, then hands the
 * picked unit to ItemMenuCommand for confirmation. Initialize stores the item, and the
 * onBeforeEnter handler reads it to fill the item panel and rebuild the list. The list is rebuilt
 * from App.core.unitVOs in the current sort order. Each row gets a click callback chosen by item
 * type, so skill items take a separate confirm path. Pressing the sort button stores the new sort
 * type and rebuilds the list. Dispose destroys the icon texture object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.SceneController;
using Scenes.ItemMenu;
using Scenes.ItemMenu.UseTargetUnitsList;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 使用対象選択のシーンコントローラ
	/// </summary>
	public class UseItemTargetSelectSceneController : SceneControllerBase
	{
		/// <summary>
		/// アイテム VO
		/// </summary>
		private ItemVO _itemVO;

		/// <summary>
		/// アイテム情報のゲームオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _itemInfoGO;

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
		/// 使用対象選択リストのスクロールビュー
		/// </summary>
		[SerializeField]
		private UseTargetUnitsListScrollView _useTargetUnitsListScrollView;

		/// <summary>
		/// 武将の並び替えボタン
		/// </summary>
		[SerializeField]
		private UnitSortButton _unitSortButton;

		/// <summary>
		/// 現在の並び順
		/// </summary>
		private int _currentSortType;

		/// <summary>
		/// 武将 VO リスト
		/// </summary>
		private List<UnitVO> _unitVOs;

		// ==========================================================
		/// <summary>
		/// シーン名を返します
		/// </summary>
		public override string sceneName {
			get { return "UseItemTargetSelect"; }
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

			// The icon texture set is parented under this controller. Passing false to SetParent
			// keeps the prefab's local transform.
			var itemIconTexturesGO = (GameObject)Instantiate(_itemIconTexturesPrefab);
			itemIconTexturesGO.transform.SetParent(this.transform, false);
			
			_itemIconTextures = itemIconTexturesGO.GetComponent<ItemIconTextures>();

			// The return button goes back to the item list scene.
			onReturnButtonClickDefault = () => {
				SceneLoader.Instance.LoadSceneAsync("UseItemList");
			};

			// The sort button reports the chosen sort type through OnClickSortTypeButtonCallBack.
			_unitSortButton.Initialize(OnClickSortTypeButtonCallBack);

			// Both steps read _itemVO, so Initialize must have run before this handler fires.
			onBeforeEnter += () => {
				// A fresh texture set is created on each entry. Dispose destroys whichever
				// instance _itemIconTextures holds at that time.
				_itemIconTextures = ((GameObject)Instantiate(_itemIconTexturesPrefab)).GetComponent<ItemIconTextures>();

				SetItemInfo();
				UpdateScrollView();
			};
		}

		// ==========================================================
		/// <summary>
		/// [初期化]アイテムデータを設定します
		/// </summary>
		public void Initialize(ItemVO itemVO)
		{
			_itemVO = itemVO;
		}

		/// <summary>
		/// アイテム情報を表示します
		/// </summary>
		private void SetItemInfo()
		{
			_itemInfoGO.GetComponent<ItemInfoGameObject> ().SetData (_itemVO, _itemIconTextures);
		}

		/// <summary>
		/// スクロールビューの情報を更新します
		/// </summary>
		private void UpdateScrollView()
		{
			var unitVOs = GetUnitVOs();
			var vos = BuildUseTargetUnitsListItemVOs (unitVOs);
			_useTargetUnitsListScrollView.Init (vos);
		}

		/// <summary>
		/// 使用対象選択リストの各 VO を作成して取得します
		/// </summary>
		private List<UseTargetUnitsListItemVO> BuildUseTargetUnitsListItemVOs(List<UnitVO> unitVOs)
		{
			var vos = new List<UseTargetUnitsListItemVO>();
			foreach (UnitVO unitVO in unitVOs) {
				// 功績アイテムの場合、主人公以外表示しない
				if (_itemVO.item_type == ItemType.MERIT_ITEM && !unitVO.player_unit_flg) {
					continue;
				}
				UseTargetUnitsListItemVO vo = new UseTargetUnitsListItemVO ();
				vo.unitVO = unitVO;
				vo.itemVO = _itemVO;
				// The cast lookup expects the face icon path to be a key in
				// assetBundleNameToAssetMap. BuildLoadAsseBundleNameList queues that path for
				// every unit.
				vo.texture = (Texture2D)assetBundleNameToAssetMap [unitVO.face_icon_image_path];
				// Skill items confirm through LoadConfirmUseSkillItemToUnit. Every other type goes
				// through LoadConfirmToUseItemToUnit.
				if (_itemVO.item_type == ItemType.SKILL_ITEM) {
					vo.callback = OnClickCaseOfSkillItem;
				} else {
					vo.callback = OnClickTargetUnit;
				}
				vos.Add (vo);
			}
			return vos;
		}

		/// <summary>
		/// 武将リストを並び順を考慮して抽出します
		/// </summary>
		public List<UnitVO> GetUnitVOs()
		{
			List<UnitVO> unitVOs = new List<UnitVO>();
			// The units are copied into a new list, so SortBy is given this copy and not the
			// shared App.core.unitVOs list.
			unitVOs.AddRange(App.core.unitVOs);
			return UnitSortWindow.SortBy(_currentSortType, unitVOs);
		}

		/// <summary>
		/// ソートタイプのコールバック メソッド
		/// </summary>
		public void OnClickSortTypeButtonCallBack(int sortType)
		{
			// The stored type is also used on the next entry, because UpdateScrollView always
			// sorts by _currentSortType.
			_currentSortType = sortType;
			UpdateScrollView ();
		}

		/// <summary>
		/// 使用対象武将選択時の処理
		/// </summary>
		private void OnClickTargetUnit(UnitVO unitVO)
		{
			ItemMenuCommand.Instance.LoadConfirmToUseItemToUnit (_itemVO, unitVO, null);
		}

		/// <summary>
		/// スキル結晶使用対象武将選択時の処理
		/// </summary>
		private void OnClickCaseOfSkillItem(UnitVO unitVO)
		{
			ItemMenuCommand.Instance.LoadConfirmUseSkillItemToUnit (_itemVO, unitVO, null);
		}

		/// <summary>
		/// [読込アセット]アセットバンドル名一覧を構築します
		/// </summary>
		public void BuildLoadAsseBundleNameList()
		{
			// One face icon path is queued per unit, covering every row the list can show.
			App.core.unitVOs.ForEach(unitVO => {
				loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
			});
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();
			if (_itemIconTextures != null)
			{
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
		}
	}
}
