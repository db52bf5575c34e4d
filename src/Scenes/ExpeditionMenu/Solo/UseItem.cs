/*
 * Lets the player spend field items on units. InitItemButtons lists each item of the current field
 * with its count. Choosing an item replaces that list with one button per unit showing its hp and
 * mp, and choosing a unit applies the item. ApplyItem checks the field's use limit and the
 * remaining count, raises HP or MP up to the unit's maximum, and writes the unit's stats and the
 * used item counts to SaveData. It then saves, decrements the item and calls OnApplyItem.
 */
using System;
using System.Linq;
using Jalriren.Battle.Solo;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Solo
{
  public class UseItem : MonoBehaviour
  {
    public GameObject itemButtonPrefab;
    public ScrollRect itemScroll;

    public Action OnApplyItem;

    public void Init()
    {
      // Only sets the default callback, which logs the use count; no buttons are built here.
      OnApplyItem = () =>
      {
        Debug.Log("used items count: " + SaveData.Instance.usedItemsCount);
      };
    }

    void InitItemButtons()
    {
      itemScroll.gameObject.SetActive(true);

      // Old buttons are removed before the list is rebuilt.
      foreach (Transform item in itemScroll.content.transform)
      {
        Destroy(item.gameObject);
      }

      foreach (SoloBattlePlayerItemVO itemVO in App.core.currentSoloBattleFieldVO.playerItemVOs)
      {
        // For example, name[num] shows the item's name followed by its remaining count.
        var labelText = string.Format("{0}[{1}]", itemVO.name, itemVO.num);

        CreateItemButton(labelText, () =>
        {
          OnClickItemButton(itemVO);
        });
      }
    }

    void CreateItemButton(string labelText, UnityEngine.Events.UnityAction onClick)
    {
      var item = Instantiate(itemButtonPrefab);
      item.transform.SetParent(itemScroll.content.transform, false);

      var button = item.GetComponent<Button>();

      // The label is the first Text among the children, inactive ones included.
      var text = item.GetComponentsInChildren<Text>(true)[0];
      text.text = labelText;

      button.onClick.AddListener(onClick);
    }

    void OnClickItemButton(SoloBattlePlayerItemVO item)
    {
      foreach (Transform item_ in itemScroll.content.transform)
      {
        Destroy(item_.gameObject);
      }

      // Lists every unit in App.core.unitVOs, not only the field party.
      foreach (UnitVO unitVO in App.core.unitVOs)
      {
        var labelText = string.Format("{0} hp:{1} mp:{2}", unitVO.name, unitVO.real_hp, unitVO.real_mp);

        CreateItemButton(labelText, () =>
        {
          ApplyItem(item, unitVO);
          itemScroll.gameObject.SetActive(false);
        });
      }
    }

    void ApplyItem(SoloBattlePlayerItemVO item, UnitVO unitVO)
    {
      var data = SaveData.Instance;
      // For example, with a limit of 3 and 3 items already used, the item is refused. Both
      // refusals reopen the item list.
      if (data.usedItemsCount >= App.core.currentSoloBattleFieldVO.item_use_count_limit)
      {
        WindowManager.OpenWithModal(ConfirmWindow.Build("アイテム使用上限です", item.num.ToString(), null, "閉じる"), true);
        InitItemButtons();
        return;
      }

      if (item.num <= 0)
      {
        WindowManager.OpenWithModal(ConfirmWindow.Build("アイテムが不足しています", item.num.ToString(), null, "閉じる"), true);
        InitItemButtons();
        return;
      }

      // Type 1 adds HP and type 2 adds MP; any other type throws before anything is saved or
      // counted. For example, real_hp 80 plus an hp of 50 with max_hp 100 gives 100.
      switch (item.item_type)
      {
        // 体力
        case 1:
          {
            // 最大値を超えないようにする
            unitVO.real_hp = Math.Min(unitVO.real_hp + item.hp, unitVO.max_hp);
          }
          break;
        // MP
        case 2:
          {
            unitVO.real_mp = Math.Min(unitVO.real_mp + item.mp, unitVO.max_mp);
          }
          break;
        default:
          throw new NotImplementedException();
      }

      // セーブに保存
      var unitData = data.unitDatas.FirstOrDefault(ud => ud.id == unitVO.id);
      if (unitData != null)
      {
        unitData.hp = unitVO.real_hp;
        unitData.mp = unitVO.real_mp;
      }
      else
      {
        data.unitDatas.Add(
          new UnitData(unitVO.id, unitVO.real_hp, unitVO.real_mp)
        );
      }

      // Counts uses per item code, starting a new entry at 1.
      var usedItem = data.usedItems.FirstOrDefault(_ => _.code == item.code);
      if (usedItem != null)
      {
        usedItem.num++;
      }
      else
      {
        usedItem = new Item()
        {
          code = item.code,
          num = 1
        };
        data.usedItems.Add(
          usedItem
        );
      }

      // The save is written before the in-memory item count is decremented.
      data.Save();

      item.num--;

      if (OnApplyItem != null)
      {
        OnApplyItem();
      }
    }

  }
}
