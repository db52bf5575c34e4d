/*
 * Lets the player pick a material unit to compose into an already chosen base unit, supplying the
 * shared unit list scene with a return path, a tap handler and per-icon disabling. A tap sends the
 * base unit and the tapped unit to the compose proxy's Confirm. Its callback loads BeforeCompose,
 * queuing asset bundle names for both units and the estimate before handing over the selection.
 * Leaving without a pick reloads BeforeCompose with only the base unit. baseUnitVO must be set
 * before icons are checked, because CheckAndSetIconDisable reads its id.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.SceneController
{
    public class ComposeMaterialUnitSelectSceneController : UnitListSceneController
    {
        private UnitVO _baseUnitVO;

        public UnitVO baseUnitVO
        {
            get { return _baseUnitVO; }
            set { _baseUnitVO = value; }
        }

        public override  string sceneName { get { return "ComposeMaterialUnitSelect"; } }

        public override string explainText {
            get {
                return string.Empty;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void SetReturnEvent()
        {
            // The first callback fills the next scene's asset bundle list and the second
            // initialises it, so the base unit is used in both; the two nulls mean no material or
            // estimate has been chosen yet.
            SceneLoader.Instance.LoadSceneAsync("BeforeCompose", controller => {
                var unitSelectController = controller as BeforeComposeSceneController;
                unitSelectController.BuildLoadAsseBundleNameList(_baseUnitVO, null, null);
            }, controller => {
                var unitSelectController = controller as BeforeComposeSceneController;
                unitSelectController.Initialize(_baseUnitVO);
            });
        }

        protected override void SetOnClickEvent(UnitFaceIcon unitFaceIcon)
        {
            unitFaceIcon.onClick += delegate {
                // The closure captures this icon, so the material unit sent is whichever unit the
                // icon holds at tap time.
                App.proxy.composeProxy.Confirm(_baseUnitVO, unitFaceIcon.unitVO, (estimateUnitVO, meritExpBonus) => {
                    SceneLoader.Instance.LoadSceneAsync("BeforeCompose", controller => {
                        var baseUnitSelectController = controller as BeforeComposeSceneController;
                        baseUnitSelectController.BuildLoadAsseBundleNameList(_baseUnitVO, unitFaceIcon.unitVO, estimateUnitVO);
                        baseUnitSelectController.BuildLoadAsseBundleNameList(unitFaceIcon.unitVO, null, null);
                    }, controller => {
                        var baseUnitSelectController = controller as BeforeComposeSceneController;
                        baseUnitSelectController.AfterSelectMaterialUnitVO(unitFaceIcon.unitVO, estimateUnitVO);
                    });
                });
            };
        }

        protected override void CheckAndSetIconDisable(UnitFaceIcon unitFaceIcon)
        {
            // Clears any previous over-text first so a reused icon loses an old label; the first
            // matching branch wins, checking the base unit before travelling or returnable, party,
            // deletion lock and player unit states.
            unitFaceIcon.SetOverTextActive("", false, true);
            if (unitFaceIcon.unitVO.id == _baseUnitVO.id)
            {
                unitFaceIcon.SetOverTextActive("ベース式姫", true, false);
            }
            else if (unitFaceIcon.unitVO.traveling || unitFaceIcon.unitVO.returnable)
            {
                unitFaceIcon.SetOverTextActive("修行中", true, false);
            }
            else if (unitFaceIcon.unitVO.in_party)
            {
                unitFaceIcon.SetOverTextActive("討伐隊", true, false);
            }
            else if (unitFaceIcon.unitVO.deletion_lock)
            {
                unitFaceIcon.SetOverTextActive("ロック中", true, false);
            }
            else if (unitFaceIcon.unitVO.player_unit_flg)
            {
                unitFaceIcon.SetOverTextActive("主人公", true, false);
            }
        }
    }
}
