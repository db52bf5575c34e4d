/*
 * Drives the screen where the player picks how many of one item to sell. The list screen passes
 * the item through Initialize, and on enter the count starts at 1 and the total, button states,
 * item panel and owned count are filled in. Plus and minus change the count and recompute. Selling
 * asks for confirmation, calls the shop proxy, then shows a completion window whose close returns
 * to the sell list.
 */
using UniRx;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class SellItemConfirmSceneController : SceneControllerBase
	{
		public override string sceneName { get { return "SellItemConfirm"; } } 
		public override string explainText { get { return string.Empty; } } 

		ItemVO _itemVO;

		[SerializeField]
		public GameObject _sellItemCompleteWindowPrefab;

		[SerializeField]
		GameObject _itemIconTexturesPrefab;
		protected ItemIconTextures _itemIconTextures;

		[SerializeField]
		private GameObject _itemInfoGO;

		[SerializeField]
		private GameObject _gainExpGO;

		[SerializeField]
		private Text _haveItemNumText;

		[SerializeField]
		private Text _currentSelectedNumText;

		[SerializeField]
		private Text _totalSellPriceText;

		[SerializeField]
		ColorOutlinedTextButton _plusButton;

		[SerializeField]
		ColorOutlinedTextButton _minusButton;

        Jalriren.Sound.SEContainer _seContainer;

		//現在の売却数
		ReactiveProperty<int> _currentSelectedNum = new ReactiveProperty<int>(0);
		//売却合計値
		ReactiveProperty<int> _totalSellPrice = new ReactiveProperty<int>(0);

		protected override void Awake()
		{
			base.Awake();

			// Both reactive values are bound to their texts here, so later assignments to Value
			// redraw the labels without extra code.
			_currentSelectedNum.SubscribeToText( _currentSelectedNumText );
			_totalSellPrice.SubscribeToText( _totalSellPriceText );

			onBeforeEnter += () =>
			{
				// Created first because SetItemData passes these textures to the item panel. Every
				// step below reads _itemVO, so Initialize must have run before entering.
				_itemIconTextures = Instantiate( _itemIconTexturesPrefab ).GetComponent<ItemIconTextures>();

				_currentSelectedNum.Value = 1;

				UpdateTotalSellPrice();

				UpdatePlusAndMinusButton();

				SetItemData();

				SetItemHaveNum();
			};

			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync( "SellItemList" );
			};

            _seContainer = GetComponent< Jalriren.Sound.SEContainer > ();

		}

		public void Initialize( ItemVO itemVO )
		{
			_itemVO = itemVO;
		}


		//アイテムデータセット
		private void SetItemData()
		{
			//アイテム情報
			_itemInfoGO.GetComponent<ItemInfoGameObject>().SetData( _itemVO , _itemIconTextures );

			//経験値取得情報表示の切り替え
			_gainExpGO.SetActive( _itemVO.exp_value > 0 );
		}

		//所持アイテム数セット
		private void SetItemHaveNum()
		{
			_haveItemNumText.text = ( _itemVO.num.ToString() );
		}


		public void OnClickPlusButton()
		{
			// Neither plus nor minus checks bounds itself; both rely on UpdatePlusAndMinusButton
			// having disabled the button at the limit.
			_currentSelectedNum.Value += 1;

			UpdateTotalSellPrice();

			UpdatePlusAndMinusButton();
		}

		public void OnClickMinusButton()
		{
			_currentSelectedNum.Value -= 1;

			UpdateTotalSellPrice();

			UpdatePlusAndMinusButton();
		}

		public void OnClickSellButton()
		{
			WindowManager.OpenWithModal( YesNoWindow.Build( "確認" ,
				                                            "アイテムを売却します\nよろしいですか？" ,
			                                                ()=>{ SellItem(); } , null , "はい" , "いいえ" , true ) , true );
		}


		//アイテムを売る
		private void SellItem()
		{
			//売却
			App.proxy.shopProxy.Sell( 7 , _itemVO.code , _currentSelectedNum.Value , true , ()=>
			{
                // Runs only after the shop call reports completion, and the window is given the
                // same count that was sent with the sale.
                _seContainer.PlaySE();
				//売却完了表示
				SellItemCompleteWindow sellItemCompleteWindow = Instantiate( _sellItemCompleteWindowPrefab ).GetComponent<SellItemCompleteWindow>();
				sellItemCompleteWindow.Initialize( _itemVO , _currentSelectedNum.Value , _itemIconTextures , ()=>
				{
					//売却完了ウィンドウの戻るボタン押下
					OnClickCloseButton();
				} );
				WindowManager.OpenWithModal( sellItemCompleteWindow , true );
			} );
		}


		public void OnClickCloseButton()
		{
			//売却リストへ戻る
			SceneLoader.Instance.LoadSceneAsync( "SellItemList" );
		}


		//売却金額の合計を更新する
		public void UpdateTotalSellPrice()
		{
			//売えた数×アイテム売却金額
			_totalSellPrice.Value = _currentSelectedNum.Value * _itemVO.sell_price;
		}

		//プラスとマイナスのボタンの押下可否の状態を更新する
		public void UpdatePlusAndMinusButton()
		{
			// Keeps the count between 1 and the owned number: with 3 owned, at 1 only plus is
			// enabled and at 3 only minus.
			_plusButton.interactable = _itemVO.num > _currentSelectedNum.Value;
			_minusButton.interactable = 1 < _currentSelectedNum.Value;
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();

			//アイコンプレハブ削除
			Destroy( _itemIconTextures );
		}

		public override void Dispose()
		{
			base.Dispose();
		}
	}
}
