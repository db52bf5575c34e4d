/*
 * Shared controller for the item list screens. Items from the bag and from the important items are
 * split by tab_type into three tabs and filtered by the subclass's GetDefaultFilter. They are then
 * sorted by the current sort type and wrapped in rows whose tap and long-tap callbacks go to the
 * abstract handlers with the row's position. The rows are built when the scene is about to enter,
 * after the icon textures exist, and rebuilt on every sort change. Selecting a tab moves the
 * carousel, and a page change on the indicator selects the matching tab. Dispose clears the rows
 * and destroys the texture object.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
	/// <summary>
	/// Base of the item list screens: three tabs with their scroll views, enhancement (tab 1), skill (2) and other (6), and a sort button.
	/// GetDefaultFilter picks the items; the subclass decides what a tap and a long tap do.
	/// </summary>
	public abstract class ItemListSceneControllerBase : SceneControllerBase
	{
		/// <summary>
		/// Tab types in display order; index i here pairs with _listItemVOs[i] and with the i-th
		/// scroll view in UpdateScrollViews.
		/// </summary>
		static readonly int[] tabTypes = { 1, 2, 6 };

		[SerializeField] GameObject _itemIconTexturesPrefab;
		[SerializeField] CarouselRect _itemsCarouselRect;
		[SerializeField] UIIndicator _uiIndicator;
		[SerializeField] Scenes.ItemMenu.ItemsList.ItemsListScrollView _strengtheningsScrollView;
		[SerializeField] Scenes.ItemMenu.ItemsList.ItemsListScrollView _skillsScrollView;
		[SerializeField] Scenes.ItemMenu.ItemsList.ItemsListScrollView _etcsScrollView;
		[SerializeField] GameObject _selectedItemTabGO;
		[SerializeField] ItemSortButton _itemSortButton;

		protected ItemIconTextures _itemIconTextures;

		/// <summary>The rows of each tab, in tabTypes order.</summary>
		protected List<ItemsListItemVO>[] _listItemVOs = { new List<ItemsListItemVO>(), new List<ItemsListItemVO>(), new List<ItemsListItemVO>() };

		int _currentSortType = ItemSortWindow.SORT_TYPE_DEFAULT;

		protected abstract void OnClickListItemCallback(ItemVO itemVO, int index);

		protected abstract void OnLongTapListItemCallback(ItemVO itemVO, int index);

		/// <summary>
		/// The items listed; all of them by default.
		/// </summary>
		protected virtual IEnumerable<ItemVO> GetDefaultFilter(IEnumerable<ItemVO> currentFilter)
		{
			return currentFilter;
		}

		protected override void Awake()
		{
			base.Awake();
			int index = 0;
			// Only children with a SpriteChangeTab take an index, so other children don't shift
			// the tab numbers. Copying into tabIndex gives each closure its own value.
			foreach (Transform tab in _selectedItemTabGO.transform)
			{
				var spriteChangeTab = tab.GetComponent<SpriteChangeTab>();
				if (spriteChangeTab == null)
				{
					continue;
				}
				int tabIndex = index++;
				spriteChangeTab.onSelectedFunction = () => MoveToOptionalIndex(tabIndex);
			}
			_uiIndicator.onChangeCurrentPage = page => _selectedItemTabGO.GetComponent<TabGroup>().SetOptionalTabSelected(page);
			_itemSortButton.Initialize(OnClickSortTypeButtonCallBack);
			onBeforeEnter += () =>
			{
				// The textures are created before the rows are built, since each row keeps a
				// reference to them.
				_itemIconTextures = Instantiate(_itemIconTexturesPrefab).GetComponent<ItemIconTextures>();
				UpdateScrollViews();
			};
		}

		void UpdateScrollViews()
		{
			var scrollViews = new[] { _strengtheningsScrollView, _skillsScrollView, _etcsScrollView };
			for (int i = 0; i < tabTypes.Length; i++)
			{
				_listItemVOs[i] = BuildItemsListItemVOs(BuildItemVOs(tabTypes[i]));
				scrollViews[i].Init(_listItemVOs[i]);
			}
		}

		List<ItemVO> BuildItemVOs(int tabType)
		{
			var itemVOs = new List<ItemVO>();
			// Bag items come before important items. The filter runs on each source separately,
			// and the sort then orders the joined list.
			itemVOs.AddRange(GetDefaultFilter(App.core.bagVO.itemVOs.Where(itemVO => itemVO.tab_type == tabType)));
			itemVOs.AddRange(GetDefaultFilter(App.core.importantItemVOs.Where(itemVO => itemVO.tab_type == tabType)));
			return ItemSortWindow.SortBy(_currentSortType, itemVOs);
		}

		List<ItemsListItemVO> BuildItemsListItemVOs(List<ItemVO> itemVOs)
		{
			var result = new List<ItemsListItemVO>();
			for (int i = 0; i < itemVOs.Count; i++)
			{
				// This is the row's position after sorting, copied per row so each callback
				// reports its own index.
				int index = i;
				var listItemVO = new ItemsListItemVO();
				listItemVO.itemVO = itemVOs[i];
				listItemVO.itemIconTextures = _itemIconTextures;
				listItemVO.callback = itemVO => OnClickListItemCallback(itemVO, index);
				listItemVO.longTapCallback = itemVO => OnLongTapListItemCallback(itemVO, index);
				result.Add(listItemVO);
			}
			return result;
		}

		public void MoveToOptionalIndex(int index)
		{
			if (_itemsCarouselRect != null)
			{
				_itemsCarouselRect.MoveToOptionalIndex(index);
			}
		}

		public void OnClickSortTypeButtonCallBack(int sortType)
		{
			_currentSortType = sortType;
			UpdateScrollViews();
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();
			foreach (var list in _listItemVOs)
			{
				list.Clear();
			}
			if (_itemIconTextures != null)
			{
				Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
		}
	}
}
