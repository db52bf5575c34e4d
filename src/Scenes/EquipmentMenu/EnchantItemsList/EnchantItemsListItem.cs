/*
 * Table cell for one enchant item. UpdateContent fills the cell from its row data, shows the
 * selection cursor and connects the button and long tap to the callbacks in that data. Because
 * cells are reused across rows, every call replaces the previous handlers and state.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.Database;
using Jalriren.Enum;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.UI;

using Scenes.EquipmentMenu.EquipmentsList;



namespace Scenes.EquipmentMenu.EnchantItemsList
{
	[RequireComponent(typeof(Button))]
	[RequireComponent(typeof(ItemInfoGameObject))]
	[RequireComponent(typeof(LongTap))]
	/// <summary>
	/// TableView のシンプルな実装例.
	/// </summary>
	public class EnchantItemsListItem : TableViewCell<EnchantItemsListItemVO>
	{
		// ====================================
		// property
		// ====================================

		public EnchantItemsListItemVO etemsListItemVO
		{
			// Row data from the last UpdateContent call; null before the first call.
			get { return _enchantItemsListItemVO; }
		}

		public EnchantVO enchantVO
		{
			get { return _enchantVO; }
		}


		// ====================================
		// Member variables
		// ====================================
		private EnchantItemsListItemVO _enchantItemsListItemVO;
		private EnchantVO _enchantVO;


		// ====================================
		// view
		// ====================================
		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField]
		protected Button _button;

		/// <summary>
		/// 長押し判定を行う為のコンポーネント
		/// </summary>
		[SerializeField]
		protected LongTap _longTap;

		/// <summary>
		/// 選択カーソル
		/// </summary>
		[SerializeField]
		private GameObject _selectedCursorGO;



		/// <summary>
		/// Called by the table view each time this cell is given a row, possibly a different row
		/// than before.
		/// </summary>
		public override void UpdateContent(EnchantItemsListItemVO enchantItemsListItemVO)
		{
			_enchantItemsListItemVO = enchantItemsListItemVO;
			_enchantVO = _enchantItemsListItemVO.enchantVO;

			// アイテム情報
			var itemInfoGO = transform.GetComponent<ItemInfoGameObject> ();
			// The item's info and icon are drawn through the ItemInfoGameObject required on the
			// same object.
			itemInfoGO.SetData(_enchantVO.itemVO, _enchantItemsListItemVO.itemIconTextures);

			// 選択カーソル
			_selectedCursorGO.SetActive(enchantItemsListItemVO.selected);

			// Buttonイベント
			_button.onClick.RemoveAllListeners();
			// Old listeners are removed first so a reused cell does not also fire the callback of
			// a row it showed earlier. The handler reads the fields when clicked, so it uses the
			// row data of the latest UpdateContent call.
			_button.onClick.AddListener(() =>
			{
				if (_enchantItemsListItemVO.callback != null)
				{
					_enchantItemsListItemVO.callback(_enchantVO);
				}
			});

			// 長押し
			_longTap.onLongTap = () =>
			{
				// A null callback is skipped. BeforeEnchantSceneController sets no
				// longTapCallback, so there a long tap does nothing.
				if (_enchantItemsListItemVO.longTapCallback != null)
				{
					_enchantItemsListItemVO.longTapCallback(_enchantVO);
				}
			};
		}
	}
}
