/*
 * Drives the screen where one unit's passive abilities move between an owned list and an equipped
 * list, capped by the unit's passive_limit_count. Initialize has to run before the scene enters,
 * because the onBeforeEnter handler reads _unitVO to fill the unit panel and build both lists.
 * Clicking an owned item sets is_set on its PassiveAbilityVO, and clicking an equipped item clears
 * it. Both edits change only the in-memory VOs and raise _isChange. The overlay menu buttons, the
 * return button, the ability-screen button and unit switching all pass through ConfirmSaveChange,
 * which offers to save the flags through the unit proxy before the navigation continues.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class PassiveAbilityChangeSceneController : SceneControllerBase
    {
        /// <summary>
        /// Number of slot placeholders that InstantiatePassiveAbilities greys or restores. The loop
        /// indexes _emptyListItems from 0 to 2, so that array needs at least three entries.
        /// </summary>
        const int MAX_EQUIPABLE_NUM = 3;

        /// <summary>
        /// Starts as the party list and is overwritten by Initialize. OnClickReturnButton goes to
        /// the party list only while this still equals SceneName.PartyList, and to the main menu
        /// for any other value.
        /// </summary>
        private string _returnScene = SceneName.PartyList;

        private UnitVO _unitVO;
        /// <summary>
        /// Is -1 when the unit passed to Initialize is not in the list, and IsAbleToChangeUnit
        /// treats that as no switching.
        /// </summary>
        private int _currentUnitIndex; // 現在のユニットVOのインデックス
        private List<UnitVO> _unitVOList;

        public GameObject _passivesListItemPrefab;
        [SerializeField]
        private GameObject __passiveAbilitySortWindowPrefab;
        /// <summary>
        /// Static copy of the serialized prefab, assigned in Awake so other code can reach it
        /// through passiveAbilitySortWindowPrefab without a controller reference. It holds whatever
        /// the most recently awakened instance assigned.
        /// </summary>
        private static GameObject _passiveAbilitySortWindowPrefab;
        public static GameObject passiveAbilitySortWindowPrefab
        {
            get { return PassiveAbilityChangeSceneController._passiveAbilitySortWindowPrefab; }
        }

        [SerializeField]
        private GameObject _equipPassivesListGO;
        [SerializeField]
        private GameObject _havePassivesListGO;
        [SerializeField]
        private GameObject _sortButtonGO;

        /// <summary>
        /// Owned-list items in creation order. UpdateHavePassiveAbilitiesList rebinds them by
        /// position to the freshly sorted abilities, so this list must stay in step with the
        /// children of _havePassivesListGO and is cleared whenever those children are destroyed.
        /// </summary>
        private List<Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem> _havePassivesListItemsList =
            new List<Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem>();

        /// <summary>
        /// Sort type that GetItemList passes to PassiveAbilitySortWindow.SortBy. It is reset to the
        /// default on each scene entry.
        /// </summary>
        private int _currentSortType;

        [SerializeField]
        private Text _setPassiveAbilitiesNumValue;

        // セーブするか
        private bool _isChange = false;

        /// <summary>
        /// Placeholder images for the equipped slots; slots beyond the unit's limit are given the
        /// _grayScale material.
        /// </summary>
        [SerializeField]
        private Image[] _emptyListItems;
        [SerializeField]
        private Material _grayScale;

        /// <summary>
        /// Cleared by ChangeUnit and set again at the end of LoadFacePaperAsync, so
        /// IsAbleToChangeUnit refuses a second switch while a face image is still loading.
        /// </summary>
        private bool isEndLoadFacePaper = true; // 顔画像の読み込み終了

        public override string sceneName
        {
            get { return SceneName.PassiveAbilityChange; }
        }

        protected override void Awake()
        {
            base.Awake();

            _passiveAbilitySortWindowPrefab = __passiveAbilitySortWindowPrefab;

            // Attached once in Awake but run on every entry. The handler routes the overlay menu
            // buttons through this scene's save check, resets sorting, then builds the unit panel
            // and both lists.
            onBeforeEnter += () =>
            {
                SceneLoader.Instance.SetOnClickMainMenuButtonAction(OnClickHomeButton);
                SceneLoader.Instance.SetOnClickItemMenuButtonAction(OnClickItemButton);
                SceneLoader.Instance.SetOnClickUnitMenuButtonAction(OnClickUnitButton);
                SceneLoader.Instance.SetOnClickSchoolMenuButtonAction(OnClickSchoolButton);
                SceneLoader.Instance.SetOnClickShopMenuButtonAction(OnClickShopButton);
                SceneLoader.Instance.SetOnClickSummonMenuButtonAction(OnClickSummonButton);
                SceneLoader.Instance.SetOnClickHeroineMenuButtonAction(OnClickHeroineButton);
                this._currentSortType = PassiveAbilitySortWindow.SORT_TYPE_DEFAULT;
                SetSortButtonLavel(PassiveAbilitySortWindow.SORT_TYPE_DEFAULT_LABEL);
                
                isEndLoadFacePaper = true;
                SetUnitInfo();
                // InstantiatePassiveAbilities already creates the equipped items, and the next
                // call destroys and recreates them in sorted order. That call also writes the
                // count label, for example "2/3".
                InstantiatePassiveAbilities();
                UpdateEquipPassiveAbilitiesList();
            };
            // Releases the overlay button actions so they stop calling into this scene once it
            // quits.
            onBeforeQuit += () =>
            {
                SceneLoader.Instance.SetOnClickMainMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickItemMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickUnitMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickSchoolMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickShopMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickSummonMenuButtonAction(null);
                SceneLoader.Instance.SetOnClickHeroineMenuButtonAction(null);
            };

            // The return button reaches the same save check through LoadPartyList or LoadMainMenu.
            this.onReturnButtonClickDefault = OnClickReturnButton;
        }
        private void OnClickReturnButton()
        {
            if (_returnScene == SceneName.PartyList)
            {
                LoadPartyList();
            }
            else
            {
                LoadMainMenu();
            }
        }

        #region Load
        /// <summary>
        /// Each overlay handler wraps the overlay controller's default action in ConfirmSaveChange,
        /// so the default navigation runs after the unsaved-changes prompt is answered, or at once
        /// when there is nothing to save.
        /// </summary>
        private void OnClickHomeButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickMainMenuButtonDefault);
        }
        private void OnClickSchoolButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickSchoolMenuButtonDefault);
        }
        private void OnClickUnitButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickUnitMenuButtonDefault);
        }
        private void OnClickItemButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickItemMenuButtonDefault);
        }
        private void OnClickSummonButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickSummonMenuButtonDefault);
        }
        private void OnClickShopButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickShopMenuButtonDefault);
        }

        private void OnClickHeroineButton()
        {
            ConfirmSaveChange(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickHeroineMenuButtonDefault);
        }

        private void LoadPartyList()
        {
            ConfirmSaveChange(
                () =>
                {
                    SceneLoader.Instance.LoadSceneAsync(
                        SceneName.PartyList,
                        (controller) =>
                        {
                            PartyListSceneController casted_controller = controller as PartyListSceneController;
                            casted_controller.BuildLoadAsseBundleNameListFromParty();
                        });
                }
            );
        }

        public void LoadMainMenu()
        {
            ConfirmSaveChange(
                () =>
                {
                    MainMenuSceneController.Load();
                });
        }

        // 特性つけ外し保存確認ウィンドウを開く callbackに画面遷移させる
        private void ConfirmSaveChange(System.Action callback)
        {
            // With unsaved edits, a forced modal asks whether to save. Yes calls Save with
            // callback as its finish action; if Save finds more abilities set than the limit
            // allows, it shows the caution and callback does not run. No runs callback directly
            // and leaves the edited flags on the VOs. Without edits, callback runs immediately.
            if (this._isChange)
            {
                WindowManager.OpenWithModal(
                    YesNoWindow.Build(string.Empty
                                    , "変更内容が保存されていません。\n保存しますか？"
                                    , Yes: () => { Save(callback); }
                                    , No: callback
                                    , YesCaption: "はい"
                                    , NoCaption: "いいえ"
                                    , animation:true
                                    )
                    , forceModal: true
                );
            }
            else
            {
                callback();
            }
        }
        #endregion

        #region Initialize
        /// <summary>
        /// Must be called before the scene enters. The index comes from IndexOf, so it is -1 when
        /// unitVO is not in unitVOList, and that disables left/right switching.
        /// </summary>
        public void Initialize(UnitVO unitVO  ,List<UnitVO> unitVOList,string returnScene)
        {
            this._unitVO = unitVO;
            this._unitVOList = unitVOList;
            this._returnScene = returnScene;
            this._currentUnitIndex = unitVOList.IndexOf(unitVO);
        }

        private void SetUnitInfo()
        {
            // Reads the current unit's face image from assetBundleNameToAssetMap by
            // face_paper_image_path; after a unit switch, LoadFacePaperAsync fills that entry
            // before this runs.
            GameObject _unitInfo = this.transform.FindDeep(GameObjectName.UNIT_INFO).gameObject;
            UI.UnitInfoGameObject unitInfoGameObject = _unitInfo.GetComponent<UI.UnitInfoGameObject>();
            unitInfoGameObject.SetData(_unitVO);
            unitInfoGameObject.SetCharNameVertical();
            _unitInfo.FindDeep(GameObjectName.UNIT_PAPER)
                .GetComponent<RawImage>()
                .texture = this.assetBundleNameToAssetMap[_unitVO.face_paper_image_path] as Texture2D;
        }
        #endregion

        #region PassiveAbility
        /*
         * 特性リストを生成する
         */
        private void InstantiatePassiveAbilities()
        {
            // Greys out the slot placeholders the unit cannot use. It then builds one owned item
            // per ability in sorted order, plus an equipped item for each ability whose is_set is
            // true.
            var passiveAbilityVOs = GetItemList();
            // 空白のリストのアイコンをグレー表示にする
            for (int i = 0; i < MAX_EQUIPABLE_NUM; i++)
            {
                // Slot i is usable when i+1 <= passive_limit_count. For example, a limit of 2
                // leaves slots 0 and 1 normal and greys slot 2. Assigning a null material restores
                // the Image's default.
                if (i + 1 > this._unitVO.passive_limit_count)
                {
                    _emptyListItems[i].material = _grayScale;
                }
                else
                {
                    _emptyListItems[i].material = null;
                }
            }
            passiveAbilityVOs.ForEach((passiveAbilityVO) =>
            {
                this.InstantiateItemInHaveList(passiveAbilityVO); //　持ちリストに生成
                if (passiveAbilityVO.is_set) // セットされているものは装備リストに生成
                {
                    InstantiateItemInEquipList(passiveAbilityVO);
                }
            });
        }
        /*
         * 特性リストを持ちリストに生成する
         * */
        private void InstantiateItemInHaveList(PassiveAbilityVO passiveAbilityVO)
        {
            // An owned item is created once per ability and recorded in
            // _havePassivesListItemsList; later refreshes rebind these items rather than recreate
            // them.
            Transform tr = GameObject.Instantiate(_passivesListItemPrefab).transform;
            tr.transform.SetParent(_havePassivesListGO.transform, false);

            Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem passiveAbilityListItem = tr.GetComponent<Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem>();
            _havePassivesListItemsList.Add(passiveAbilityListItem);
            passiveAbilityListItem.SetData(passiveAbilityVO);

            // Clicking an ability that is already set does nothing. Equipping is allowed only
            // while the equipped count is below passive_limit_count: 2 of 3 allows a third, while
            // 3 of 3 shows the caution instead.
            passiveAbilityListItem.onClick = (argPassiveAbilityVO) =>
            {
                if (argPassiveAbilityVO.is_set)
                {
                    return;
                }
                if (PassiveAbilityVO.GetEquipPassivesNum(this._unitVO) < this._unitVO.passive_limit_count)
                {
                    // Only the VO flag changes here; it is persisted when Save sends the set codes
                    // through the unit proxy.
                    argPassiveAbilityVO.is_set = true;
                    // The owned items are rebound first so they show the new flag, then the
                    // equipped list is rebuilt from scratch in sorted order.
                    UpdateHavePassiveAbilitiesList();
                    UpdateEquipPassiveAbilitiesList();
                    this._isChange = true;
                }
                else
                {
                    ShowCautionMessage();
                }
            };
        }

        /*
         * 装備リストを更新
         */
        private void UpdateEquipPassiveAbilitiesList()
        {
            // 全ての特性を削除する
            foreach (Transform tr in this._equipPassivesListGO.transform)
            {
                // Destroy takes effect after the current frame, so the loop still visits every old
                // child, and the new items sit alongside them until then.
                GameObject.Destroy(tr.gameObject);
            }
            // 生成
            var passiveAbilityVOs = GetItemList();
            for (int i = 0; i < passiveAbilityVOs.Count; i++)
            {
                PassiveAbilityVO passiveAbilityVO = passiveAbilityVOs[i];
                if (passiveAbilityVO.is_set) // セットされているものは装備リストに生成
                {
                    InstantiateItemInEquipList(passiveAbilityVO);
                }
            }
            // 装備可能個数更新
            this._setPassiveAbilitiesNumValue.text
                = PassiveAbilityVO.GetEquipPassivesNum(_unitVO) + "/" + this._unitVO.passive_limit_count;
        }

        /// <summary>
        /// Unlike UpdateEquipPassiveAbilitiesList, this keeps the equipped items in place. It hides
        /// only those whose VO is no longer set and drops their long-tap callback, so the remaining
        /// items keep their positions. Hidden objects stay until the next full rebuild or clear.
        /// </summary>
        private void RemoveEquipPassiveAbilitiesList()
        {
            // 全ての特性を削除する
            foreach (Transform tr in this._equipPassivesListGO.transform)
            {
                Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem item = (tr.GetComponent<Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem>());
                if (!item.passiveAbilityVO.is_set)
                {
                    item.gameObject.SetActive(false);
                    item.SetOnLongTapCallBack(null);
                }
            }
            // 装備可能個数更新
            this._setPassiveAbilitiesNumValue.text
                = PassiveAbilityVO.GetEquipPassivesNum(_unitVO) + "/" + this._unitVO.passive_limit_count;
        }


        /*
         * 特性リストを装備リストに生成する
         * */
        private void InstantiateItemInEquipList(PassiveAbilityVO passiveAbilityVO)
        {
            // Equipped items are long-tappable, unlike owned items. They are not tracked in a list
            // and are found again by walking the children of _equipPassivesListGO.
            Transform tr = GameObject.Instantiate(_passivesListItemPrefab).transform;
            tr.SetParent(this._equipPassivesListGO.transform, false);

            Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem passiveAbilityListItem = tr.GetComponent<Scenes.UnitMenu.PassiveAbilitiesList.PassiveAbilitiesListItem>();
            passiveAbilityListItem.SetData(passiveAbilityVO, longTappable: true);

            passiveAbilityListItem.onClick = (argPassiveAbilityVO) =>
            {
                // Unequipping needs no limit check. It clears the flag, ends any caution fade,
                // rebinds the owned list and hides the item instead of rebuilding the equipped
                // list.
                argPassiveAbilityVO.is_set = false;
                HideCautionMessage();
                UpdateHavePassiveAbilitiesList();
                RemoveEquipPassiveAbilitiesList();
                this._isChange = true;
            };
        }

        /*
         * 特性リストの更新
         * */
        private void UpdateHavePassiveAbilitiesList()
        {
            // Rebinds by position: the i-th sorted ability goes to the i-th owned item. After a
            // sort or a flag change, an item may therefore show a different ability than before.
            int i = 0;
            int itemCount = this._havePassivesListItemsList.Count;
            GetItemList().ForEach(delegate(PassiveAbilityVO passiveAbilityVO)
            {
                // Throws when the sorted list holds more abilities than there are owned items,
                // that is, when passive_abilities has grown since the items were built. The
                // message calls GetItemList again to name the ability at index i.
                if (itemCount <= i)
                {
                    throw new System.Exception("overflow _havePassivesListItemsList.Count " + "allIndex:" + i + "name" + GetItemList()[i].name);
                }
                this._havePassivesListItemsList[i].SetData(passiveAbilityVO);
                i++;
            });
        }

        /*
         * Caution表示
         */
        private void ShowCautionMessage()
        {
            // Finds the caution panel and its text child by name on each call and starts the
            // fade-out on both together.
            GameObject obj = this.transform.FindDeep(GameObjectName.CAUTION_MESSAGE);
            GameObject text = obj.FindDeep(GameObjectName.TEXT);

            AlphaFadeOut alphaFadeOut = obj.GetComponent<AlphaFadeOut>();
            AlphaFadeOut alphaFadeOutText = text.GetComponent<AlphaFadeOut>();

            alphaFadeOut.PlayFadeOut();
            alphaFadeOutText.PlayFadeOut();
        }

        /*
         * Caution非表示
         */
        private void HideCautionMessage()
        {
            // Counterpart to ShowCautionMessage on the same two objects; it runs after unequipping
            // and after each save completes.
            GameObject obj = this.transform.FindDeep(GameObjectName.CAUTION_MESSAGE);
            GameObject text = obj.FindDeep(GameObjectName.TEXT);

            AlphaFadeOut alphaFadeOut = obj.GetComponent<AlphaFadeOut>();
            AlphaFadeOut alphaFadeOutText = text.GetComponent<AlphaFadeOut>();

            alphaFadeOut.ForceCompleteAlphaFadeOutTween();
            alphaFadeOutText.ForceCompleteAlphaFadeOutTween();
        }

        #endregion

        /*
       * ソートボタンを押された
       * */
        public void OnClickSortButton()
        {
            // The window reports the chosen sort type and label, and both lists are rebound in the
            // new order. No is_set flag changes, so _isChange is left as it was.
            WindowManager.OpenWithModal(
                window: PassiveAbilitySortWindow.Build(
                (int selectedSortType, string selectedSortLabel) =>
                {
                    _currentSortType = selectedSortType;
                    SetSortButtonLavel(selectedSortLabel);
                    UpdateHavePassiveAbilitiesList();
                    UpdateEquipPassiveAbilitiesList();
                }
                ),
                forceModal: true);
        }

        // 戦略特性変更シーンに移動
        public void OnClickToActiveAbilityButton()
        {
            ConfirmSaveChange(
            () =>
            {
                // After the save check, unit details are reloaded before the active-ability scene
                // loads. LoadSceneAsync gets two callbacks: one has the new controller queue this
                // unit's face image, and the other passes on the unit, the list and the return
                // scene.
                App.proxy.unitProxy.LoadSelfUnitsDetail(loadSelfUnitsDetailCallback:
                    () =>
                    {
                        SceneLoader.Instance.LoadSceneAsync(
                            SceneName.ActiveAbilityChange,
                            (controller) =>
                            {
                                var casted_controller = controller as ActiveAbilityChangeSceneController;
                                casted_controller.BuildLoadAsseBundleNameList(_unitVO);
                            },
                            (controller) =>
                            {
                                ActiveAbilityChangeSceneController casted_controller = controller as ActiveAbilityChangeSceneController;
                                casted_controller.Initialize(_unitVO, _unitVOList, _returnScene);
                            }
                        );
                    });
            }
            );
        }

        /// <summary>
        /// 装備パッシブ全解除ボタンを押された
        /// </summary>
        public void OnCcikAllUnEquipButton()
        {
            // Does nothing when no ability is equipped. Otherwise it asks for confirmation, and
            // Yes unequips everything through the unit proxy at once rather than waiting for Save.
            if (PassiveAbilityVO.GetEquipPassivesNum(_unitVO) <= 0)
            {
                return;
            }
            WindowManager.OpenWithModal(
                YesNoWindow.Build("確認"
                                ,"セットされている特性を全て外しますか？"
                                ,Yes:() =>
                                {
                                    UnSetAllPassiveAbility();
                                }
                                ,No:null
                                ,YesCaption:"はい"
                                ,NoCaption:"いいえ"
                                ,animation:true)
                ,forceModal:true);
        }

        /// <summary>
        /// 相談書備内容の保存のボタンが押された
        /// </summary>
        public void OnClikAllSaveButton()
        {
            Save();
        }

        /// <summary>
        /// 特性の付け外しの保存
        /// </summary>
        /// <param name="onFinish">特性の付け外しの保存後処理</param>
        public void Save(System.Action onFinish = null)
        {
            // Saving is refused with the caution when more abilities are set than the limit
            // allows: 4 set with a limit of 3 fails, while 3 of 3 saves. With none set, it sends
            // the unequip-all request instead of an empty code list.
            if (PassiveAbilityVO.GetEquipPassivesNum(this._unitVO) <= this._unitVO.passive_limit_count)
            {
                if (PassiveAbilityVO.GetEquipPassivesNum(this._unitVO) == 0)
                {
                    UnSetAllPassiveAbility(onFinish);
                }
                else
                {
                    // Collects the codes of every set ability, in passive_abilities order.
                    var ids = this._unitVO.passive_abilities.Where(_passive => _passive.is_set).Select(_passive => _passive.code).ToList();
                    App.proxy.unitProxy.UpdateAllPassiveAbility
                    (
                        ids
                        ,_unitVO
                        ,() =>
                        {
                            HideCautionMessage();
                            UpdateHavePassiveAbilitiesList();
                            UpdateEquipPassiveAbilitiesList();

                            if (onFinish != null)
                            {
                                onFinish();
                            }
                        }
                    );
                }
                this._isChange = false;
            }
            else
            {
                ShowCautionMessage();
            }
        }

        /// <summary>
        /// 装備してる特性全解除
        /// </summary>
        /// <param name="onFinish">もろもろ終わった後の処理</param>
        private void UnSetAllPassiveAbility(System.Action onFinish = null)
        {
            // Used both by the unequip-all confirmation and by Save when nothing is set. In the
            // proxy callback it refreshes both lists and then runs onFinish if one was given; it
            // does not change _isChange itself.
            App.proxy.unitProxy.UnSetAllPassiveAbility(unitVO: this._unitVO,
                callback: () =>
                {
                    HideCautionMessage();
                    UpdateHavePassiveAbilitiesList();
                    UpdateEquipPassiveAbilitiesList();
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                });
        }

        /// <summary>
        /// ソートされた特性リストを返す
        /// </summary>
        private List<PassiveAbilityVO> GetItemList()
        {
            // Returns the abilities sorted by _currentSortType, or an empty list when
            // passive_abilities is null, so the callers' loops simply build nothing.
            if (this._unitVO.passive_abilities != null)
            {
                return PassiveAbilitySortWindow.SortBy((int)this._currentSortType, this._unitVO.passive_abilities);
            }
            return new List<PassiveAbilityVO>();
        }

        /// <summary>
        /// ソートボタンのラベルを設定する
        /// </summary>
        private void SetSortButtonLavel(string text)
        {
            // Finds the label under the sort button by name.
            _sortButtonGO.FindDeep(GameObjectName.TEXT).GetComponent<Text>().text = text;
        }

        protected override void OnQuitCompleteLocal()
        {
            // Disposing also destroys the list items this scene created.
            this.Dispose();
        }

        /// <summary>
        /// 左へ切り替えボタンが押された
        /// </summary>
        public void OnClickLeft()
        {
            // Both arrow buttons check IsAbleToChangeUnit before prompting, so no prompt appears
            // while a switch is loading or when there is no other unit to show.
            if (IsAbleToChangeUnit())
            {
                ConfirmSaveChange(()=>
                {
                    ChangeUnit(false);
                });
            }
        }

        /// <summary>
        /// 右へ切り替えボタンが押された
        /// </summary>
        public void OnClickRight()
        {
            if (IsAbleToChangeUnit())
            {
                ConfirmSaveChange(()=>
                {
                    ChangeUnit(true);
                });
            }
        }

        /// <summary>
        /// ユニットを切り替えられるか
        /// </summary>
        private bool IsAbleToChangeUnit()
        {
            // Blocks switching while a face image is loading, when the list holds one unit or
            // fewer, or when the current unit was not found in the list.
            if (!this.isEndLoadFacePaper)
            {
                return false;
            }
            if (this._unitVOList.Count <= 1 || this._currentUnitIndex < 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// ユニットを切り替える
        /// </summary>
        /// <param name="plus">リストの前か後か</param>
        private void ChangeUnit(bool plus)
        {
            this.isEndLoadFacePaper = false;
            int tmpIndex = 0;
            if (plus)
            {
                // Indices wrap around. With 4 units, right from index 3 gives (3+1)%4 = 0, and
                // left from 0 gives (0+4-1)%4 = 3. Adding Count before subtracting keeps the left
                // operand non-negative.
                tmpIndex = (_currentUnitIndex + 1) % _unitVOList.Count;
            }
            else
            {
                tmpIndex = (_currentUnitIndex + _unitVOList.Count - 1) % _unitVOList.Count;
            }

            // The target unit is reloaded through the proxy, and only its callback changes _unitVO
            // and _currentUnitIndex. _isChange is reset for the new unit, and both lists are
            // destroyed and rebuilt.
            App.proxy.unitProxy.LoadUnitSelf(unitId:_unitVOList[tmpIndex].id, callback:() =>
            {
                this._isChange = false;
                this._unitVO = _unitVOList[tmpIndex];
                this._currentUnitIndex = tmpIndex;
                ClearAllPassiveAbilitiesList();
                InstantiatePassiveAbilities();
                UpdateEquipPassiveAbilitiesList();
                // SetUnitInfo runs after the face image is in the map, and isEndLoadFacePaper
                // becomes true again at the end of that coroutine.
                StartCoroutine(LoadFacePaperAsync(_unitVO.face_paper_image_path, SetUnitInfo));
            });
        }

        private IEnumerator LoadFacePaperAsync(string path, System.Action onLoadEndCallback)
        {
            // Loading is skipped when the image is already in the map. Otherwise the bundle is
            // looked up, its Texture2D is loaded and stored under path, and the bundle is
            // unloaded. If the lookup fails, an error is logged and onLoadEndCallback still runs.
            if (!this.assetBundleNameToAssetMap.Keys.Contains(path))
            {
                AssetBundleVO assetBundleVO;
                if (AssetBundleManager.FindVO(path, out assetBundleVO))
                {
                    AssetBundleLoadAssetOperation op = AssetBundleManager.LoadAssetAsync(assetBundleVO);
                    yield return StartCoroutine(op);
                    if (op.IsDone())
                    {
                        var tmpResult = op.GetAsset<Texture2D>();
                        // Checked again after the yield, since the map may have gained this path
                        // while the load was in progress.
                        if (!this.assetBundleNameToAssetMap.Keys.Contains(path))
                        {
                            this.assetBundleNameToAssetMap[path] = (Object)tmpResult;
                        }
                        AssetBundleManager.UnloadAssetBundle(assetBundleVO.asset_bundle_name);
                    }
                }
                else
                {
                    Debug.logger.LogError("Error", "not found asset bundle: " + path);
                }
            }
            if (onLoadEndCallback != null)
            {
                onLoadEndCallback();
            }
            this.isEndLoadFacePaper = true;
        }

        /// <summary>
        /// Destroys the items in both lists and empties _havePassivesListItemsList. The next
        /// InstantiatePassiveAbilities then creates items that line up with a fresh sort.
        /// </summary>
        private void ClearAllPassiveAbilitiesList()
        {
            foreach (Transform tr in this._equipPassivesListGO.transform)
            {
                GameObject.Destroy(tr.gameObject);
            }
            foreach (Transform tr in this._havePassivesListGO.transform)
            {
                GameObject.Destroy(tr.gameObject);
            }
            this._havePassivesListItemsList.Clear();
        }

        public override void Dispose()
        {
            base.Dispose();
            ClearAllPassiveAbilitiesList();
        }

        #region AssetBundle
        /// <summary>
        /// Adds the unit's face_paper_image_path to loadAssetBundleNameList; SetUnitInfo uses the
        /// same path as its key into assetBundleNameToAssetMap.
        /// </summary>
        public void BuildLoadAsseBundleNameList(UnitVO unitVO)
        {
            this.loadAssetBundleNameList.Add(unitVO.face_paper_image_path);
        }
        #endregion
    }
}
