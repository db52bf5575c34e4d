/*
 * Shows a full-screen, two-page detail view of one unit, and lets the player step through the rest
 * of the unit's list by swiping or with arrow buttons. Load queues the asset paths of the starting
 * unit, then hands over the unit, the list and a return callback. Each time the scene is entered,
 * the onBeforeEnter handler rebuilds both pages and the face images from assets looked up in
 * assetBundleNameToAssetMap. Switching units replaces _unitVO, redraws the text at once, and
 * starts three coroutines that fetch the chip, face and icon bundles and redraw those parts as
 * they arrive. _currentLoadEndNum counts those coroutines back up to LOAD_END_NUM, and any further
 * switch is ignored until it gets there.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.SwfMovieClip;
using Jalriren.Util;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.SceneController
{
    public class UnitDetailSceneController : SceneControllerBase
    {
        public override SceneControllerBase.DisplayType displayType
        {
            get { return SceneControllerBase.DisplayType.Fullscreen; }
        }

        const string _targetScene = "UnitDetail";
        public override string sceneName { get { return _targetScene; } }

        /// <summary>
        /// Number of completion signals one unit switch must collect before another switch is
        /// accepted: the face fade-in, the chip load and the icon load each add one.
        /// </summary>
        const int LOAD_END_NUM = 3;
        /// <summary>
        /// Units reachable by swiping. The list passed to Initialize replaces this one, so the
        /// caller's list is used as is.
        /// </summary>
        List<UnitVO> _unitVOList   = new List<UnitVO>();
        UnitVO _unitVO             = null;
        /// <summary>
        /// Position of _unitVO in _unitVOList. It is -1 when the list is empty or does not contain
        /// the unit, and SwitchUnit then does nothing.
        /// </summary>
        int    _currentUnitIndex   = 0;
        /// <summary>
        /// Starts full so the first swipe is accepted. SwitchUnit sets it to 0 and each finished
        /// switch coroutine adds one.
        /// </summary>
        int    _currentLoadEndNum  = LOAD_END_NUM;
        /// <summary>
        /// 0 means the first page is shown, 1 the second. OnClickPageButton toggles between them.
        /// </summary>
        int    _currentPage        = 0;

        /// <summary>
        /// Last page-change animation, kept so the next page change or leaving the scene can
        /// destroy it before anything else happens.
        /// </summary>
        GoTweenChain _pageMoveTween = null;

        /// <summary>
        /// The first callback queues the chip, face and icon paths of the starting unit. The second
        /// stores the unit, its list and the return callback. The paths queued here are the same
        /// keys that SetCharChip, SetFaceScene and SetActiveAbilities read from
        /// assetBundleNameToAssetMap.
        /// </summary>
        public static void Load(UnitVO unitVO, List<UnitVO> unitVOList, Action backButtonCallabck)
        {
            SceneLoader.Instance.LoadSceneAsync(_targetScene,
                (baseC) => {
                    var c = baseC as UnitDetailSceneController;
                    c.BuildLoadAsseBundleNameList(unitVO);
                },
                (baseC) => {
                    var c = baseC as UnitDetailSceneController;
                    c.Initialize(unitVO, unitVOList);
                    c.onReturnButtonClick = backButtonCallabck;
                },
                true);
        }

        public override string bgmName
        {
            get { return bgmContinued; }
        }

        [SerializeField] Swipe _swipe;
        [SerializeField] RectTransform _carouselContentRT;
        [SerializeField] GameObject _carouselScrollViewGO;
        [SerializeField] GameObject _unitChangeArrowsGO;

        [SerializeField] Text _pageChangeButtonText;

        [SerializeField] GameObject _page1GO;
        [SerializeField] GameObject _page2GO;

        [SerializeField] GameObject _unitFaceSceneGO;
        [SerializeField] GameObject _unitFaceSceneShadowGO;
        [SerializeField] GameObject _unitFaceViewSceneGO;

        [SerializeField] Jalriren.UI.DetailStatuses _detailStatuses;
        [SerializeField] GameObject _setPassiveAbilitiesListItemPrefab;
        [SerializeField] GameObject _setActiveAbilitiesListItemPrefab;

        [SerializeField] SkillIconAsset skillIconAsset;
        [SerializeField] Material _grayScaleMat;


        /// <summary>
        /// Wires navigation once. The onBeforeEnter handler then redraws everything on every entry,
        /// because the unit may differ from the one shown last time.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            _swipe.onSwipeRight = OnSwipeRight;
            _swipe.onSwipeLeft  = OnSwipeLeft;

            // The right arrow calls OnSwipeLeft, which moves to the next index, and the left arrow
            // calls OnSwipeRight, which moves to the previous one. Either way the arrow works like
            // a swipe in that direction.
            _unitChangeArrowsGO.FindDeep("RightArrow", false).GetComponent<Button>().onClick.AddListener(OnSwipeLeft);
            _unitChangeArrowsGO.FindDeep("LeftArrow", false).GetComponent<Button>().onClick.AddListener(OnSwipeRight);

            onBeforeEnter += (() => {
                UnityEngine.Debug.LogWarning("UnitDetailSceneController.onBeforeEnter called");
                mainGO.SetActive(true);
                returnButtonGO.SetActive(true);

                // Marks loading as complete so swiping works straight after entry. The assets for
                // the entry unit were queued through Load, not by the switch coroutines.
                _currentLoadEndNum = LOAD_END_NUM;
                // Leaves any zoomed face view from an earlier visit and clears its button
                // listeners.
                CloseUnitFace();
                UpdateData();
                SetCharChip();
                SetActiveAbilities();
                SetFaceScene();
                // With a single unit there is nothing to switch to, and SwitchUnit would refuse
                // anyway.
                _unitChangeArrowsGO.SetActive(_unitVOList.Count > 1);

                _currentPage = 0;
                // Always opens on the first page, with a near-zero duration so the page swap looks
                // instant.
                OnMovePage(_currentPage, 0.01f);
            });
        }

        public void Initialize(UnitVO unitVO, List<UnitVO> unitVOList)
        {
            UnityEngine.Debug.LogWarning("UnitDetailSceneController.Initialize called");
            _unitVO = unitVO;
            _unitVOList = unitVOList;

            // IndexOf gives -1 when unitVO is not in the list, which also turns off switching.
            if (unitVOList.Count > 0)
                _currentUnitIndex = _unitVOList.IndexOf(unitVO);
            else
                _currentUnitIndex = -1;
        }

        /// <summary>
        /// Redraws everything that needs no newly loaded asset: both pages' text and gauges, the
        /// equipped passive list, the lock toggle and the background. SwitchUnit calls it before
        /// the chip, face and icon assets of the new unit are loaded.
        /// </summary>
        public void UpdateData()
        {
            UpdatePage1();
            UpdatePage2();

            // 状態表示しか表示していない時ユニットロックボタンを非表示にする
            GameObject lockToggle = transform.FindDeep ("UnitLockToggle");
            // The lock toggle is hidden for the player's own unit and for units that are not
            // owned. Only the remaining units get a toggle bound to them.
            if (_unitVO.player_unit_flg || !_unitVO.isOwn) {
                lockToggle.SetActive (false);
            } else {
                lockToggle.SetActive (true);
                lockToggle.GetComponent<Jalriren.UI.UnitLockToggle> ().Initialize (_unitVO);
            }

            // プレイヤーユニットの場合はユニットバック→プレイヤーユニットバックに変更する
            GameObject backGroundsGO     = transform.FindDeep("BackGrounds", false);
            GameObject unitBackGO        = backGroundsGO.FindDeep("UnitBack");
            GameObject playerUnitBackGO  = backGroundsGO.FindDeep("PlayerUnitBack");
            // Exactly one of the two backgrounds is active: the player background for the player
            // unit and the unit background otherwise.
            unitBackGO.SetActive(!_unitVO.player_unit_flg);
            playerUnitBackGO.SetActive(_unitVO.player_unit_flg);
        }

        private void UpdatePage1()
        {
            SetBaseInfo();
            SetStatuses();
            SetDetailStatuses();

            // Both pages get the tap-to-return handler. UpdateData runs on every redraw, so the
            // handler is reset each time.
            SetScreenTapReturnButton(_page1GO);
        }

        private void UpdatePage2()
        {
            SetEquipments();
            SetPassiveAbilities();

            SetScreenTapReturnButton(_page2GO);
        }

        void SetBaseInfo()
        {
            var baseInfoGO = _page1GO.FindDeep("BaseInfo", false);
            var baseInfoGORect = baseInfoGO.GetComponent<Jalriren.UI.UnitInfoGameObject>();
            baseInfoGORect.SetData(_unitVO, null);
        }

        void SetEquipments()
        {
            GameObject equipmentsGO = _page2GO.FindDeep("Equipments", false);

            // Each slot shows the equipment name, or fixed placeholder text when that slot is
            // null.
            equipmentsGO.FindDeep("WeaponText", false).GetComponent<Text>().text = _unitVO.weapon == null ? "装備していません" : _unitVO.weapon.name;
            equipmentsGO.FindDeep("ArmorText", false).GetComponent<Text>().text  = _unitVO.armor == null ? "装備していません" : _unitVO.armor.name;
            equipmentsGO.FindDeep("LowerPartText", false).GetComponent<Text>().text = _unitVO.lower_part == null ? "装備していません" : _unitVO.lower_part.name;
            equipmentsGO.FindDeep("ShieldText", false).GetComponent<Text>().text = _unitVO.shield == null ? "装備していません" : _unitVO.shield.name;
            equipmentsGO.FindDeep("ArmText", false).GetComponent<Text>().text = _unitVO.arm == null ? "装備していません" : _unitVO.arm.name;
            equipmentsGO.FindDeep("AccessoryText", false).GetComponent<Text>().text = _unitVO.accessory == null ? "装備していません" : _unitVO.accessory.name;
        }

        /// <summary>
        /// Replaces the movie clip component on the chip object with a fresh one for the current
        /// unit. The asset under chip_path must already be in assetBundleNameToAssetMap.
        /// </summary>
        void SetCharChip()
        {
            // charChipGroupのMovieClipは1つしか無い筈
            GameObject charChipGroupGO = _page2GO.FindDeep("CharChip", false);
            // Removes whichever clip type the previous unit left behind, so the object never
            // carries both a heroine and a shikihime clip.
            Destroy(charChipGroupGO.FindDeep("MovieClip", false).GetComponent<ShikihimeMovieClip>());
            Destroy(charChipGroupGO.FindDeep("MovieClip", false).GetComponent<HeroineMovieClip>());
            Destroy(charChipGroupGO.FindDeep("MovieClip", false).GetComponent<CanvasSwfMovieClip>());

            // The player unit uses HeroineMovieClip and every other unit uses ShikihimeMovieClip.
            // Both start looping on the same label.
            if (_unitVO.player_unit_flg) {
                var heroineMC = charChipGroupGO.FindDeep("MovieClip", false).AddComponent<HeroineMovieClip>();
                var clipAsset = assetBundleNameToAssetMap[_unitVO.chip_path] as GameObject;
                heroineMC.Initialize(clipAsset.GetComponent<MovieClipAsset>());
                heroineMC.GotoAndPlay("stay_f", true);
            } else {
                var shikihimeMC = charChipGroupGO.FindDeep("MovieClip", false).AddComponent<ShikihimeMovieClip>();
                var clipAsset = assetBundleNameToAssetMap[_unitVO.chip_path] as GameObject;
                shikihimeMC.Initialize(clipAsset.GetComponent<MovieClipAsset>());
                shikihimeMC.GotoAndPlay("stay_f", true);
            }

            // The traveling marker is searched recursively and shown only when traveling is true.
            _page2GO.FindDeep("Traveling", true).SetActive(_unitVO.traveling == true);
        }

        void SetStatuses()
        {
            // ステータス表示
            _page1GO.FindDeep("HpValue", false).GetComponent<Text>().text = _unitVO.max_hp.ToString();
            // The HP and MP gauges are always full, since the values shown are the maxima.
            _page1GO.FindDeep("HpGauge", false).GetComponent<Image>().fillAmount = 1f;
            _page1GO.FindDeep("MpValue", false).GetComponent<Text>().text = _unitVO.max_mp.ToString();
            _page1GO.FindDeep("MpGauge", false).GetComponent<Image>().fillAmount = 1f;

            // 経験値表示
            _page1GO.FindDeep("ExpValue", false).GetComponent<Text>().text = _unitVO.exp.ToString() + "/" + _unitVO.next_exp;
            // Cast to float before dividing, so the result is not integer division. For example,
            // exp 30 and next_exp 120 give 0.25.
            _page1GO.FindDeep("ExpGauge", false).GetComponent<Image>().fillAmount = (float)_unitVO.exp / _unitVO.next_exp;

            // 功績表示
            _page1GO.FindDeep("MeritExpValue", false).GetComponent<Text>().text = Utils.ConvertIntegerToCommaString(_unitVO.merit_exp);

            // 説明文
            _page1GO.FindDeep("DescriptionText", false).GetComponent<Text>().text = _unitVO.description;
        }

        void SetDetailStatuses()
        {
            // The status widget keeps its own current display type, so a redraw does not reset it.
            _detailStatuses.Initialize(DetailStatusesVO.BuildDetailStatusesVOFromUnitVO(_unitVO), null, _detailStatuses.displayStatusType);
        }

        /// <summary>
        /// Clears the earlier face clones, then puts one copy of the face prefab in the main holder
        /// and one in the shadow holder. The zoom view takes the sprite straight from the prefab,
        /// so no third copy is made.
        /// </summary>
        void SetFaceScene()
        {
            foreach (Transform childTransform in _unitFaceSceneGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }

            foreach (Transform childTransform in _unitFaceSceneShadowGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }

            // The face prefab under face_scene_image_path must already be in
            // assetBundleNameToAssetMap.
            var gameObject                = assetBundleNameToAssetMap[_unitVO.face_scene_image_path] as GameObject;
            Transform faceSceneImageT     = UnityEngine.GameObject.Instantiate(gameObject).transform;
            faceSceneImageT.SetParent(_unitFaceSceneGO.transform, false);
            Transform faceSceneShadowImageT = UnityEngine.GameObject.Instantiate(gameObject).transform;
            faceSceneShadowImageT.SetParent(_unitFaceSceneShadowGO.transform, false);
            _unitFaceViewSceneGO.FindDeep("Image", false).GetComponent<Image>().sprite = gameObject.FindDeep("Image", false).GetComponent<Image>().sprite;
        }

        /// <summary>
        /// Rebuilds the passive list from scratch and shows the number of set passives against the
        /// unit's limit.
        /// </summary>
        void SetPassiveAbilities()
        {
            ClearPassiveAbilitiesList();

            GameObject passiveAbilitiesGO = _page2GO.FindDeep("PassiveAbilities", false);

            int setPassiveAbilitiesCount = 0;
            int maxPassiveAbilitiesCount = _unitVO.passive_limit_count;

            var passiveAbilities = _unitVO.passive_abilities;
            var allPassiveAbilities = Core.App.core.passiveAbilityVOs;
            // When the unit has a list, only entries that are set, owned by the unit, or belong to
            // the player unit get a row. OrderByDescending on is_set puts true before false, so
            // set entries come first.
            if (passiveAbilities != null) {
                // NOTICE: 全てのパッシブスキルが一覧に無かった場合はリビルド前のマスターデータだった可能性大なので
                //         マスターデータにあるパッシブスキルを一覧に付け足す
                foreach (var passiveAbilityVO in allPassiveAbilities) {
                    // Adds each master entry whose kind is missing from the unit's list, matching
                    // by kind. The entries go into the unit's own list, so a later call finds them
                    // present and adds nothing.
                    if (passiveAbilities.FirstOrDefault(a => a.kind == passiveAbilityVO.kind) != null) { continue; }
                    passiveAbilities.Add(passiveAbilityVO);
                }

                // 設定されているスキルを前に
                passiveAbilities.Where(a => a.is_set || a.unit_owner || _unitVO.player_unit_flg).OrderByDescending(passiveAbilityVO => passiveAbilityVO.is_set).ForEach((passiveAbilityVO) => {
                    Transform listItemT = UnityEngine.GameObject.Instantiate(_setPassiveAbilitiesListItemPrefab).transform;
                    listItemT.FindDeep("AbilityKindNameText", false).GetComponent<Text>().text          = passiveAbilityVO.kind_name;
                    listItemT.FindDeep("ExpGauge", false).FindDeep("Image", false).GetComponent<Image>().fillAmount = passiveAbilityVO.exp_fill_amount;
                    listItemT.FindDeep("LevelText", false).GetComponent<Text>().text                     = passiveAbilityVO.level_label;
                    listItemT.FindDeep("ExpText", false).GetComponent<Text>().text                       = passiveAbilityVO.rest_exp.ToString();

                    // Each row's long tap opens a tooltip for the entry captured by this lambda.
                    listItemT.GetComponent<LongTap>().onLongTap += (() => {
                        ToolTipManager.Open(PassiveAbilityToolTip.Build(passiveAbilityVO));
                    });

                    listItemT.SetParent(passiveAbilitiesGO.FindDeep("Content", false).transform, false);

                    // Set rows show the equipped background and icon. The others hide the equipped
                    // background instead. Only set rows count toward the limit display.
                    if (passiveAbilityVO.is_set) {
                        ++setPassiveAbilitiesCount;
                        listItemT.FindDeep("NotEquipBack").SetActive(false);
                        listItemT.FindDeep("EquippingIcon", true).SetActive(true);
                    }
                    else {
                        listItemT.FindDeep("EquipBack").SetActive(false);
                        listItemT.FindDeep("EquippingIcon", true).SetActive(false);
                    }
                });
            }

            var passiveNumValueGO = passiveAbilitiesGO.FindDeep("NumValue", false);
            // Shows set count over limit, for example 2/4. It stays 0/limit when the unit has no
            // passive list.
            passiveNumValueGO.GetComponent<Text>().text = setPassiveAbilitiesCount + "/" + maxPassiveAbilitiesCount;

            var passiveListGO = passiveAbilitiesGO.FindDeep("List", false).GetComponent<EventBubblingScrollRect>();
            // 1 is the top of a vertical ScrollRect, so the rebuilt list starts scrolled to the
            // top.
            passiveListGO.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Builds the skill and magic lists from the same active abilities, split by magic_flg. The
        /// icon textures must already be loaded, which is why LoadSkillIconAsync calls this only
        /// after its loads.
        /// </summary>
        void SetActiveAbilities()
        {
            ClearActiveAbilitiesList();

            GameObject skillAbilitiesGO  = _page2GO.FindDeep("SkillAbilities", false);
            GameObject magicAbilitiesGO  = _page2GO.FindDeep("MagicAbilities", false);

            int magicAbilityLimitCount   = _unitVO.magic_limit_count;
            int skillAbilityLimitCount   = _unitVO.skill_limit_count;
            int setMagicCount            = 0;
            int setSkillCount            = 0;
            // The second OrderByDescending re-sorts by whether the unit can set the ability. LINQ
            // ordering is stable, so among equal entries the earlier is_set order stays. The rows
            // end up with settable ones first, and set ones first within each group.
            if (_unitVO.active_abilities != null) {
                // 設定されているスキルを上に
                _unitVO.active_abilities.OrderByDescending(activeAbilityVO => activeAbilityVO.is_set).OrderByDescending(activeAbilityVO => _unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO)).ForEach((activeAbilityVO) => {
                    Transform listItemT         = UnityEngine.GameObject.Instantiate(_setActiveAbilitiesListItemPrefab).transform;
                    var       kindNameTextGO    = listItemT.FindDeep("AbilityKindNameText", false);
                    var       kindNameText      = kindNameTextGO.GetComponent<Text>();
                    kindNameText.text           = activeAbilityVO.kind_name;
                    listItemT.FindDeep("ExpGauge", false).FindDeep("Image", false).GetComponent<Image>().fillAmount = activeAbilityVO.exp_fill_amount;
                    listItemT.FindDeep("LevelText", false).GetComponent<Text>().text = activeAbilityVO.level_label;
                    listItemT.FindDeep("ExpText", false).GetComponent<Text>().text   = activeAbilityVO.rest_exp.ToString();

                    var frame                  = listItemT.FindDeep("Frame", false).GetComponent<RawImage>();
                    // The frame comes from skillIconAsset and the icon from the loaded bundle
                    // under icon_image_path.
                    frame.texture              = this.skillIconAsset.GetFrame(activeAbilityVO);
                    var icon                   = listItemT.FindDeep("Icon", false).GetComponent<RawImage>();
                    icon.texture               = assetBundleNameToAssetMap[activeAbilityVO.icon_image_path] as Texture2D;

                    // Abilities the unit cannot set are greyed out: the name takes the material's
                    // colour, and the frame and icon take the material.
                    if (!_unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO)) {
                        kindNameText.color     = this._grayScaleMat.color;
                        frame.material         = this._grayScaleMat;
                        icon.material          = this._grayScaleMat;
                    }

                    if (activeAbilityVO.is_set) {
                        listItemT.FindDeep("NotEquipBack").SetActive(false);
                        listItemT.FindDeep("EquippingIcon", true).SetActive(true);
                    }
                    else {
                        listItemT.FindDeep("EquipBack").SetActive(false);
                        listItemT.FindDeep("EquippingIcon", true).SetActive(false);
                    }

                    listItemT.GetComponent<LongTap>().onLongTap += (() => {
                        ToolTipManager.Open(ActiveAbilityToolTip.Build(activeAbilityVO, true));
                    });
                    // Magic rows go to the magic list and all others to the skill list. Each set
                    // row adds to its own list's counter.
                    if (activeAbilityVO.magic_flg) {
                        listItemT.SetParent(magicAbilitiesGO.FindDeep("Content", false).transform, false);
                        if (activeAbilityVO.is_set) {
                            ++setMagicCount;
                        }
                    }
                    else {
                        listItemT.SetParent(skillAbilitiesGO.FindDeep("Content", false).transform, false);
                        if (activeAbilityVO.is_set) {
                            ++setSkillCount;
                        }
                    }
                });
            }

            var magicNumValueGO = magicAbilitiesGO.FindDeep("NumValue", false);
            // Each list shows its own set count over its own limit, for example 1/3 and 0/2.
            magicNumValueGO.GetComponent<Text>().text = setMagicCount + "/" + magicAbilityLimitCount;
            var skillNumValueGO = skillAbilitiesGO.FindDeep("NumValue", false);
            skillNumValueGO.GetComponent<Text>().text = setSkillCount + "/" + skillAbilityLimitCount;

            var skillListGO = skillAbilitiesGO.FindDeep("List", false).GetComponent<EventBubblingScrollRect>();
            var magicListGO = magicAbilitiesGO.FindDeep("List", false).GetComponent<EventBubblingScrollRect>();

            skillListGO.verticalNormalizedPosition = 1f;
            magicListGO.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// Hides the carousel, shows the large face image centred, and hides the return button
        /// graphic while zoomed.
        /// </summary>
        public void ZoomUnitFace()
        {
            _carouselScrollViewGO.SetActive(false);
            _unitFaceViewSceneGO.SetActive(true);
            returnButtonGO.GetComponent<Image> ().enabled = false;

            // 全画面表示にしたときのためにImageをいったん中央に
            _unitFaceViewSceneGO.FindDeep("Image", false).transform.localPosition = new Vector3(0f, 0f);
            // A listener is added on every zoom. CloseUnitFace removes them all, so they don't
            // pile up over repeated zooms.
            _unitFaceViewSceneGO.FindDeep("Button", false).GetComponent<Button>().onClick.AddListener(() => {
                CloseUnitFace();
            });
        }

        /// <summary>
        /// Restores the carousel and the return button graphic. The onBeforeEnter handler also
        /// calls this to reset the zoom state on entry.
        /// </summary>
        public void CloseUnitFace()
        {
            _carouselScrollViewGO.SetActive(true);
            _unitFaceViewSceneGO.SetActive(false);
            returnButtonGO.GetComponent<Image> ().enabled = true;
            _unitFaceViewSceneGO.FindDeep("Button", false).GetComponent<Button>().onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Steps the chip animation on each call: stay_f, then walk_f, then the win label, then
        /// back to stay_f. Stay and walk loop, and the win label plays once. If the current label
        /// is none of these, nothing changes.
        /// </summary>
        public void ChangeCharChipMovie()
        {
            if (_unitVO.player_unit_flg) {
                var charChipGroupGO  = _page2GO.FindDeep("CharChip", false);
                var clipAsset        = charChipGroupGO.FindDeep("MovieClip", false).GetComponent<HeroineMovieClip>();
                if (clipAsset.currentLabel == "stay_f") {
                    clipAsset.GotoAndPlay("walk_f", true);
                }
                else if (clipAsset.currentLabel == "walk_f") {
                    // For the player unit the win label carries the unit's job_code as a suffix.
                    // That same suffixed label is the one compared on the next call.
                    clipAsset.GotoAndPlay("win_f_" + _unitVO.job_code, false);
                }
                else if (clipAsset.currentLabel == "win_f_" + _unitVO.job_code) {
                    clipAsset.GotoAndPlay("stay_f", true);
                }
            }
            else {
                var charChipGroupGO  = _page2GO.FindDeep("CharChip", false);
                var clipAsset        = charChipGroupGO.FindDeep("MovieClip", false).GetComponent<ShikihimeMovieClip>();
                if (clipAsset.currentLabel == "stay_f") {
                    clipAsset.GotoAndPlay("walk_f", true);
                }
                else if (clipAsset.currentLabel == "walk_f") {
                    clipAsset.GotoAndPlay("win_f", false);
                }
                else if (clipAsset.currentLabel == "win_f") {
                    clipAsset.GotoAndPlay("stay_f", true);
                }
            }
        }

        /// <summary>
        /// Clears earlier listeners first, so redrawing the page many times leaves exactly one
        /// handler.
        /// </summary>
        public void SetScreenTapReturnButton(GameObject go)
        {
            go.FindDeep("ScreenTapReturnButton", false).GetComponent<Button>().onClick.RemoveAllListeners();
            go.FindDeep("ScreenTapReturnButton", false).GetComponent<Button>().onClick.AddListener(() => {
                // The callback given to Load takes priority. The default one runs only when that
                // callback is null.
                if (onReturnButtonClick != null) {
                    onReturnButtonClick ();
                } else if (onReturnButtonClickDefault != null) {
                    onReturnButtonClickDefault ();
                }
            });
        }

        /// <summary>
        /// Queues every path the first draw reads from assetBundleNameToAssetMap: the chip, the
        /// face scene and each active ability icon. With no active abilities, only the two unit
        /// paths are queued.
        /// </summary>
        public void BuildLoadAsseBundleNameList(UnitVO unitVO)
        {
            loadAssetBundleNameList.Add(unitVO.chip_path);
            loadAssetBundleNameList.Add(unitVO.face_scene_image_path);

            // NOTICE: 装備を外した場合スキルを持たなくなるがスキルはスキルキャッシュにキャッシュされているので問題ない
            if (unitVO.active_abilities != null) {
                unitVO.active_abilities.ForEach((activeAbilityVO) => {
                    loadAssetBundleNameList.Add(activeAbilityVO.icon_image_path);
                });
            }
        }

        /// <summary>
        /// Swiping right moves to the previous unit in the list.
        /// </summary>
        public void OnSwipeRight()
        {
            SwitchUnit(true);
        }

        /// <summary>
        /// Swiping left moves to the next unit in the list.
        /// </summary>
        public void OnSwipeLeft()
        {
            SwitchUnit(false);
        }

        /// <summary>
        /// Moves to the neighbouring unit, wrapping at both ends. It redraws the text at once and
        /// starts the three coroutines that bring the counter back to LOAD_END_NUM.
        /// </summary>
        private void SwitchUnit(bool isRight)
        {
            // A switch still in progress blocks a new one, so the coroutines of two switches never
            // run together.
            if (_currentLoadEndNum < LOAD_END_NUM)  { return; }
            if (_currentUnitIndex < 0)              { return; }
            if (_unitVOList == null)                { return; }
            if (_unitVOList.Count <= 1)             { return; }

            if (isRight) {
                // Adding Count before subtracting keeps the value non-negative. With 5 units and
                // index 0, right gives (0+5-1)%5 = 4, and from index 4, left gives (4+1)%5 = 0.
                _currentUnitIndex = (_currentUnitIndex + _unitVOList.Count - 1) % _unitVOList.Count;
            }
            else {
                _currentUnitIndex = (_currentUnitIndex + 1) % _unitVOList.Count;
            }

            // Reset before the coroutines start. Each of them adds exactly one when it finishes.
            _currentLoadEndNum = 0;
            _unitVO = _unitVOList[_currentUnitIndex];
            UpdateData();
            // The face animation runs alongside the chip and icon loads. Only the fade-in adds to
            // the counter.
            StartCoroutine(SwitchFaceScene(0.15f, isRight));
            StartCoroutine(LoadCharChipAsync(_unitVO));
            StartCoroutine(LoadSkillIconAsync(_unitVO));
        }

        /// <summary>
        /// Runs in order: the old face slides out, the new face asset is loaded and placed, then
        /// the new face slides in.
        /// </summary>
        private IEnumerator SwitchFaceScene(float duration, bool isRight)
        {
            yield return StartCoroutine(FadeOutUnitFaceScene(duration, isRight));
            yield return StartCoroutine(LoadFaceSceneAsync(_unitVO));
            yield return StartCoroutine(FadeInUnitFaceScene(duration, isRight));
        }

        /// <summary>
        /// Places both layers off-screen on the side opposite to where FadeOutUnitFaceScene sent
        /// them, then tweens them to their rest positions. At rest the face sits at (-150, -100) at
        /// full alpha and the shadow at (-100, -50) at 0.3 alpha.
        /// </summary>
        private IEnumerator FadeInUnitFaceScene(float duration, bool isRight)
        {
            // After a right swipe the face enters from the left (-450) and the shadow from the
            // right (200). A left swipe mirrors this.
            if (isRight) {
                (_unitFaceSceneGO.transform as RectTransform).anchoredPosition = new Vector2(-450f, -100f);
                (_unitFaceSceneShadowGO.transform as RectTransform).anchoredPosition = new Vector2(200f, -50f);
            }
            else {
                (_unitFaceSceneGO.transform as RectTransform).anchoredPosition = new Vector2(150f, -100f);
                (_unitFaceSceneShadowGO.transform as RectTransform).anchoredPosition = new Vector2(-400f, -50f);
            }

            var posConfig1 = new GoTweenConfig();
            posConfig1.vector2Prop("anchoredPosition", new Vector2(-150f, -100f));
            Go.to(_unitFaceSceneGO.transform as RectTransform, duration, posConfig1);

            var alphaConfig1 = new GoTweenConfig();
            alphaConfig1.floatProp("alpha", 1f);
            Go.to(_unitFaceSceneGO.GetComponent<CanvasGroup>(), duration, alphaConfig1);

            var posConfig2 = new GoTweenConfig();
            posConfig2.vector2Prop("anchoredPosition", new Vector2(-100f, -50f));
            Go.to(_unitFaceSceneShadowGO.transform as RectTransform, duration, posConfig2);

            var alphaConfig2 = new GoTweenConfig();
            alphaConfig2.floatProp("alpha", 0.3f);
            Go.to(_unitFaceSceneShadowGO.GetComponent<CanvasGroup>(), duration, alphaConfig2);

            yield return new WaitForSeconds(duration);
            // Waits out the tween time, then adds this coroutine's share of the switch counter.
            _currentLoadEndNum++;
        }

        /// <summary>
        /// Slides the face and shadow out in opposite directions while fading both to zero. After a
        /// right swipe the face goes right to 150 and the shadow left to -400.
        /// </summary>
        private IEnumerator FadeOutUnitFaceScene(float duration, bool isRight)
        {
            var posConfig = new GoTweenConfig();
            if (isRight) {
                posConfig.vector2Prop("anchoredPosition", new Vector2(150f, -100f));
            }
            else {
                posConfig.vector2Prop("anchoredPosition", new Vector2(-450f, -100f));
            }
            Go.to(_unitFaceSceneGO.transform as RectTransform, duration, posConfig);

            var alphaConfig = new GoTweenConfig();
            alphaConfig.floatProp("alpha", 0f);
            Go.to(_unitFaceSceneGO.GetComponent<CanvasGroup>(), duration, alphaConfig);

            var posConfig2 = new GoTweenConfig();
            if (isRight) {
                posConfig2.vector2Prop("anchoredPosition", new Vector2(-400f, -50f));
            }
            else {
                posConfig2.vector2Prop("anchoredPosition", new Vector2(200f, -50f));
            }
            Go.to (_unitFaceSceneShadowGO.transform as RectTransform, duration, posConfig2);

            var alphaConfig2 = new GoTweenConfig();
            alphaConfig2.easeType = GoEaseType.CubicOut;
            alphaConfig2.floatProp("alpha", 0f);
            Go.to(_unitFaceSceneShadowGO.GetComponent<CanvasGroup>(), duration, alphaConfig2);

            // Only waits here. The counter is raised by the fade-in, after the new face is in
            // place.
            yield return new WaitForSeconds(duration);
        }

        private IEnumerator LoadFaceSceneAsync(UnitVO unitVO)
        {
            // SetFaceScene runs only when the asset is found, or is already in the map.
            yield return LoadAssetBundleAsync(unitVO.face_scene_image_path, SetFaceScene);
        }

        private IEnumerator LoadCharChipAsync(UnitVO unitVO)
        {
            yield return LoadAssetBundleAsync(unitVO.chip_path, SetCharChip);
            // Adds to the counter even when the bundle was not found, so switching is not held up
            // by a missing chip.
            ++_currentLoadEndNum;
        }

        private IEnumerator LoadSkillIconAsync(UnitVO unitVO)
        {
            // A unit with no active abilities ends here without adding to the counter.
            if (unitVO.active_abilities == null)  { yield break; }

            // Icons are loaded one after another. The lists are rebuilt only after all of them are
            // in the map, because SetActiveAbilities reads each icon from it.
            foreach (var activeAbilityVO in unitVO.active_abilities) {
                yield return LoadAssetBundleAsync(activeAbilityVO.icon_image_path);
            }

            // スキル情報は表示用テクスチャのキャッシュが終わってから更新する
            SetActiveAbilities();
            ++_currentLoadEndNum;
        }


        /// <summary>
        /// Makes sure the asset for path is in assetBundleNameToAssetMap, then runs the callback. A
        /// path already in the map skips loading and calls back at once. A path with no bundle
        /// entry only logs an error and never calls back.
        /// </summary>
        private IEnumerator LoadAssetBundleAsync(string path, Action onLoadEndCallback = null)
        {
            // ロード済みならロードはスキップ
            if (!(assetBundleNameToAssetMap.Keys as IEnumerable<string>).Contains(path))  {
                AssetBundleVO assetBundleVO;
                if (AssetBundleManager.FindVO(path, out assetBundleVO)) {
                    AssetBundleLoadAssetOperation op = AssetBundleManager.LoadAssetAsync(assetBundleVO);
                    yield return StartCoroutine(op);

                    if (op.IsDone() == true) {
                        var asset = op.GetAsset();
                        // Checked again after the yield, since another coroutine may have stored
                        // the same path while this one waited. The first stored asset is kept.
                        if (!(assetBundleNameToAssetMap.Keys as IEnumerable<string>).Contains(path)) {
                            assetBundleNameToAssetMap[path] = asset;
                        }

                        // The callback runs only when the operation reports done.
                        if (onLoadEndCallback != null) {
                            onLoadEndCallback();
                        }
                    }

                    // The bundle is unloaded once the asset is taken from it. The asset stays
                    // reachable through the map.
                    AssetBundleManager.UnloadAssetBundle(assetBundleVO.asset_bundle_name);  // 今のうちに開放しておかないと削除されない
                }
                else {
                    UnityEngine.Debug.LogError("not found asset bundle: " + path);
                }
            }
            else {
                if (onLoadEndCallback != null) {
                    onLoadEndCallback();
                }
            }
        }

        /// <summary>
        /// Undoes what entering built: the face clones, both ability lists, the visible root and
        /// return button, and any running page animation.
        /// </summary>
        protected override void OnQuitCompleteLocal()
        {
            foreach (Transform childTransform in _unitFaceSceneGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }

            foreach (Transform childTransform in _unitFaceSceneShadowGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }

            ClearActiveAbilitiesList();
            ClearPassiveAbilitiesList();

            mainGO.SetActive(false);
            returnButtonGO.SetActive(false);

            if (_pageMoveTween != null) {
                _pageMoveTween.destroy();
            }

            // Called last, after all the cleanup above.
            base.Dispose();
        }

        public void OnClickPageButton()
        {
            // Toggles between 0 and 1: page 0 becomes 1, and page 1 becomes 0.
            _currentPage = (_currentPage + 1) % 2;
            OnMovePage(_currentPage, 0.125f);
        }

        /// <summary>
        /// Squashes the outgoing page to zero width and deactivates it, then grows the incoming
        /// page back to full scale. The label shows page + 1, so page 1 is shown as 2/2.
        /// </summary>
        public void OnMovePage(int page, float duration)
        {
            _pageChangeButtonText.text = "ページ:" + (page + 1) + "/2";

            RectTransform inPage = null, outPage = null;

            // 一時的に表示してスケール値を取得できるように
            _page1GO.SetActive(true);
            _page2GO.SetActive(true);

            if (page == 0) {
                inPage  = _page1GO.transform as RectTransform;
                outPage = _page2GO.transform as RectTransform;
            } else {
                inPage  = _page2GO.transform as RectTransform;
                outPage = _page1GO.transform as RectTransform;
            }

            var posConfig1 = new GoTweenConfig();
            posConfig1.setEaseType(GoEaseType.CubicIn);
            posConfig1.vector3Prop("localScale", new Vector3(0f, 1f, 1f));
            // The outgoing page is deactivated only when its squash tween completes, so it stays
            // visible while it shrinks.
            GoTween tween1 = Go.to(outPage, duration, posConfig1);
            tween1.setOnCompleteHandler(t => {
                outPage.gameObject.SetActive(false);
            });

            var posConfig2 = new GoTweenConfig();
            posConfig2.setEaseType(GoEaseType.CubicOut);
            posConfig2.vector3Prop("localScale", new Vector3(1f, 1f, 1f));
            GoTween tween2 = Go.to(inPage, duration, posConfig2);

            // Destroys the chain of an earlier page change that may still be running, so two
            // chains never animate the same pages.
            if (_pageMoveTween != null) {
                _pageMoveTween.destroy();
            }

            // The chain is set to run the outgoing tween first and the incoming tween second.
            _pageMoveTween = new GoTweenChain();
            _pageMoveTween.append(tween1);
            _pageMoveTween.append(tween2);

            _pageMoveTween.play();
        }

        /// <summary>
        /// Removes every row from both the skill and the magic content, so a rebuild never adds
        /// rows on top of old ones.
        /// </summary>
        void ClearActiveAbilitiesList()
        {
            var skillAbilitiesGO = _page2GO.FindDeep("SkillAbilities", false);
            var skillContentGO   = skillAbilitiesGO.FindDeep("Content", false);
            foreach (Transform childTransform in skillContentGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }

            var magicAbilitiesGO = _page2GO.FindDeep("MagicAbilities", false);
            var magicContentGO   = magicAbilitiesGO.FindDeep("Content", false);
            foreach (Transform childTransform in magicContentGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }
        }

        /// <summary>
        /// Removes every row from the passive content before SetPassiveAbilities rebuilds it.
        /// </summary>
        void ClearPassiveAbilitiesList()
        {
            var passiveAbilitiesGO = _page2GO.FindDeep("PassiveAbilities", false);
            var passiveContentGO   = passiveAbilitiesGO.FindDeep("Content", false);
            foreach (Transform childTransform in passiveContentGO.transform) {
                GameObject.Destroy(childTransform.gameObject);
            }
        }
    }

}
