/*
 * Shows a picker of target buttons for a BattleTarget, ordered by where each target stands on
 * screen, and suspends the target manager while it is open. Hide undoes this: it resumes the
 * target manager, restores the tab menus, hides the mask and skill info, and disposes every
 * button.
 */
using System.Linq;
using Jalriren.Battle.Unit;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class AdditonalSelector : MonoBehaviour
    {
        public BattleUIManager battleUIManager;
        public Button cancelButton;
        public TargetSelectButton[] buttonList;

        private BattleTarget _battleTarget;

        public void Show(BattleTarget a_battletarget, UnitVO a_invokeUnitVO)
        {
            battleUIManager.targetManager.Suspend();

            Debug.logger.Log("[AddtionalSelector.Show] called");
            gameObject.SetActive(true);

            _battleTarget = a_battletarget;
            var list = _battleTarget.GetTargetList();

            var listWithCode = list.Select(low =>
            {
                // 対象の敵の位置を特定する indexが小さい方が画面左であること
                int location = 99;
                var allyUnitVO = low.allyUnitVO;
                // The party is looked up by player id first, then by battle index; if both fail
                // the target keeps location 99 and sorts after any target with a lower position
                // index.
                var battlePartyVO = BattlePartyVO.FindByPlayerId(allyUnitVO.player_id);
                if (battlePartyVO == null)
                {
                    battlePartyVO = BattlePartyVO.FindByBattleIndex(allyUnitVO.battle_index);
                    if (battlePartyVO == null)
                    {
                        return new { low, location };
                    }
                }

                // current_party_index is treated as 1-based, so index 1 asks for position slot 0.
                location = BattleUnitManager.GetPositionIndex(battlePartyVO, allyUnitVO.current_party_index - 1);
                return new { low, location };
            });
            // OrderBy is stable, so targets with the same location keep the order GetTargetList
            // returned.
            var targetLowList = listWithCode.OrderBy(i => i.location)
            .Select(i => i.low)
            .ToList();

            var buttonTotal = buttonList.Length;
            var targetCount = targetLowList.Count;

            // Buttons past the target count are hidden and extra targets get no button; with five
            // buttons and three targets, the first three are filled and the last two hidden.
            for (int i = 0; i < buttonTotal; i++)
            {
                var button = buttonList[i];

                if (i < targetCount)
                {
                    button.gameObject.SetActive(true);
                    button.Init(battleUIManager.panelManager, battleUIManager.faceIcons, targetLowList[i], a_invokeUnitVO);
                    continue;
                }
                else
                {
                    button.gameObject.SetActive(false);
                }
            }
        }

        public void Hide()
        {
            battleUIManager.targetManager.Resume();

            gameObject.SetActive(false);
            _battleTarget = null;
            battleUIManager.ShowTabMenus();
            battleUIManager.HideTargetMask();
            battleUIManager.skillInfo.Hide();
            foreach (var button in buttonList)
            {
                button.Dispose();
            }
        }
    }
}
