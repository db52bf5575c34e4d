/*
 * Shows an item and, after a yes/no prompt, uses it on the player through
 * App.proxy.itemProxy.UseToPlayer, then returns to the item list. Initialize stores the item, the
 * onBeforeEnter handler creates the icon textures and fills the item panel, and Dispose destroys
 * those textures.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.SceneController;

namespace Jalriren.SceneController
{
	/// <summary>
	/// アイテム使用確認のシーンコントローラ
	/// </summary>
	public class UseItemToPlayerConfirmSceneController : SceneControllerBase
	{
		/// <summary>
		/// アイテム VO
		/// </summary>
		private ItemVO _itemVO;

		/// <summary>
		/// アイテム使用結果ウィンドウ プレハブ
		/// </summary>
		[SerializeField]
		public GameObject _useItemToUnitResultWindowPrefab;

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
		/// アイテム情報のゲームオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject _itemInfoGO;

		// ==========================================================
		// get & set

		/// <summary>
		/// シーン名を返します
		/// </summary>
		public override string sceneName {
			get { return "UseItemToPlayerConfirm"; }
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

			// SetUseItemData reads _itemVO, so Initialize must be called before this handler
			// fires.
			onBeforeEnter += () => {
				_itemIconTextures = ((GameObject)Instantiate(_itemIconTexturesPrefab)).GetComponent<ItemIconTextures>();

				SetUseItemData();
			};

			onReturnButtonClickDefault = () => {
				SceneLoader.Instance.LoadSceneAsync("UseItemList");
			};
		}

		// ==========================================================
		/// <summary>
		/// [初期化]アイテムを設定します
		/// </summary>
		public void Initialize(ItemVO itemVO)
		{
			_itemVO = itemVO;
		}

		/// <summary>
		/// アイテム情報を設定します
		/// </summary>
		private void SetUseItemData()
		{
			_itemInfoGO.GetComponent<ItemInfoGameObject> ().SetData (_itemVO, _itemIconTextures);
		}

		/// <summary>
		/// [使用ボタン]押下時の処理
		/// </summary>
		public void OnClickUseButton()
		{
			// The item is used only when the prompt's confirm button runs the callback. The
			// decline button has a null callback.
			WindowManager.OpenWithModal(YesNoWindow.Build("確認", _itemVO.name + "を使用しますか？", () => {
				UseItem();
			}, null, "はい", "いいえ"));
		}

		/// <summary>
		/// アイテムを使用します
		/// </summary>
		private void UseItem()
		{
			// The result dialog opens only inside the proxy's completion callback. Closing that
			// dialog loads the item list scene.
			App.proxy.itemProxy.UseToPlayer(_itemVO, () => {
				WindowManager.OpenWithModal(ConfirmWindow.Build(string.Empty, _itemVO.name + "を使用しました", () => {
					SceneLoader.Instance.LoadSceneAsync("UseItemList");					
				}, "閉じる"));
			});
		}

		/// <summary>
		/// [閉じるボタン]押下時の処理
		/// </summary>
		/// <remarks>[戻るボタン]押下時の処理と同じなので、呼び出しています</remarks>
		public void OnClickCloseButton()
		{
			// Clicking the close button fires the return button's onClick listeners instead of
			// calling a scene load directly.
			returnButtonGO.GetComponent<Button>().onClick.Invoke();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		/// <summary>
		/// [読込アセット]アセットバンドル名一覧を構築します
		/// </summary>
		public void BuildLoadAsseBundleNameList()
		{
		}

		public override void Dispose()
		{
			base.Dispose();
			// The null check lets Dispose run twice, or before any entry, without touching a
			// destroyed object.
			if (_itemIconTextures != null)
			{
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
		}
	}
}
