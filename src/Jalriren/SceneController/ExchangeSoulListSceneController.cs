/*
 * Lists the exchangeable items. Load first fetches the item list from exchangeProxy, then loads
 * the scene and passes the list through Initialize. When the scene is about to enter, an icon
 * texture holder is created and attached to every item before the scroll view is filled. An empty
 * list opens a window that leads back to the school scene. Dispose releases the texture holder.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Core;
using Scenes.School.ExchangeItemList;

namespace Jalriren.SceneController
{
	public class ExchangeSoulListSceneController : SceneControllerBase
	{
		public override string sceneName
		{
			get { return "ExchangeSoulList"; }
		}

		public override string explainText
		{
			get { return string.Empty; }
		}

		[SerializeField] private BalloonMove balloonMove;
		[SerializeField] private Text _balloonSerif;
		[SerializeField] private ExchangeSoulListScrollView _exchangeItemListScrollView;

		[SerializeField] private GameObject _itemIconTexturesPrefab;
		private ItemIconTextures _itemIconTextures;
		[SerializeField] private GameObject _equipmentIconTexturesPrefab;
		private EquipmentIconTextures _equipmentIconTextures;

		/// <summary>
		/// Starts empty, so filling the scroll view without Initialize shows no rows and opens the
		/// empty-list window.
		/// </summary>
		private List<ExchangeItemVO> _exchangeItemVOs = new List<ExchangeItemVO>();
		
		protected override void Awake()
		{
			base.Awake();
			// This reads _exchangeItemVOs, so the list comes from whatever Initialize has set by
			// the time the scene is about to enter.
			onBeforeEnter += () =>
			{
				_itemIconTextures = Instantiate(_itemIconTexturesPrefab).GetComponent<ItemIconTextures>();
				_itemIconTextures.transform.SetParent(transform, false);
				
				UpdateExchangeItemScrollView();
			};
			
			onReturnButtonClickDefault = SchoolSceneController.Load;

			_balloonSerif.text = "あなたの霊珠を、わたくしの貴重な品物と\n交換しませんか？";
			onEnterComplete += balloonMove.StartAnimation;
		}

		/// <summary>
		/// Releases the texture holder, destroys its object and nulls the field, so a second call
		/// skips this block.
		/// </summary>
		public override void Dispose()
		{
			if (_itemIconTextures != null)
			{
				_itemIconTextures.Dispose();
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}

			base.Dispose();
		}
		
		public static void Load()
		{
			App.proxy.exchangeProxy.Load(106, (exchangeItemVOs) =>
			{
				SceneLoader.Instance.LoadSceneAsync(
				"ExchangeSoulList",
				(controller) =>
				{
					var c = controller as ExchangeSoulListSceneController;
					c.Initialize(exchangeItemVOs);
					
				});
			});
		}

		public void Initialize(List<ExchangeItemVO> exchangeItemVOs)
		{
			_exchangeItemVOs = exchangeItemVOs;
		}

		/// <summary>
		/// Every item gets the shared texture holder because list cells skip drawing icons while it
		/// is null.
		/// </summary>
		private void UpdateExchangeItemScrollView()
		{
			foreach (var ex in _exchangeItemVOs)
			{
				ex.itemIconTexture = _itemIconTextures;
			}
            
			_exchangeItemListScrollView.Init(_exchangeItemVOs);
			if (_exchangeItemVOs.Count() <= 0)
			{
				OpenNoExchangeItemWindow();
			}
		}

		private void OpenNoExchangeItemWindow()
		{
			
			var confirmWindow = ConfirmWindow.Build(
				string.Empty,
				"交換できる品物がありません",
				SchoolSceneController.Load);

			WindowManager.OpenWithModal(confirmWindow, true);
		}
	}
}
