/*
 * Reveals the items won from an item summon one icon at a time, can pause on an icon to show its
 * detail window, and finally enables the close button and description. On entry it resets its
 * state, spawns the shared texture holders and creates one SummonItemIcon per result item. Once
 * entry completes, CreateTween chains the icons' popup tweens starting at _openIndex. The tween
 * handlers, the click handlers and the detail window all share _currentState and _openIndex, so
 * closing the window resumes the chain where it stopped. Initialize must supply the result before
 * entry.
 */
using UnityEngine;
using Jalriren.VO;
using Jalriren.SceneController;
using System.Collections.Generic;
using Scenes.SummonMenu.Item;
using Jalriren.Core;
using Jalriren.UI;
using Scenes.ExpeditionMenu.Solo;

namespace Jalriren.SceneController
{
	public class ItemSummonResultSceneController : SceneControllerBase
	{
		[SerializeField] private GameObject _itemIconTexturesPrefab;
		[SerializeField] private GameObject _popupRewardTexturesPrefab;
		[SerializeField] private GameObject _itemDetailWindowGO;
		[SerializeField] private GameObject _newCherryGO;
		[SerializeField] private GameObject _descriptionGO;
		[SerializeField] private GameObject _summonItemIconPrefab;
		[SerializeField] private GameObject _summonItemIconListGO;
		[SerializeField] private GameObject _closeButtonGO;
				
		private GachaResultVO _gachaResultVO;
		private ItemIconTextures _itemIconTextures;
		private PopupRewardTextures _popupRewardTextures;

		private GoTweenChain _finalPopupTween;
		private GoTweenChain _currentTween;
		/// <summary>
		/// Index of the first icon whose popup has not yet been queued; CreateTween resumes from
		/// here.
		/// </summary>
		private int _openIndex;

		private const int OPENING = 1;
		private const int OPEN_END = 2;

		/// <summary>
		/// OPENING while popups are still playing, OPEN_END once the last icon's popup has
		/// finished; only in OPEN_END do icon taps open the detail window.
		/// </summary>
		private int _currentState;

		public override string sceneName { get { return "ItemSummonResult"; } }
		public override string bgmName { get { return "summon"; } }

		public override SceneControllerBase.DisplayType displayType
		{
			get { return SceneControllerBase.DisplayType.Fullscreen; }
		}	
		
		protected override void Awake()
		{
			base.Awake();
			onBeforeEnter += () => 
			{
				_openIndex = 0;
				_currentState = OPENING;
				// Starts the detail window collapsed; OpenItemDetailWindow later scales it up to
				// 1.
				_itemDetailWindowGO.transform.localScale = Vector2.zero;
				_closeButtonGO.SetActive(false);
				_descriptionGO.SetActive(false);
				_itemIconTextures = Instantiate(_itemIconTexturesPrefab).GetComponent<ItemIconTextures>();
				_popupRewardTextures = Instantiate(_popupRewardTexturesPrefab).GetComponent<PopupRewardTextures>();
				InstantiateSummonItemIcons();
			};
			onEnterComplete += () => CreateTween(_openIndex);
		}

		public void Initialize(GachaResultVO gachaResultVO)
		{
			_gachaResultVO = gachaResultVO;
		}

		private void InstantiateSummonItemIcons()
		{
			List<int> summonItemIDs = new List<int>();
			foreach(var gachaResultItemVO in _gachaResultVO.gachaResultItemVOList)
			{
				var iconGO = Instantiate(_summonItemIconPrefab).transform;
				iconGO.SetParent(_summonItemIconListGO.transform, false);
				var icon = iconGO.GetComponent<SummonItemIcon>();
				// Each icon is created with openWindowFlg false, so the pause branch in
				// CreateTween runs only for icons whose flag is set some other way.
				icon.SetData(gachaResultItemVO: gachaResultItemVO, 
					openWindowFlg: false, 
					itemIconTextures: _itemIconTextures, 
					onClick: OnClickItemIcon, 
					popupRewardTextures: _popupRewardTextures);
			}
		}

