/*
 * Builds the screen that shows the owner and the borrowed unit after an expedition and lets the
 * player send that owner a friend request. Initialize must run before the scene is entered,
 * because the onBeforeEnter handler registered in Awake reads the stored VOs. Whether or not a
 * request is sent, OnClickNextButton reloads the inventory and then returns to the solo-battle
 * area list or region list. After that scene is set up, it opens either the rank-up window or the
 * new-area dialog.
 */
using System;
using System.Collections.Generic;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class FriendApplicationSceneController : SceneControllerBase
    {
        /// <summary>
        /// The borrowed unit shown on this screen; its player_id is the target of the friend
        /// request.
        /// </summary>
        VO.UnitVO _rentalUnitVO;

        /// <summary>
        /// Expedition outcome supplying the owner's name and rank, the rank-up count and the region
        /// used to choose the return scene.
        /// </summary>
        ExpeditionResultVO _expeditionResultVO;

        Action _openRankUpWindow;

        Action _openNewAreaDialog;

        [SerializeField]
        private GameObject _rankUpWindowPrefab;

        [SerializeField]
        private GameObject _unitInfoGO;

        [SerializeField]
        private Text _playerNameText;

        [SerializeField]
        private Text _playerRankText;

        public override string sceneName { get { return "FriendApplication"; } }

        public override string bgmName { get { return bgmContinued; } }

        public override SceneControllerBase.DisplayType displayType { get { return SceneControllerBase.DisplayType.Fullscreen; } }

        protected override void Awake()
        {
            base.Awake();

            // Registered here but run only on entry, so the VOs set by Initialize are already in
            // place when the labels are filled.
            onBeforeEnter += () =>
            {
                SetPlayerInfo();
                SetUnitInfo();
            };
        }

        /// <summary>
        /// Stores data and callbacks only and touches no UI, so it can be called before the scene
        /// object is shown.
        /// </summary>
        public void Initialize(VO.UnitVO rentalUnitVO, ExpeditionResultVO expeditionResultVO, Action openRankUpWindow, Action openNewAreaDialog)
        {
            _rentalUnitVO = rentalUnitVO;

            _expeditionResultVO = expeditionResultVO;

            _openRankUpWindow = openRankUpWindow;

            _openNewAreaDialog = openNewAreaDialog;
        }

        void SetPlayerInfo()
        {
            _playerNameText.text = _expeditionResultVO.rental_owner_name;
            _playerRankText.text = _expeditionResultVO.rental_owner_rank.ToString();
        }

        void SetUnitInfo()
        {
            _unitInfoGO.GetComponent<Jalriren.UI.UnitInfoGameObject>().SetData(_rentalUnitVO, null);

            var iconGO = _unitInfoGO.FindDeep("UnitFaceIconSimple");
            // The cast reads the face icon texture from assetBundleNameToAssetMap under
            // face_icon_image_path, the key BuildLoadAsseBundleNameList adds to the load list.
            iconGO.GetComponent<UnitFaceIconNonLongTap>().Initialize(_rentalUnitVO, (UnityEngine.Texture2D)assetBundleNameToAssetMap[_rentalUnitVO.face_icon_image_path]);

            // Each value label is found by name inside its own parent, "Hp" or "Mp", so the two
            // are told apart.
            var hp = _unitInfoGO.FindDeep("Hp").FindDeep("HpValue");
            hp.GetComponent<UnityEngine.UI.Text>().text = _rentalUnitVO.max_hp.ToString();
            var mp = _unitInfoGO.FindDeep("Mp").FindDeep("MpValue");
            mp.GetComponent<UnityEngine.UI.Text>().text = _rentalUnitVO.max_mp.ToString();
        }

        public void OnClickApplicationButton()
        {
            // On success the confirm window's button goes to OnClickNextButton, so the player
            // continues the same way as when skipping the request; no failure handler is passed.
            App.proxy.friendProxy.SendOffer(_rentalUnitVO.player_id, () =>
            {
                WindowManager.OpenWithModal(ConfirmWindow.Build("確認", "フレンド申請を行いました", OnClickNextButton, "閉じる"), true);
            }, null);
        }

        public void OnClickNextButton()
        {
            // The inventory is reloaded before the scene change; the choice of follow-up window
            // happens inside its completion callback.
            App.proxy.inventoryProxy.LoadInventory(() =>
            {
                // An up_rank_num of 0 means no rank gained, so the new-area dialog opens; any
                // other value, such as 2, opens the rank-up window.
                if (_expeditionResultVO.up_rank_num == 0)
                {
                    LoadAreaListScene(() =>
                    {
                        SceneLoader.Instance.EnterOverlay();

                        _openNewAreaDialog();
                    });
                }
                else
                {
                    LoadAreaListScene(() =>
                    {
                        SceneLoader.Instance.EnterOverlay();

                        _openRankUpWindow();
                    });
                }
            });
        }

        /// <summary>
        /// Asks for the areas of the expedition's region; if at least one comes back it opens the
        /// area list titled with the region name. Otherwise it loads the world and opens the region
        /// list. The callback runs only after the chosen scene is filled.
        /// </summary>
        void LoadAreaListScene(Action onLoadSceneCallback)
        {
            App.proxy.fieldProxy.GetRegions(_expeditionResultVO.region_id, _expeditionResultVO.is_event, (List<AreaVO> areaVOList) =>
            {
                if (areaVOList.Count > 0)
                {
                    App.sceneLoader.LoadSceneAsync("SoloBattleAreaList", (scene) =>
                    {
                        var areaListScene = scene as SoloBattleAreaListScene;
                        areaListScene.SetHeaderTitle(_expeditionResultVO.region_name);
                        areaListScene.CreateAreaButtons(areaVOList, _expeditionResultVO.is_event);
                        onLoadSceneCallback();
                    });
                }
                else
                {
                    App.proxy.fieldProxy.LoadWorld(_expeditionResultVO.is_event, (List<RegionVO> regionVOList) =>
                    {
                        App.sceneLoader.LoadSceneAsync("SoloBattleRegionList", (scene) =>
                        {
                            var regionListScene = scene as SoloBattleRegionListScene;
                            regionListScene.CreateRegionButtons(regionVOList, _expeditionResultVO.is_event);
                            onLoadSceneCallback();
                        });
                    });
                }
            });
        }

        protected override void OnQuitCompleteLocal()
        {
            Dispose();
        }

        /// <summary>
        /// Must run before loading so the face icon is available when SetUnitInfo reads it on
        /// entry.
        /// </summary>
        public void BuildLoadAsseBundleNameList(UnitVO rentalUnitVO)
        {
            this.loadAssetBundleNameList.Add(rentalUnitVO.face_icon_image_path);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
