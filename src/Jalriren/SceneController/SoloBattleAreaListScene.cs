/*
 * Lists the areas of the selected region as buttons, with return going back to the region list.
 * CreateAreaButtons replaces the whole list and hands every button a callback for when its area's
 * first story ends. That callback rebuilds the list from the area data it receives and refreshes
 * the header. It then either leaves for the region list or shows the first-clear reward window and
 * the newly opened areas.
 */
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using System.Collections.Generic;
using Jalriren.Util;

namespace Jalriren.SceneController
{
    public class SoloBattleAreaListScene : SceneControllerBase
    {
        public override string sceneName {
            get {
                return "SoloBattleAreaList";
            }
        }

        public override string bgmName {
            get {
                return "worldmap";
            }
        }

        #region Unityコールバック
        
        protected override void Awake()
        {
            base.Awake();
            
            // Return always goes to the region list.
            this.onReturnButtonClickDefault = () => {
                SoloBattleRegionListScene.Load();
            };
        }
        #endregion

        public void SetHeaderTitle(string titleName)
        {
            this.headerText.text = titleName;
        }

        [SerializeField]
        private GameObject _openAreaPrefab;
        [SerializeField]
        private GameObject _firstClearRewardConfirmWindowPrefab;

        public GameObject scrollContentGO;
        public GameObject buttonPrefab;

        public void CreateAreaButtons(List<AreaVO> areaVOList, bool isEvent)
        {
            // Destroy takes effect at the end of the frame, so old buttons can stay briefly
            // alongside the new ones.
            foreach (Transform child in scrollContentGO.transform)
            {
                GameObject.Destroy(child.gameObject);
            }

            App.proxy.storyProxy.LoadList(null);

            foreach (AreaVO areaVO in areaVOList)
            {
                GameObject go = GameObject.Instantiate(buttonPrefab);
                go.transform.SetParent(scrollContentGO.transform, false);

                var areaButton = go.GetComponent<Scenes.ExpeditionMenu.Solo.AreaListButton>();

                // The flag is copied per area when the button is built, so the callback acts on
                // the flag as it was at build time.
                bool openRegionFlg = areaVO.open_region_flg;
                areaButton.Init(areaVO, isEvent, (areaVOs, open_areas_list, is_achieve_reward) => {
                    this.OnFirstStoryEndCallBack(areaVOs, isEvent, openRegionFlg, open_areas_list, is_achieve_reward);
                });
            }
        }

        private void OnFirstStoryEndCallBack(List<AreaVO> areaVOs, bool isEvent, bool isOpenRegion, List<Dictionary<string, string>> open_areas_list, bool is_achieve_reward)
        {
            // The list is rebuilt from the area data the button passes back, not from the list
            // first shown.
            CreateAreaButtons(areaVOs, isEvent);
            SetHeaderTitle(App.core.currentRegionVO.name);

            // When the area opened a new region, the region list is loaded.
            if(isOpenRegion)
            {
                SoloBattleRegionListScene.Load();
            }

            App.proxy.playerProxy.LoadSelf(() =>
            {

            });

            // With a reward, the reward window comes first and the open-area dialog only follows
            // when it closes, if any areas opened; without a reward, the dialog appears directly.
            if (is_achieve_reward)
            {
                var confirmWindow = GameObject.Instantiate(_firstClearRewardConfirmWindowPrefab).GetComponent<FirstClearRewardConfirmWindow>();
                if (open_areas_list.Count > 0)
                {
                    confirmWindow.Initialize(() => {
                        global::Scenes.ExpeditionMenu.Solo.OpenAreaDialog.Show(_openAreaPrefab, open_areas_list);
                    });
                }
                else
                {
                    confirmWindow.Initialize(null);
                }
                WindowManager.OpenWithModal(confirmWindow, useAnimation: true);
            }
            else if (open_areas_list.Count > 0)
            {
                global::Scenes.ExpeditionMenu.Solo.OpenAreaDialog.Show(_openAreaPrefab, open_areas_list);
            }
        }
    }
}