		/// <summary>
		/// Builds one chain of popup tweens from startIndex onward and stops after the first icon
		/// whose openWindowFlg is set, so its detail window opens before the rest play. Example
		/// with four icons, the flag on icon 1 and startIndex 0: icon 0 is appended and _openIndex
		/// becomes 1; icon 1 is appended, _openIndex becomes 2 and the loop breaks; closing the
		/// window then calls CreateTween(2) for icons 2 and 3.
		/// </summary>
		private void CreateTween(int startIndex)
		{
			// Once every popup has played, there is nothing left to resume.
			if(_currentState == OPEN_END) return;

			_currentTween = new GoTweenChain();
			var itemIcons = _summonItemIconListGO.transform.GetComponentsInChildren<SummonItemIcon>();

			for(int index = startIndex; index < itemIcons.Length; index++)
			{
				var popupTween = itemIcons[index].Popup();

				// The last icon's own completion handler switches to OPEN_END and shows the close
				// button and description, whichever chain that icon ends up in.
				if(index == itemIcons.Length - 1)
				{
					_finalPopupTween = popupTween;
					popupTween.setOnCompleteHandler((t) => 
					{
						_currentState = OPEN_END;
						_closeButtonGO.SetActive(true);
						_descriptionGO.SetActive(true);
						_currentTween = null;
						_finalPopupTween = null;
					});
				}

				_currentTween.append(popupTween);
				
				if(itemIcons[index].openWindowFlg)
				{
					_currentTween.setOnCompleteHandler((t) =>
					{
						// The break leaves index on the icon that stopped the chain, so the
						// handler opens that icon's details.
						OpenItemDetailWindow(itemIcons[index].gachaResultItemVO);
						_currentTween = null;
					});
					
					_openIndex++;
					break;
				}
				else
				{
					_openIndex = index + 1;
				}
			}
								
			_currentTween.play();
		}

		private void OpenItemDetailWindow(GachaResultItemVO gachaResultItemVO)
		{
			_newCherryGO.SetActive(false);
			_itemDetailWindowGO.FindDeep("ItemInfoWrapper", false).GetComponent<ItemInfoGameObject>().SetData(gachaResultItemVO.itemVO, _itemIconTextures);
			_itemDetailWindowGO.transform.scaleTo(0.1f, 1.0f);
		}

		public void CloseItemDetailWindow()
		{
			// Collapses the window and then resumes popups from _openIndex; after OPEN_END,
			// CreateTween returns at once.
			_itemDetailWindowGO.transform.scaleTo(0.1f, 0.0f);
			CreateTween(_openIndex);
		}
				
		public void OnClick()
		{
			if(_currentState == OPENING && _currentTween != null)
			{
				// Skips the running chain to 0.1 seconds before its end, so the player does not
				// wait for each popup.
				_currentTween.goTo(_currentTween.duration - 0.1f);
																				
				if(_finalPopupTween != null)
				{
					_currentTween.goTo(_currentTween.duration - 0.1f);
				}
			}
		}

		private void OnClickItemIcon(GachaResultItemVO gachaResultItemVO)
		{
			// During the reveal, taps on icons do nothing; details open only after OPEN_END.
			if(_currentState == OPENING) return;

			OpenItemDetailWindow(gachaResultItemVO);
		}
		
		public void OnClickCloseButton()
		{
			SummonIntroductionSceneController.Load();	
		}		

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}
		
		public override void Dispose()
		{
			base.Dispose();

			// Each icon's Dispose removes its click listeners and destroys the icon object.
			foreach(Transform child in _summonItemIconListGO.transform)
			{
				child.GetComponent<SummonItemIcon>().Dispose();
			}
			
			_currentTween = null;
			_finalPopupTween = null;

			// The texture holders are created anew on every entry, so they are destroyed and
			// cleared here.
			if(_itemIconTextures != null)
			{
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}

			if(_popupRewardTextures != null)
			{
				Destroy(_popupRewardTextures.gameObject);
				_popupRewardTextures = null;
			}
		}		
	}
}
