/*
 * Shows the summon introduction screen: a paged carousel of announcement images plus buttons for
 * gold, chain, select and item summons. The static Load fetches the player, then the introduction
 * info, then opens this scene and calls Initialize, which stores the data, sizes the carousel and
 * sets the button labels. On each entry, the onBeforeEnter hook registered in Awake builds one
 * carousel page per image, binds the page indicator and snaps to the first page. Dispose destroys
 * those pages and unbinds the indicator so the next entry starts afresh. Button handlers open
 * confirmation windows or load other scenes using the stored VO.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core.Proxies;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Core;
using Jalriren.Util;

namespace Jalriren.SceneController
{
	/// <summary>
	/// 式姫召喚の紹介画面の処理クラス。
	/// </summary>
	public class SummonIntroductionSceneController : SceneControllerBase
	{
		/// <summary>
		/// Template cloned once per introduction image in setIntroductionImage.
		/// </summary>
		[SerializeField]
		protected GameObject _introductionScrollViewGO;

		/// <summary>
		/// カルーセルのスクロールコンテンツ
		/// </summary>
		[SerializeField]
		private ScrollRect _scrollRect;

		/// <summary>
		/// UI カルーセル
		/// </summary>
		[SerializeField]
		private CarouselRect _crouselRect;

		/// <summary>
		/// UI インディケーター
		/// </summary>
		[SerializeField]
		public UIIndicator _uiIndicator;

		/// <summary>
		/// UI 召喚実行ボタン
		/// </summary>
		[SerializeField]
		protected GameObject _execButtonGO;

		/// <summary>
		/// UI カテゴリーボタン
		/// </summary>
		[SerializeField]
		protected GameObject _categoryButtonGO;

		/// <summary>
		/// 道具召喚ウィンドウのPrefab。
		/// </summary>
		[SerializeField]
		private GameObject _itemSummonWindowPrefab;

		/// <summary>
		/// 道具召喚確認ウィンドウのPrefab。
		/// </summary>
		[SerializeField]
		private GameObject _confirmSummonWindowPrefab;

		/// <summary>
		/// 紹介コンテンツのインスタンス
		/// </summary>
		private List<GameObject> _introductionImageGOs = new List<GameObject>();

		/// <summary>
		/// カルーセルオブジェクト
		/// </summary>
		private GameObject _carouselScrollViewGO;

		/// <summary>
		/// カルーセルオブジェクトのコンテンツ
		/// </summary>
		private GameObject _carouselContentGO;

		/// <summary>
		/// カルーセルのレクトトランスフォーム
		/// </summary>
		private RectTransform _carouselContentRectTransform;

		/// <summary>
		/// 紹介文のVOリスト
		/// </summary>
		private List<IntroduceImageVO> _introductionImageVOs;

		/// <summary>
		/// SummonIntroductionVO
		/// </summary>
		private SummonIntroductionVO _summonIntroductionVO;

		/// <summary>
		/// 金召喚実行ボタン
		/// </summary>
		private GameObject _singleSummonButtonGO;

		/// <summary>
		/// 金召喚(チケット)実行ボタン
		/// </summary>
		private GameObject _singleTicketSummonButtonGO;

		/// <summary>
		/// 金連チャン召喚実行ボタン
		/// </summary>
		private GameObject _chainSummonButtonGO;

		/// <summary>
		/// セレクト召喚実行ボタン
		/// </summary>
		private GameObject _selectButtonGO;

		/// <summary>
		/// 道具召喚実行ボタン
		/// </summary>
		private GameObject _itemButtonGO;

		/// <summary>
		/// 式姫召喚の紹介文の数
		/// </summary>
		private int _pageItemNum;

		/// <summary>
		/// 初期位置のドット絵index
		/// </summary>
		private int _firstIndex;

		// --------------------------------
		// オリジナル(Editor上のみ)
		// --------------------------------
		/// <summary>
		/// Debug用U背景画像レア度指定
		/// </summary>
		[SerializeField]
		public DebugSummonRarityInEditorOnly debugSummonRarity = DebugSummonRarityInEditorOnly.none;

		/// <summary>
		/// Debug用U背景画像レア度指定Enum
		/// </summary>
		public enum DebugSummonRarityInEditorOnly
		{
			none = -1, // 0は共通での背景画像を利用するためマイナスを使用
			common = 0, // レア度0
			uncommon = 1, // レア度1
			rare = 2, // レア度2
			super_rare = 3, // レア度3
			ultra_rare = 4, // レア度4
		}

		/// <summary>
		/// The same name Load passes to LoadSceneAsync.
		/// </summary>
		public override string sceneName { get { return "SummonIntroduction"; } }

		public override string explainText { get { return string.Empty; } }

		/// <summary>
		/// 召喚紹介情報で初期化する。
		/// </summary>
		/// <param name="summonIntroductionVO">召喚紹介のVO</param>
		public void Initialize( SummonIntroductionVO summonIntroductionVO )
		{
			// 召喚紹介画像
			_introductionImageVOs = summonIntroductionVO.introductionImageVOs;
			// 紹介箇所の件数を取得
			_pageItemNum = summonIntroductionVO.introductionImageVOs.Count;
			// 召喚紹介VOを保持する
			this._summonIntroductionVO = summonIntroductionVO;

			// 紹介箇所の件数をインジケーターに通知する
			_uiIndicator.setTotalPage( this._pageItemNum );

			// カルーセルのコンテンツ領域サイズを指定
			_carouselContentRectTransform.sizeDelta = new Vector2(_carouselScrollViewGO.GetComponent<RectTransform>().rect.width * _pageItemNum, _carouselContentRectTransform.rect.height);

			// ボタンの通常召喚ボタンの文言を取得
			int singleTicketNum = this._summonIntroductionVO.gold_ticket_num;
			// チケットが召喚で使用できるかの確認
			if( singleTicketNum > 0 )
			{
				// 金召喚ボタン：チケットを利用する場合のみ、通常召喚のチケットボタンを表示
				GameObjectExtensions.FindDeep( this._singleTicketSummonButtonGO, "Text", true ).GetComponent<Text>().text = singleTicketNum.ToString() + " / 1 枚";
				// With 2 tickets the label reads "2 / 1 枚" and only the ticket button shows; both
				// branches set the two single buttons opposite each other.
				this._singleTicketSummonButtonGO.SetActive( true );
				this._singleSummonButtonGO.SetActive( false );
			}
			else
			{
				// Without tickets the single button shows the point cost from gameInfoVO, the
				// value ConfirmSummonWindow also charges.
				int singleSummonUsePoint = App.core.gameInfoVO.require_gold_gacha_charge_point;
				// 金召喚ボタン：神力を利用する場合の表示
				GameObjectExtensions.FindDeep( this._singleSummonButtonGO, "Text", true ).GetComponent<Text>().text = singleSummonUsePoint.ToString();
				this._singleTicketSummonButtonGO.SetActive( false );
				this._singleSummonButtonGO.SetActive( true );
			}
			// 金連チャンボタン
			int chainSummonUsePoint = App.core.gameInfoVO.require_chain_gold_gacha_charge_point;
			// The chain button shows the point cost in both cases, since ConfirmSummonWindow
			// offers tickets only for a single summon.
			GameObjectExtensions.FindDeep( this._chainSummonButtonGO, "Text", true ).GetComponent<Text>().text = chainSummonUsePoint.ToString();
			// セレクト召喚ボタン
			GameObjectExtensions.FindDeep( this._selectButtonGO, "Mark", true ).SetActive( summonIntroductionVO.is_select_summon );
			// 道具召喚ボタン
			GameObject itemExecNum = GameObjectExtensions.FindDeep( this._itemButtonGO, "ItemExecNum", true );
			// Hidden first, so a friend_gacha_num of 0 or less leaves no count from an earlier
			// Initialize on screen.
			itemExecNum.SetActive( false );
			if( summonIntroductionVO.friend_gacha_num > 0 )
			{
				itemExecNum.SetActive( true );
				GameObjectExtensions.FindDeep( itemExecNum, "Text", true ).GetComponent<Text>().text = summonIntroductionVO.friend_gacha_num.ToString();
			}
		}

		/// <summary>
		/// サーバーからの情報の読み込み
		/// </summary>
		public static void Load()
		{
			// Nested so the player is refreshed before the introduction info is requested and the
			// scene opens, and Initialize runs from the load callback.
			App.proxy.playerProxy.LoadSelf( () =>
			{
				App.proxy.summonProxy.IntroductionInfo((introductionInfoVO)=>{
					SceneLoader.Instance.LoadSceneAsync("SummonIntroduction",(controller) =>{
						var summonIntroductionSceneController = controller as SummonIntroductionSceneController;
						summonIntroductionSceneController.Initialize( introductionInfoVO );
					});
				});
			});
		}

		/// <summary>
		/// 初回起動時（Poolingで消えないので初回のみ動作）
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			// カルーセルオブジェクト探す
			this._carouselScrollViewGO = rootGO.FindDeep( "CarouselScrollView", true );
			// All lookups are by child name and happen once, and Initialize depends on these
			// fields.
			this._carouselContentGO = _carouselScrollViewGO.FindDeep( "IntroduxtionContent", true );
			this._singleSummonButtonGO = _execButtonGO.FindDeep( "Single", true );
			this._singleTicketSummonButtonGO = _execButtonGO.FindDeep( "SingleTicket", true );
			this._chainSummonButtonGO = _execButtonGO.FindDeep( "Chain", true );
			this._selectButtonGO = _categoryButtonGO.FindDeep( "SelectButton", true );
			this._itemButtonGO = _categoryButtonGO.FindDeep( "ItemButton", true );

			// Initialize sets this rect's width to the scroll view width times the page count: 3
			// pages in a 640-wide view give 1920.
			_carouselContentRectTransform = _carouselContentGO.GetComponent<RectTransform>();

			// Runs on every entry and needs Initialize to have set _introductionImageVOs first,
			// since setIntroductionImage iterates it.
			onBeforeEnter += () => {
				// 紹介文画像
				setIntroductionImage();

				// 切り替え先のドット絵イベントに紐付ける(1つバインドされたら破棄する)
				if (null == _uiIndicator.onChangeCurrentPage) {
					// Bound only while the callback is null; Dispose resets it to null, so each
					// entry binds it again.
					_uiIndicator.onChangeCurrentPage = new Action<int> (OnSelectChangedCallBack);
				}
				if (null != _introductionImageGOs) {
					// _firstIndex keeps its default of 0 in this class, so the carousel snaps to
					// the first page.
					_crouselRect.SetForceIndexPosition(_firstIndex);
					PlayPopUpImage (_firstIndex);
				}
			};
		}
		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		/// <summary>
		/// Dispose this instance.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();

			// Destroys the pages built on entry and empties the list so the next entry does not
			// add to old pages.
			foreach (GameObject infoGO in _introductionImageGOs) {
				Destroy (infoGO);
			}
			_introductionImageGOs.Clear ();
			// Cleared so the null check in onBeforeEnter binds the indicator again next time.
			this._uiIndicator.onChangeCurrentPage	= null;
		}

		/// <summary>
		/// 紹介文画像
		/// </summary>
		public void setIntroductionImage()
		{

			foreach (IntroduceImageVO introduceImage in _introductionImageVOs) {
				// 紹介画像ごとに生成
				GameObject introductionScrollViewGO = Instantiate (_introductionScrollViewGO);
				introductionScrollViewGO.SetActive (true);
				//トランスフォームの親をScrollRect.Content
				introductionScrollViewGO.transform.SetParent (_scrollRect.content.transform, false);

				// 召喚告知ボタン１～６不変
				introductionScrollViewGO.FindDeep( "IntroductionImage", true ).GetComponent<WWWTexture>().setTexture( introduceImage.path );
				// The VO's type picks which pop child to enable: type 3 enables PopImage3.
				introductionScrollViewGO.FindDeep( "PopImage" + introduceImage.type, true ).SetActive( true );

				_introductionImageGOs.Add (introductionScrollViewGO);
			}
		}

		public void OnClickGoldSummonButton()
		{
			// 金召喚確認画面
			var window = Instantiate(_confirmSummonWindowPrefab).GetComponent<ConfirmSummonWindow>();
			// A count of 1 puts the confirmation window in ticket mode when gold_ticket_num is
			// above 0, otherwise in point mode.
			window.Initialize( 1, _summonIntroductionVO.gold_ticket_num );
			WindowManager.OpenWithModal( window, true );

			return;
		}

		public void OnClickChainGoldSummonButton()
		{
			// 金召喚確認画面
			var window = Instantiate(_confirmSummonWindowPrefab).GetComponent<ConfirmSummonWindow>();
			// Passes the configured chain count; the window treats any count above 1 as a chain,
			// so a count of 1 would run a single summon.
			window.Initialize( App.core.gameInfoVO.chain_gold_gacha_exec_count, _summonIntroductionVO.gold_ticket_num );
			WindowManager.OpenWithModal( window, true );

			return;
		}

		public void OnClickSelectSummonButton()
		{
			// The list is fetched first and the scene load starts in its callback; the first load
			// callback passes the list for asset names, the second initializes.
			App.proxy.summonProxy.SummonList((summonVOs) => {
				// セレクト召喚対象確認画面表示
				var sceneLoader = SceneLoader.Instance;
				sceneLoader.LoadSceneAsync(
					"SelectList",
					(controller) => {
					var selectListSceneController = controller as SelectListSceneController;
					selectListSceneController.BuildLoadAsseBundleNameList (summonVOs);
				},
					(controller) => {
					var selectListSceneController = controller as SelectListSceneController;
					selectListSceneController.Initialize (summonVOs);
				});
			});

			return;
		}

		/// <summary>
		/// 道具召喚
		/// </summary>
		public void OnClickItemSummonButton()
		{
			// 道具召喚画面表示
			App.proxy.summonProxy.IsDailyGacha( 101, ( bool isDailyFree ) =>
			{
				// 道具召喚ウィンドウを表示する。
				var window = Instantiate( _itemSummonWindowPrefab ).GetComponent<ItemSummonWindow>();
				// Passes the flag returned for id 101 to a fresh item window created on each tap.
				window.Initialize( isDailyFree, () =>
				{
				} );
				WindowManager.OpenWithModal( window, true );
			} );
		}

		/// <summary>
		/// 道具召喚スタート
		/// </summary>
		private void StartItemSummon()
		{
			// Uses the same id 101 as the daily check in OnClickItemSummonButton, with one draw.
			App.proxy.summonProxy.Lot( 101, 1, ( gachaResultVO ) =>
			{
				// 道具召喚画面を表示する。
				var sceneLoader = SceneLoader.Instance;
				sceneLoader.LoadSceneAsync( "ItemSummon", ( controller ) =>
				  {
					  var itemSummonSceneController = controller as ItemSummonSceneController;
					  itemSummonSceneController.Initialize( gachaResultVO );
				  } );
			},
				null ); // エラー時はプロキシで既に処理しているので渡さない。
		}

		/// <summary>
		/// 特定商取引ボタンをクリック
		/// </summary>
		public void OnClickLawButton()
		{
			// 特定商取引法ページをWebViewで表示
			App.webView.Show( ServerConfig.Instance.siteHost + "/trade", "特定商取引法" );
			return;
		}

		/// <summary>
		/// 利用規約ボタンをクリック
		/// </summary>
		public void OnClickRuleButton()
		{
			// 利用規約ページをWebViewで表示
			App.webView.Show( ServerConfig.Instance.siteHost + "/terms", "利用規約" );
			return;
		}

		/// <summary>
		/// 召喚対象表示画面
		/// </summary>
		public void OnClickSummonListButton()
		{
			// 召喚対象表示画面表示
			var sceneLoader = SceneLoader.Instance;
			sceneLoader.LoadSceneAsync(
				"SummonList",
				(controller) => {
				var summonListSceneController = controller as SummonListSceneController;
				// The summon list scene gets only the ticket count from the stored VO.
				summonListSceneController.Initialize( this._summonIntroductionVO.gold_ticket_num );
			});
			return;
		}

		/// <summary>
		/// 特定の背景ポップアップのみアニメーション
		/// </summary>
		/// <param name="index"></param>
		private void PlayPopUpImage( int index )
		{
			return;
		}

		/// <summary>
		/// 画像切り替え
		/// </summary>
		/// <param name="afterChangedIndex"></param>
		private void OnSelectChangedCallBack( int afterChangedIndex )
		{
			PlayPopUpImage( afterChangedIndex );
		}

	}

}
