/*
 * Shows the solo-battle regions as a scrolling list of buttons and lets the player switch between
 * the normal and the event region sets. Load opens the scene asynchronously, then asks the field
 * proxy for the normal world (flag false) and builds the buttons once the regions arrive. The
 * event button flips _is_event, asks LoadWorld for the other set and rebuilds the list with the
 * same flag. Each rebuild clears the old buttons, sorts the regions by code from highest to lowest
 * and hands every button its region and the event flag.
 */
using System.Collections.Generic;
using Jalriren.Battle.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

namespace Jalriren.SceneController
{
    public class SoloBattleRegionListScene : SceneControllerBase
    {
        public GameObject scrollContentGO;
        public GameObject buttonPrefab;
        public Button eventButton;

        public Texture2D eventTex;
        public Texture2D storyTex;

        /// <summary>
        /// Whether the event region set is shown; it is passed to LoadWorld and to every region
        /// button.
        /// </summary>
        bool _is_event;

        public override string sceneName
        {
            get { return "SoloBattleRegionList"; }
        }

        public override string bgmName
        {
            get { return "worldmap"; }
        }

        public static void Load()
        {
            App.sceneLoader.LoadSceneAsync("SoloBattleRegionList", controller =>
            {
                var scene = controller as SoloBattleRegionListScene;
                
                App.proxy.fieldProxy.LoadWorld(false, (regionVOList) =>
                {
                    scene.CreateRegionButtons(regionVOList,false);
                });
            });
        }

        protected override void Awake()
        {
            base.Awake();
            this._is_event = false;
            // The return button goes back to the school scene.
            this.onReturnButtonClickDefault = SchoolSceneController.Load;
        }

        public void CreateRegionButtons(List<RegionVO> regionVOList, bool is_event)
        {
            _is_event = is_event;

            // The button shows the mode it switches to: storyTex while events are listed, eventTex
            // otherwise.
            if (_is_event==true)
            {
                eventButton.GetComponent<RawImage>().texture = storyTex;
            }
            else
            {
                eventButton.GetComponent<RawImage>().texture = eventTex;
            }

            // Old buttons are removed first so a rebuild never appends to the previous list.
            foreach (Transform child in scrollContentGO.transform)
            {
                Destroy(child.gameObject);
            }

            List<RegionVO> sortedRegions = GetDecendSortedRegionsList(regionVOList);

            foreach (RegionVO sortedVO in sortedRegions)
            {
                var buttonObj = (GameObject) Instantiate(buttonPrefab);
                // Passing false keeps the prefab's local layout instead of its world position
                // under the scroll content.
                buttonObj.transform.SetParent(scrollContentGO.transform, false);

                var regionButton = buttonObj.GetComponent<Scenes.ExpeditionMenu.Solo.RegionListButton>();
                regionButton.Init(sortedVO, _is_event);
            }
        }
        
        private List<RegionVO> GetDecendSortedRegionsList(List<RegionVO> regionVOs)
        {
            var sortedRegion = new List<RegionVO>();

            // Codes 1, 3, 2 come out as 3, 2, 1; the result is a new list, so the caller's list
            // keeps its order.
            sortedRegion.AddRange(regionVOs.OrderByDescending(vo => vo.code));

            return sortedRegion;
        }

        public void OnClickEventeButton()
        {
            // The flag is flipped before the request, so LoadWorld fetches the other set and the
            // rebuild gets the matching flag.
            ChangeEventFlag();

            App.proxy.fieldProxy.LoadWorld(_is_event, regionVOList =>
            {
                CreateRegionButtons(regionVOList, _is_event);
            });
        }

        void ChangeEventFlag()
        {
            if (_is_event)
            {
                this._is_event = false;
            }
            else
            {
                this._is_event = true;
            }
        }
    }
}
