/*
 * Plays the experience reward sequence after a quest is completed and shows which party units
 * levelled up. LoadScene registers each unit's face images for loading, then passes the quest and
 * result to Initialize. Awake binds two reactive properties: one sets the x position of the exp
 * panel and the other sets the exp text. Before the scene enters, it fills the party slots. After
 * entering, StartTween chains a slide-in of the exp panel with a count-up of quest exp and each
 * unit's exp tween. _tweenState decides what taps do, and Dispose finishes any running chains and
 * clears the level-up log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Result;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{

    /// <summary>
    /// Scene controller for the "QuestResultExp" scene, shown fullscreen.
    /// </summary>
    public class QuestResultExpSceneController : SceneControllerBase
    {
        // SE
        [SerializeField]
        private SEContainer levelUpSE;

        /// <summary>
        /// Off-screen start x for the exp panel: the cut-in tweens from 640 to 0 and the cut-out
        /// from 0 to -640.
        /// </summary>
        private const float RIGHT_EDGE_ANCHORED_POS_X = 640f;

        public override string sceneName { get { return "QuestResultExp"; } }
        /// <summary>
        /// Reuses the base class's bgmContinued value instead of naming a track of its own.
        /// </summary>
        public override string bgmName { get { return bgmContinued; } }
        public override DisplayType displayType { get { return DisplayType.Fullscreen; } }

        [SerializeField]
        private GameObject _levelUpWindowPrefab;

        [SerializeField]
        private GameObject _learnedAbilitiesDialogPrefab;

        [SerializeField]
        private GameObject _onLevelUpTextsListItemPrefab;

        [SerializeField]
        private GameObject _onLevelUpScrollViewContentGO;

        [SerializeField]
        private Button _fullScreenButton;

        [SerializeField]
        private UnityEngine.UI.Text _questNameText;

        /// <summary>
        /// Party slots indexed by current_party_index - 1, so party index 1 is element 0; every
        /// element must carry an ExpeditionResultUnitsItem.
        /// </summary>
        [SerializeField]
        private GameObject[] _partyUnitGOs;

        [SerializeField]
        private RectTransform _expRT;

        [SerializeField]
        private Text _expText;

        [SerializeField]
        private GameObject _closeButton;

        private VO.QuestVO _questVO;
        private ExpeditionResultVO _expeditionResultVO;
        private SEContainer _seContainer;

        /// <summary>
        /// Holds only the slots that received a result unit; StartTween adds an exp tween for each
        /// one, and Dispose empties the list.
        /// </summary>
        private List<ExpeditionResultUnitsItem> _expeditionResultUnitsItemList = new List<ExpeditionResultUnitsItem>();

        private GoTweenChain _allTweenChain;
        private GoTweenChain _expCutinTweenChain;
        private GoTweenChain _expAddTweenChain;
        /// <summary>
        /// Defaults to EXP_CUTIN, the first enum value, until StartTween sets it.
        /// </summary>
        private TweenState _tweenState;
        /// <summary>
        /// Tweened through its "Value" property by the cut-in and cut-out tweens; the subscription
        /// in Awake copies it into _expRT.
        /// </summary>
        private ReactiveProperty<float> _expAnchoredPosX = new ReactiveProperty<float>();
        /// <summary>
        /// Counted up by CreateExpTween and mirrored into _expText; Dispose resets it to 0, so each
        /// showing counts from zero.
        /// </summary>
        private ReactiveProperty<int> _exp = new ReactiveProperty<int>(0);

        public static void LoadScene(VO.QuestVO questVO, ExpeditionResultVO resultVO)
        {
            // The first callback queues the face image names so they end up in
            // assetBundleNameToAssetMap; the second hands the quest and result to the controller.
            Core.SceneLoader.Instance.LoadSceneAsync("QuestResultExp", (scene) =>
            {
                var questResultExpSceneController = scene as QuestResultExpSceneController;
                questResultExpSceneController.BuildLoadAsseBundleNameList(resultVO);
            }, (scene) =>
            {
                var questResultExpSceneController = scene as QuestResultExpSceneController;
                questResultExpSceneController.Initialize(questVO, resultVO);
            }, true);
        }

        protected override void Awake()
        {
            base.Awake();
            _seContainer = GetComponent<SEContainer>();
            _fullScreenButton.onClick.AddListener(OnClick);

            // Only the x coordinate follows the property; the panel's current y is kept on each
            // change.
            this._expAnchoredPosX.Subscribe(a => {
                this._expRT.anchoredPosition = new Vector2(a, this._expRT.anchoredPosition.y);
            });

            this._exp.SubscribeToText(this._expText);

            // Reads _questVO and _expeditionResultVO, so Initialize must have run before the scene
            // enters.
            onBeforeEnter += () =>
            {
                _closeButton.SetActive(false);
                // Parks the panel off-screen so the cut-in starts from the right edge.
                _expAnchoredPosX.Value = RIGHT_EDGE_ANCHORED_POS_X;
                _questNameText.text = _questVO.title;
                SetPartyUnitInfo();
                // Starts loading passives with an empty callback; nothing here waits for it.
                App.proxy.passiveProxy.LoadPassives(() => { });
            };
            onEnterComplete += StartTween;
        }

        public void Initialize(VO.QuestVO questVO, ExpeditionResultVO expeditionResultVO)
        {
            _questVO = questVO;
            _expeditionResultVO = expeditionResultVO;
        }

        /// <summary>
        /// Binds each result unit to the slot at its party position, for example
        /// current_party_index 3 goes to element 2, and wires the click and level-up callbacks. The
        /// face paper texture comes from the asset map filled through BuildLoadAsseBundleNameList.
        /// </summary>
        private void SetPartyUnitInfo()
        {
            foreach (var unitVO in _expeditionResultVO.levelUpResultUnitVOs)
            {
                var partyUnitVO = unitVO.unitVO;
                var partyUnitVOItem = _partyUnitGOs[partyUnitVO.current_party_index - 1].GetComponent<ExpeditionResultUnitsItem>();
                _expeditionResultUnitsItemList.Add(partyUnitVOItem);
                partyUnitVOItem.SetVisibleUnitInfoWrapper(true);
                partyUnitVOItem.onClickCallBack = OnClickExpeditionResultUnitItemCallBack;
                partyUnitVOItem.onLevelUpCallBack = OnLevelUpCallBack;
                partyUnitVOItem.Initialize(unitVO, (Texture2D)assetBundleNameToAssetMap[partyUnitVO.face_paper_image_path]);
            }

            // パーティにいなかったらあんごうか
            foreach (var partyUnitItem in _partyUnitGOs.Select(go => go.GetComponent<ExpeditionResultUnitsItem>()))
            {
                if (partyUnitItem.levelUpResultUnitVO == null)
                {
                    partyUnitItem.SetVisibleUnitInfoWrapper(false);
                }
            }
        }

        public void BuildLoadAsseBundleNameList(ExpeditionResultVO expeditionResultVO)
        {
            foreach (var unitVO in expeditionResultVO.levelUpResultUnitVOs)
            {
                // Both images are queued: the face paper for the slot and the face icon for the
                // level-up window.
                this.loadAssetBundleNameList.Add(unitVO.unitVO.face_paper_image_path);
                this.loadAssetBundleNameList.Add(unitVO.unitVO.face_icon_image_path);
            }
        }

        /// <summary>
        /// Plays the level-up sound and appends one log entry holding msg to the scroll view;
        /// Dispose destroys these entries.
        /// </summary>
        public void OnLevelUpCallBack(string msg)
        {
            levelUpSE.PlaySE();
            var textsGO = Instantiate(this._onLevelUpTextsListItemPrefab);
            var text = textsGO.transform.FindDeep("Text", false).GetComponent<Text>();
            text.text = msg;

            // With worldPositionStays false, the entry takes its layout from the scroll content
            // and not from its spawn position.
            textsGO.transform.SetParent(this._onLevelUpScrollViewContentGO.transform, false);
        }


        /// <summary>
        /// Until the whole sequence has ended, a unit tap behaves like a screen tap. Afterwards it
        /// opens a modal LevelUpWindow with that unit's level-ups, stat differences, learned
        /// abilities and face icon.
        /// </summary>
        public void OnClickExpeditionResultUnitItemCallBack(LevelUpResultUnitVO levelUpResultUnitVO)
        {
            if (_tweenState != TweenState.ANIMATION_END)
            {
                this.OnClick();
                return;
            }
            var levelUpWindow = Instantiate(this._levelUpWindowPrefab).GetComponent<LevelUpWindow>();
            levelUpWindow.Initialize(
                levelUpResultUnitVO.unitVO,
                levelUpResultUnitVO.levelup_times,
                levelUpResultUnitVO.diffDetailsStatusesVO,
                levelUpResultUnitVO.learnedActiveAbilityVOs,
                levelUpResultUnitVO.learnedPassiveAbilityVOs,
                levelUpResultUnitVO.learnedHeroinePassiveAbilityVOs,
                (Texture2D)assetBundleNameToAssetMap[levelUpResultUnitVO.unitVO.face_icon_image_path]
            );
            WindowManager.OpenWithModal(levelUpWindow, true);
        }

        public void OnClick()
        {
            // Only EXP_CUTIN responds: completing the cut-in chain ends the slide early. Taps
            // during the exp count-up are ignored.
            switch (_tweenState)
            {
                case TweenState.EXP_CUTIN:
                    _expCutinTweenChain.complete();
                    break;
                default:
                    break;
            }
        }

        public void OnClickCloseButton()
        {
            // Returns to the quest scene for the quest's npc_code; does nothing once Dispose has
            // cleared _questVO.
            if (_questVO != null)
            {
                QuestSceneController.Load(_questVO.npc_code, null);
            }
        }

        /// <summary>
        /// Picks the first unit that is a player unit and levelled up at least once; later units
        /// are not checked. The dialog opens only if IsLearnedAbilities finds something to show.
        /// </summary>
        private void OpenLearnedAbilitiesDialog()
        {
            LevelUpResultUnitVO learnedAbilityUnitVO = null;
            foreach (var unitVO in _expeditionResultVO.levelUpResultUnitVOs)
            {
                if (unitVO.unitVO.player_unit_flg && unitVO.levelup_times > 0)
                {
                    learnedAbilityUnitVO = unitVO;
                    break;
                }
            }

            if (!this.IsLearnedAbilities(learnedAbilityUnitVO))
            {
                return;
            }

            var learnedAbilitiesDialog = LearnedAbilitiesDialog.Build(this._learnedAbilitiesDialogPrefab, learnedAbilityUnitVO);
            WindowManager.OpenWithModal(learnedAbilitiesDialog, true);
        }

        /// <summary>
        /// Counts non-null learned active and passive abilities, plus heroine passives that are
        /// non-null and whose kind exists in App.core.passiveAbilityVOs. Example: with no active or
        /// passive abilities and one heroine passive of a kind missing from that list, the count is
        /// 0 and the result is false.
        /// </summary>
        private bool IsLearnedAbilities(LevelUpResultUnitVO unitVO)
        {
            if (unitVO == null)
            {
                return false;
            }

            int count = 0;
            count += unitVO.learnedActiveAbilityVOs.FindAll(vo => vo != null).Count;
            count += unitVO.learnedPassiveAbilityVOs.FindAll(vo => vo != null).Count;

            // キャラクターのパッシブの場合は、ユニット固有のパッシブのみ処理する
            List<int> kinds = new List<int>();
            foreach (var ability in unitVO.learnedHeroinePassiveAbilityVOs)
            {
                if (ability == null || kinds.Contains(ability.kind))
                {
                    // たまにnullが混じる？
                    continue;
                }

                var paVO = App.core.passiveAbilityVOs.FirstOrDefault(a => a.kind == ability.kind);
                if (paVO == null)
                {
                    continue;
                }
                count++;
            }

            return count != 0;
        }

        protected override void OnQuitCompleteLocal()
        {
            Dispose();
        }

        public override void Dispose()
        {
            _questVO = null;
            _expeditionResultVO = null;
            _exp.Value = 0;

            // Only unfinished chains are completed and nulled; a chain already complete keeps its
            // reference.
            if (_allTweenChain != null && _allTweenChain.state != GoTweenState.Complete)
            {
                _allTweenChain.complete();
                _allTweenChain = null;
            }

            if (_expCutinTweenChain != null && _expCutinTweenChain.state != GoTweenState.Complete)
            {
                _expCutinTweenChain.complete();
                _expCutinTweenChain = null;
            }

            if (_expAddTweenChain != null && _expAddTweenChain.state != GoTweenState.Complete)
            {
                _expAddTweenChain.complete();
                _expAddTweenChain = null;
            }

            this._expeditionResultUnitsItemList.Clear();

            // Unity defers Destroy to the end of the frame, so destroying children while iterating
            // the transform does not disturb the loop.
            foreach(Transform child in this._onLevelUpScrollViewContentGO.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }

            base.Dispose();
        }

        private void StartTween()
        {
            // The master chain begins with a zero delay, then runs the cut-in chain and the exp
            // chain in sequence.
            this._allTweenChain = new GoTweenChain().appendDelay(0);
            this._tweenState = TweenState.EXP_CUTIN;
            this._expCutinTweenChain = new GoTweenChain();
            // The slide starts 0.2s into the flow and lasts 0.2s, then a 0.25s delay follows, so
            // the state becomes RANK_ADD about 0.65s after the start.
            this._expCutinTweenChain.append(
                new GoTweenFlow()
                .insert(0.2f, CreateCutInTween(_expAnchoredPosX)))
                .appendDelay(0.25f)
                .setOnCompleteHandler((tween) =>
                {
                    _tweenState = TweenState.RANK_ADD;
                });
            _allTweenChain.append(_expCutinTweenChain);

            this._expAddTweenChain = new GoTweenChain();
            // The quest exp count-up and every unit's exp tween start together at time 0 and run
            // in parallel.
            var flow = new GoTweenFlow().insert(0, CreateExpTween(_questVO.reward_exp));
            foreach(var item in this._expeditionResultUnitsItemList)
            {
                flow.insert(0, item.GetExpTween(1f));
            }

            // When the exp flow ends, unit taps start opening level-up windows, the close button
            // appears and the learned-abilities check runs.
            _expAddTweenChain.append(flow).setOnCompleteHandler((tween) =>
            {
                _tweenState = TweenState.ANIMATION_END;
                this._closeButton.SetActive(true);
                OpenLearnedAbilitiesDialog();
            });
            _allTweenChain.append(_expAddTweenChain);
            _allTweenChain.autoRemoveOnComplete = true;
            _allTweenChain.play();
        }
        /// <summary>
        /// Snaps the property to 640 first, so the 0.2s tween always starts from the right edge and
        /// ends at 0.
        /// </summary>
        private GoTween CreateCutInTween(ReactiveProperty<float> targetReactiveProperty)
        {
            targetReactiveProperty.Value = RIGHT_EDGE_ANCHORED_POS_X;
            GoTweenConfig config = new GoTweenConfig().floatProp("Value", 0);
            return new GoTween(targetReactiveProperty, 0.2f, config);
        }

        /// <summary>
        /// Mirror of the cut-in: snaps to 0, then tweens to -640 over 0.2s.
        /// </summary>
        private GoTween CreateCutOutTween(ReactiveProperty<float> targetReactiveProperty)
        {
            targetReactiveProperty.Value = 0;
            GoTweenConfig config = new GoTweenConfig().floatProp("Value", -RIGHT_EDGE_ANCHORED_POS_X);
            return new GoTween(targetReactiveProperty, 0.2f, config);
        }

        /// <summary>
        /// Counts _exp from its current value to toNum over 1s, for example 0 to 120. The scene's
        /// SEContainer sound plays when the tween initialises.
        /// </summary>
        private GoTween CreateExpTween(int toNum)
        {
            GoTweenConfig config = new GoTweenConfig().intProp("Value", toNum)
                .onInit((tween) =>
                {
                    _seContainer.PlaySE();
                });
            return new GoTween(_exp, 1f, config);
        }

        /// <summary>
        /// States advance in declaration order: cut-in, exp count-up, finished.
        /// </summary>
        private enum TweenState
        {
            EXP_CUTIN,
            RANK_ADD,
            ANIMATION_END,
        }
    }
}
