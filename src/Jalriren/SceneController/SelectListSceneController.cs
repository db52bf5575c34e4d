/*
 * Scene that lists the available summons as entries in a scroll view. Load fetches the summon list
 * and loads the "SelectList" scene with two callbacks. The first registers each summon's face icon
 * path for asset bundle loading. The second builds one list entry per summon, using the texture
 * loaded under that path. Awake caches the scroll view parts and copies the window prefab into a
 * static field, so SelectSummonWindow.Build can reach it. Dispose destroys the entries and clears
 * the load list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Framework;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.SceneController
{
    public class SelectListSceneController : SceneControllerBase
    {
        #region Serialize Fields
        
        [SerializeField] GameObject _selectSummonItemListPrefab;
        
        /// <summary>
        /// Serialized source of the window prefab; Awake copies it into the static field below.
        /// </summary>
        [SerializeField] GameObject __selectSummonWindowPrefab;
        /// <summary>
        /// Stays null until some instance's Awake has run; SelectSummonWindow.Build reads it
        /// through selectSummonWindowPrefab.
        /// </summary>
        public static GameObject _selectSummonWindowPrefab;
        #endregion Serialize Fields
        
        private List<SummonVO> _summonVOs;

        public override string sceneName
        {
            get { return "SelectList"; }
        }

        public override string explainText
        {
            get { return string.Empty; }
            
        }
        public static GameObject selectSummonWindowPrefab
        {
            get { return _selectSummonWindowPrefab; }
        }

        private GameObject _unitListScrollViewGO;
        private ScrollRect _scrollRect;
        private GameObject _scrollViewContentGO;
        
        /// <summary>
        /// Needs Awake to have set _scrollViewContentGO, and the face icon assets to be loaded:
        /// each texture is looked up in assetBundleNameToAssetMap by face_icon_image_path and cast
        /// to Texture2D.
        /// </summary>
        public void Initialize(List<SummonVO> summonVOs)
        {
            this._summonVOs = summonVOs;
            foreach (var summonVO in _summonVOs)
            {
                var scrollViewChild = (GameObject)Instantiate(_selectSummonItemListPrefab);
                // Passing false keeps the prefab's local layout values rather than its world
                // position, which is what a layout-driven scroll content expects.
                scrollViewChild.transform.SetParent(_scrollViewContentGO.transform, false);

                scrollViewChild.GetComponent<Scenes.SummonMenu.Select.SelectSummonListItem>().SetSelectSummonItem(summonVO, (Texture2D)assetBundleNameToAssetMap[summonVO.summonUnitVO.face_icon_image_path]);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _unitListScrollViewGO = rootGO.FindDeep("SelectListScrollView");
            _scrollRect = _unitListScrollViewGO.GetComponent<ScrollRect>();
            _scrollViewContentGO = _unitListScrollViewGO.FindDeep("Content");
            _selectSummonWindowPrefab = __selectSummonWindowPrefab;

            // Scroll inertia is switched on when the scene is entered and off again in
            // onBeforeQuit.
            onBeforeEnter += () =>
            {
                _scrollRect.inertia = true;

				// During the tutorial an overlay is entered through the scene loader on every
				// entry to this scene.
				if(App.core.playerVO.is_tutorial) {
					SceneLoader.Instance.EnterOverlay();

				}
            };

            onBeforeQuit += () =>
            {
                _scrollRect.inertia = false;
            };

            // The return button leads to the summon introduction scene.
            onReturnButtonClickDefault = () =>
            {
                SummonIntroductionSceneController.Load();
            };
        }
        
        /// <summary>
        /// Fills the load list that the scene loader uses before Initialize runs; each summon adds
        /// its face icon path, so two summons sharing an icon add the same path twice.
        /// </summary>
        public void BuildLoadAsseBundleNameList (List<SummonVO> summonVOs)
		{
            foreach(var summonVO in summonVOs){
                loadAssetBundleNameList.Add (summonVO.summonUnitVO.face_icon_image_path);
            }
		}

		protected override void OnQuitCompleteLocal()
		{
			Dispose();
		}

		/// <summary>
		/// Call this to open the scene; the summon list comes from the proxy, not from the caller.
		/// </summary>
		public static void Load()
		{
			App.proxy.summonProxy.SummonList((List<SummonVO> summonVOs) =>
			{
				SceneLoader.Instance.LoadSceneAsync(
					"SelectList",
					(controller) => { 
						var s = controller as SelectListSceneController;
						s.BuildLoadAsseBundleNameList(summonVOs);
					},
					(controller) => {
						var s = controller as SelectListSceneController;
						s.Initialize(summonVOs);
					}
					, true
				);
			});
		}

		public override void Dispose()
		{
            // Removes every list entry so that a later Initialize does not add entries next to old
            // ones.
            foreach (Transform child in _scrollViewContentGO.transform) {
                Destroy(child.gameObject);
            }
            loadAssetBundleNameList.Clear ();
			base.Dispose();
		}
    }
}
