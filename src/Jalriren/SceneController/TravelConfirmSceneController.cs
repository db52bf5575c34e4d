/*
 * Drives the travel screen. It shows a scrollable list of units whose player_unit_flg is false,
 * three slots with walking or waiting chips for units that are traveling or ready to return, and
 * the windows opened by tapping a list item. UpdateAll rebuilds the list and restarts the slot
 * coroutine. It is also passed to the before-travel and finish windows as their callback, so the
 * screen refreshes after they act. Assets are looked up by path in assetBundleNameToAssetMap and,
 * when missing, loaded and cached there. A one-second timer adds elapsed seconds to each traveling
 * item's counter, which list cells subtract from left_sec.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.UnitMenu.TravelUnitsList;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class TravelConfirmSceneController : SceneControllerBase
	{
		private int _currentSortType;
		private ItemIconTextures _itemIconTextures;
		private UnitVO _candidateReturnUnitVO;
		/// <summary>
		/// Holds the one-second interval from UpdateScrollView. It is disposed before each rebuild
		/// and in Dispose, so only the newest interval ticks.
		/// </summary>
		private IDisposable _timersSubscription;
		[SerializeField] private GameObject _unitsListItemPrefab = null;
		[SerializeField] private GameObject _rewardItemsListItemPrefab = null;
		[SerializeField] private GameObject _beforeTravelWindowPrefab = null;
		[SerializeField] private GameObject _travelRewardWindowPrefab = null;
		[SerializeField] private GameObject _travelFinishWindowPrefab = null;
		[SerializeField] private GameObject _itemIconTexturesPrefab = null;
		[SerializeField] private GameObject[] _unitsSlotGOs = null;
		[SerializeField] private TravelUnitsListScrollView _scrollView = null;
		[SerializeField] private UnitSortButton _unitSortButton = null;

		public override string explainText { get { return string.Empty; } }

		protected override void Awake()
		{
			base.Awake();
			_unitSortButton.Initialize(OnClickSortTypeButtonCallBack);
			// Runs when the scene is about to be entered. It creates the item icon textures used
			// by reward windows, fills the list and slots, and sets the return button to load the
			// main menu.
			onBeforeEnter += () =>
			{
				_itemIconTextures = UnityEngine.Object.Instantiate(_itemIconTexturesPrefab).GetComponent<ItemIconTextures>();
				UpdateAll();
				onReturnButtonClickDefault = () =>
				{
					MainMenuSceneController.Load(null);
				};
			};
		}

		private void UpdateScrollView()
		{
			List<UnitVO> UnitVOs = GetUnitVOs();
			List<UnitsListItemVO> unitsListItemVOs = BuildUnitsListItemVOs(UnitVOs);
			// The old interval is dropped first; otherwise it would keep advancing counters of
			// items no longer shown.
			DisposeTimerSubscription();
			_timersSubscription = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe((_) =>
			{
				// Only units that are traveling and not yet returnable advance. Example: after 30
				// ticks an item's counter is 30, so a cell for a unit with left_sec 100 shows 70
				// seconds.
				unitsListItemVOs.Where(unitsListItemVO => unitsListItemVO.unitVO.traveling && !unitsListItemVO.unitVO.returnable).ForEach(
					unitsListItemVO =>
				{
					unitsListItemVO.leftSecFromAPICalled.Value += 1f;
				});
			});
			_scrollView.Init(unitsListItemVOs);
		}

		private void DisposeTimerSubscription()
		{
			if (_timersSubscription != null)
			{
				_timersSubscription.Dispose();
				_timersSubscription = null;
			}
		}

		private void OnClickUnitsListItem(UnitVO unitVO)
		{
			// Returnable is checked before traveling, so a unit with both flags goes through
			// ComeBack then ReturnUnit, and only then does the reward window open.
			if (unitVO.returnable) 
			{
				App.proxy.travelProxy.ComeBack(unitVO, (travelRewardVO) =>
				{
					App.proxy.travelProxy.ReturnUnit(unitVO, () => {
						OpenTravelRewardWindow(unitVO, travelRewardVO);
					});
				});	
			}
			else if (unitVO.traveling)
			{
				OpenTravelFinishWindow(unitVO);
			}
			else
			{
				OpenBeforeTravelWindow(unitVO);
			}
		}

		private IEnumerator UpdateSlotsInfo()
		{
			// slotIndex counts slots filled, in the current sort order, by units that are
			// traveling or returnable.
			int slotIndex = 0;
			List<UnitVO>  unitVOs = GetUnitVOs();
			foreach (UnitVO unitVO in unitVOs)
			{
				if (unitVO.returnable || unitVO.traveling)
				{
					if (!assetBundleNameToAssetMap.ContainsKey(unitVO.chip_path))
					{
						// A chip not yet cached is loaded and cached here, and the coroutine waits
						// for it before filling the slot.
						yield return LoadCharChipDataAssetBundleAsync(unitVO);
					}
					SetCharChipToSlot(unitVO, slotIndex);
					slotIndex++;
				}
			}

			// Unused slots have both chip objects hidden. Example: with one unit away, slots at
			// index 1 and 2 are hidden.
			for (int i = slotIndex; i < 3; i++)
			{
				_unitsSlotGOs[i].FindDeep("Returnable", true).SetActive(false);
				_unitsSlotGOs[i].FindDeep("Traveling", true).SetActive(false);
			}
		}

		private IEnumerator LoadCharChipDataAssetBundleAsync(UnitVO unitVO)
		{
			yield return LoadAssetBundleAsyncAdditional(unitVO.chip_path);
		}

		private void SetCharChipToSlot(UnitVO unitVO, int slotIndex)
		{
			GameObject charChipData = (GameObject)assetBundleNameToAssetMap[unitVO.chip_path];
			GameObject returnableGO = _unitsSlotGOs[slotIndex].FindDeep("Returnable", true);
			GameObject travelingGO = _unitsSlotGOs[slotIndex].FindDeep("Traveling", true);
			if (unitVO.returnable)
			{
				travelingGO.SetActive(false);
				returnableGO.SetActive(true);
				var movieClip = returnableGO.FindDeep("MovieClip", false).GetComponent<Jalriren.SwfMovieClip.ShikihimeMovieClip>();
				movieClip.Initialize(charChipData.GetComponent<Jalriren.SwfMovieClip.MovieClipAsset>());
				movieClip.GotoAndPlay("stay_f");
			}
			else if (unitVO.traveling)
			{
				travelingGO.SetActive(true);
				returnableGO.SetActive(false);
				var movieClip = travelingGO.FindDeep("MovieClip", false).GetComponent<Jalriren.SwfMovieClip.ShikihimeMovieClip>();
				movieClip.Initialize(charChipData.GetComponent<Jalriren.SwfMovieClip.MovieClipAsset>());
				movieClip.GotoAndPlay("walk_f");
			}
		}

		private void OpenBeforeTravelWindow(UnitVO unitVO)
		{
			var window = UnityEngine.Object.Instantiate(_beforeTravelWindowPrefab).GetComponent<BeforeTravelWindow>();
			// UpdateAll becomes the window's callback, run when the player clicks after the unit
			// has left.
			window.Initialize(unitVO, UpdateAll);
			WindowManager.OpenWithModal(window, true);

			object[] objs = new object[] {
				unitVO.face_scene_image_path,
				window
			};
			// The face scene loads after the window opens and is added to it when ready. Path and
			// window share one object array because the coroutine is started by name with a single
			// argument.
			StartCoroutine("LoadAssetBundleAsyncOnWindowOpen", objs);
		}

		private void OpenTravelFinishWindow(UnitVO unitVO)
		{
			var window = UnityEngine.Object.Instantiate(_travelFinishWindowPrefab).GetComponent<TravelFinishWindow>();
			window.Initialize(unitVO, UpdateAll, UpdateAll);
			WindowManager.OpenWithModal(window, true);
		}

		private void OpenTravelRewardWindow(UnitVO unitVO, TravelRewardVO travelRewardVO)
		{
			var window = UnityEngine.Object.Instantiate(_travelRewardWindowPrefab).GetComponent<TravelRewardWindow>();
			window.Initialize(unitVO, travelRewardVO, _itemIconTextures);
			WindowManager.OpenWithModal(window, true);
			// Refreshes the list and slots behind the just-opened reward window.
			UpdateAll();

			object[] objs = new object[] {
				unitVO.face_scene_image_path,
				window
			};
			StartCoroutine("LoadAssetBundleAsyncOnWindowOpen", objs);
		}

		private List<UnitsListItemVO> BuildUnitsListItemVOs(List<UnitVO> unitVOs)
		{
			List<UnitsListItemVO> unitsListItemVOs = new List<UnitsListItemVO>();
			unitVOs.Where(unitVO => !unitVO.player_unit_flg).ForEach(
				unitVO => 
			{
				UnitsListItemVO unitsListItemVO = new UnitsListItemVO();
				unitsListItemVO.unitVO = unitVO;
				// Face icons must already be cached under this path. BuildLoadAsseBundleNameList
				// queues these paths using the same player_unit_flg filter.
				unitsListItemVO.texture = (Texture2D)assetBundleNameToAssetMap[unitVO.face_icon_image_path];
				// Every rebuild gives each item a fresh counter at 0, so elapsed time counts from
				// the latest list build.
				unitsListItemVO.leftSecFromAPICalled = new ReactiveProperty<float>(0);
				unitsListItemVO.callback = OnClickUnitsListItem;
				unitsListItemVOs.Add(unitsListItemVO);
			});
			return unitsListItemVOs;
		}

		public List<UnitVO> GetUnitVOs()
		{
			List<UnitVO> unitVOs = new List<UnitVO>();
			unitVOs.AddRange(App.core.unitVOs);
			// Sorts a new list, so App.core.unitVOs keeps its own order.
			return UnitSortWindow.SortBy(_currentSortType, unitVOs);
		}

		public void OnClickSortTypeButtonCallBack(int sortType)
		{
			_currentSortType = sortType;
			UpdateScrollView();
		}

		public void UpdateAll()
		{
			UpdateScrollView();
			StartCoroutine("UpdateSlotsInfo");
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		public override void Dispose()
		{
			base.Dispose();
			DisposeTimerSubscription();
			if (_itemIconTextures != null)
			{
				UnityEngine.Object.Destroy(_itemIconTextures.gameObject);
				_itemIconTextures = null;
			}
		}

		public void BuildLoadAsseBundleNameList()
		{
			App.core.unitVOs.Where(unitVO => !unitVO.player_unit_flg).ForEach(
				unitVO =>
			{
				loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
			});
		}

		private IEnumerator LoadAssetBundleAsyncOnWindowOpen(object[] obj)
		{
			string path = (string)obj[0];
			WindowBase window = (WindowBase)obj[1];
			if (!assetBundleNameToAssetMap.ContainsKey(path))
			{
				yield return LoadAssetBundleAsyncAdditional(path);
			}
			SetFaceSceneTextureToWindow(assetBundleNameToAssetMap[path], window);
		}

		private IEnumerator LoadAssetBundleAsyncAdditional(string path)
		{
			Jalriren.Core.AssetBundle.AssetBundleLoadAssetOperation assetBundleOperation = null;
			AssetBundleVO assetBundleVO = null;
			// A path with no AssetBundleVO is logged, and the coroutine ends without caching
			// anything.
			if (Jalriren.Core.AssetBundle.AssetBundleManager.FindVO(path, out assetBundleVO))
			{
				assetBundleOperation = Jalriren.Core.AssetBundle.AssetBundleManager.LoadAssetAsync(assetBundleVO);
				yield return assetBundleOperation;
			}
			else
			{
				Debug.logger.LogError("TravelConfrimScene", "assetBundleVO == null, path:" + path);
				yield break;
			}
			UnityEngine.Object asset = assetBundleOperation.GetAsset();
			// Checked again after the wait because another load of the same path may have cached
			// it meanwhile. A null asset is not cached.
			if (!assetBundleNameToAssetMap.ContainsKey(path) && asset != null)
			{
				assetBundleNameToAssetMap.Add(path, asset);
			}
			// The bundle is unloaded once its asset is in the cache; later lookups use the cached
			// object.
			Jalriren.Core.AssetBundle.AssetBundleManager.UnloadAssetBundle(path);
		}

		private void SetFaceSceneTextureToWindow(UnityEngine.Object asset, WindowBase window)
		{
			// The window may have been closed and destroyed during loading; Unity's null
			// comparison then skips it.
			if (window == null)
			{
				return;
			}

			if (window is BeforeTravelWindow)
			{
				(window as BeforeTravelWindow).SetUnitFaceScene((GameObject)asset);
			}
			else if (window is TravelRewardWindow)
			{
				(window as TravelRewardWindow).SetUnitFaceScene((GameObject)asset);
			}
		}
	}
}
