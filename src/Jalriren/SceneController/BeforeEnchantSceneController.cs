/*
 * Runs the screen where a chosen enchant item is applied to one piece of equipment. A caller
 * passes the equipment, the candidate enchant items and the wearer to Initialize before the scene
 * is entered; onBeforeEnter then builds the equipment panel, the item list and the list of current
 * enchant lines. Clicking a list item records it as the selection, shows its possible results with
 * their ratios, and enables the enchant button. Confirming sends the request through
 * App.proxy.enchantProxy, plays an effect and then opens a result window. When the equipment has
 * more than four enchant slots, Update fades two pages of enchant lines in and out in turn.
 */
using System.IO;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Jalriren.Enum;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Effect;

using Scenes.EquipmentMenu.EnchantItemsList;
using UnitVO=Jalriren.VO.UnitVO;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Database;
using AssetBundleNameStringExtentions;

namespace Jalriren.SceneController
{
	public class BeforeEnchantSceneController : SceneControllerBase
	{
		// ====================================
		// property
		// ====================================
		public override string sceneName
		{
			get
			{
				return "BeforeEnchant";
			}
		}

		// ====================================
		// Member variables
		// ====================================

		private List<EnchantVO> _enchantVOs = new List<EnchantVO>();

		/// <summary>
		/// Seconds accumulated by Update; it is the phase of the cosine that alternates the two
		/// pages of enchant lines.
		/// </summary>
		private float _sec;

		// ====================================
		// Event食いつき
		// ====================================

		/// <summary>
		/// 強化結果Prefab
		/// </summary>
		[SerializeField]
		private GameObject _enchantResultWindowPrefab;

		/// <summary>
		/// 強化EfffectPrefab
		/// </summary>
		[SerializeField]
		private GameObject _enchantEffectPrefab;

		// ====================================
		// view
		// ====================================

		/// <summary>
		/// 装備のアイコンテクスチャ群
		/// </summary>
		[SerializeField]
		private GameObject _equipmentIconTexturesPrefab;
		/// <summary>
		/// Instance made from _equipmentIconTexturesPrefab in onBeforeEnter and destroyed in
		/// Dispose, which also sets it back to null.
		/// </summary>
		private EquipmentIconTextures _equipmentIconTextures;

		/// <summary>
		/// アイテムのアイコンテクスチャ群
		/// </summary>
		[SerializeField]
		public GameObject _itemIconTexturesPrefab;
		private ItemIconTextures _itemIconTextures;


		/// <summary>
		/// 装備者VO
		/// </summary>
		private UnitVO _unitVO;

		private EquipmentVO _equipmentVO;

		[SerializeField]
		private EnchantItemsListScrollView _enchantItemsListScrollView;

		[SerializeField]
		private GameObject _selectedEquipmentGO;

		[SerializeField]
		private GameObject _currentEnchantsListGO1;

		[SerializeField]
		private GameObject _currentEnchantsListGO2;

		[SerializeField]
		private GameObject _enchantCandidatesListGO;

		/// <summary>
		/// 鍛冶するボタン
		/// </summary>
		[SerializeField]
		private CherryButton _enchantButton;

		/// <summary>
		/// 現在の付呪状態のリストアイテムPrefab
		/// </summary>
		[SerializeField]
		private GameObject _currentEnchantsListItemPrefab;

		/// <summary>
		/// 付呪候補情報のリストアイテムPrefab
		/// </summary>
		[SerializeField]
		private GameObject _enchantCandidatesListItemPrefab;

		[SerializeField]
		private GameObject _selectedCursorPrefab;

		/// <summary>
		/// Enchant item the player last clicked, or null. Enchant does nothing while it is null,
		/// and the list builder compares against it to mark the selected row.
		/// </summary>
		private EnchantVO _currentSelectedEnchantVO;


