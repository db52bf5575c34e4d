/*
 * Drives the party list screen, which shows five parties of four unit slots each, lets the player
 * page between them, and sends taps on a slot to other scenes. The static Load fetches the parties
 * from the server, opens the scene, queues asset bundle names and then calls Initialize, which
 * picks the starting party. onBeforeEnter then draws every party through SetParty, which fills
 * each slot via SetUnitData and SetCharChipData. Slot buttons are wired once in Awake with fixed
 * party and slot numbers, and most handlers read the slot's unit back from its PartyUnitInfo
 * component. Paging away from a party with a repeated job code or fewer than two units is refused
 * with a dialog.
 */
using Jalriren.Core;
using Jalriren.MessagePack;
using Jalriren.SwfMovieClip;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.WebAPI;
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{

    /// <summary>
    /// パーティーリストシーンコントローラ
    /// </summary>
    public class PartyListSceneController : SceneControllerBase
    {
        /// <summary>
        /// Number of parties. It bounds the loops in Awake and SetParty and sizes the job code
        /// array in IsDuplicateJobCode.
        /// </summary>
        public const int MAX_PARTY_NUM = 5;
        /// <summary>
        /// Slots per party, so each row of _unitGOs holds this many slot objects.
        /// </summary>
        public const int MAX_MY_UNIT_NUM = 4;
        /// <summary>
        /// Slot that OnClickPartyUnit ignores, so the unit shown there cannot be swapped from this
        /// screen.
        /// </summary>
        public const int PLAYER_UNIT_INDEX = 0;
        /// <summary>
        /// Compared against slot indices in Awake and OnClickPartyUnit.
        /// </summary>
        public const int RENTAL_UNIT_INDEX = 4;

        /// <summary>
        /// Jumps to the current party on entry and slides back to the previous party after a page
        /// change is refused.
        /// </summary>
        [SerializeField]
        CarouselRect _partyCarouselRect;
        /// <summary>
        /// Reports the newly shown party page to OnSelectedPartyChangedCallBack. The callback is
        /// registered in onBeforeEnter and cleared in Dispose.
        /// </summary>
        [SerializeField]
        UIIndicator _uiIndicator;
        /// <summary>
        /// 現在編成中のパーティーインデックス
        /// </summary>
        int _currentItemIndex;

        /// <summary>
        /// パーティー１の強制固定フラグ
        /// </summary>
        bool _firstPartyFoceFixed;

        /// <summary>
        /// シーン名
        /// </summary>
        public override string sceneName { get { return "PartyList"; } }

        /// <summary>
        /// 説明文
        /// </summary>
        public override string explainText { get { return string.Empty; }  }

        /// <summary>
        /// SetParty appends one list of unit ids per party, in party order 0 to 4.
        /// </summary>
        List<List<int>> _inPartyUnitIds = new List<List<int>>();

        /// <summary>
        /// パーティー情報
        /// </summary>
        private List<PartyVO> _partyVOList = new List<PartyVO>();

        /// <summary>
        /// パーティーリストの表示を遅延させるためキャッシュ
        /// </summary>
        public List<PartyVO> partyVOList { 
            // Replaces the whole cache. Initialize and the support unit update write it, and
            // SetParty, GetSelectPartyVO and the scene transitions read it.
            set { _partyVOList = value; }
            get { return _partyVOList; }
        }
        /// <summary>
        /// Indexed as [party][slot] and filled once in Awake. Slot 0 holds the "Unit2" object, 1
        /// holds "Unit3", 2 holds "Unit1" and 3 holds "Unit4", so slot numbers do not match the
        /// object names.
        /// </summary>
        public List<GameObject[]> _unitGOs = new List<GameObject[]>();

        /// <summary>
        /// パーティー変更前のパーティーインデックス
        /// </summary>
        int _oldCurrentItemIndex = -1;

        /// <summary>
        /// Builds _unitGOs and wires every slot button. Everything that indexes _unitGOs depends on
        /// this having run first.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            // Each Party node is searched only under its own InnerScrollView. If a node is
            // missing, the .transform access in the next loop fails.
            var party01 = transform.FindDeep("InnerScrollView1", false).FindDeep("Party1");
            var party02 = transform.FindDeep("InnerScrollView2", false).FindDeep("Party2");
            var party03 = transform.FindDeep("InnerScrollView3", false).FindDeep("Party3");
            var party04 = transform.FindDeep("InnerScrollView4", false).FindDeep("Party4");
            var party05 = transform.FindDeep("InnerScrollView5", false).FindDeep("Party5");

            GameObject[] party = { party01, party02, party03, party04, party05 };

            for (var i = 0; i < MAX_PARTY_NUM; i++)
            {
                // The slot order here fixes what every slot index in this class refers to.
                // GetUnitVOListInParty also returns units in this order.
                GameObject[] unit = { party[i].transform.FindDeep("Unit2"),
                                      party[i].transform.FindDeep("Unit3"),
                                      party[i].transform.FindDeep("Unit1"),
                                      party[i].transform.FindDeep("Unit4") };

                _unitGOs.Add(unit);
            }

            for (var partyIndex = 0; partyIndex < MAX_PARTY_NUM; partyIndex++)
            {
                for (var unitIndex = 0; unitIndex < MAX_MY_UNIT_NUM; unitIndex++)
                {
                    // The for-loop variables are shared across iterations. Without these
                    // per-iteration copies, every listener would receive the values the loops end
                    // with, 5 and 4.
                    var setPartyIndex = partyIndex;
                    var setUnitIndex = unitIndex;
                    GameObject partyUnitGO = _unitGOs[setPartyIndex][setUnitIndex].FindDeep("PartyUnit");

                    partyUnitGO.GetComponent<Button>()
                                .onClick
                                .AddListener(() => { OnClickPartyUnit(setPartyIndex, setUnitIndex); });

                    // A long tap opens the unit detail scene, while a plain click goes to unit
                    // selection.
                    partyUnitGO.GetComponent<LongTap>()
                               .onLongTap += () => { OnLongTapPartyUnit(setPartyIndex, setUnitIndex); };

                    _unitGOs[setPartyIndex][setUnitIndex].FindDeep("EquipButton", false)
                                                         .GetComponent<Button>()
                                                         .onClick
                                                         .AddListener(() => { OnClickEquipButton(setPartyIndex, setUnitIndex); });

                    _unitGOs[setPartyIndex][setUnitIndex].FindDeep("SkillButton", false)
                                                         .GetComponent<Button>()
                                                         .onClick
                                                         .AddListener(() => { OnClickActiveAbilityButton(setPartyIndex, setUnitIndex); });

                    _unitGOs[setPartyIndex][setUnitIndex].FindDeep("AbilityButton", false)
                                                         .GetComponent<Button>()
                                                         .onClick
                                                         .AddListener(() => { OnClickPassiveAbilityButton(setPartyIndex, setUnitIndex); });
                    _unitGOs[setPartyIndex][setUnitIndex].FindDeep("CharChip", false)
                                                         .GetComponent<Button>()
                                                         .onClick
                                                         .AddListener(() => { OnClickCharChip(setPartyIndex, setUnitIndex); });
                    if (setUnitIndex != RENTAL_UNIT_INDEX)
                    {
                        _unitGOs[setPartyIndex][setUnitIndex].FindDeep("SupportUnitButton")
                                                             .GetComponent<Button>()
                                                             .onClick
                                                             .AddListener(() => { OnClickSupportUnitButton(setPartyIndex, setUnitIndex); });
                    }
                }
            }

            // Runs on every entry. It binds the menu buttons, positions the carousel on
            // _currentItemIndex, which Initialize set, and draws all parties.
            this.onBeforeEnter += () =>
            {
                // メニューボタンへのアクションアクションをセットする
                SceneLoader.Instance.SetOnClickMainMenuButtonAction(OnClickHomeButton);
                SceneLoader.Instance.SetOnClickItemMenuButtonAction(OnClickItemButton);
                SceneLoader.Instance.SetOnClickUnitMenuButtonAction(OnClickUnitButton);
                SceneLoader.Instance.SetOnClickSchoolMenuButtonAction(OnClickSchoolButton);
                SceneLoader.Instance.SetOnClickShopMenuButtonAction(OnClickShopButton);
                SceneLoader.Instance.SetOnClickSummonMenuButtonAction(OnClickSummonButton);
                SceneLoader.Instance.SetOnClickHeroineMenuButtonAction(OnClickHeroineButton);
                // CarouselRectを現在のパーティー上にセットする
                _partyCarouselRect.SetForceIndexPosition(_currentItemIndex);
                // Must run after Initialize has filled partyVOList, because SetParty looks up each
                // party by its index.
                SetParty();
                // パーティー変更時のコールバック
                if (_uiIndicator.onChangeCurrentPage == null)
                {
                    // Assigned only when empty, so re-entering without Dispose keeps a single
                    // handler.
                    _uiIndicator.onChangeCurrentPage = OnSelectedPartyChangedCallBack;
                }

                // OnSelectedPartyChangedCallBack ignores page changes until this flag is set.
                // Nothing shown here resets it.
                if (!_firstPartyFoceFixed)
                {
                    _firstPartyFoceFixed = true;
                }

                if (App.core.playerVO.is_tutorial)
                {
                    // During the tutorial the overlay is entered here.
                    SceneLoader.Instance.EnterOverlay();
                }
            };

            // シーン遷移する際のメニューボタンからのコールバックを解除する
            this.onBeforeQuit += () =>
            {
                // Clears the shared menu actions so the menu buttons stop routing into this
                // controller after it quits.
                SceneLoader.Instance.SetOnClickMainMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickItemMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickUnitMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickSchoolMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickShopMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickSummonMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickHeroineMenuButtonAction(null);
            };

            // 戻るボタン押下時の挙動をセットする
            this.onReturnButtonClickDefault = OnClickBackButton;
        }

        public static void Load()
        {
            // Party data is fetched before the scene loads, so the list is ready when Initialize
            // runs.
            App.proxy.unitProxy.LoadSelfPartyUnitsInfo((List<PartyVO> PartyVOList) =>
            {
                SceneLoader.Instance.LoadSceneAsync("PartyList",
                    (controller) =>
                    {
                        var partyListController = (controller as PartyListSceneController);
                        // Queues the chip and face image bundles of units flagged in_party, which
                        // SetUnitData and SetCharChipData later read from
                        // assetBundleNameToAssetMap.
                        partyListController.BuildLoadAsseBundleNameList();
                    },
                    (controller) =>
                    {
                        var partyListController = (controller as PartyListSceneController);
                        // Passing -1 makes Initialize pick the party flagged current.
                        partyListController.Initialize(PartyVOList, -1);
                    });
            });
        }

        #region ボタン押下時の処理

        /// <summary>
        /// 戻るボタン押下時コールバック
        /// </summary>
        void OnClickBackButton()
        {
            // The selected party index is saved first, and the UnitMenu scene opens only from the
            // save callback.
            UpdateCurrentParty(() => {
                SceneLoader.Instance.LoadSceneAsync("UnitMenu");
            });
        }

        /// <summary>
        /// ホームボタン押下時コールバック
        /// </summary>
        void OnClickHomeButton()
        {
            // GetComponent runs when the button is pressed, but the overlay's default action runs
            // only after the server save returns. The other menu handlers follow the same pattern.
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickMainMenuButtonDefault);
        }

        /// <summary>
        /// スクールボタン押下時コールバック
        /// </summary>
        void OnClickSchoolButton()
        {
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickSchoolMenuButtonDefault);
        }

        /// <summary>
        /// ユニットボタン押下時コールバック
        /// </summary>
        void OnClickUnitButton()
        {
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickUnitMenuButtonDefault);
        }

        /// <summary>
        /// アイテムボタン押下時コールバック
        /// </summary>
        void OnClickItemButton()
        {
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickItemMenuButtonDefault);
        }

        /// <summary>
        /// 召喚ボタン押下時コールバック
        /// </summary>
        void OnClickSummonButton()
        {
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickSummonMenuButtonDefault);
        }

        /// <summary>
        /// ショップボタン押下時コールバック
        /// </summary>
        void OnClickShopButton()
        {
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickShopMenuButtonDefault);
        }

        /// <summary>
        /// 式姫ボタン押下時コールバック
        /// </summary>
        void OnClickHeroineButton()
        {
            UpdateCurrentParty(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickHeroineMenuButtonDefault);
        }

        /// <summary>
        /// サーバーへパーティ情報更新リクエスト
        /// </summary>
        private void UpdateCurrentParty(Action callback)
        {
            // Saves only the selected party index and ignores the returned party list. If the
            // proxy never calls back, the pending navigation never happens.
            App.proxy.unitProxy.UpdateCurrentParty(_currentItemIndex, (List<PartyVO> updatePartyVOList) =>
            {
                callback();
            });
        }

        #endregion


        /// <summary>
        /// 初期表示
        /// </summary>
        public void Initialize(List<PartyVO> updatePartyVOList, int firstPartyIndex = -1)
        {
            partyVOList = updatePartyVOList;
            // A negative index means "use the server's current party". For example,
            // Initialize(list, -1) with party 2 flagged current starts on 2, and with no party
            // flagged it starts on 0.
            if (firstPartyIndex < 0)
            {
                _currentItemIndex = GetStartIndex();
            }
            else
            {
                _currentItemIndex = firstPartyIndex;
            }
        }

        /// <summary>
        /// パーティ変更時のPaging時のコールバック
        /// </summary>
        public void OnSelectedPartyChangedCallBack(int afterChangedPage)
        {
            // Page events before the first onBeforeEnter finishes are ignored, leaving
            // _currentItemIndex unchanged.
            if (!_firstPartyFoceFixed)
            {
                return;
            }

            // 同じ式姫は出せないWindow表示
            if (IsDuplicateJobCode())
            {
                // Both checks inspect the party at _currentItemIndex, which is still the party
                // being left, because the index is updated only below.
                _oldCurrentItemIndex = _currentItemIndex;
                _currentItemIndex = afterChangedPage;
                WindowManager.OpenWithModal(
                    ConfirmWindow.Build("確認", "同じ式姫は討伐隊に編成できません", () =>
                    {
                        // Sliding back returns the view to the party that failed the check once
                        // the dialog closes.
                        _partyCarouselRect.SlideToIndexPosition(_oldCurrentItemIndex);
                    }, "閉じる"));
            }
            // 式姫が足りないときWindow表示
            else if (InPatyUnitCount() < 2)
            {
                // Counts slots that carry a unit_id. For example, a party with only one filled
                // slot gives 1 and is refused.
                _oldCurrentItemIndex = _currentItemIndex;
                _currentItemIndex = afterChangedPage;
                WindowManager.OpenWithModal(
                    ConfirmWindow.Build("確認", "式姫を討伐隊に編成してください", () =>
                    {
                        _partyCarouselRect.SlideToIndexPosition(_oldCurrentItemIndex);
                    }, "閉じる"));
            }
            else
            {
                // Both checks passed, so the new page becomes the selected party.
                _currentItemIndex = afterChangedPage;
            }
        }

        /// <summary>
        /// パーティーをセットする
        /// </summary>
        public void SetParty()
        {
            // Redraws all five parties from partyVOList. It is called on entry and again after the
            // support unit changes.
            for (var partyIndex = 0; partyIndex < PartyListSceneController.MAX_PARTY_NUM; partyIndex++)
            {
                var inPartyUnitIds = new List<int>();
                // Picks the PartyVO whose index equals the loop index, so the order of partyVOList
                // does not matter.
                var selectPartyVO = partyVOList.Where(partyVO => partyVO.index == partyIndex).FirstOrDefault();
                for (var unitIndex = 0; unitIndex < PartyListSceneController.MAX_MY_UNIT_NUM; unitIndex++)
                {
                    var isSetUnit = false;
                    var supportUnitButton = _unitGOs[partyIndex][unitIndex].FindDeep("SupportUnitButton").GetComponent<Button>();
                    var playerLabelGO = _unitGOs[partyIndex][unitIndex].FindDeep("PlayerLabel");
                    // Finds the unit_info entry for this slot. A slot with no entry, or an entry
                    // without unit_id, is drawn as empty below.
                    var unit_info = selectPartyVO.unit_info
                                          .Where(unit => unit["unit_index"] == unitIndex)
                                          .FirstOrDefault();
                    if (unit_info != null && unit_info.ContainsKey("unit_id"))
                    {
                        // Resolves the id against the player's owned units. An id that matches no
                        // owned unit leaves isSetUnit false, and the slot is hidden like an empty
                        // one.
                        App.core.unitVOs
                              .Where(unitVO => unit_info.ContainsKey("unit_id") && unit_info["unit_id"] == unitVO.id)
                              .ForEach(unitVO =>
                              {
                                  if (unitVO.player_unit_flg)
                                  {
                                      playerLabelGO.SetActive(true);
                                  }
                                  else
                                  {
                                      supportUnitButton.gameObject.SetActive(true);
                                      // The button stays visible but disabled for the unit that is
                                      // already the party's support unit. For example, with
                                      // support_unit_id 12, the button in the slot holding unit 12
                                      // is not clickable.
                                      supportUnitButton.interactable = selectPartyVO.support_unit_id != unitVO.id;
                                  }
                                  isSetUnit = true;
                                  SetUnitData(_unitGOs[partyIndex][unitIndex], unitVO);
                                  SetCharChipData(_unitGOs[partyIndex][unitIndex], unitVO);
                                  // Ids are collected in slot order, and only for units that were
                                  // found and drawn.
                                  inPartyUnitIds.Add(unitVO.id);
                              });
                    }
                    // 値がセットされていないので表示を隠す
                    if (!isSetUnit)
                    {
                        // Hides the support button and clears the slot through the null branches
                        // of both setters.
                        supportUnitButton.gameObject.SetActive(false);
                        SetUnitData(_unitGOs[partyIndex][unitIndex], null);
                        SetCharChipData(_unitGOs[partyIndex][unitIndex], null);
                    }
                }
                _inPartyUnitIds.Add(inPartyUnitIds);
            }
        }

        void SetUnitData(GameObject go, UnitVO unitVO)
        {
            // A null unit hides the equip, skill and ability buttons and passes a null texture, so
            // PartyUnitInfo also holds null. The click handlers rely on that null to ignore empty
            // slots.
            Texture2D facePaper = null;
            if (unitVO == null)
            {
                go.FindDeep("EquipButton").SetActive(false);
                go.FindDeep("SkillButton").SetActive(false);
                go.FindDeep("AbilityButton").SetActive(false);
            }
            else
            {
                go.FindDeep("EquipButton").SetActive(true);
                go.FindDeep("SkillButton").SetActive(true);
                go.FindDeep("AbilityButton").SetActive(true);
                // The face image must already be in assetBundleNameToAssetMap.
                // BuildLoadAsseBundleNameList or BuildLoadAsseBundleNameListFromParty queue these
                // paths before the scene opens.
                facePaper = (Texture2D)assetBundleNameToAssetMap[unitVO.face_paper_image_path];
            }

            // PartyUnitInfo.unitVO set here is what the equip, skill, ability, chip, support and
            // long-tap handlers read back.
            go.FindDeep("PartyUnit", false)
              .GetComponent<PartyUnitInfo>()
              .SetData(unitVO, facePaper);
        }

        void SetCharChipData(GameObject go, UnitVO unitVO)
        {
            var movieClipGO = go.FindDeep("MovieClip");
            var borderImage = go.FindDeep("Area", false).GetComponent<Image>();
            // An empty slot, or a unit whose chip bundle was not loaded, hides the animation and
            // uses COLOR_JOB[0] for the border.
            if (unitVO == null ||
                !assetBundleNameToAssetMap.ContainsKey(unitVO.chip_path))
            {
                movieClipGO.SetActive(false);
                borderImage.color = UIConstValues.COLOR_JOB[0];
                return;
            }
            movieClipGO.SetActive(true);
            var charChipGO = (GameObject)assetBundleNameToAssetMap[unitVO.chip_path];
            // A player unit uses HeroineMovieClip and any other unit uses ShikihimeMovieClip. A
            // missing component is added once and then reused on later redraws.
            if (unitVO.player_unit_flg)
            {
                HeroineMovieClip movieClip = movieClipGO.GetComponent<HeroineMovieClip>();
                if (movieClip == null)
                {
                    movieClip = movieClipGO.AddComponent<HeroineMovieClip>();
                }
                movieClip.Initialize((charChipGO).GetComponent<MovieClipAsset>());
                // Starts the looping idle animation. OnClickCharChip returns to this same clip
                // after its one-shot animation.
                movieClip.GotoAndPlay("stay_f", true);
            }
            else
            {
                ShikihimeMovieClip movieClip = movieClipGO.GetComponent<ShikihimeMovieClip>();
                if (movieClip == null)
                {
                    movieClip = movieClipGO.AddComponent<ShikihimeMovieClip>();
                }
                movieClip.Initialize((charChipGO).GetComponent<MovieClipAsset>());
                movieClip.GotoAndPlay("stay_f", true);
            }
            // ボーダーの色
            borderImage.color = UIConstValues.COLOR_JOB[unitVO.job_kind];
        }

        /// <summary>
        /// Cleans up when the scene finishes quitting.
        /// </summary>
        protected override void OnQuitCompleteLocal()
        {
            Dispose();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Clearing the callback lets the next onBeforeEnter register it again.
            _uiIndicator.onChangeCurrentPage = null;
        }

        /// <summary>
        /// 次シーンロード用のAssetBundleNameリストを生成する
        /// </summary>
        public void BuildLoadAsseBundleNameList()
        {
            // Queues chip and face paths for every owned unit flagged in_party. The same path is
            // added again when several units share it.
            App.core.unitVOs
                  .Where(unitVO => unitVO.in_party)
                  .ForEach(unitVO =>
                  {
                      loadAssetBundleNameList.Add(unitVO.chip_path);
                      loadAssetBundleNameList.Add(unitVO.face_paper_image_path);
                      Debug.Log(unitVO.face_paper_image_path);
                  });
        }

        /// <summary>
        /// 次シーンロード用のAssetBundleNameリストを生成する
        /// </summary>
        public void BuildLoadAsseBundleNameListFromParty(List<PartyVO> setPartyVOList = null)
        {
            // Falls back to the cached partyVOList when no list is given. OnLongTapPartyUnit uses
            // this when returning from unit detail.
            var _parties = partyVOList;
            if (setPartyVOList != null)
            {
                _parties = setPartyVOList;
            }
            _parties.ForEach(partyVO =>
            {
                partyVO.unit_info
                      .Where(unitInfo => unitInfo.ContainsKey("unit_id"))
                      .ForEach(unitInfo =>
                      {
                          // Slots whose unit_id matches no owned unit add nothing.
                          var unitVO = App.core.unitVOs
                                             .Where(vo => unitInfo["unit_id"] == vo.id)
                                             .FirstOrDefault();
                          if (unitVO != null)
                          {
                              loadAssetBundleNameList.Add(unitVO.chip_path);
                              loadAssetBundleNameList.Add(unitVO.face_paper_image_path);
                          }
                      });
            });

        }

        /// <summary>
        /// メンバーユニットイメージタップ時
        /// </summary>
        /// <param name="partyIndex"></param>
        /// <param name="unitIndex"></param>
        public void OnClickPartyUnit(int partyIndex, int unitIndex)
        {

            // プレイヤーと貸し出しはスキップ
            if (unitIndex == PLAYER_UNIT_INDEX ||
                unitIndex == RENTAL_UNIT_INDEX)
            {
                return;
            }

            // The current list is captured here so the unit selection scene receives the party
            // data as it stood at the tap.
            var nowPartyVOList = this.partyVOList;
            SceneLoader.Instance.LoadSceneAsync("PartyUnitSelect",
                (controller) =>
                {
                    var partyUnitSelectController = (controller as PartyUnitSelectSceneController);
                    partyUnitSelectController.BuildLoadAsseBundleNameList();
                },
                (controller) =>
                {
                    var partyUnitSelectController = (controller as PartyUnitSelectSceneController);
                    partyUnitSelectController.Initialize(nowPartyVOList, partyIndex, unitIndex);
                });
        }

        /// <summary>
        /// 装備変更ボタンタップ時
        /// </summary>
        public void OnClickEquipButton(int partyIndex, int unitIndex)
        {
            // Reads the unit that SetUnitData stored in the slot. Empty slots hold null and return
            // below.
            UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;

            // nullガード、多分ない
            if (unitVO == null)
            {
                return;
            }

            // Collects the other non-empty slots of this party, in _unitGOs slot order, so the
            // target scene can list the party's units.
            List<UnitVO> unitVOList = GetUnitVOListInParty(partyIndex);

            // 装備情報の取得はUnitSelfDetailに含まれていないので先に取得する
            App.proxy.unitProxy.UpdateCurrentParty(_currentItemIndex, (List<PartyVO> updatePartyVOList) =>
            {
                // The selected party is saved and all equipment is loaded before the EquipChange
                // scene opens.
                App.proxy.inventoryProxy.LoadAllEquipments(() =>
                {
                    // 装備変更画面へ
                    SceneLoader.Instance.LoadSceneAsync("EquipChange",
                        (controller) =>
                        {
                            var equipChangeSceneController = (controller as EquipChangeSceneController);
                            equipChangeSceneController.BuildLoadAsseBundleNameList();
                        },
                        (controller) =>
                        {
                            var equipChangeSceneController = (controller as EquipChangeSceneController);
                            equipChangeSceneController.Initialize(unitVO, unitVOList);
                        });
                });
            });
        }

        /// <summary>
        /// アクティブスキル変更ボタンタップ時
        /// </summary>
        public void OnClickActiveAbilityButton(int partyIndex, int unitIndex)
        {
            UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;

            // nullガード、多分ない
            if (unitVO == null)
            {
                return;
            }

            List<UnitVO> unitVOList = GetUnitVOListInParty(partyIndex);

            // No party save happens here. sceneName is passed along so the target scene can come
            // back to "PartyList".
            ActiveAbilityChangeSceneController.LoadScene(unitVO, unitVOList, sceneName);
        }

        /// <summary>
        /// パッシブスキル変更ボタンタップ時
        /// </summary>
        public void OnClickPassiveAbilityButton(int partyIndex, int unitIndex)
        {
            UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;

            // nullガード、多分ない
            if (unitVO == null)
            {
                return;
            }

            List<UnitVO> unitVOList = GetUnitVOListInParty(partyIndex);

            // Saves the selected party, then loads this unit's own data, and only then opens the
            // PassiveAbilityChange scene.
            App.proxy.unitProxy.UpdateCurrentParty(_currentItemIndex, (List<PartyVO> updatePartyVOList) =>
            {
                // パッシブアビリティ情報取得
                App.proxy.unitProxy.LoadUnitSelf(unitVO.id, () =>
                {
                    // 詳細画面へ
                    SceneLoader.Instance.LoadSceneAsync("PassiveAbilityChange",
                        (controller) =>
                        {
                            var passiveAbilityChangeSceneController = (controller as PassiveAbilityChangeSceneController);
                            passiveAbilityChangeSceneController.BuildLoadAsseBundleNameList(unitVO);
                        },
                        (controller) =>
                        {
                            var passiveAbilityChangeSceneController = (controller as PassiveAbilityChangeSceneController);
                            passiveAbilityChangeSceneController.Initialize(unitVO, unitVOList, sceneName);
                        });
                });
            });
        }

        public void OnClickCharChip(int partyIndex, int unitIndex)
        {
            // Clicking an empty slot does nothing.
            UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;
            if (unitVO == null)
            {
                return;
            }
            GameObject movieClipGO = _unitGOs[partyIndex][unitIndex].FindDeep("MovieClip");
            if (unitVO.player_unit_flg)
            {
                HeroineMovieClip movieClip = movieClipGO.GetComponent<HeroineMovieClip>();
                // Plays the win animation once, then returns to the idle loop. The player unit's
                // clip name includes its job code, so job_code 3 plays "win_f_3".
                movieClip.GotoAndPlay("win_f_" + unitVO.job_code,
                                      false, () => {
                                          movieClip.GotoAndPlay("stay_f", true);
                                      });
            }
            else
            {
                ShikihimeMovieClip movieClip = movieClipGO.GetComponent<ShikihimeMovieClip>();
                movieClip.GotoAndPlay("win_f", false, () => {
                                          movieClip.GotoAndPlay("stay_f", true);
                                      });
            }
        }

        /// <summary>
        /// サポートユニットボタンタップ時
        /// </summary>
        public void OnClickSupportUnitButton(int partyIndex, int unitIndex)
        {
            UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;

            // nullガード、多分ない
            if (unitVO == null)
            {
                return;
            }

            // The whole cached party list is saved first. The support unit change is sent only
            // after that save returns.
            App.proxy.unitProxy.UpdateParty(partyVOList, (List<PartyVO> newPartyVOList) =>
            {
                // The list returned by the server replaces the cache, and SetParty redraws every
                // party with the new support unit state.
                App.proxy.unitProxy.UpdateSupportUnitID(partyIndex, unitVO.id, (List<PartyVO> updatePartyVOList) =>
                {
                    // 保持しているパーティー情報を更新
                    partyVOList = updatePartyVOList;
                    // パーティ情報更新表示
                    SetParty();
                });
            });
        }

        /// <summary>
        /// 長押しで詳細画面へ遷移
        /// </summary>
        /// <param name="partyIndex"></param>
        /// <param name="unitIndex"></param>
        void OnLongTapPartyUnit(int partyIndex, int unitIndex)
        {
            // Opens unit detail for the slot's unit. An empty slot returns without loading
            // anything.
            UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;

            // nullガード
            if (unitVO == null)
            {
                return;
            }

            List<UnitVO> unitVOList = GetUnitVOListInParty(partyIndex);

            UnitDetailSceneController.Load(unitVO, unitVOList, () =>
            {
                // On return, the PartyList scene is reloaded and queues assets from its party list
                // rather than from the in_party flags.
                SceneLoader.Instance.LoadSceneAsync(sceneName, (controller) =>
                {
                    var partyListSceneController = (controller as PartyListSceneController);
                    partyListSceneController.BuildLoadAsseBundleNameListFromParty();
                });
            });
        }

        /// <summary>
        /// パーティ内のユニットのリストを取得
        /// </summary>
        List<UnitVO> GetUnitVOListInParty(int partyIndex)
        {
            var unitIVOList = new List<UnitVO>();
            // Walks the _unitGOs slot order: Unit2, Unit3, Unit1, Unit4. Empty slots are skipped,
            // so the list can be shorter than four.
            for (var unitIndex = 0; unitIndex < _unitGOs[partyIndex].Length; unitIndex++)
            {
                UnitVO unitVO = _unitGOs[partyIndex][unitIndex].FindDeep("PartyUnit", false).GetComponent<PartyUnitInfo>().unitVO;
                if (unitVO != null)
                {
                    unitIVOList.Add(unitVO);
                }
            }
            return unitIVOList;
        }

        /// <summary>
        /// 同じ式姫が存在するか判定
        /// </summary>
        bool IsDuplicateJobCode()
        {
            bool isDuplicate = false;
            // Starts as MAX_PARTY_NUM zeros and is filled at each slot's unit_index.
            int[] jobCodes = new int[PartyListSceneController.MAX_PARTY_NUM];

            PartyVO selectPartyVO = GetSelectPartyVO();
            foreach (var unitInfo in selectPartyVO.unit_info)
            {
                foreach (var unitVO in App.core.unitVOs)
                {
                    if (unitInfo.ContainsKey("unit_id") && unitInfo["unit_id"] == unitVO.id)
                    {
                        // Array.IndexOf returns the first matching position. Only a position above
                        // 0 sets the result to true.
                        if (Array.IndexOf(jobCodes, unitVO.job_code) > 0)
                        {
                            isDuplicate = true;
                            break;
                        }
                        // Records the job code at the slot's own position so later slots can be
                        // compared against it.
                        jobCodes[unitInfo["unit_index"]] = unitVO.job_code;
                    }
                }
            }
            return isDuplicate;
        }

        /// <summary>
        /// 現在のパーティに入り込んでいる式姫の数
        /// </summary>
        int InPatyUnitCount()
        {
            // Counts filled slots in the party at _currentItemIndex. Entries without unit_id are
            // not counted.
            int unitCount = 0;
            PartyVO selectPartyVO = GetSelectPartyVO();
            foreach (var unitInfo in selectPartyVO.unit_info)
            {
                if (unitInfo.ContainsKey("unit_id"))
                {
                    unitCount++;
                }
            }
            return unitCount;
        }

        /// <summary>
        /// 初期表示のパーティ位置
        /// </summary>
        int GetStartIndex()
        {
            // Returns the index of the first PartyVO flagged current, or 0 when none is flagged.
            int startIndex = 0;
            foreach (var partyVO in partyVOList)
            {
                if (partyVO.current)
                {
                    startIndex = partyVO.index;
                    break;
                }
            }
            return startIndex;
        }

        PartyVO GetSelectPartyVO()
        {
            // Returns the PartyVO whose index equals _currentItemIndex, or null when no party has
            // that index.
            PartyVO selectPartyVO = null;
            foreach (var partyVO in partyVOList)
            {
                if (partyVO.index == _currentItemIndex)
                {
                    selectPartyVO = partyVO;
                    break;
                }
            }
            return selectPartyVO;
        }
    }
}
