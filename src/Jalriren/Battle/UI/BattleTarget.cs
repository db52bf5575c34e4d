using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    /// <summary>
    /// あるユニットのあるアビリティの対象候補。味方対象なら生きている味方全員、敵対象なら生きている敵全員
    /// (battle_index 順)。fixedTarget があればそれだけ。
    /// </summary>
    public class BattleTarget
    {
        public readonly ActiveAbilityVO activeAbilityVO;
        public readonly UnitVO invoker;

        private readonly BattleUIManager _battleUIManager;
        private readonly BattleTargetLow _fixedTarget;

        public BattleTarget(BattleUIManager a_battleUIManager, ActiveAbilityVO a_activeAbilityVO, BattleTargetLow a_fixedTarget, UnitVO a_invoker)
        {
            _battleUIManager = a_battleUIManager;
            activeAbilityVO = a_activeAbilityVO;
            _fixedTarget = a_fixedTarget;
            invoker = a_invoker;
        }

        /// <summary>対象になれる候補が1つでもあるか。</summary>
        public bool IsEnable()
        {
            return GetTargetList().Count > 0;
        }

        public List<BattleTargetLow> GetTargetList()
        {
            if (_fixedTarget != null)
            {
                return _fixedTarget.unitVOBase.alive ? new List<BattleTargetLow> { _fixedTarget } : new List<BattleTargetLow>();
            }
            var battleVO = App.core.currentBattleVO;
            if (battleVO == null)
            {
                return new List<BattleTargetLow>();
            }
            if (activeAbilityVO.IsAllyTargetKind())
            {
                return battleVO.battle_partyVOs
                    .Where(party => party.InBattle())
                    .SelectMany(party => party.unitVOs)
                    .Where(unitVO => unitVO.alive)
                    .OrderBy(unitVO => unitVO.battle_index)
                    .Select(unitVO => new BattleTargetLow(activeAbilityVO, unitVO, unitVO))
                    .ToList();
            }
            if (battleVO.enemy_unitVOs == null)
            {
                return new List<BattleTargetLow>();
            }
            return battleVO.enemy_unitVOs
                .Where(enemy => enemy.alive)
                .OrderBy(enemy => enemy.battle_index)
                .Select(enemy => new BattleTargetLow(activeAbilityVO, enemy, invoker))
                .ToList();
        }
    }

    /// <summary>
    /// 対象一覧のボタン1つ: 顔と名前。押すとその対象に行動指示を送る。
    /// </summary>
    public class TargetSelectButton : MonoBehaviour
    {
        public RawImage face;
        public Text nameText;
        public Button button;

        private PanelManager _panelManager;
        private BattleTargetLow _target;
        private UnitVO _invoker;

        public void Init(PanelManager a_panelManager, FaceIcons a_faceIcons, BattleTargetLow a_target, UnitVO a_invoker)
        {
            _panelManager = a_panelManager;
            _target = a_target;
            _invoker = a_invoker;
            nameText.text = a_target.unitVOBase.name;
            face.texture = a_faceIcons != null ? a_faceIcons.Get(a_target.unitVOBase) : null;
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            if (_panelManager == null || _target == null)
            {
                return;
            }
            _panelManager.targetSelector.Select(_target, _invoker);
        }

        public void Dispose()
        {
            button.onClick.RemoveAllListeners();
            face.texture = null;
            _panelManager = null;
            _target = null;
            _invoker = null;
        }
    }
}
