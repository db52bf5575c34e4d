using System.Linq;
using Jalriren.Battle.Unit;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Battle.UI
{
    /// <summary>
    /// 行動の対象選び。短いタップは自動で対象を決めて行動指示を送り、長押しは候補の一覧 (AdditonalSelector) を出す。
    /// </summary>
    public class TargetSelector : MonoBehaviour
    {
        public AdditonalSelector additonalSelector;

        internal PanelManager panelManager;

        private ActionButton _actionButton;

        /// <summary>
        /// 自動で対象を決めて行動指示を送る: 敵対象は選択中の敵 (いなければ HP の最も低い敵)、
        /// 味方対象は減った HP の最も多い味方。
        /// </summary>
        public void CastActionToAutoTarget(BattleTarget a_battleTarget, UnitVO a_invoker)
        {
            if (a_battleTarget == null || a_invoker == null || !a_battleTarget.IsEnable())
            {
                return;
            }
            var candidates = a_battleTarget.GetTargetList();
            BattleTargetLow target = null;
            var targetManager = panelManager != null && panelManager.uiManager != null ? panelManager.uiManager.targetManager : null;
            if (a_battleTarget.activeAbilityVO.IsAllyTargetKind())
            {
                target = candidates.OrderByDescending(low => ((UnitVO)low.unitVOBase).max_hp - low.unitVOBase.battle_real_hp).FirstOrDefault();
            }
            else
            {
                var current = targetManager != null ? targetManager.currentTarget as EnemyBattleUnit : null;
                if (current != null)
                {
                    target = candidates.FirstOrDefault(low => low.unitVOBase.battle_index == current.unitVOBase.battle_index);
                }
                target = target ?? candidates.OrderBy(low => low.unitVOBase.battle_real_hp).FirstOrDefault();
            }
            if (target != null)
            {
                Select(target, a_invoker);
            }
        }

        /// <summary>候補の一覧を出す (使えないアビリティでも説明のために開くが、候補は出さない)。</summary>
        public void Show(BattleTarget a_battleTarget, ActionButton a_actionButton, Vector3 a_buttonPos, UnitVO a_invoker, bool a_usable)
        {
            _actionButton = a_actionButton;
            if (panelManager != null && panelManager.uiManager != null)
            {
                panelManager.uiManager.MaskIcons(a_actionButton);
            }
            if (a_usable && a_battleTarget != null && additonalSelector != null)
            {
                if (panelManager != null && panelManager.uiManager != null)
                {
                    additonalSelector.battleUIManager = panelManager.uiManager;
                }
                additonalSelector.transform.position = new Vector3(additonalSelector.transform.position.x, a_buttonPos.y, a_buttonPos.z);
                additonalSelector.Show(a_battleTarget, a_invoker);
            }
        }

        /// <summary>ボタンを離したとき: 一覧を出していなければ (短いタップ・説明表示) マスクを戻す。</summary>
        public void OnPointerUpActionButton(ActionButton.TapState a_stateAtPress)
        {
            if (a_stateAtPress == ActionButton.TapState.Selecting && additonalSelector != null && additonalSelector.gameObject.activeSelf)
            {
                return;
            }
            _actionButton = null;
            if (panelManager != null && panelManager.uiManager != null)
            {
                panelManager.uiManager.ShowTabMenus();
                panelManager.uiManager.HideTargetMask();
                if (panelManager.uiManager.skillInfo != null)
                {
                    panelManager.uiManager.skillInfo.Hide();
                }
            }
        }

        /// <summary>対象を決めて行動指示を送り、一覧を閉じる。</summary>
        public void Select(BattleTargetLow a_target, UnitVO a_invoker)
        {
            if (panelManager != null && panelManager.uiManager != null && panelManager.uiManager.targetManager != null)
            {
                panelManager.uiManager.targetManager.SetTarget(a_target);
            }
            if (BaseBattle.current != null)
            {
                BaseBattle.current.OrderAction(a_invoker, a_target.activeAbilityVO, a_target.unitVOBase.battle_index);
            }
            if (additonalSelector != null && additonalSelector.gameObject.activeSelf)
            {
                additonalSelector.Hide();
            }
            _actionButton = null;
        }
    }
}
