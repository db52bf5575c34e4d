/*
 * A window that shows the experience, money and rewards gathered so far, with a give-up button and
 * a close action. Initialize writes the totals, stores the two callbacks, merges the rewards
 * through ArrangeRewards and adds one list entry per merged reward, souls first, then items.
 * Give-up opens a yes/no dialog: yes runs the surrender callback and closes, no only closes.
 * Closing clears the entries and then runs the close callback once if one was given, or else plays
 * the close animation. Dispose destroys the window's GameObject.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using static Jalriren.VO.SoloBattleRewardVO;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Solo
{
    public class SoloBattleFieldMenuWindow : WindowBase
    {
        #region Inspector

        [field: SerializeField]
        private GameObject _getItemsListItemPrefab;

        [field: SerializeField]
        private Text title;

        [field: SerializeField]
        private Button giveUpButton;

        [field: SerializeField]
        private Text _gainExpText;

        [field: SerializeField]
        private Text _gainMoneyText;

        [field: SerializeField]
        private GameObject _itemsListContent;

        #endregion Inspector

        #region private member
        
        private System.Action _onClickSurrenderButton;
        
        private System.Action _onClickCloseButton;

        /// <summary>
        /// Passed to the give-up dialog and used when opening it.
        /// </summary>
        private bool _animation;

        #endregion
        

        public void Initialize(int exp, int money, List<Reward> rewards, PopupRewardTextures textures, System.Action onClickSurrenderButton, System.Action onClickCloseButoon = null, bool animation = true)
        {
            this._gainExpText.text = exp.ToString();
            this._gainMoneyText.text = money.ToString();
            this._onClickSurrenderButton = onClickSurrenderButton;
            // When set, this callback replaces the window's own close animation.
            this._onClickCloseButton = onClickCloseButoon;
            this._animation = animation;

            // Merged before display so each reward code gets one entry.
            var rewardsItems = ArrangeRewards(rewards);
            
            // Souls are listed before items whatever the input order.
            rewardsItems.Where(a => a.kind == Kind.soul).ForEach(reward =>
            {
                var item = GameObject.Instantiate(_getItemsListItemPrefab).transform;
                // SetParent keeps world position by default, so the scale is reset to one below.
                item.SetParent(_itemsListContent.transform);
                item.localScale = Vector3.one;
                
                item.FindDeep("PopupReward")
                    .GetComponent<PopupReward>()
                    .Initialize(reward, textures);
            });
            
            rewardsItems.Where(a => a.kind == Kind.item).ForEach(reward =>
            {
                var item = GameObject.Instantiate(_getItemsListItemPrefab).transform;
                item.SetParent(_itemsListContent.transform);
                item.localScale = Vector3.one;
                
                item.FindDeep("PopupReward")
                    .GetComponent<PopupReward>()
                    .Initialize(reward, textures);
            });
        }


        public void SetTitle(string titleStr)
        {
            this.title.text = titleStr;
        }

        public void DisableSurrender()
        {
            this.giveUpButton.gameObject.SetActive(false);
        }
        
        private List<Reward> ArrangeRewards(List<Reward> list)
        {
            List<Reward> returnList = new List<Reward>();
            foreach (Reward item in  list)
            {
                // Duplicates are matched by code alone: the first entry is kept and the later
                // entry's num is passed to its AddNum.
                if(returnList.Any(r => r.code == item.code))
                {
                    var reward = returnList.First(rd => rd.code == item.code);
                    reward.AddNum(item.num);
                    continue;
                }
                    
                Reward alignedItem = null;
                
                // Codes in the soul master map become soul rewards that keep their num; any other
                // code becomes an item whose first entry counts 1, so an item first seen with num
                // 4 is stored with count 1.
                if(App.core.gameInfoVO.soulItemMasters.Keys.Contains(item.code))
                {
                    alignedItem = new Reward(Kind.soul, item.num, item.code,item.rarity);
                }
                else
                {
                    alignedItem = new Reward(Kind.item, 1, item.code,item.rarity);
                }
                returnList.Add(alignedItem);
            }

            return returnList;
        }

        public void OnClickGiveUpButton()
        {
            var window = YesNoWindow.Build(
                "確認",
                "ここで取得したものは全て失われます\n本当に諦めますか？", () =>
                {
                    // The surrender callback is optional; the menu closes either way.
                    _onClickSurrenderButton?.Invoke();
                    OnClickCloseButton();
                },
                () =>
                {
                    // Answering no also closes the whole menu, which runs the close callback when
                    // one is set.
                    OnClickCloseButton();
                }, "はい", "いいえ", animation:_animation);
            WindowManager.OpenWithModal(window, _animation);
        }
        
        public void OnClickCloseButton()
        {
            // Initialize only appends entries, so they are cleared here so a reused window starts
            // empty.
            foreach (Transform child in _itemsListContent.transform)
            {
                GameObject.Destroy(child.gameObject);
            }
            
            // Dropped so a later close cannot trigger a surrender.
            _onClickSurrenderButton = null;
            
            if (_onClickCloseButton != null)
            {
                _onClickCloseButton.Invoke();
                // Cleared after use, so only the first close calls it; later closes fall back to
                // the animation unless Initialize sets it again.
                _onClickCloseButton = null;
            }
            else
            {
                AnimationClose();
            }
        }

        protected override void Dispose()
        {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