		protected override void Awake ()
		{
			base.Awake ();

			// The button reference is looked up by name under this transform and replaces any
			// value set in the inspector.
			_enchantButton = transform.FindDeep ("EnchantButton").GetComponent<CherryButton> ();

			// Both texture sets are created first because SetSelectedEquipment and the list
			// builder pass them on. The selection is cleared and the button disabled so a
			// re-entered scene starts with no row marked. All three steps read _equipmentVO or
			// _enchantVOs, so Initialize has to run before this handler.
			onBeforeEnter += () =>
			{
				_equipmentIconTextures = Instantiate(_equipmentIconTexturesPrefab).GetComponent<EquipmentIconTextures>();
				_itemIconTextures = Instantiate(_itemIconTexturesPrefab).GetComponent<ItemIconTextures>();

				_currentSelectedEnchantVO = null;
				_enchantButton.SetInterActive (false);

				// 選択中の装備のUI情報を作成
				SetSelectedEquipment ();

				// 付呪アイテムリストのscrollViewを更新
				UpdateEnchantItemsListScrollView ();

				// 検査情報にあるテキストを元に現在の付呪状態のリストを作成
				InstantiateCurrentEnchantsListItem ();
			};

			// Going back reloads the equipment list for enchanting and has it register the asset
			// bundles it needs in the first callback; the second callback does nothing.
			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync("EnchantTargetEquipmentList", (controller) =>
					{
						var tmpController = controller as EnchantTargetEquipmentListSceneController;
						tmpController.BuildLoadAsseBundleNameList();
					},
					(controller) => {}
				);
			};
		}


		/// <summary>
		/// Only stores references. Nothing is drawn until onBeforeEnter runs, and Update stays idle
		/// while the equipment is null.
		/// </summary>
		public void Initialize(EquipmentVO equipmentVO,  List<EnchantVO> enchantVOs, UnitVO unitVO)
		{
			_equipmentVO = equipmentVO;
			_enchantVOs = enchantVOs;
			_unitVO = unitVO;
		}

		protected override void Update ()
		{
			// 装備が未設定の場合は何もしない
			if (_equipmentVO == null) {
				return;
			}

			// 付呪枠が4以下の装備の場合は何もしない
			if(_equipmentVO.max_enchant_count <= 4){ return; }

			// Alpha is 5·cos(_sec) clamped to 0..1, so the first page is fully shown while cos ≥
			// 0.2 and fades only in the short span where cos falls from 0.2 to 0. At _sec = 0 the
			// raw value is 5 and is clamped to 1; at cos = 0.1 the alpha is 0.5.
			foreach (Transform item in _currentEnchantsListGO1.transform) {
				var text = item.FindDeep ("Text").GetComponent<Text> ();
				var icon = item.FindDeep ("Icon").GetComponent<Image> ();

				var rate = (5f * Mathf.Cos (_sec));
				if (rate > 1f) {
					rate = 1f;
				}
				if (rate < 0f) {
					rate = 0f;
				}
				
				text.color = new Color (text.color.r, text.color.g, text.color.b, rate);
				icon.color = new Color (text.color.r, text.color.g, text.color.b, rate);
			}

			foreach (Transform item in _currentEnchantsListGO2.transform) {
				var text = item.FindDeep ("Text").GetComponent<Text> ();
				var icon = item.FindChild ("Icon").GetComponent<Image> ();

				// Adding π to the phase makes this 5·(−cos(_sec)), so the second page is opaque
				// exactly while the first is hidden. Near cos = 0 both alphas are briefly 0. The
				// full cycle lasts 2π ≈ 6.28 seconds.
				var rate = (5f * Mathf.Cos (_sec + 3.1415926535f));
				if (rate > 1f) {
					rate = 1f;
				}
				if (rate < 0f) {
					rate = 0f;
				}
				
				text.color = new Color (text.color.r, text.color.g, text.color.b, rate);
				icon.color = new Color (text.color.r, text.color.g, text.color.b, rate);
			}
				
			// The time step is added after both loops, so the first frame draws with phase 0: the
			// first page is shown and the second is hidden.
			_sec += Time.deltaTime;
		}

