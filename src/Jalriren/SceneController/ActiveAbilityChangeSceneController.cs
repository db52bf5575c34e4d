using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.ExpeditionMenu.Battle;
using Scenes.UnitMenu.ActiveAbilitiesList;
using Scenes.UnitMenu.Ability;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Jalriren.SceneController
{
  public class ActiveAbilityChangeSceneController : SceneControllerBase
  {
    private const int SKILL_INDEX = 0;
    private const int MAGIC_INDEX = 1;
    private const int AI_INDEX = 2;
    private string _returnScene = "PartyList";
    private const int LOAD_END_NUM = 2;
    private List<ActiveAbilitiesListItem> _haveSkillsListItemsList = new List<ActiveAbilitiesListItem>();
    private List<ActiveAbilitiesListItem> _haveMagicsListItemsList = new List<ActiveAbilitiesListItem>();
    private UnitVO _unitVO;
    private int _currentUnitIndex;
    private List<UnitVO> _unitVOList;
    [SerializeField]
    private GameObject _activesListItemPrefab;
    [SerializeField]
    private GameObject __strategyListItemPrefab;
    [SerializeField]
    private GameObject _skillIconAssetPrefab;
    private SkillIconAsset _skillIconAsset;
    [SerializeField]
    private GameObject __activeAbilitySortWindowPrefab;
    private static GameObject _activeAbilitySortWindowPrefab;
    [SerializeField]
    private EquipActiveAbilitiesList _equipActivesList;
    [SerializeField]
    private GameObject _haveSkillsListGO;
    [SerializeField]
    private GameObject _haveMagicsListGO;
    [SerializeField]
    private GameObject _strategiesListGO;
    [SerializeField]
    private GameObject _sortButtonGO;
    private int _currentSortType;
    [SerializeField]
    private CarouselRect _carouselRect;
    [SerializeField]
    private EventBubblingScrollRect _skillScrollRect;
    [SerializeField]
    private EventBubblingScrollRect _magicScrollRect;
    private int _currentIndex;
    [SerializeField]
    private TabGroup _tabGroup;
    [SerializeField]
    private List<Texture2D> _strategyIcons;
    [SerializeField]
    private RawImage aiTypeIcon;
    private bool _isChangeSkill;
    private bool _isChangeAI;
    private int _currentAiTypeIndex;
    private int _currentLoadEndNum = 2;

    public static GameObject activeAbilitySortWindowPrefab => ActiveAbilityChangeSceneController._activeAbilitySortWindowPrefab;

    public override string sceneName => "ActiveAbilityChange";

    protected override void Awake()
    {
      base.Awake();
      // Kept in a static field so other classes can read the sort window prefab through the static
      // property without holding a reference to this controller.
      ActiveAbilityChangeSceneController._activeAbilitySortWindowPrefab = this.__activeAbilitySortWindowPrefab;
      this.onBeforeEnter += (Action) (() =>
     {
        SceneLoader.Instance.SetOnClickMainMenuButtonAction(new Action(this.OnClickHomeButton));
        SceneLoader.Instance.SetOnClickItemMenuButtonAction(new Action(this.OnClickItemButton));
        SceneLoader.Instance.SetOnClickUnitMenuButtonAction(new Action(this.OnClickUnitButton));
        SceneLoader.Instance.SetOnClickSchoolMenuButtonAction(new Action(this.OnClickSchoolButton));
        SceneLoader.Instance.SetOnClickShopMenuButtonAction(new Action(this.OnClickShopButton));
        SceneLoader.Instance.SetOnClickSummonMenuButtonAction(new Action(this.OnClickSummonButton));
        SceneLoader.Instance.SetOnClickHeroineMenuButtonAction(new Action(this.OnClickHeroineButton));
        this._isChangeSkill = false;
        this._isChangeAI = false;
        this._skillIconAsset = UnityEngine.Object.Instantiate<GameObject>(this._skillIconAssetPrefab).GetComponent<SkillIconAsset>();
        this._currentSortType = ActiveAbilitySortWindow.SORT_TYPE_DEFAULT;
        this.SetSortButtonLabel(ActiveAbilitySortWindow.SORT_TYPE_DEFAULT_LABEL);
        // The first entry uses preloaded bundles, so both loads count as already done.
        this._currentLoadEndNum = 2;
        this.SetUnitInfo();
        this.InstantiateActiveAbilities();
        this.InitStrategies();
        this.SetEquipActiveAbilitiesNum();
        this.OnChangeCurrentIndex();
      });
      this.onBeforeQuit += (Action) (() =>
     {
        // The shared menu buttons are cleared when leaving, so they no longer call into this
        // scene.
        SceneLoader.Instance.SetOnClickMainMenuButtonAction((Action) null);
        SceneLoader.Instance.SetOnClickItemMenuButtonAction((Action) null);
        SceneLoader.Instance.SetOnClickUnitMenuButtonAction((Action) null);
        SceneLoader.Instance.SetOnClickSchoolMenuButtonAction((Action) null);
        SceneLoader.Instance.SetOnClickShopMenuButtonAction((Action) null);
        SceneLoader.Instance.SetOnClickSummonMenuButtonAction((Action) null);
        SceneLoader.Instance.SetOnClickHeroineMenuButtonAction((Action) null);
      });
      this.onReturnButtonClickDefault = new Action(this.OnClickReturnButton);
      List<SpriteChangeTab> tabs = this._tabGroup.GetComponentsInChildren<SpriteChangeTab>().ToList<SpriteChangeTab>();
      // Each tab moves the carousel to the page at that tab's position among the tab group's
      // children, so the tab order must match the carousel pages.
      tabs.ForEach((Action<SpriteChangeTab>) (tab => tab.onSelectedFunction = (Action) (() => this.MoveToOptionalIndex(tabs.IndexOf(tab)))));
    }

    private void OnClickReturnButton()
    {
      switch (this._returnScene)
      {
        case "PartyList":
          this.LoadPartyList();
          break;
        default:
          this.LoadMainMenu();
          break;
      }
    }

    private void OnClickHomeButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickMainMenuButtonDefault));

    private void OnClickSchoolButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickSchoolMenuButtonDefault));

    private void OnClickUnitButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickUnitMenuButtonDefault));

    private void OnClickItemButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickItemMenuButtonDefault));

    private void OnClickSummonButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickSummonMenuButtonDefault));

    private void OnClickShopButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickShopMenuButtonDefault));

    private void OnClickHeroineButton() => this.ConfirmSaveChange(new Action(SceneLoader.Instance.mainOverlayGO.GetComponent<MainOverlayController>().OnClickHeroineMenuButtonDefault));

    private void LoadPartyList() => this.ConfirmSaveChange((Action) (() => SceneLoader.Instance.LoadSceneAsync("PartyList", (Action<SceneControllerBase>) (controller =>
    {
      if (!(controller is PartyListSceneController listSceneController))
        return;
      listSceneController.BuildLoadAsseBundleNameListFromParty();
    }))));

    public void LoadMainMenu() => this.ConfirmSaveChange((Action) (() => MainMenuSceneController.Load()));

    private void ConfirmSaveChange(Action callback)
    {
      // Any unsaved AI or skill edit asks first: yes saves and then continues, no drops the edits
      // and continues.
      if (this._isChangeAI || this._isChangeSkill)
        WindowManager.OpenWithModal((WindowBase) YesNoWindow.Build(string.Empty, "変更内容が保存されていません。\n保存しますか？", (Action) (() => this.Save(callback)), callback));
      else
        callback();
    }

    /// <summary>
    /// The first callback lists the bundles to preload before the scene starts, and the second
    /// passes in the unit data once the scene is loaded.
    /// </summary>
    public static void LoadScene(UnitVO unitVO, List<UnitVO> unitVOList, string returnScene) => SceneLoader.Instance.LoadSceneAsync("ActiveAbilityChange", (Action<SceneControllerBase>) (controller =>
    {
      if (!(controller is ActiveAbilityChangeSceneController controllerInstance))
        return;
      controllerInstance.BuildLoadAsseBundleNameList(unitVO);
    }), (Action<SceneControllerBase>) (controller =>
    {
      if (!(controller is ActiveAbilityChangeSceneController changeSceneController))
        return;
      changeSceneController.Initialize(unitVO, unitVOList, returnScene);
    }));

    public void Initialize(UnitVO unitVO, List<UnitVO> unitVOList, string returnScene)
    {
      this._unitVO = unitVO;
      this._unitVOList = unitVOList;
      // ai_type is used directly as an index into _strategyIcons, so it must lie within that
      // list's range.
      this._currentAiTypeIndex = unitVO.ai_type;
      this._returnScene = returnScene;
      this.aiTypeIcon.texture = (Texture) this._strategyIcons[this._currentAiTypeIndex];
      // -1 when the unit is not in the list; IsAbleToChangeUnit then turns unit switching off.
      this._currentUnitIndex = this._unitVOList.IndexOf(this._unitVO);
    }

    /// <summary>
    /// The carousel can also be moved by swiping, so each frame the tab highlight is synced to its
    /// current page.
    /// </summary>
    protected override void Update()
    {
      if (this._carouselRect == null || this._currentIndex == this._carouselRect.currentItemIndex)
        return;
      this.OnChangeCurrentIndex();
    }

    public void MoveToOptionalIndex(int index)
    {
      if (this._carouselRect == null)
        return;
      // Index 2 is the strategy page (AI_INDEX); opening it moves the tutorial forward.
      if (index == 2 && App.core.playerVO.is_tutorial)
        TutorialManager.Instance.execStep();
      this._carouselRect.MoveToOptionalIndex(index);
    }

    private void OnChangeCurrentIndex()
    {
      this._currentIndex = this._carouselRect.currentItemIndex;
      this._tabGroup.SetOptionalTabSelected(this._currentIndex);
    }

    private void SetUnitInfo()
    {
      UnitInfoGameObject componentDeep = this.gameObject.FindDeep<UnitInfoGameObject>("UnitInfo");
      componentDeep.SetData(this._unitVO, (RelationVO) null);
      componentDeep.SetCharNameVertical();
      componentDeep.gameObject.FindDeep<RawImage>("UnitPaper").texture = (Texture) this.FindAsset<Texture2D>(this._unitVO.face_paper_image_path);
    }

    private void InstantiateActiveAbilities()
    {
      if (this._unitVO.active_abilities == null)
        return;
      this._equipActivesList.Initialize(this._unitVO, new Action(this.OnSkillIconSetCallBack));
      using (List<ActiveAbilityVO>.Enumerator enumerator = this.GetItemList().GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          ActiveAbilityVO current = enumerator.Current;
          if (current.magic_flg)
            this.InstantiateItemInHaveMagicsList(current);
          else
            this.InstantiateItemInHaveSkillsList(current);
          if (current.is_set)
            this._equipActivesList.InstantiateIconInEquipListFirst(current, this.FindAsset<Texture2D>(current.icon_image_path), this._skillIconAsset);
        }
      }
      this._equipActivesList.InstantiateSkillLockIcons();
    }

    private void InitStrategies()
    {
      // Destroy only takes effect at the end of the frame, so the old items are still children
      // while the new ones are being added.
      foreach (Transform transform in this._strategiesListGO.transform)
        UnityEngine.Object.Destroy((UnityEngine.Object) transform.gameObject);
      this.GetComponent<StrategyAsset>().typeList.ForEach((Action<AIType>) (aiType =>
     {
        StrategyListItem component = UnityEngine.Object.Instantiate<GameObject>(this.__strategyListItemPrefab).GetComponent<StrategyListItem>();
        component.transform.SetParent(this._strategiesListGO.transform, false);
        component.SetAIType(aiType, this._strategyIcons);
        component.onClick = (Action) (() =>
        {
          if (App.core.playerVO.is_tutorial && aiType.id == 4)
            TutorialManager.Instance.execStep();
          // Choosing the strategy that is already selected does not mark the screen as changed.
          if (this._currentAiTypeIndex == aiType.id)
            return;
          this._isChangeAI = true;
          this.aiTypeIcon.texture = (Texture) this._strategyIcons[aiType.id];
          this._currentAiTypeIndex = aiType.id;
        });
      }));
    }

    private void InstantiateItemInHaveSkillsList(ActiveAbilityVO activeAbilityVO)
    {
      Transform transform = UnityEngine.Object.Instantiate<GameObject>(this._activesListItemPrefab).transform;
      transform.SetParent(this._haveSkillsListGO.transform, false);
      ActiveAbilitiesListItem listItemScript = transform.GetComponent<ActiveAbilitiesListItem>();
      this._haveSkillsListItemsList.Add(listItemScript);
      listItemScript.SetData(activeAbilityVO, this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO), this.FindAsset<Texture2D>(activeAbilityVO.icon_image_path), this._skillIconAsset);
      // A tap does nothing; an item is equipped only through a long-tap drag.
      listItemScript.onClick = (Action) (() => { });
      listItemScript.gameObject.GetComponent<LongTap>().onLongTapScreenPos += (Action<float, float>) ((screenPosX, screenPosY) =>
     {
        if (!this.IsExistAbilityInEquipList(listItemScript.activeAbilityVO))
          return;
        // The icon is read straight from the asset map, so the path must already have been loaded.
        this._equipActivesList.InstantiateIconFromActivesList(screenPosX, screenPosY, listItemScript.activeAbilityVO, (Texture2D) (object) this.assetBundleNameToAssetMap[listItemScript.activeAbilityVO.icon_image_path], this._skillIconAsset, this.GetScrollRects());
      });
    }

    private void InstantiateItemInHaveMagicsList(ActiveAbilityVO activeAbilityVO)
    {
      Transform transform = UnityEngine.Object.Instantiate<GameObject>(this._activesListItemPrefab).transform;
      transform.SetParent(this._haveMagicsListGO.transform, false);
      ActiveAbilitiesListItem listItemScript = transform.GetComponent<ActiveAbilitiesListItem>();
      this._haveMagicsListItemsList.Add(listItemScript);
      listItemScript.SetData(activeAbilityVO, this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO), this.FindAsset<Texture2D>(activeAbilityVO.icon_image_path), this._skillIconAsset);
      listItemScript.onClick = (Action) (() => { });
      listItemScript.gameObject.GetComponent<LongTap>().onLongTapScreenPos += (Action<float, float>) ((screenPosX, screenPosY) =>
     {
        if (!this.IsExistAbilityInEquipList(listItemScript.activeAbilityVO))
          return;
        this._equipActivesList.InstantiateIconFromActivesList(screenPosX, screenPosY, listItemScript.activeAbilityVO, (Texture2D) (object) this.assetBundleNameToAssetMap[listItemScript.activeAbilityVO.icon_image_path], this._skillIconAsset, this.GetScrollRects());
      });
    }

    /// <summary>
    /// Returns true when the ability is not held by any equip slot and false when it is. The
    /// long-tap handlers start a drag only on true, so an equipped ability cannot be dragged in a
    /// second time.
    /// </summary>
    private bool IsExistAbilityInEquipList(ActiveAbilityVO activeAbilityVO)
    {
      using (Dictionary<int, ActiveAbilityDragIcon>.Enumerator enumerator = this._equipActivesList.equipActiveAbilityIconDictionary.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<int, ActiveAbilityDragIcon> current = enumerator.Current;
          if (current.Value.activeAbilityVO == activeAbilityVO)
            return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Rebuilds the equip slots from the VO is_set flags after a server update.
    /// </summary>
    public void UpdateEquipActivesList()
    {
      this._equipActivesList.Dispose();
      if (this._unitVO.active_abilities == null)
        return;
      ((IEnumerable<ActiveAbilityVO>) this._unitVO.active_abilities).Where<ActiveAbilityVO>((Func<ActiveAbilityVO, bool>) (activeAbilityVO => activeAbilityVO.is_set)).ForEach<ActiveAbilityVO>((Action<ActiveAbilityVO>) (activeAbilityVO =>
     {
        this._equipActivesList.InstantiateIconInEquipListFirst(activeAbilityVO, (Texture2D) (object) this.assetBundleNameToAssetMap[activeAbilityVO.icon_image_path], this._skillIconAsset);
      }));
      this._equipActivesList.InstantiateSkillLockIcons();
    }

    /// <summary>
    /// Runs whenever an equip slot changes. It marks the edit as unsaved and recounts the set state
    /// of each owned item from the equip slots, not from the VO is_set flags, which still hold the
    /// last saved state.
    /// </summary>
    private void OnSkillIconSetCallBack()
    {
      int equipMagicNum = 0;
      this._isChangeSkill = true;
      this._haveMagicsListItemsList.ForEach((Action<ActiveAbilitiesListItem>) (listItem =>
     {
        listItem.SetIsSet(false);
        using (Dictionary<int, ActiveAbilityDragIcon>.Enumerator enumerator = this._equipActivesList.equipActiveAbilityIconDictionary.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            KeyValuePair<int, ActiveAbilityDragIcon> current = enumerator.Current;
            if (listItem.activeAbilityVO == current.Value.activeAbilityVO)
            {
              ++equipMagicNum;
              listItem.SetIsSet(true);
              break;
            }
          }
        }
      }));
      int equipSkillNum = 0;
      this._haveSkillsListItemsList.ForEach((Action<ActiveAbilitiesListItem>) (listItem =>
     {
        listItem.SetIsSet(false);
        using (Dictionary<int, ActiveAbilityDragIcon>.Enumerator enumerator = this._equipActivesList.equipActiveAbilityIconDictionary.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            KeyValuePair<int, ActiveAbilityDragIcon> current = enumerator.Current;
            if (listItem.activeAbilityVO == current.Value.activeAbilityVO)
            {
              ++equipSkillNum;
              listItem.SetIsSet(true);
              break;
            }
          }
        }
      }));
      GameObject go = this.transform.FindDeep("EquipActiveAbilitiesNum");
      go.FindDeep("SetMagicNumValue", true).GetComponent<Text>().text = equipMagicNum.ToString() + "/" + (object) this._unitVO.magic_limit_count;
      go.FindDeep("SetSkillNumValue", true).GetComponent<Text>().text = equipSkillNum.ToString() + "/" + (object) this._unitVO.skill_limit_count;
    }

    private void UpdateHaveActivesList()
    {
      int num1 = 0;
      int num2 = 0;
      int num3 = 0;
      int count1 = this._haveSkillsListItemsList.Count;
      int count2 = this._haveMagicsListItemsList.Count;
      // This walks the same ordered list used when the items were created and refills the existing
      // items in place by position, so the number of magic and skill entries must match the items
      // already built.
      for (List<ActiveAbilityVO> itemList = this.GetItemList(); num3 < itemList.Count; ++num3)
      {
        ActiveAbilityVO activeAbilityVO = itemList[num3];
        if (activeAbilityVO.magic_flg)
        {
          // If the unit now has more magics than list items were built for, this throws rather
          // than writing past the end of the list.
          if (count2 <= num2)
            throw new Exception("overflow _haveMagicsListItemsList.Count magicIndex:" + (object) num2);
          this._haveMagicsListItemsList[num2].SetData(activeAbilityVO, this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO), (Texture2D) (object) this.assetBundleNameToAssetMap[activeAbilityVO.icon_image_path], this._skillIconAsset);
          ++num2;
        }
        else
        {
          if (count1 <= num1)
            throw new Exception("overflow _haveSkillsListItemsList.Count skillIndex:" + (object) num1);
          this._haveSkillsListItemsList[num1].SetData(activeAbilityVO, this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO), (Texture2D) (object) this.assetBundleNameToAssetMap[activeAbilityVO.icon_image_path], this._skillIconAsset);
          ++num1;
        }
      }
    }

    /// <summary>
    /// Called after the server confirms a change; the screen is redrawn from the VO and the unsaved
    /// flags are cleared.
    /// </summary>
    private void UpdateAllInfo()
    {
      this.UpdateHaveActivesList();
      this.UpdateEquipActivesList();
      this.UpdateAITypeIcon();
      this.SetEquipActiveAbilitiesNum();
      this._isChangeSkill = false;
      this._isChangeAI = false;
    }

    /// <summary>
    /// Counts come from the unit VO, so this shows the saved state; OnSkillIconSetCallBack shows
    /// the counts as edited on the client.
    /// </summary>
    private void SetEquipActiveAbilitiesNum()
    {
      GameObject go = this.transform.FindDeep("EquipActiveAbilitiesNum");
      go.FindDeep("SetMagicNumValue", true).GetComponent<Text>().text = ActiveAbilityVO.GetEquipMagicsNum(this._unitVO).ToString() + "/" + (object) this._unitVO.magic_limit_count;
      go.FindDeep("SetSkillNumValue", true).GetComponent<Text>().text = ActiveAbilityVO.GetEquipSkillsNum(this._unitVO).ToString() + "/" + (object) this._unitVO.skill_limit_count;
    }

    public void OnClickSortButton() => WindowManager.OpenWithModal((WindowBase) ActiveAbilitySortWindow.Build((Action<int, string>) ((selectedSortType, selectedSortLabel) =>
    {
      this._currentSortType = selectedSortType;
      this.SetSortButtonLabel(selectedSortLabel);
      this.UpdateHaveActivesList();
    })));

    public void OnClickToPassiveAbilityButton() => this.ConfirmSaveChange((Action) (() => App.proxy.unitProxy.LoadUnitSelf(this._unitVO.id, (Action) (() => SceneLoader.Instance.LoadSceneAsync("PassiveAbilityChange", (Action<SceneControllerBase>) (controller =>
    {
      if (!(controller is PassiveAbilityChangeSceneController controllerInstance))
        return;
      controllerInstance.BuildLoadAsseBundleNameList(this._unitVO);
    }), (Action<SceneControllerBase>) (controller =>
    {
      if (!(controller is PassiveAbilityChangeSceneController changeSceneController))
        return;
      changeSceneController.Initialize(this._unitVO, this._unitVOList, this._returnScene);
    }))))));

    public void OnClickUnSetAllActiveAbilityButton() => WindowManager.OpenWithModal((WindowBase) YesNoWindow.Build("確認", "セットされている技・術を\n全て外しますか？", (Action) (() => this.UnSetAllActiveAbility())));

    private void UpdateAllAbility(Action onFinish = null) => App.proxy.unitProxy.UpdateAllActiveAbility(this.GetPostToServerDictonary(), this._unitVO, (Action) (() =>
    {
      if (onFinish == null)
        return;
      onFinish();
    }));

    private void UpdateAIType(Action onFinish = null) => App.proxy.unitProxy.UpdateAIType(this._unitVO.id, this._currentAiTypeIndex, (Action) (() =>
    {
      // The local VO is updated only after the server accepts the change.
      this._unitVO.ai_type = this._currentAiTypeIndex;
      if (App.core.playerVO.is_tutorial)
        TutorialManager.Instance.execStep();
      if (onFinish == null)
        return;
      onFinish();
    }));

    private void UpdateAITypeIcon()
    {
      // Resets the selection to the saved AI type, dropping any unsaved choice.
      this.aiTypeIcon.texture = (Texture) this._strategyIcons[this._unitVO.ai_type];
      this._currentAiTypeIndex = this._unitVO.ai_type;
    }

    public void OnClickSaveButton() => this.Save();

    public void Save(Action onFinish = null)
    {
      Action<Action> action = new Action<Action>(this.UpdateAllAbility);
      // An empty slot map means every slot was emptied, so the save goes through the unset-all
      // call rather than posting an empty update.
      if (this.GetPostToServerDictonary().Count<KeyValuePair<int, int>>() == 0)
        action = new Action<Action>(this.UnSetAllActiveAbility);
      // When both the AI and the skills changed, the ability update runs only after the AI update
      // completes, so onFinish runs once, at the very end.
      if (this._isChangeAI && this._isChangeSkill)
        this.UpdateAIType((Action) (() => action(onFinish)));
      else
      {
        if (this._isChangeAI)
          this.UpdateAIType(onFinish);
        if (this._isChangeSkill)
          action(onFinish);
      }
      // The flags are cleared right away, before the server calls return; a second confirm check
      // made while saving will not ask again.
      this._isChangeAI = this._isChangeSkill = false;
    }

    private Dictionary<int, int> GetPostToServerDictonary()
    {
      Dictionary<int, int> serverDictionary = new Dictionary<int, int>();
      using (Dictionary<int, ActiveAbilityDragIcon>.Enumerator enumerator = this._equipActivesList.equipActiveAbilityIconDictionary.GetEnumerator())
      {
        while (enumerator.MoveNext())
        {
          KeyValuePair<int, ActiveAbilityDragIcon> current = enumerator.Current;
          // Slot keys are client-side indices and are converted before sending. If two keys map to
          // the same server slot, the one enumerated later overwrites the earlier one.
          serverDictionary[this._equipActivesList.ConvertClientSlotIndexToServerSlotIndex(current.Key)] = current.Value.activeAbilityVO.id;
        }
      }
      return serverDictionary;
    }

    public void UnSetAllActiveAbility(Action onFinish = null) => App.proxy.unitProxy.UnSetAllActiveAbility(this._unitVO, (Action) (() =>
    {
      this.UpdateAllInfo();
      if (onFinish == null)
        return;
      onFinish();
    }));

    /// <summary>
    /// After the chosen sort, the list is regrouped so abilities the unit can equip come first.
    /// OrderByDescending is stable, so within each group the sort order is kept.
    /// </summary>
    private List<ActiveAbilityVO> GetItemList() => this._unitVO.active_abilities != null ? ((IEnumerable<ActiveAbilityVO>) ActiveAbilitySortWindow.SortBy(this._currentSortType, this._unitVO.active_abilities).OrderByDescending<ActiveAbilityVO, bool>((Func<ActiveAbilityVO, bool>) (activeAbilityVO => this._unitVO.AbleToSetActiveAbilityCheck(activeAbilityVO)))).ToList<ActiveAbilityVO>() : new List<ActiveAbilityVO>();

    private List<ScrollRect> GetScrollRects() => new List<ScrollRect>()
    {
      (ScrollRect) this._carouselRect,
      (ScrollRect) this._magicScrollRect,
      (ScrollRect) this._skillScrollRect
    };

    private void SetSortButtonLabel(string text) => this._sortButtonGO.FindDeep("Text").GetComponent<Text>().text = text;

    protected override void OnQuitCompleteLocal() => this.Dispose();

    public void OnClickLeft()
    {
      if (!this.IsAbleToChangeUnit())
        return;
      this.ConfirmSaveChange((Action) (() => this.ChangeUnit(false)));
    }

    public void OnClickRight()
    {
      if (!this.IsAbleToChangeUnit())
        return;
      this.ConfirmSaveChange((Action) (() => this.ChangeUnit(true)));
    }

    private bool IsAbleToChangeUnit()
    {
      // Unit switching is blocked until both the face image and the skill icons for the current
      // unit have finished loading; each load coroutine adds one to this counter, and ChangeUnit
      // resets it to 0.
      if (this._currentLoadEndNum < 2)
        return false;
      // Switching needs at least two units and the current unit to be in the list.
      return this._unitVOList.Count > 1 && this._currentUnitIndex >= 0;
    }

    private void ChangeUnit(bool plus)
    {
      if (plus)
        this._currentUnitIndex = (this._currentUnitIndex + 1) % this._unitVOList.Count;
      else
        this._currentUnitIndex = (this._currentUnitIndex + this._unitVOList.Count - 1) % this._unitVOList.Count;
      this._unitVO = this._unitVOList[this._currentUnitIndex];
      this._isChangeAI = this._isChangeSkill = false;
      // Reset to 0 so the left/right buttons stay disabled until LoadFacePaperAsync and
      // LoadSkillIconAsync have each added one, bringing the count back to 2.
      this._currentLoadEndNum = 0;
      this.ClearAllSkillList();
      this.StartCoroutine(this.LoadFacePaperAsync(this._unitVO, new Action(this.SetUnitInfo)));
      this.StartCoroutine(this.LoadSkillIconAsync(this._unitVO, (Action) (() =>
     {
        // The list is cleared again here because the icons finish loading later; the lists are
        // rebuilt only now, when every icon texture is in the asset map.
        this.ClearAllSkillList();
        this.InstantiateActiveAbilities();
      })));
      this.InitStrategies();
      this.UpdateAITypeIcon();
      this.SetEquipActiveAbilitiesNum();
      this.OnChangeCurrentIndex();
    }

    private IEnumerator LoadFacePaperAsync(UnitVO unitVO, Action callback)
    {
      yield return (object) this.LoadAssetBundleAsync(unitVO.face_paper_image_path, true);
      if (callback != null)
        callback();
      // Counts toward the two loads that must finish before unit switching is allowed again.
      ++this._currentLoadEndNum;
    }

    private IEnumerator LoadSkillIconAsync(UnitVO unitVO, Action callback)
    {
      // The callback and the counter step sit inside this check, so they run only when the unit
      // has active abilities.
      if (unitVO.active_abilities != null)
      {
        using (List<ActiveAbilityVO>.Enumerator enumerator = unitVO.active_abilities.GetEnumerator())
        {
          while (enumerator.MoveNext())
          {
            ActiveAbilityVO activeAbility = enumerator.Current;
            yield return (object) this.LoadAssetBundleAsync(activeAbility.icon_image_path, true);
          }
        }
        if (callback != null)
          callback();
        // This increment sits inside the null check, so a unit with no active abilities never gets
        // this second count and unit switching stays blocked afterwards.
        ++this._currentLoadEndNum;
      }
    }

    private IEnumerator LoadAssetBundleAsync(string path, bool isTexture2D)
    {
      // Paths already in the asset map are skipped, so switching back to a unit does not reload
      // its bundles.
      if (!this.assetBundleNameToAssetMap.Keys.Contains<string>(path))
      {
        AssetBundleVO assetBundleVO;
        if (Core.AssetBundle.AssetBundleManager.FindVO(path, out assetBundleVO))
        {
          AssetBundleLoadAssetOperation loadAssetOperator = Core.AssetBundle.AssetBundleManager.LoadAssetAsync(assetBundleVO);
          yield return (object) this.StartCoroutine((IEnumerator) loadAssetOperator);
          if (loadAssetOperator.IsDone())
          {
            UnityEngine.Object asset = !isTexture2D ? loadAssetOperator.GetAsset() : (UnityEngine.Object) loadAssetOperator.GetAsset<Texture2D>();
            // Checked again after the yield because another coroutine may have stored the same
            // path in the meantime.
            if (!this.assetBundleNameToAssetMap.Keys.Contains<string>(path))
              this.assetBundleNameToAssetMap[path] = asset;
            // The bundle is unloaded once the asset is taken out; the asset map keeps the loaded
            // object.
            Core.AssetBundle.AssetBundleManager.UnloadAssetBundle(assetBundleVO.asset_bundle_name);
          }
        }
        else
          Debug.logger.LogError("Error", (object) ("not found asset bundle: " + path));
      }
    }

    private void ClearAllSkillList()
    {
      this._equipActivesList.Dispose();
      foreach (Transform transform in this._haveSkillsListGO.transform)
        UnityEngine.Object.Destroy((UnityEngine.Object) transform.gameObject);
      foreach (Transform transform in this._haveMagicsListGO.transform)
        UnityEngine.Object.Destroy((UnityEngine.Object) transform.gameObject);
      this._haveSkillsListItemsList.Clear();
      this._haveMagicsListItemsList.Clear();
    }

    public override void Dispose()
    {
      base.Dispose();
      this.ClearAllSkillList();
      if ((UnityEngine.Object) this._skillIconAsset != (UnityEngine.Object) null)
      {
        UnityEngine.Object.Destroy((UnityEngine.Object) this._skillIconAsset.gameObject);
        this._skillIconAsset = (SkillIconAsset) null;
      }
    }

    public void BuildLoadAsseBundleNameList(UnitVO unitVO)
    {
      this.loadAssetBundleNameList.Add(unitVO.face_paper_image_path);
      if (unitVO.active_abilities == null)
        return;
      // Icons are preloaded along with the face image, so FindAsset can find them while the scene
      // is being built.
      unitVO.active_abilities.ForEach((Action<ActiveAbilityVO>) (activeAbilityVO => this.loadAssetBundleNameList.Add(activeAbilityVO.icon_image_path)));
    }
  }
}
