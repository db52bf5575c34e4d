/*
 * Builds and updates the row of skill buttons for one unit. Init walks the eight slot ids in a
 * fixed order and creates one ActionButton per slot: a working one for an ability that is set and
 * equip-usable, a masked one for any other ability found, or a blank one where no ability has that
 * id. Each frame at most one status marker shows, with berserker over stun over silence. The kept
 * button list lets callers shrink all icons or mask all but one ability.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.VO;

using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalriren.Battle.UI
{
    public class ActionPanel : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        // 装備スロット最大数
        private const int MAX_SLOT_NUM = 8;

        // ボタン移動
        private const float SWIPE_DISTANCE_THRESHOLD = 150f;

        [SerializeField]
        private GameObject buttonGroup;
        [SerializeField]
        private GameObject silenceGO;
        [SerializeField]
        private GameObject berserkerGO;
        [SerializeField]
        private GameObject stunGO;

        private PanelManager _panelManager;

        // パラメーター
        private UnitVO _unitVO;

        private List<ActionButton> _actionButtonList;

        private GoTweenConfig _slideInConfig;

        /// <summary>
        /// Slot ids in display order, 1 to 4 then 11 to 14; Init reads the first MAX_SLOT_NUM
        /// entries, so the list needs at least that many.
        /// </summary>
        List<int> slotIdList = new List<int>()
        {
            1, 2, 3, 4, 11, 12, 13, 14
        };

        private Vector2 moveVec = new Vector2();

        public UnitVO unitVO
        {
            get { return _unitVO; }
        }

        /// <summary>
        /// The list exists from construction, so the list-wide calls work even when Init returns
        /// early.
        /// </summary>
        public ActionPanel()
        {
            _actionButtonList = new List<ActionButton>();
        }

        private void Awake()
        {
            _slideInConfig = new GoTweenConfig();
            _slideInConfig.setEaseType(GoEaseType.CubicOut);
            // The tween config holds a point 200 units to the right of the position at Awake, with
            // cubic-out easing; later moves of the panel do not change it.
            _slideInConfig.localPosition(
                new Vector3(transform.localPosition.x + 200.0f, transform.localPosition.y, transform.localPosition.z), false);
        }
        
        public void Init(BattleUIManager a_battleUIManager, UnitVO a_unitVO)
        {
            _panelManager = a_battleUIManager.panelManager;
            _unitVO = a_unitVO;

            // A unit without an ability list gets no buttons, leaving the list empty so the
            // list-wide calls do nothing.
            if (_unitVO.active_abilities == null)
            {
                return;
            }

            _actionButtonList.Capacity = MAX_SLOT_NUM;
            // Exactly eight buttons are added in slot order, so a list position matches a slot
            // position; slot id 11 is the fifth button.
            for (int i = 0; i < MAX_SLOT_NUM; i++)
            {
                int index = slotIdList[i];
                ActiveAbilityVO activeAbilityVO = FindId(index);

                if (activeAbilityVO != null)
                {
                    // Any found ability still gets its icon; one that is not set or not
                    // equip-usable is built with equip=false, so it stays masked and shows the
                    // equipment warning.
                    if (activeAbilityVO.is_set && activeAbilityVO.equip_useable)
                    {
                        var aa = BuildActionButton(
                            a_battleUIManager,
                            this,
                            _unitVO,
                            activeAbilityVO,
                            a_battleUIManager.skillIcons);
                        _actionButtonList.Add(aa);
                    }
                    else
                    {
                        _actionButtonList.Add(BuildActionButton(
                            a_battleUIManager,
                            this,
                            _unitVO,
                            activeAbilityVO,
                            a_battleUIManager.skillIcons,
                            false));
                    }
                }
                else
                {
                    _actionButtonList.Add(BuildEmptyButton(a_battleUIManager, this));
                }
            }
        }

        private void OnDestroy()
        {
            if (_slideInConfig != null)
            {
                _slideInConfig.clearEvents();
                _slideInConfig = null;
            }
        }

        private void Update()
        {
            UpdateStatus(_unitVO);
        }

        private void UpdateStatus(UnitVO a_unitVO)
        {
            if (a_unitVO == null)
            {
                return;
            }

            // Only one marker shows at a time; a unit both stunned and silenced shows only the
            // stun marker.
            if (a_unitVO.hasBerserker)
            {
                berserkerGO.SetActive(true);
                silenceGO.SetActive(false);
                stunGO.SetActive(false);
            }
            else if (a_unitVO.hasStun)
            {
                berserkerGO.SetActive(false);
                silenceGO.SetActive(false);
                stunGO.SetActive(true);
            }
            else if (a_unitVO.hasSilence)
            {
                berserkerGO.SetActive(false);
                silenceGO.SetActive(true);
                stunGO.SetActive(false);
            }
            else
            {
                // With no status, markers are switched off only when currently on, avoiding
                // redundant SetActive calls each frame.
                if (berserkerGO.activeSelf)
                {
                    berserkerGO.SetActive(false);   
                }

                if (silenceGO.activeSelf)
                {
                    silenceGO.SetActive(false);   
                }

                if (stunGO.activeSelf)
                {
                    stunGO.SetActive(false);   
                }
            }
        }

        /// <summary>
        /// Returns the first ability whose index equals the slot id, or null when none matches.
        /// </summary>
        private ActiveAbilityVO FindId(int index)
        {
            foreach (var activeAbilityVO in _unitVO.active_abilities)
            {
                if (activeAbilityVO.index == index)
                {
                    return activeAbilityVO;
                }
            }
            return null;
        }

        private ActionButton BuildEmptyButton(BattleUIManager manager, ActionPanel a_actionPanel)
        {
            var prefab = manager.panelManager.prefabActionButton;
            var obj = Instantiate(prefab);
            var btn = obj.GetComponent<ActionButton>();
            // Parenting with worldPositionStays false keeps the prefab's local layout under
            // buttonGroup.
            btn.transform.SetParent(buttonGroup.transform, false);
            // Null unit and ability make Init build a blank, inert slot.
            btn.Init(manager, null, null, null, false);
            return btn;
        }

        public ActionButton BuildActionButton(
            BattleUIManager manager,
            ActionPanel a_actionPanel,
            UnitVO unitVO,
            ActiveAbilityVO activeAbilityVO,
            SkillIconAsset skillIcons,
            bool equip = true)
        {
            var prefab = manager.panelManager.prefabActionButton;
            var obj = Instantiate(prefab);
            var btn = obj.GetComponent<ActionButton>();
            btn.Init(manager, unitVO, activeAbilityVO, skillIcons, equip);
            btn.transform.SetParent(buttonGroup.transform, false);
            return btn;
        }

        public void Action()
        {
            
        }

        public void SlideIn()
        {
            Go.from(transform, 0.2f, _slideInConfig);
        }

        public void ShurinkIcons()
        {
            _actionButtonList.ForEach(btn => btn.ShurinkBtnSize());
        }

        public void MaskIcons(ActionButton exceptActionButton)
        {
            _actionButtonList.ForEach(btn =>
            {
                if (btn.activeAbilityVO == null)
                {
                    return;
                }

                // Buttons are compared by ability code, so every button sharing the excepted code
                // stays unmasked and blank slots are skipped; the excepted button must have an
                // ability or reading its code throws.
                if (btn.activeAbilityVO.code == exceptActionButton.activeAbilityVO.code)
                {
                    btn.maskEnable = false;
                }
                else
                {
                    btn.maskEnable = true;
                }
            });
        }

        public void RemoveMaskIcons()
        {
            // Clears the flag on every button, blank ones included; each button's overlays follow
            // on its next Update.
            _actionButtonList.ForEach(btn => btn.maskEnable = false);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }
    }
}
