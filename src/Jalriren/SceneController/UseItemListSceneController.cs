/*
 * Screen listing the usable items in three tabbed scroll views, each built from the bag and
 * important items of one tab type. Awake wires the tabs and the page indicator to each other,
 * hooks up the sort button, and rebuilds the lists on enter; a sort change rebuilds them again in
 * the new order. Each list entry carries tap and long-tap callbacks: tap goes to target selection
 * or a use confirmation, and long tap opens a detail window.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class UseItemListSceneController : SceneControllerBase
	{
		public override string sceneName { get { return "UseItemList"; } } 
		public override string explainText { get { return string.Empty; } } 

		[SerializeField]
		private GameObject _itemDetailWindowBasePrefab;
		
		[SerializeField]
		GameObject _itemIconTexturesPrefab;
		protected ItemIconTextures _itemIconTextures;
		
		[SerializeField]
		private CarouselRect _itemsCarouselRect;

		[SerializeField]
		private UIIndicator _uiIndicator;

		[SerializeField]
		private Scenes.ItemMenu.ItemsList.ItemsListScrollView _strengtheningsScrollView;

		[SerializeField]
		private Scenes.ItemMenu.ItemsList.ItemsListScrollView _skillsScrollView;

		[SerializeField]
		private Scenes.ItemMenu.ItemsList.ItemsListScrollView _etcsScrollView;

		[SerializeField]
		GameObject _selectedItemTabGO;

		[SerializeField]
		ItemSortButton _itemSortButton;

		/// <summary>
		/// One list per tab, replaced on every rebuild and cleared by Dispose.
		/// </summary>
		protected List<ItemsListItemVO> _strengtheningsListItemVOs = new List<ItemsListItemVO>();
		protected List<ItemsListItemVO> _skillsListItemVOs = new List<ItemsListItemVO>();
		protected List<ItemsListItemVO> _etcsListItemVOs = new List<ItemsListItemVO>();

		int _currentItemIndex;

		//現在のソートタイプ
		int _currentSortType = ItemSortWindow.SORT_TYPE_DEFAULT;

		protected override void Awake()
		{
			base.Awake();
			
			//タブ切り替え時のコールバック
			int index = 0;
			// Only children with a SpriteChangeTab get an index, counted without gaps: children
			// tab, divider, tab get indices 0 and 1.
			for ( int i = 0; i < _selectedItemTabGO.transform.childCount; i++ )
			{
						SpriteChangeTab SpriteChangeTab = _selectedItemTabGO.transform.GetChild( i ).GetComponent<SpriteChangeTab>();
						if ( SpriteChangeTab == null )
						{
								continue;
						}

						// Copied per iteration so each closure keeps its own index instead of
						// sharing the counter declared outside the loop.
						int tmpIndex = index;

						//コールバック登録
						_selectedItemTabGO.transform.GetChild( i ).GetComponent<SpriteChangeTab>().onSelectedFunction = ( ) =>
						{
									//指定したページへ移動
									MoveToOptionalIndex( tmpIndex );
						};

						index++;
			}
			
			//ページ変更時のコールバックを設定
			_uiIndicator.onChangeCurrentPage = ( page ) =>
			{
						//タブ切り替え
						_selectedItemTabGO.GetComponent<TabGroup>().SetOptionalTabSelected( page );
			};

			// The sort button reports the chosen type to OnClickSortTypeButtonCallBack, which
			// stores it and rebuilds all three lists.
			_itemSortButton.Initialize( OnClickSortTypeButtonCallBack );

			onBeforeEnter += () =>
			{
				//アイテムアイコンセット
				_itemIconTextures = Instantiate( _itemIconTexturesPrefab ).GetComponent<ItemIconTextures>();
				
				// Runs after the icon textures exist, because each list entry stores a reference
				// to them.
				UpdateScrollViews();
			};

			onReturnButtonClickDefault = () =>
			{
				SceneLoader.Instance.LoadSceneAsync( "ItemMenu" );
			};
		}

		
		/// <summary>
		/// Rebuilds all three tabs from current data in the current sort order. The literals 1, 2
		/// and 6 are the tab_type values matched in BuildItemVOs.
		/// </summary>
		private void UpdateScrollViews()
		{
			//■強化アイテム(タブタイプ:1)

			//強化アイテム用 ItemVO
			List<ItemVO> strengtheningItemVOList = BuildItemVOs( 1 );

			//強化アイテム用 ItemsListItemVO
			_strengtheningsListItemVOs.Clear();
			_strengtheningsListItemVOs = BuildItemsListItemVOs( strengtheningItemVOList );
			_strengtheningsScrollView.Init( _strengtheningsListItemVOs );


			//■技/術アイテム(タブタイプ:2)

			//技/術アイテム用 ItemVO
			List<ItemVO> skillsItemVOList = BuildItemVOs( 2 );

			//技/術アイテム用 ItemsListItemVO
			_skillsListItemVOs.Clear();
			_skillsListItemVOs = BuildItemsListItemVOs( skillsItemVOList );
			_skillsScrollView.Init( _skillsListItemVOs );


			//■その他アイテム(タブタイプ:6)

			//その他アイテム用 ItemVO
			List<ItemVO> etcItemVOList = BuildItemVOs( 6 );

			//その他アイテム用 ItemsListItemVO
			_etcsListItemVOs.Clear();
			_etcsListItemVOs = BuildItemsListItemVOs( etcItemVOList );
			_etcsScrollView.Init( _etcsListItemVOs );
		}

		
				/// <summary>
				/// Items usable on a unit go to target selection, where cancelling reloads this
				/// scene. Other items go through ItemMenuCommand's use confirmation, which also
				/// returns here on back.
				/// </summary>
				protected virtual void OnClickListItemCallback( ItemVO itemVO , int index )
				{
						if ( itemVO.usable_to_unit )			//味方にアイテム使用可能？
						{
								//現在滞留しているViewを全て取り除いてから、次のシーンに読み込み
								Scenes.ItemMenu.ItemMenuCommand.Instance.LoadSelectTarget( itemVO , 
						                                                 null , 
						                                                 BackButtonCallback ,			//ターゲットの選択をキャンセルしたら、一覧に戻る
						                                                 true) ;			//ターゲット選択 All-in-1 で、アイテム使用できること
						}
						else									//味方にアイテム使用不可能
						{
								//アイテム使用確認のポップアップを表示する
								//* 物によって処理が変わる可能性があるので、 ItemMenuCommand.cs で実行する。
								Scenes.ItemMenu.ItemMenuCommand.Instance.LoadConfirmUseItemToPlayer( itemVO , BackButtonCallback );
						}
				}
				
				//「戻る」押下時
				private void BackButtonCallback()
				{
						//アイテム選択画面に戻る
						SceneLoader.Instance.LoadSceneAsync( "UseItemList" );
				}


		protected virtual void OnLongTapListItemCallback( ItemVO itemVO , int index )
		{
			ItemDetailWindowBase window = Instantiate( _itemDetailWindowBasePrefab ).GetComponent<ItemDetailWindowBase>();
			window.SetData( itemVO , _itemIconTextures );
			WindowManager.OpenWithModal( window , true );
		}


		//指定されたページにジャンプする
		public void MoveToOptionalIndex( int index )
		{
			//強化/技&術/その他のタブ切り替え用スクロールビューは使わないので、処理終了
			if ( _itemsCarouselRect == null )
			{
				// Without a carousel the tab selection has nothing to scroll, so the call is
				// ignored.
				return;
			}
			
			_itemsCarouselRect.MoveToOptionalIndex( index );
		}
		
		public void SetTabSelected( int index )
		{
			_selectedItemTabGO.GetComponent<TabGroup>().SetOptionalTabSelected( index );
		}
		
		
		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
		
		public override void Dispose()
		{
			base.Dispose();

			//配列解放
			_strengtheningsListItemVOs.Clear();
			_skillsListItemVOs.Clear();
			_etcsListItemVOs.Clear();

			//アイコンオブジェクト削除
			if ( _itemIconTextures != null )
			{
				// Destroys the whole icon GameObject and clears the field, so a second Dispose
				// skips this step.
				Destroy( _itemIconTextures.gameObject );
				_itemIconTextures = null;
			}
		}


		//ソートボタンが呼ぶコールバック
		public void OnClickSortTypeButtonCallBack( int sortType )
		{
			// Stored before rebuilding because BuildItemVOs reads it for every tab.
			_currentSortType = sortType;
			UpdateScrollViews();
		}

		//ビューを構成する ItemVO を作成する
		private List<ItemVO> BuildItemVOs( int tabType )
		{
			//配列生成
			List<ItemVO> itemVOs = new List<ItemVO>();

			//現在のバックに入っているアイテムのタブタイプごとの ItemVO を追加
			itemVOs.AddRange( GetDefaultFilter( App.core.bagVO.itemVOs.Where( ( itemVO ) => itemVO.tab_type == tabType ) ) );

			//現在の大事なもの(アイテム)に入っているアイテムのタブタイプごとの ItemVO を追加
			itemVOs.AddRange( GetDefaultFilter( App.core.importantItemVOs.Where( ( itemVO ) => itemVO.tab_type == tabType ) ) );
			

			// Bag items come before important items in the combined list, but sorting reorders
			// them together; with an unknown sort type that order is kept.
			return ItemSortWindow.SortBy( _currentSortType , itemVOs );
		}

		/// <summary>
		/// Keeps only items whose usable flag is set, and is applied separately to bag and
		/// important items before they are merged.
		/// </summary>
		protected IEnumerable<ItemVO> GetDefaultFilter( IEnumerable<ItemVO> currentFilter )
		{
			//使用可能アイテムを詰める
			return currentFilter.Where( ( ItemVO itemVO ) =>
			                           {
				//アイテムの使用可否
				return itemVO.usable;
			} );
		}


		//アイテム一覧用のViewにセットするデータを作成する
		private List<ItemsListItemVO> BuildItemsListItemVOs( List<ItemVO> itemVOs )
		{
			//ビューにセットするデータ変換
			List<ItemsListItemVO> itemsListItemVOList = new List<ItemsListItemVO>();
			
			// The position within this tab's list is captured per entry, so the callbacks report
			// e.g. 0 for the first strengthening item and 0 again for the first skill item.
			int itemVoNum = 0;
			foreach ( ItemVO itemVO in itemVOs )
			{
				ItemsListItemVO itemsListItemVO = new ItemsListItemVO();		
				itemsListItemVO.itemVO = itemVO;
				// Every entry shares the one textures instance created on enter, which Dispose
				// later destroys.
				itemsListItemVO.itemIconTextures = _itemIconTextures;
				int tmpIndex = itemVoNum;
				itemsListItemVO.callback = ( ItemVO argItemVO ) =>
				{
					OnClickListItemCallback( argItemVO , tmpIndex );
				};

				itemsListItemVO.longTapCallback = ( ItemVO argItemVO ) =>
				{
					OnLongTapListItemCallback( argItemVO , tmpIndex );
				};

				itemsListItemVOList.Add( itemsListItemVO );

				itemVoNum++;
			}

			return itemsListItemVOList;
		}

		public void BuildLoadAsseBundleNameList()
		{
		}
	}
}
