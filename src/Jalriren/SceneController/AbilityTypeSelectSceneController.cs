/*
 * Shows one unit's info and leads to its passive- and active-ability change scenes. LoadScene
 * opens the scene with the unit's face icon queued for asset loading and hands the unit to
 * Initialize. onBeforeEnter then fills the info panel from _unitVO and the loaded icon texture.
 * Long-tapping the icon opens the unit detail scene and afterwards loads this scene again; the
 * return button goes to PartyList.
 */
using Jalriren.Core;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Utility;
using Jalriren.UI;
using UnityEngine;

namespace Jalriren.SceneController
{
    public class AbilityTypeSelectSceneController : SceneControllerBase
    {
        #region serialized members
        #endregion serialized members

        #region public members

        public override string sceneName { get { return "AbilityTypeSelect"; } }

        #endregion public members

        #region private members
        GameObject _unitInfo;

        UnitVO _unitVO;

        #endregion private members

        #region public methods
        /// <summary>
        /// SetUnitInfo is registered on onBeforeEnter, so Initialize must have set _unitVO before
        /// the scene is entered.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _unitInfo = transform.FindDeep("UnitInfo", false);

            // The icon is searched for inside UnitInfo, so the long-tap handler is attached to
            // that one icon.
            GameObject unitFaceIconSimpleGO = _unitInfo.FindDeep ("UnitFaceIconSimple", false);
            
            // こだわりポイント：その式姫のステータス画面に飛べる導線を踏む
            unitFaceIconSimpleGO.GetComponent<LongTap>().onLongTap += OnLongTapUnitIcon;

            // シーン遷移準備完了を受け取ったあとのイベントを設定
            onBeforeEnter += () => {
                SetUnitInfo();
            };

            onReturnButtonClickDefault = () =>
            {
                // PartyList builds its asset bundle list from its party before it is entered.
                SceneLoader.Instance.LoadSceneAsync("PartyList", (controller) =>
                {
                    PartyListSceneController c = (PartyListSceneController) controller;
                    c.BuildLoadAsseBundleNameListFromParty();
                }, null, true);
            };
        }
        // アビリティタイプ選択に遷移する処理
        public static void LoadScene(UnitVO unitVO)
        {
            // The first callback queues the face icon path on the new controller; the second hands
            // it the unit.
            SceneLoader.Instance.LoadSceneAsync("AbilityTypeSelect", (c)=>
                {
                    AbilityTypeSelectSceneController controller = (AbilityTypeSelectSceneController)c;
                    controller.BuildLoadAsseBundleNameList(unitVO);
                }, 
                (c) =>
                {
                    AbilityTypeSelectSceneController controller = (AbilityTypeSelectSceneController) c;
                    controller.Initialize(unitVO);
                }, true);
            
        }
        public void Initialize(UnitVO unitVO)
        {
            _unitVO = unitVO;
        }

        // キャラクターの情報をセット
        void SetUnitInfo()
        {
            // The texture is looked up in assetBundleNameToAssetMap under face_icon_image_path,
            // the same path BuildLoadAsseBundleNameList queued, and cast to Texture2D.
            _unitInfo.GetComponent<UnitInfoGameObject>().SetData(_unitVO, (Texture2D)assetBundleNameToAssetMap[_unitVO.face_icon_image_path]);
             
             GameObject title = _unitInfo.FindDeep ("Label", false).FindDeep ("Text", false);
            
            var titleText = title.GetComponent<Text>();

               // player_unit_flg chooses between the two fixed title labels.
               if (_unitVO.player_unit_flg)
               {
                   titleText.text = "主人公";
               }
               else
               {
                   titleText.text = "式姫";
               }
        }

        // 式姫固有スキルボタンの押下時イベント
        public void OnClickPassiveAbilityButton()
        {
            // The unit is fetched again through the proxy before PassiveAbilityChange opens, and
            // this scene's name and App.core.unitVOs are passed along with it.
            App.proxy.unitProxy.LoadUnitSelf(_unitVO.id, () =>
            {
                SceneLoader.Instance.LoadSceneAsync(
                    "PassiveAbilityChange",
                    (controller) =>
                    {
                        PassiveAbilityChangeSceneController c = (PassiveAbilityChangeSceneController) controller;
                        c.BuildLoadAsseBundleNameList(_unitVO);
                    },
                    (controller) =>
                    {
                        PassiveAbilityChangeSceneController c = (PassiveAbilityChangeSceneController) controller;
                        c.Initialize(_unitVO, App.core.unitVOs, sceneName);
                    },
                    true);
            });
        }

        // 式姫アクティブスキルボタンの押下時イベント
        public void OnClickSkillButton()
        {
             // Gets the same unit, unit list and scene name as the passive-ability path, but
             // without fetching the unit again.
             ActiveAbilityChangeSceneController.LoadScene(_unitVO, App.core.unitVOs, sceneName);
        }


        #endregion public methods

        #region protected or private methods
        protected override void OnQuitCompleteLocal()
        {
            Dispose();
        }

        public void BuildLoadAsseBundleNameList(UnitVO unitVO)
        {
            loadAssetBundleNameList.Add(unitVO.face_icon_image_path);
        }

        void OnLongTapUnitIcon()
        {
            // Long taps do nothing until Initialize has supplied a unit.
            if (_unitVO == null)
            {
                return;
            }

            UnitDetailSceneController.Load(_unitVO, App.core.unitVOs, ()=>{

                // After the unit detail scene, this scene loads again with the same unit's icon
                // queued; its second callback returns without doing anything.
                SceneLoader.Instance.LoadSceneAsync(sceneName,
                    (c)=>
                    {
                        AbilityTypeSelectSceneController controller = (AbilityTypeSelectSceneController)c;
                        controller.BuildLoadAsseBundleNameList(_unitVO);
                    },
                    (controller) =>
                    {
                        return;
                    }, 
                    true
                );
            });
        }
        #endregion protected or private methods
    }
}
