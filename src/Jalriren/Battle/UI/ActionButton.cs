/*
 * Shows one skill slot of a unit's action panel and turns touches on it into battle commands. Init
 * fills it either as a blank slot or from an ability; an ability without an equipped weapon stays
 * masked and gets no BattleTarget. Each frame Update works out, in a fixed order, why the ability
 * cannot be used, then colours the MP cost, advances the tap state machine, counts the recast down
 * and picks which overlays show. Pointer handlers drive the tap state: a short tap auto-targets, a
 * hold of 0.2 s opens target selection or the skill info, and a release on a blocked skill shows a
 * warning.
 */
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.UI.Com;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class ActionButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public RawImage frame;
        public RawImage icon;
        public Image maskImg;
        public RawImage targetKind;
        public Text mp;
        public RawImage equipImg;

        public Image flushImage;
        private BattleUIManager _battleUIManager;
        private PanelManager _panelManager;
        // パラメーター
        private UnitVO _unitVO;
        private ActiveAbilityVO _activeAbilityVO;
        private BattleTarget _battleTarget;
        private Texture2D _iconTexture;
        /// <summary>
        /// False only after Init was given equip=false for a real ability; it forces both overlays
        /// on and sends every press to the warning path.
        /// </summary>
        private bool hasWeapon = true;

        /// <summary>
        /// Set by ActionPanel.MaskIcons on every button except the ones sharing the excepted
        /// ability code; while true, UpdateMaskImg shows both overlays whatever the reason.
        /// </summary>
        public bool maskEnable = false;

        // タップ入力関連
        private const float SWIPE_DISTANCE_THRESHOLD = 150f;
        /// <summary>
        /// Seconds a press must last before a hold action fires; a release within this time counts
        /// as a tap.
        /// </summary>
        private const float TARGET_TIME_THRESHOLD = 0.2f;

        // タップ判定
        private TapState _state;

        private Vector2 moveVec = new Vector2();

        private const bool _dragStart = false;
        private bool _pointerDown = false;
        /// <summary>
        /// Time.time of the last pointer down, reset to 0 on release; both hold checks measure
        /// against it.
        /// </summary>
        private float _startTime;

        public UnitVO unitVO
        {
            get { return _unitVO; }
        }

        public ActiveAbilityVO activeAbilityVO
        {
            get { return _activeAbilityVO; }
        }

        /// <summary>
        /// Called once per slot by ActionPanel. A null ability builds a blank slot that never gets
        /// a BattleTarget, so ConfirmInteractable reports Disable for it on every frame.
        /// </summary>
        public void Init(BattleUIManager manager, UnitVO a_unitVO, ActiveAbilityVO a_activeAbilityVO, SkillIconAsset skillIcons, bool equip)
        {
            _battleUIManager = manager;
            _panelManager = manager.panelManager;

            _unitVO = a_unitVO;
            _activeAbilityVO = a_activeAbilityVO;

            if (_activeAbilityVO == null)
            {
                InitEmptyButton();
            }
            else
            {
                _activeAbilityVO.Reset();
                // The flush overlay starts hidden for a real ability; CheckEquipment turns it back
                // on at full fill when there is no weapon.
                flushImage.gameObject.SetActive(false);

                InitButtonParts();
                CheckEquipment(equip);
                InitActiveButton(skillIcons);
            }
        }

        private void InitActiveButton(SkillIconAsset skillIcons)
        {
            // The icon is looked up by path among the loaded battle assets; if it is missing, only
            // an error is logged and the button is not activated here, but frame, MP cost and
            // target kind are still set.
            string key = Core.AssetBundle.AssetBundlePaths.skill_icon_path + _activeAbilityVO.icon_name;
            Texture2D texture = BattleAssets.Instance.GetAsset<Texture2D>(key);
            if (texture)
            {
                _iconTexture = texture;
                icon.texture = _iconTexture;
                gameObject.SetActive(true);
            }
            else
            {
                Debug.logger.LogError("Error", "[ActionButton.Init] not found skill icon:" + key);
            }
            frame.texture = skillIcons.GetFrame(_activeAbilityVO);
            mp.text = _activeAbilityVO.mp.ToString();
            targetKind.texture = skillIcons.GetTargetKind(_activeAbilityVO);
        }
        
        private void InitEmptyButton()
        {
            frame.gameObject.SetActive(false);
            mp.gameObject.SetActive(false);
            targetKind.gameObject.SetActive(false);
            flushImage.gameObject.SetActive(false);
            flushImage.fillAmount = 0.0f;
            maskImg.gameObject.SetActive(false);
        }

        private void InitButtonParts()
        {
            frame.gameObject.SetActive(true);
            mp.gameObject.SetActive(true);
            targetKind.gameObject.SetActive(true);
        }

        private void CheckEquipment(bool equip)
        {
            if (equip)
            {
                hasWeapon = true;
                // Only an equipped ability gets a BattleTarget; without one ConfirmInteractable
                // returns Disable, so the button can never be used.
                _battleTarget = new BattleTarget(_battleUIManager, _activeAbilityVO, null, _unitVO);
            }
            else
            {
                hasWeapon = false;
                InitNoEquipButton();
            }
        }

        private void InitNoEquipButton()
        {
            maskImg.gameObject.SetActive(true);
            flushImage.gameObject.SetActive(true);
            flushImage.fillAmount = 1.0f;
            equipImg.gameObject.SetActive(true);
        }

        public void Dispose()
        {
            _iconTexture = null;
            _activeAbilityVO = null;
            _unitVO = null;
            _battleTarget = null;
            _battleUIManager = null;
            _panelManager = null;
        }

        private void Update()
        {
            // The reason is computed once per frame and shared by the steps below, so colour, tap
            // handling and overlays agree.
            NoUseReason reason = ConfirmInteractable(_battleTarget, _unitVO, _activeAbilityVO);
            UpdateMpStatus(reason);
            UpdateTapState(reason);
            // Example: recast_sec 10 and left_msec 4500 gives time 4 and a fill of 0.4, so the
            // fill drops in whole-second steps; a null ability returns 0 and never reaches the
            // division.
            int time = UpdateRecastTime(_activeAbilityVO);
            if (time == 0)
            {
                flushImage.fillAmount = 0;
            }
            else
            {
                flushImage.fillAmount = (float)(time) / (float)(_activeAbilityVO.recast_sec);
            }
            
            UpdateMaskImg(reason);
        }

        private void UpdateMpStatus(NoUseReason reason)
        {
            if (_unitVO == null)
            {
                return;
            }

            if (_activeAbilityVO == null)
            {
                return;
            }

            // Red for too little MP wins over every other reason, even those ConfirmInteractable
            // checks first; white only when fully usable, grey otherwise.
            if (_unitVO.real_mp < _activeAbilityVO.mp)
            {
                mp.color = Color.red;
            }
            else if (reason == NoUseReason.Enable)
            {
                mp.color = Color.white;
            }
            else
            {
                mp.color = Color.gray;   
            }
        }

        private void UpdateTapState(NoUseReason reason)
        {
            switch (_state)
            {
                case TapState.None:
                    break;
                case TapState.AutoTarget:
                    AutoTarget();
                    _state = TapState.None;
                    break;
                case TapState.Swiping:
                    break;
                case TapState.SelectTarget:
                    // The hold fires once: after 0.2 s with the pointer still down, target
                    // selection opens and the state moves to Selecting, which just waits for
                    // release.
                    if (_pointerDown && (Time.time - _startTime >= TARGET_TIME_THRESHOLD))
                    {
                        Debug.logger.LogWarning("Warning", "SelectTarget");
                        SelectTarget(reason);
                        _state = TapState.Selecting;
                    }
                    break;
                case TapState.Selecting:
                    break;
                case TapState.WaitToShowExp:
                    if (_pointerDown && (Time.time - _startTime >= TARGET_TIME_THRESHOLD))
                    {
                        ShowExp();
                        _state = TapState.ShowExp;
                    }
                    break;
                case TapState.ShowExp:
                    break;
                case TapState.TurnBack:
                    // Snaps the parent RectTransform back to x = 0 while keeping its y, then
                    // returns to idle.
                    var rect = transform.parent.GetComponent<RectTransform>();
                    rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
                    _state = TapState.None;
                    break;
                default:
                    Debug.logger.LogError("Error", "[ActionButton.UpdateTapState] _state is unknown");
                    break;
            }
        }

        private int UpdateRecastTime(ActiveAbilityVO a_activeAbilityVO)
        {
            if (a_activeAbilityVO == null)
            {
                return 0;
            }

            // The countdown is stored on the ability object itself and this button decrements it
            // by the frame's elapsed milliseconds (deltaTime 0.016 takes off 16), clamped at 0.
            a_activeAbilityVO.left_msec -= Mathf.FloorToInt(Time.deltaTime * 1000);
            if (a_activeAbilityVO.left_msec < 0)
            {
                a_activeAbilityVO.left_msec = 0;
            }

            if (a_activeAbilityVO.left_msec == 0)
            {
                return 0;
            }
            // Whole seconds left, rounded down: 999 ms returns 0, so the fill shows empty while
            // ConfirmInteractable still reports WaitRecast.
            return Mathf.FloorToInt(a_activeAbilityVO.left_msec / 1000f);
        }

        private enum NoUseReason
        {
            Enable,
            AlreadySelected,
            TargetStatus,
            HasSilence,
            HasStun,
            HasBerserker,
            NotEnoughMp,
            WaitRecast,
            NotEquipment,
            Disable,
        }

        /// <summary>
        /// The order decides which reason wins when several apply: missing parts, target state, an
        /// already chosen action, silence (only for magic), stun, berserker, MP, then recast.
        /// NotEquipment never comes from here; unequipped buttons have no BattleTarget and get
        /// Disable.
        /// </summary>
        private NoUseReason ConfirmInteractable(BattleTarget a_battleTarget, UnitVO a_unitVO, ActiveAbilityVO a_activeAbilityVO)
        {
            if (a_battleTarget == null)
            {
                return NoUseReason.Disable;
            }

            if (a_unitVO == null)
            {
                return NoUseReason.Disable;
            }

            if (a_activeAbilityVO == null)
            {
                return NoUseReason.Disable;
            }

            if (!a_battleTarget.IsEnable())
            {
                return NoUseReason.TargetStatus;
            }

            if (a_unitVO.action_inquiry)
            {
                return NoUseReason.AlreadySelected;
            }

            if (a_unitVO.hasSilence && a_activeAbilityVO.magic_flg)
            {
                return NoUseReason.HasSilence;
            }

            if (a_unitVO.hasStun)
            {
                return NoUseReason.HasStun;
            }

            if (a_unitVO.hasBerserker)
            {
                return NoUseReason.HasBerserker;
            }

            if (a_unitVO.real_mp < a_activeAbilityVO.mp)
            {
                return NoUseReason.NotEnoughMp;
            }

            if (a_activeAbilityVO.left_msec > 0)
            {
                return NoUseReason.WaitRecast;
            }
            return NoUseReason.Enable;
        }

        /// <summary>
        /// Only WaitRecast shows the recast flush without the mask; maskEnable and a missing weapon
        /// then override any reason by showing both.
        /// </summary>
        private void UpdateMaskImg(NoUseReason reason)
        {
            if (reason == NoUseReason.Enable)
            {
                flushImage.gameObject.SetActive(false);
                maskImg.gameObject.SetActive(false);
            }
            else if (reason == NoUseReason.AlreadySelected)
            {
                flushImage.gameObject.SetActive(false);
                maskImg.gameObject.SetActive(true);
            }
            else if (reason == NoUseReason.WaitRecast)
            {
                flushImage.gameObject.SetActive(true);
                maskImg.gameObject.SetActive(false);
            }
            else if (reason == NoUseReason.NotEnoughMp)
            {
                flushImage.gameObject.SetActive(false);
                maskImg.gameObject.SetActive(true);
            }
            else
            {
                flushImage.gameObject.SetActive(false);
                maskImg.gameObject.SetActive(true);
            }

            if (maskEnable)
            {
                flushImage.gameObject.SetActive(true);
                maskImg.gameObject.SetActive(true);
            }

            if (!hasWeapon)
            {
                flushImage.gameObject.SetActive(true);
                maskImg.gameObject.SetActive(true);
            }
        }

        public void ShurinkBtnSize()
        {
            gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        }

        public void ExpandBtnSize()
        {
            gameObject.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// A quick tap hands the ability to the target selector to cast at an automatically chosen
        /// target.
        /// </summary>
        private void AutoTarget()
        {
            if (_panelManager == null)
            {
                return;
            }

            _panelManager.targetSelector.CastActionToAutoTarget(_battleTarget, _unitVO);
        }

        private void ShowExp()
        {
            if (_panelManager == null)
            {
                return;
            }

            if (_activeAbilityVO == null)
            {
                return;
            }

            _panelManager.ShowSKillInfo(_unitVO, _activeAbilityVO, _iconTexture);
        }

        private void SelectTarget(NoUseReason reason)
        {
            if (_panelManager == null)
            {
                return;
            }

            // The selector opens even for an unusable skill; the last argument tells it whether
            // casting is allowed, and the skill info and any warning show alongside.
            _panelManager.targetSelector.Show(_battleTarget, this, gameObject.transform.position, _unitVO, reason == NoUseReason.Enable);
            _panelManager.ShowSKillInfo(_unitVO, _activeAbilityVO, _iconTexture);
            ShowWarning(reason);
        }

        private void ShowWarning(NoUseReason reason)
        {
            if (_battleUIManager == null)
            {
                return;
            }

            // The warning text component is read from the BattleUIManager's GameObject; without it
            // no warning is shown.
            var smokeText = _battleUIManager.GetComponent<SmokeText>();
            if (smokeText == null)
            {
                return;
            }

            // Only these five reasons have a message; Enable, AlreadySelected, TargetStatus,
            // WaitRecast and Disable show nothing.
            switch (reason)
            {
                case NoUseReason.NotEquipment:
                    smokeText.Show("武器を装備していないため\n技・術が使用できません", null, true);
                    break;
                case NoUseReason.HasSilence:
                    smokeText.Show("沈黙状態のため\n術が使用できません", null, true);
                    break;
                case NoUseReason.HasStun:
                    smokeText.Show("硬直(スタン)状態のため\n技・術が使用できません", null, true);
                    break;
                case NoUseReason.HasBerserker:
                    smokeText.Show("狂戦士発動中のため\n技・術が使用できません", null, true);
                    break;
                case NoUseReason.NotEnoughMp:
                    smokeText.Show("MPが足りないため\n技・術が使用できません", null, true);
                    break;
                default:
                    break;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _pointerDown = true;
            _startTime = Time.time;
            // The choice reads the overlays left by the previous Update: a visible flush (recast,
            // masked) or a visible mask means a hold only shows skill info, and only a fully clear
            // button starts target selection and shrinks.
            if (hasWeapon)
            {
                if (flushImage.gameObject.activeSelf)
                {
                    _state = TapState.WaitToShowExp;
                }
                else if (!maskImg.gameObject.activeSelf)
                {
                    _state = TapState.SelectTarget;
                    ShurinkBtnSize();
                }
                else
                {
                    _state = TapState.WaitToShowExp;
                }
            }
            else
            {
                _state = TapState.WaitToShowExp;
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A press that could only show info ends with a warning: unequipped buttons always get
            // the equipment message, others the reason current at release.
            if (_state == TapState.WaitToShowExp)
            {
                if (!hasWeapon)
                {
                    ShowWarning(NoUseReason.NotEquipment);
                }
                else
                {
                    var reason = ConfirmInteractable(_battleTarget, _unitVO, _activeAbilityVO);
                    ShowWarning(reason);
                }
            }

            if (_panelManager != null)
            {
                // The target selector receives the state as it stood at release, before it is
                // reset below.
                _panelManager.targetSelector.OnPointerUpActionButton(_state);
            }

            if (_state == TapState.Swiping)
            {
            }
            else if (_state == TapState.WaitToShowExp)
            {
                _state = TapState.None;
            }
            else if (_state == TapState.ShowExp)
            {
                _state = TapState.None;
            }
            else
            {
                // Release after a target-selection press: within 0.2 s and with a movement vector
                // of length at most 50 it becomes AutoTarget, which the next Update carries out;
                // otherwise it returns to idle.
                if ((Time.time - _startTime) <= TARGET_TIME_THRESHOLD && (moveVec.magnitude <= 50.0f))
                {
                    _state = TapState.AutoTarget;
                }
                else
                {
                    _state = TapState.None;
                }
            }
            // Press data is cleared and the scale restored on every release, including for buttons
            // that never shrank.
            _pointerDown = false;
            _startTime = 0;
            ExpandBtnSize();
        }

        public enum TapState
        {
            None,
            AutoTarget,
            Swiping,
            SelectTarget,
            Selecting,
            WaitToShowExp,
            ShowExp,
            TurnBack
        }   
    }
}