		/// <summary>
		/// 選択中の装備の情報を設定
		/// </summary>
		public void SetSelectedEquipment ()
		{
			_selectedEquipmentGO.GetComponent<EquipmentInfoGameObject> ().SetData (_equipmentVO, _equipmentIconTextures);
		}

		/// <summary>
		/// 現在の付呪状態のリストを作成
		/// </summary>
		public void InstantiateCurrentEnchantsListItem ()
		{
			// 行単位で分割
			StringReader sr = new StringReader (_equipmentVO.enchant_description);

			string line;
			int count = 0;

			while((line = sr.ReadLine()) != null)
			{
				var listItem = Instantiate (_currentEnchantsListItemPrefab).transform;
				var text = listItem.FindDeep ("Text").GetComponent<Text> ();
				var icon = listItem.FindDeep ("Icon").GetComponent<Image> ();

				text.text = line;

				// The first four rows go to the first page.
				if (count < 4) {
					listItem.SetParent (_currentEnchantsListGO1.transform, false);
				} else {
					listItem.SetParent (_currentEnchantsListGO2.transform, false);

					// Later rows start fully transparent; Update later brings them in on its
					// opposite phase. With a three-line description the second page stays empty.
					text.color = new Color (text.color.r, text.color.g, text.color.b, 0f);
					icon.color = new Color (icon.color.r, icon.color.g, icon.color.b, 0f);
				}

				count += 1;
			}
		}

		/// <summary>
		/// Child rows and texture instances are released when the scene finishes quitting.
		/// </summary>
		protected override void OnQuitCompleteLocal ()
		{
			Dispose ();
		}


		/// <summary>
		/// Rebuilds the row data so selection marks follow _currentSelectedEnchantVO. When no
		/// enchant items exist, the scroll view is cleared and a message window offers the way
		/// back.
		/// </summary>
		private void UpdateEnchantItemsListScrollView()
		{
			var items = BuildEnchantItemsListItemVOs();

			_enchantItemsListScrollView.Init(BuildEnchantItemsListItemVOs());

			if(items.Count <= 0)
			{
				OpenHaveNoEnchantItemWindow();
				return;
			}
		}

		/// <summary>
		/// Makes one row per enchant item, in _enchantVOs order. Each row shares the same item
		/// textures and uses OnClickEnchantItemsListItem as its click callback.
		/// </summary>
		private List<EnchantItemsListItemVO> BuildEnchantItemsListItemVOs()
		{
			var itemsListItemVOs = new List<EnchantItemsListItemVO>();

			foreach (var enchantVO in _enchantVOs) {
				var enchantItemsListItemVO = new EnchantItemsListItemVO ();
				enchantItemsListItemVO.enchantVO = enchantVO;
				enchantItemsListItemVO.itemIconTextures = _itemIconTextures;
				enchantItemsListItemVO.callback = OnClickEnchantItemsListItem;
				// The comparison is by reference, so a row is marked only when it holds the same
				// EnchantVO object that was clicked.
				enchantItemsListItemVO.selected = (_currentSelectedEnchantVO == enchantVO);
				itemsListItemVOs.Add (enchantItemsListItemVO);
			}

			return itemsListItemVOs;
		}

		/// <summary>
		/// 付呪アイテムをクリックした時の処理
		/// </summary>
		/// <param name="enchantVO">Enchant vo.</param>
		private void OnClickEnchantItemsListItem(EnchantVO enchantVO)
		{
			// The selection is stored before the list is rebuilt so the new row data marks the
			// clicked row with the cursor.
			_currentSelectedEnchantVO = enchantVO;
			_enchantButton.SetInterActive (true);

			InstantiateEnchantCandidatesListItems (enchantVO);
			UpdateEnchantItemsListScrollView ();
		}

		public void OnClickEnchantButton()
		{
			// Enchant is passed to YesNoWindow.Build as the action for the confirmation window.
			WindowManager.OpenWithModal (YesNoWindow.Build ("確認", "付呪を実行しますか？", Enchant));
		}

