/*
 * Window showing a skill item's details with use and sell buttons. Initialize fills the info panel
 * and enables use according to the item's usable flag, while sell stays disabled. The use button
 * either opens target selection or logs an error.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
	//スキルアイテム詳細ウィンドウ
	public class SkillItemDetailWindow : WindowBase
	{
		[SerializeField]
		private Scenes.ItemMenu.List.Window.SkillItemInfo skillItemInfo;

		[SerializeField]
		private ColorOutlinedTextButton _useButton;

		[SerializeField]
		private ColorOutlinedTextButton _sellButton;



		private ItemVO _itemVO;

		//初期化
		public void Initialize( ItemVO itemVO , ItemIconTextures itemIconTextures )
		{
			_itemVO = itemVO;

			//アイテム情報セット
			skillItemInfo.SetData( _itemVO , itemIconTextures );

			//ボタンのインタラクティブ切り替え
			SetButtonsInteractable();
		}

		//ボタンのインタラクティブ切り替え
		private void SetButtonsInteractable()
		{
			//アイテム使用ボタン
			_useButton.interactable = _itemVO.usable;

			//アイテム売却ボタン(このスキルアイテム詳細ウィンドウでは、売却は事前条件で利用出来ない)
			_sellButton.interactable = false;
		}


		//「使う」ボタン押下時
		public void OnClickUseButton()
		{
			// The button is enabled by usable, but this branch tests usable_to_unit, so a usable
			// item without that flag reaches the error log and the window stays open.
			if ( _itemVO.usable_to_unit )			//味方にアイテム使用可能？
			{
				//現在滞留しているViewを全て取り除いてから、ターゲット選択All-in-1へ遷移しする
				Scenes.ItemMenu.ItemMenuCommand.Instance.LoadSelectTarget( _itemVO , 
				                                                 	       ()=>{AnimationClose();} , 
				                                                           ItemListSceneController.Load,			//Backボタンでアイテム選択の画面に戻る
				                                                           true);									//ターゲット選択 All-in-1 で、アイテム使用できること
			}
			else
			{
				//エラー
				Debug.logger.LogError( "Error" , "[SkillItemDetailWindow.OnClickUseButton] not usable to unit item code:" + _itemVO.code + " name:" + _itemVO.name );
			}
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
