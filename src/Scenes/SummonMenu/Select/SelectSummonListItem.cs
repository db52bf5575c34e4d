/*
 * Fills one entry in the select list. SetSelectSummonItem shows the job name, the item name, the
 * held and required item counts, the two soul requirement panels and the unit. It uses PossibleNum
 * to work out how many times the summon can be run. A positive count enables the entry's button
 * and shows that count. Clicking the entry opens SelectSummonWindow as a modal window for this
 * summon.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Core;
using System;
using Jalriren.SceneController;
using Jalriren.Proxy;
using Jalriren.Util;

namespace Scenes.SummonMenu.Select
{
    /// <summary>
    /// Guarantees the Button that SetSelectSummonItem fetches with GetComponent.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class SelectSummonListItem : TableViewCell<UnitVO>
    {
        public Text unitNameText;
        public Text itemNameText;
        public Text itemCountText;
        public Text summonNumText;
        public GameObject allSoul;
        public GameObject unitSoul;
        public GameObject isSummonIcon;

        public GameObject soulIconTexturePrefab;

        public GameObject summonNum;
        public UnitInfoGameObject summonUnit;

        private SummonVO _summonVO;

        public void SetSelectSummonItem (SummonVO summonVO, Texture2D faceIconImage)
        {
            this._summonVO = summonVO;
            unitNameText.text = _summonVO.job_name;
            itemNameText.text = _summonVO.summon_itemVO.name;
            // Held over required item count, e.g. "3/5"; with fewer held than required, the text
            // is recoloured below.
            itemCountText.text = _summonVO.has_item_num + "/" + _summonVO.summon_itemVO.item_num.ToString ();

            if (_summonVO.has_item_num < _summonVO.summon_itemVO.item_num) {
                itemCountText.color = Utils.ConvertHexToColor (0xFF4E4EFF);
            }

            //全能ソウル数
            bool isAllSoul = App.proxy.inventoryProxy.HasEnoughSoul(App.core.gameInfoVO.almighty_soul_item_code, _summonVO.require_almighty_soul_num);
            
            //召喚に必要なソウル数
            bool isNeedSoul = App.proxy.inventoryProxy.HasEnoughSoul(_summonVO.require_soul_code, _summonVO.require_soul_num);

            
            //複数回召喚できるか
            double possibleNum = PossibleNum();

            var button = base.GetComponent<Button>();
            // The click listener is added only when at least one summon is possible, so disabled
            // entries never open the window.
            if (0 < possibleNum) {
                //召喚できる
                button.interactable = true;
                button.onClick.AddListener (this.OnClick);
                summonNumText.GetComponent<Text> ().text = possibleNum.ToString ();
                summonNum.SetActive (true);
                isSummonIcon.SetActive (true);
            } else {
                button.interactable = false;
                isSummonIcon.SetActive (false);
                summonNum.SetActive (false);                
            }

            //ソウル情報をセット
            SetSoulInfo (unitSoul, _summonVO.require_soul_code, _summonVO.require_soul_num, isNeedSoul);
            // The almighty soul panel uses the game-wide almighty soul code with this summon's
            // required almighty count.
            SetSoulInfo (allSoul, App.core.gameInfoVO.almighty_soul_item_code, _summonVO.require_almighty_soul_num, isAllSoul);

            //ユニット情報をセット
            summonUnit.SetData (_summonVO.summonUnitVO, faceIconImage);
        }

        /// <summary>
        /// Number of summons affordable: the item-based count floor(held items / item_num), capped
        /// by the soul-based count. Example: 7 items at 2 each gives 3. Own soul 10 at 4 each gives
        /// 2, almighty soul 0 gives 0, so the soul count is 2 and the result is 2. Any zero holding
        /// of items, or of both souls, returns 0.
        /// </summary>
        private double PossibleNum(){

            double num = 0;
            if (0 < _summonVO.has_item_num) {
                num = Math.Floor((double)_summonVO.has_item_num / (double)_summonVO.summon_itemVO.item_num);
            } else {
                return 0;
            }

            int allSoul = InventoryProxy.GetItemNumFromSoul(App.core.gameInfoVO.almighty_soul_item_code);
            int needSoul = InventoryProxy.GetItemNumFromSoul (_summonVO.require_soul_code);
            // The two soul kinds are not added together; each is divided by its own requirement.
            if (0 < allSoul || 0 < needSoul) {
                double allTemp = 0;
                if (0 < allSoul) {
                    allTemp = Math.Floor ((double)allSoul / (double)_summonVO.require_almighty_soul_num);
                }
                double needTemp = 0;
                if (0 < needSoul) {
                    needTemp = Math.Floor ((double)needSoul / (double)_summonVO.require_soul_num);
                }
                double temp = 0;
                // When both soul kinds afford at least one summon, the smaller count is used: own
                // soul 2 and almighty 5 gives 2.
                if (0 < needTemp && 0 < allTemp) {
                    temp = needTemp;
                    if (temp > allTemp) {
                        temp = allTemp;
                    }
                } else if (0 < needTemp || 0 < allTemp) {
                    if (0 < needTemp) {
                        temp = needTemp;
                    } else {
                        temp = allTemp;
                    }
                } else {
                    return 0;
                }
                // The final count is the smaller of the item count and the soul count.
                if (num > temp) {
                    num = temp;
                }
            } else {
                return 0;
            }
            return num;
        }

        /// <summary>
        /// Sets the panel's icon and required count; when isSoul is false, the count text is
        /// recoloured to show a shortage.
        /// </summary>
        private void SetSoulInfo(GameObject soulGO, int soulItemCode, int requireNum, bool isSoul){

            //アイコン画像をセット
            RawImage icon =  soulGO.FindDeep("Icon").GetComponent<RawImage>();
            icon.texture = (Texture) soulIconTexturePrefab.GetComponent<SoulIconTextures> ().GetIcon (soulItemCode);

            //ソウル数をセット
            Text requireNumText =  soulGO.FindDeep("SoulNum").GetComponent<Text>();
            requireNumText.text = requireNum.ToString ();
            if (!isSoul) {
                requireNumText.color = Utils.ConvertHexToColor (0xFF4E4EFF);
            }
        }
        

        /// <summary>
        /// Builds a fresh, initialized window for this summon on each click and opens it modally.
        /// </summary>
        private void OnClick()
        {
            WindowManager.OpenWithModal(SelectSummonWindow.Build (_summonVO), true);
        }
    }
}
