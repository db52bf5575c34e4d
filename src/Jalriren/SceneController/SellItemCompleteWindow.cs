/*
 * Shows the result of a sale by filling the item panel, the sold count and the total price, and
 * runs the stored callback on close before animating out.
 */
using System;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	//売却完了ウィンドウ
	public class SellItemCompleteWindow : WindowBase
	{
		private System.Action _callBack;

		public void Initialize( ItemVO itemVO , int sellNum , ItemIconTextures itemIconTextures , System.Action callBack )
		{
			//ItemInfo
			GameObject itemInfoObj = this.transform.FindDeep( "ItemInfo" , false );
			itemInfoObj.GetComponent<ItemInfoGameObject>().SetData( itemVO , itemIconTextures );

			//売却数
			GameObject numObj =  this.transform.FindDeep( "DescriptionText" , false );
			numObj.GetComponent<Text>().text = "下記アイテムを" + sellNum.ToString() + "個売却しました。";

			//売却価格
			GameObject totalSellPriceObj = this.transform.FindDeep( "TotalSellPrice" , false );
			GameObject totalSellPriceValue = totalSellPriceObj.FindDeep( "TotalSellPriceValue" , false );
			// The total is count times unit price, e.g. 3 sold at 40 each shows 120.
			totalSellPriceValue.GetComponent<Text>().text = ( sellNum * itemVO.sell_price ).ToString();

			_callBack = callBack;
		}


		//「キャンセル」ボタン押下時
		public void OnClickCloseButton()
		{
			if ( _callBack != null )
			{
				_callBack();
			}

			AnimationClose();
		}


		/// <summary>
		/// Destroys the window's own GameObject after the base cleanup.
		/// </summary>
		protected override void Dispose()
		{
			base.Dispose();
			Destroy( this.gameObject );
		}
	}
}