		private void Enchant ()
		{
			// Without a selected item, no request is sent.
			if (_currentSelectedEnchantVO == null) {return;}

			// The proxy callback receives the updated equipment and the enchant result. The result
			// window is opened only from the effect's callback, after the effect has played.
			App.proxy.enchantProxy.Enchant (_equipmentVO, _currentSelectedEnchantVO, (argEquipmentVO, argEnchantInfoVO) => {
				EffectManager.PlayEffect (
					_enchantEffectPrefab,
					() => {
						// The wearer's face texture is read from the loaded asset map using
						// face_icon_image_path, the same kind of path that
						// BuildLoadAsseBundleNameList adds to the load list. With no wearer, the
						// result window gets null.
						var unitIconTexture = _unitVO == null ? null : (Texture2D)assetBundleNameToAssetMap[_unitVO.face_icon_image_path];

						var enchantResultWindow = Instantiate (_enchantResultWindowPrefab).GetComponent<EnchantResultWindow> ();
						enchantResultWindow.Initialize (_equipmentVO, argEquipmentVO, argEnchantInfoVO, _equipmentIconTextures, unitIconTexture);
						WindowManager.OpenWithModal (enchantResultWindow);
					}
				);
			});
		}

		/// <summary>
		/// Clears the previous item's candidate rows, then adds one row per possible result of the
		/// clicked item.
		/// </summary>
		private void InstantiateEnchantCandidatesListItems(EnchantVO enchantVO)
		{
			// ListItemを全て削除
			foreach (Transform item in _enchantCandidatesListGO.transform) {
				Destroy (item.gameObject);
			}

			for (int i = 0; i < enchantVO.enchant_infoVO.Count; i++) {
				var enchantInfoVO = enchantVO.enchant_infoVO [i];

				var listItem = Instantiate (_enchantCandidatesListItemPrefab).transform;
				var rateValue = listItem.FindDeep ("RateValue").GetComponent<Text> ();
				var descriptionText = listItem.FindDeep ("DescriptionText").GetComponent<Text> ();

				// The ratio is rounded to two places with midpoints away from zero before "%" is
				// appended, so 33.333 is shown as "33.33%".
				rateValue.text = System.Math.Round (enchantInfoVO.ratio, 2, System.MidpointRounding.AwayFromZero) + "%";
				descriptionText.text = enchantInfoVO.description;
				listItem.SetParent (_enchantCandidatesListGO.transform, false);
			}
		}

		private void OpenHaveNoEnchantItemWindow()
		{
			// The message window's confirm action returns to the equipment list, as the return
			// button does.
			WindowManager.OpenWithModal (ConfirmWindow.Build ("勾玉を所持していません", "協力戦などで勾玉の鑑定アイテムを入手しましょう", () =>
				{
					SceneLoader.Instance.LoadSceneAsync("EnchantTargetEquipmentList", (controller) =>
						{
							var tmpController = controller as EnchantTargetEquipmentListSceneController;
							tmpController.BuildLoadAsseBundleNameList();
						}
					);
				}
			));
		}

		/// <summary>
		/// Called by the scene that opens this one, so the wearer's face icon is among the assets
		/// loaded for this scene.
		/// </summary>
		public void BuildLoadAsseBundleNameList(string face_icon_image_path)
		{
			loadAssetBundleNameList.Add (face_icon_image_path);
		}

		/// <summary>
		/// Destroys the rows of all three lists and the two texture instances. The fields are set
		/// to null so a second call skips those textures.
		/// </summary>
		public override void Dispose()
		{
			foreach (Transform item in _currentEnchantsListGO1.transform) {
				Destroy (item.gameObject);
			}

			foreach (Transform item in _currentEnchantsListGO2.transform) {
				Destroy (item.gameObject);
			}

			foreach (Transform item in _enchantCandidatesListGO.transform) {
				Destroy (item.gameObject);
			}

			if(_equipmentIconTextures != null)
			{
				Destroy(_equipmentIconTextures.gameObject);
				_equipmentIconTextures = null;
			}

			if(_itemIconTextures != null)
			{
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}

			base.Dispose();
		}
	}
}
