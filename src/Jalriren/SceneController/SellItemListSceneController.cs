/*
 * Sell-item list screen. It narrows the shared item list to sellable entries, opens the sell
 * confirmation scene for a tapped item and an item detail window on long tap, and returns to the
 * item menu.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class SellItemListSceneController : ItemListSceneControllerBase
	{
		public override string sceneName { get { return "SellItemList"; } } 
		public override string explainText { get { return string.Empty; } } 

		[SerializeField]
		private GameObject _itemDetailWindowBasePrefab;

		protected override void Awake()
		{
			base.Awake();

			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync( "ItemMenu" );
			};
		}

		protected override void OnClickListItemCallback( ItemVO itemVO , int index )
		{
			//次のシーンに借りたいアイテム情報を渡して読み込み
			SceneLoader.Instance.LoadSceneAsync( "SellItemConfirm" , ( SceneControllerBase controller ) =>
			                                     {
						// The callback receives the newly loaded scene's controller, so the tapped
						// item is handed over through its Initialize.
						SellItemConfirmSceneController sellItemConfirmSceneController = ( controller as SellItemConfirmSceneController );
						sellItemConfirmSceneController.Initialize( itemVO );
					} );
		}

		protected override void OnLongTapListItemCallback( ItemVO itemVO , int index )
		{
			ItemDetailWindowBase window = Instantiate( _itemDetailWindowBasePrefab ).GetComponent<ItemDetailWindowBase>();
			window.SetData( itemVO , _itemIconTextures );
			WindowManager.OpenWithModal( window , true );
		}


		/// <summary>
		/// Keeps only items with a price above zero that are not flagged as excluded, so an item
		/// priced 0 is dropped.
		/// </summary>
		protected override IEnumerable<ItemVO> GetDefaultFilter( IEnumerable<ItemVO> currentFilter )
		{
			//売却値が０以上の物だけに絞る
			return currentFilter.Where( ( ItemVO itemVO ) =>
			                           {
				//売却値が０以上
				return itemVO.sell_price > 0 &&
					//アイテムの除外
					!itemVO.is_exclusion_from_list;
			} );
		}

	}
}
