/*
 * Maps three integer sort types to display labels and to orderings of item lists. The window gets
 * two callbacks through Initialize, and OnClickSortType reports the chosen label and type to them,
 * then closes itself. SortBy is static and is used separately by list screens to order their
 * items.
 */
using System;
using System.Collections.Generic;
using Jalriren.UI;
using UnityEngine;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	//アイテムソートウィンドウ
	public class ItemSortWindow : WindowBase
	{
		/// <summary>
		/// This stays at its default of 0. SortBy and OnClickSortType compare against these static
		/// values, so reassigning one at runtime changes both methods.
		/// </summary>
		public static int SORT_TYPE_DEFAULT;
		public static string SORT_TYPE_DEFAULT_LABEL = "標準";
		
		public static int SORT_TYPE_EXP_DECENDING = 1;
		public static string SORT_TYPE_EXP_DECENDING_LABEL = "経験値:高";
		
		public static int SORT_TYPE_SELL_PRICE_DECENDING = 2;
		public static string SORT_TYPE_SELL_PRICE_DECENDING_LABEL = "売却値:高";
		
		System.Action<int> _sortTypeChangeCallBack;			//ソートタイプ変更コールバック
		System.Action<string> _buttonLabelChangeCallBack;	//ボタンラベル変更コールバック

		public void Initialize( System.Action<int> sortTypeChangeCallBack, System.Action<string> buttonLabelChangeCallBack )
		{
			_sortTypeChangeCallBack = sortTypeChangeCallBack;
			_buttonLabelChangeCallBack = buttonLabelChangeCallBack;
		}

		public void OnClickSortType( int sortType )
		{
			// An unknown type leaves the label empty but still passes the raw type on to the sort
			// callback.
			string sortTypeLabel = string.Empty;

			if (sortType == SORT_TYPE_DEFAULT)
			{
				sortTypeLabel = SORT_TYPE_DEFAULT_LABEL;
			}
			else if (sortType == SORT_TYPE_EXP_DECENDING)
			{
				sortTypeLabel = SORT_TYPE_EXP_DECENDING_LABEL;
			}
			else if (sortType == SORT_TYPE_SELL_PRICE_DECENDING)
			{
				sortTypeLabel = SORT_TYPE_SELL_PRICE_DECENDING_LABEL;
			}

			if ( _buttonLabelChangeCallBack != null )
			{
				_buttonLabelChangeCallBack( sortTypeLabel );
			}

			if ( _sortTypeChangeCallBack != null )
			{
				_sortTypeChangeCallBack( sortType );
			}

			//閉じる
			AnimationClose();
		}


		public static List<ItemVO> SortBy( int sortType , List<ItemVO> itemVOs )
		{
			// Copies into a new list so the caller's list keeps its order, and an unknown type
			// returns this copy unsorted. List.Sort is not stable, so items with equal keys may
			// swap places.
			List<ItemVO> sortedListItemVOs = new List<ItemVO>();
			sortedListItemVOs.AddRange( itemVOs );

			//並び順ソート
			if (sortType == SORT_TYPE_DEFAULT)
			{
				sortedListItemVOs.Sort( (vo1 , vo2) => vo1.sort_order - vo2.sort_order );
			}
			//実験値降順ソート
			else if (sortType == SORT_TYPE_EXP_DECENDING)
			{
				sortedListItemVOs.Sort( (vo1 , vo2) => vo2.exp_value - vo1.exp_value );
			}
			//売却値降順ソート
			else if (sortType == SORT_TYPE_SELL_PRICE_DECENDING)
			{
				sortedListItemVOs.Sort( (vo1 , vo2) => vo2.sell_price - vo1.sell_price );
			}

			return sortedListItemVOs;
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy( this.gameObject );
		}
	}
}
