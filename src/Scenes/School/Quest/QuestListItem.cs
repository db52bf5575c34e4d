/*
 * Fills one reusable quest list row from a QuestsListItemVO. It shows the requirement icon and
 * remaining count, status badges, and reward slots for each positive reward amount. A countdown to
 * the next accept time is driven by leftSecFromAPICalled. Tapping the row passes the quest to
 * itemData.callback. The receive button completes the quest through questProxy and shows a
 * confirmation. Closing it plays a story, opens the exp result scene, or calls back.
 */
using System;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.School.Quest {
    /// <summary>
    /// Requires a Button on the object; the serialized _button is the one the code wires.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class QuestListItem : TableViewCell<QuestsListItemVO> {

        [SerializeField]
        Button _button;
        [SerializeField]
        ItemIcon _requireItemIcon;
        [SerializeField]
        Text _requireNum;
        [SerializeField]
        Text _requireItemUnit;
        [SerializeField]
        GameObject _requireNumGO;
        [SerializeField]
        GameObject _spacerGO;
        [SerializeField]
        Text _questName;
        [SerializeField]
        GameObject _orderGO;
        [SerializeField]
        GameObject _orderOnGO;
        [SerializeField]
        GameObject _exclamationGO;
        [SerializeField]
        GameObject _conditionGO;
        [SerializeField]
        GameObject _repeatIconGO;
        [SerializeField]
        GameObject _dailyIconGO;
        [SerializeField]
        GameObject _weeklyIconGO;
        [SerializeField]
        RawImage _rewardPowerIcon;
        [SerializeField]
        Text _rewardPower;
        [SerializeField]
        RawImage _rewardMoneyIcon;
        [SerializeField]
        Text _rewardMoney;
        [SerializeField]
        RawImage _rewardExpIcon;
        [SerializeField]
        Text _rewardExp;
        [SerializeField]
        RawImage _rewardSoulIcon;
        [SerializeField]
        Text _rewardSoul;
        [SerializeField]
        ItemIcon _rewardItemIcon;
        [SerializeField]
        Text _rewardItemName;
        [SerializeField]
        Text _rewardItemNum;
        [SerializeField]
        Button _receiveButton;
        [SerializeField]
        Image _clearBackGround;
        [SerializeField]
        Image _defaultBackGround;
        [SerializeField]
        GameObject _nextAcceptTime;
        [SerializeField]
        Text _nextAcceptTimeText;

        /// <summary>
        /// Holds the current countdown binding so a rebind can dispose it before subscribing again.
        /// </summary>
        private IDisposable _returnableTimerSubscription;

        /// <summary>
        /// UpdateRequirement(itemData) first sets the icon and name; UpdateStatus then adjusts the
        /// count and badges for the quest's status. Any wday_type of 0 or more shows the weekly
        /// icon, and -1 hides it.
        /// </summary>
        public override void UpdateContent(QuestsListItemVO itemData) {
            QuestVO questVO = itemData.questVO;
            this.UpdateRequirement(itemData);
            this.UpdateReward(itemData);
            this.UpdateStatus(questVO);
            this.SubscribeReturnableTimer(itemData);
            this._dailyIconGO.SetActive(questVO.daily_flg);
            this._weeklyIconGO.SetActive(questVO.wday_type >= 0);
            this._repeatIconGO.SetActive(questVO.consecutive_flg);

            // Cells are reused for other rows, so old listeners are cleared; otherwise a tap would
            // also fire handlers bound to earlier quests.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() => {
                if (itemData.callback != null) {
                    itemData.callback(questVO);
                }
            });

            // The receive button disables itself on tap. It re-enables when
            // itemData.callbackReceive runs, because the handler that restores it is added to that
            // delegate before the delegate is passed on.
            _receiveButton.interactable = true;
            _receiveButton.onClick.RemoveAllListeners();
            _receiveButton.onClick.AddListener(() => {
                _receiveButton.interactable = false;
                itemData.callbackReceive += () => {
                    _receiveButton.interactable = true;
                };
                OnClickReceiveButton(questVO, itemData.callbackReceive);
            });
        }

        /// <summary>
        /// The order badge appears only for quests that are not auto-accepted. Status 2 turns on
        /// the receive button, clear background and exclamation, and hides the count and condition.
        /// Any other status hides all badges and the count but keeps the condition. Every branch
        /// ends by refreshing the next-accept state.
        /// </summary>
        private void UpdateStatus(QuestVO questVO) {
            // Logs the quest's title, type, status and both counts each time the row refreshes.
            Debug.logger.LogWarning("Warning", "QuestListItem.UpdateState: " + questVO.title + " quest_type:" + questVO.quest_type + " status:" + questVO.status + " complete_count:" + questVO.completion_count + " progress_count:" + questVO.progress_count);
            switch (questVO.status)
            {
                case -1: // 未承諾
                    this.SetOrderStatus(!questVO.is_auto_accept, false, false);
                    this.UpdateRequirement(questVO);
                    this.UpdateNextAcceptTime(questVO);
                    break;
                case 1: // 挑戦中
                    this.SetOrderStatus(false, !questVO.is_auto_accept, false);
                    this.UpdateRequirement(questVO);
                    this.UpdateNextAcceptTime(questVO);
                    break;
                case 2: // 達成済み
                    this.SetOrderStatus(false, false, true);
                    this._requireNumGO.SetActive(false);
                    this._conditionGO.SetActive(false);
                    this.UpdateNextAcceptTime(questVO);
                    break;
                default:
                    this.SetOrderStatus(false, false, false);
                    this._requireNumGO.SetActive(false);
                    this._conditionGO.SetActive(true);
                    this.UpdateNextAcceptTime(questVO);
                    break;
            }
        }

        /// <summary>
        /// A positive until_next_accept_sec shows the countdown and blocks row taps; zero or less
        /// hides it and re-enables them. This uses the value stored on the quest, not the live
        /// countdown.
        /// </summary>
        private void UpdateNextAcceptTime(QuestVO questVO) {
            if (questVO.until_next_accept_sec > 0) {
                this._nextAcceptTime.SetActive(true);
                this._button.interactable = false;
            } else {
                this._nextAcceptTime.SetActive(false);
                this._button.interactable = true;
            }
        }

        /// <summary>
        /// When the VO has no elapsed-time stream, the method returns and leaves any earlier
        /// subscription in place.
        /// </summary>
        private void SubscribeReturnableTimer(QuestsListItemVO questsListItemVO){
            if (questsListItemVO.leftSecFromAPICalled == null) {
                return;
            }

            this.DisposeTimerSubscription();
            // Each emission is the number of seconds since the API call. The remaining time is
            // clamped at zero, for example 3600 - 600 = 3000 seconds, formatted by
            // ConvertSecToTimeString.
            this._returnableTimerSubscription = questsListItemVO.leftSecFromAPICalled.Select(
                (float a) => Utils.ConvertSecToTimeString(
                    questsListItemVO.questVO.until_next_accept_sec - a > 0f ? questsListItemVO.questVO.until_next_accept_sec - a : 0f, 
                    false, 
                    false
                )
            ).SubscribeToText(this._nextAcceptTimeText);
        }

        /// <summary>
        /// Safe to call repeatedly; the field is nulled after disposal.
        /// </summary>
        private void DisposeTimerSubscription(){
            if(this._returnableTimerSubscription != null){
                this._returnableTimerSubscription.Dispose();
                this._returnableTimerSubscription = null;
            }
        }

        /// <summary>
        /// Types 1, 2 and 3 show the remaining count, completion_count - progress_count, for
        /// example 10 - 4 = 6, each with its own unit label. Other types hide the count.
        /// </summary>
        private void UpdateRequirement(QuestVO questVO) {
            RectTransform rt = this._requireNumGO.GetComponent<RectTransform>();
            // The count is placed at x -100 for quests that are not auto-accepted and at -20 for
            // the rest.
            int specialAnchoredXPosition = !questVO.is_auto_accept ? -100 : -20;

            switch (questVO.quest_type)
            {
                case 1:
                    this._requireNumGO.SetActive(true);
                    this._requireItemUnit.text = "個";
                    this._requireNum.text = (questVO.completion_count - questVO.progress_count).ToString();
                    rt.anchoredPosition = new Vector2(specialAnchoredXPosition, rt.anchoredPosition.y);
                    break;
                case 2:
                case 3:
                    this._requireNumGO.SetActive(true);
                    this._requireItemUnit.text = "体";
                    this._requireNum.text = (questVO.completion_count - questVO.progress_count).ToString();
                    rt.anchoredPosition = new Vector2(specialAnchoredXPosition, rt.anchoredPosition.y);
                    break;
                default:
                    this._requireNumGO.SetActive(false);
                    break;
            }

            // Always shows the condition; the status 2 branch of UpdateStatus hides it again
            // afterwards.
            this._conditionGO.SetActive(true);
        }

        /// <summary>
        /// The achieved flag toggles the receive button, clear background and exclamation together;
        /// _defaultBackGround is not changed here.
        /// </summary>
        private void SetOrderStatus(bool order, bool orderOn, bool achieved) {
            this._orderGO.SetActive(order);
            this._orderOnGO.SetActive(orderOn);
            this._receiveButton.gameObject.SetActive(achieved);
            this._clearBackGround.gameObject.SetActive(achieved);
            this._exclamationGO.SetActive(achieved);
        }

        private void UpdateRequirement(QuestsListItemVO itemData) {
            QuestVO questVO = itemData.questVO;
            ItemIconTextures iconTextures = itemData.itemIconTextures;

            if (questVO.quest_type == 1) // アイテムの場合のみ必要数を表示する
            {
                this._requireItemIcon.gameObject.SetActive(true);
                this._requireItemIcon.SetItemIcon(questVO.require_item_icon_path, questVO.require_item_rarity, iconTextures);
                // The spacer takes the icon's place in the layout whenever the requirement icon is
                // hidden.
                this._spacerGO.SetActive(false);
            } else
            {
                this._requireItemIcon.gameObject.SetActive(false);
                this._spacerGO.SetActive(true);
            }

            this._questName.text = questVO.title;
        }

        /// <summary>
        /// Each reward kind is shown only when its amount is above zero; a zero or negative amount
        /// hides both its text and its icon.
        /// </summary>
        private void UpdateReward(QuestsListItemVO itemData) {
            QuestVO questVO = itemData.questVO;
            ItemIconTextures itemIconTextures = itemData.itemIconTextures;
            EquipmentIconTextures equipmentIconTextures = itemData.equipmentIconTextures;
            SoulIconTextures soulIconTexture = itemData.soulIconTextures;

            // 戦力
            if (questVO.reward_power > 0)
            {
                this._rewardPower.gameObject.SetActive(true);
                this._rewardPower.text = questVO.reward_power + " ";
                this._rewardPowerIcon.gameObject.SetActive(true);
            }
            else
            {
                this._rewardPower.gameObject.SetActive(false);
                this._rewardPowerIcon.gameObject.SetActive(false);
            }

            // コイン
            if (questVO.reward_money > 0)
            {
                this._rewardMoney.gameObject.SetActive(true);
                this._rewardMoney.text = questVO.reward_money + " ";
                this._rewardMoneyIcon.gameObject.SetActive(true);
            }
            else
            {
                this._rewardMoney.gameObject.SetActive(false);
                this._rewardMoneyIcon.gameObject.SetActive(false);
            }

            // EXP
            if (questVO.reward_exp > 0)
            {
                this._rewardExp.gameObject.SetActive(true);
                this._rewardExp.text = questVO.reward_exp + " ";
                this._rewardExpIcon.gameObject.SetActive(true);
            }
            else
            {
                this._rewardExp.gameObject.SetActive(false);
                this._rewardExpIcon.gameObject.SetActive(false);
            }

            // ソウル
            if (questVO.reward_soul_num > 0)
            {
                this._rewardSoul.gameObject.SetActive(true);
                // With an item reward also present, only the soul count is shown; otherwise the
                // text is the soul name, then "x ", then the count.
                if (questVO.reward_item_count > 0)
                {
                    this._rewardSoul.text = questVO.reward_soul_num + " ";
                }
                else
                {
                    this._rewardSoul.text = App.proxy.inventoryProxy.GetSoulName(questVO.reward_soul_code) + "x " + questVO.reward_soul_num;
                }
                this._rewardSoulIcon.gameObject.SetActive(true);
                this._rewardSoulIcon.texture = soulIconTexture.GetIcon(questVO.reward_soul_code);
            }
            else
            {
                this._rewardSoul.gameObject.SetActive(false);
                this._rewardSoulIcon.gameObject.SetActive(false);
            }

            // アイテム
            if (questVO.reward_item_count > 0)
            {
                this._rewardItemName.gameObject.SetActive(true);
                this._rewardItemName.text = questVO.reward_item_name + " x ";
                this._rewardItemNum.gameObject.SetActive(true);
                this._rewardItemNum.text = questVO.reward_item_count + " ";
                this._rewardItemIcon.gameObject.SetActive(true);

                // Equipment rewards use the equipment icon textures; all other items use the item
                // icon textures.
                if (questVO.is_reward_equipment)
                {
                    this._rewardItemIcon.SetEquipmentIcon(questVO.reward_item_icon_path, questVO.reward_item_rarity, equipmentIconTextures);
                }
                else
                {
                    this._rewardItemIcon.SetItemIcon(questVO.reward_item_icon_path, questVO.reward_item_rarity, itemIconTextures);
                }
            } else
            {
                this._rewardItemName.gameObject.SetActive(false);
                this._rewardItemNum.gameObject.SetActive(false);
                this._rewardItemIcon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Does nothing for a null quest. Otherwise the quest is completed by id, and the
        /// confirmation's close action chooses one path. A story with scenes plays and then calls
        /// back. A story with no scenes logs an error and calls back. With no story, a positive
        /// reward_exp opens the exp result scene. In every other case it calls back.
        /// </summary>
        private void OnClickReceiveButton(QuestVO questVO, Action callBack) {
            if (questVO == null)
            {
                return;
            }

            App.proxy.questProxy.Complete(questVO.id, (StoryVO storyVO, ExpeditionResultVO resultVO) =>
            {
                var windowVO = Jalriren.SceneController.ConfirmWindow.Build("確認", "報酬を受け取りました", () =>
                {
                    if (storyVO != null)
                    {
                        if (storyVO.sceneVOs.Count > 0)
                        {
                            StoryManager.Instance.storyPlay(storyVO, () =>
                            {
                                if (callBack != null)
                                    callBack();
                            });
                        } else
                        {
                            Debug.logger.LogError("Error", "マスタにシーンが存在しません。\nstory_code:" + storyVO.code);


                            if (callBack != null)
                                callBack();
                        }
                    } else if (questVO.reward_exp > 0)
                    {
                        // This path never invokes callBack, so the receive button stays disabled.
                        Jalriren.SceneController.QuestResultExpSceneController.LoadScene(questVO, resultVO);
                    } else
                    {
                        if (callBack != null)
                            callBack();
                    }
                }, "閉じる");

                Jalriren.SceneController.WindowManager.OpenWithModal(windowVO, true);
            });
            return;
        }


    }
}
