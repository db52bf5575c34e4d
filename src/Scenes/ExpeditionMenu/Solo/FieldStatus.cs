/*
 * Shows the running rewards of a solo battle field, the field name, the party faces and a menu
 * button. Initialize seeds the Exp, Money and TreasureCount reactive properties from the saved
 * reward totals, and their values flow into the Text fields. It also rebuilds the treasure list
 * from saved items. AddReward then adds each reward picked up on the field, playing a matching
 * sound unless muted. The menu button opens a field menu window with the current totals.
 * Initialize must run before AddReward or OnClickMenuButton, since it creates the properties and
 * the list they use.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jalriren.Core;
using Jalriren.Battle.Solo;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Sound;

namespace Scenes.ExpeditionMenu.Solo
{
    public class FieldStatus : MonoBehaviour
    {
        [SerializeField] private GameObject _soloBattleFieldMenuWindowPrefab;

        [SerializeField] private Text _fieldNameText;

        [SerializeField] private Text _expText;

        [SerializeField] private Text _moneyText;

        [SerializeField] private Text _treasureCountText;

        [SerializeField] private Footer _footer;

        /// <summary>
        /// Only suppresses the pickup sounds. Rewards are still counted while muted.
        /// </summary>
        private bool muted = false;

        private ReactiveProperty<int> Exp { get; set; }

        private ReactiveProperty<int> Money { get; set; }

        private ReactiveProperty<int> TreasureCount { get; set; }

        /// <summary>
        /// Holds the item and soul rewards passed to the menu window. Experience and money are kept
        /// only as totals.
        /// </summary>
        private List<SoloBattleRewardVO.Reward> Treasures { get; set; }

        private Action _surrender;
        /// <summary>
        /// Write-only. The action is passed to the menu window as-is when the menu button is
        /// pressed.
        /// </summary>
        public Action surrender
        {
            set { _surrender = value; }
        }

        private SEContainer _seContainer;
        private PopupRewardTextures _popupRewardTextures;

        public void Initialize(List<FieldMapUnitVO> fieldMapUnitVOList, PopupRewardTextures popupRewardTextures)
        {
            SetMapName(App.core.currentRegionVO, App.core.currentSoloBattleFieldVO);

            SaveData saveData = SavableSingleton<SaveData>.Instance;

            Exp = new ReactiveProperty<int>(saveData.rewardExp);
            Money = new ReactiveProperty<int>(saveData.rewardMon);
            TreasureCount = new ReactiveProperty<int>(saveData.rewardItems.Count);

            Exp.SubscribeToText(_expText);
            Money.SubscribeToText(_moneyText);
            TreasureCount.SubscribeToText(_treasureCountText);

            Treasures = new List<SoloBattleRewardVO.Reward>();

            // Saved items are turned back into item-kind rewards, so earlier pickups appear in the
            // menu alongside new ones.
            saveData.rewardItems.ForEach(item =>
            {
                var reward = new SoloBattleRewardVO.Reward(SoloBattleRewardVO.Kind.item, item.num, item.code, item.rarity);

                Treasures.Add(reward);
            });

            _popupRewardTextures = popupRewardTextures;

            Face[] faces = GetComponentsInChildren<Face>(true);

            foreach (Face face in faces)
            {
                // All faces are hidden first, so slots without a party member stay hidden.
                face.gameObject.SetActive(false);
            }

            foreach (FieldMapUnitVO fieldMapUnitVO in fieldMapUnitVOList)
            {
                // currentPartyIndex is 1-based, so index 1 uses the first Face found in the
                // hierarchy. An index of 0 or one beyond the number of faces throws.
                Face face = faces[fieldMapUnitVO.currentPartyIndex - 1];

                face.gameObject.SetActive(true);

                face.Initialize(fieldMapUnitVO);
            }

            _seContainer = GetComponent<SEContainer>();
        }

        public void OnClickMenuButton()
        {
            SoloBattleFieldMenuWindow dlg =
                Instantiate(_soloBattleFieldMenuWindowPrefab).GetComponent<SoloBattleFieldMenuWindow>();

            // Passes the current values and the live Treasures list, not a copy.
            dlg.Initialize(Exp.Value, Money.Value, Treasures, _popupRewardTextures, _surrender, null, true);

            WindowManager.OpenWithModal(dlg, true);
        }

        private void SetMapName(RegionVO regionVO, SoloBattleFieldVO soloBattleFieldVO)
        {
            _fieldNameText.text = regionVO.name + " " + soloBattleFieldVO.map_name;
        }

        /// <summary>
        /// Item and soul rewards each add one treasure whatever their num. Exp and money add
        /// reward.num to their totals. Any other kind is ignored.
        /// </summary>
        public void AddReward(SoloBattleRewardVO.Reward reward)
        {
            switch (reward.kind)
            {
                case SoloBattleRewardVO.Kind.item:
                    if (!muted) _seContainer.PlaySEByName("getfielditem");
                    TreasureCount.Value += 1;
                    Treasures.Add(reward);
                    break;

                case SoloBattleRewardVO.Kind.soul:
                    if (!muted) _seContainer.PlaySEByName("getfieldsoul");
                    TreasureCount.Value += 1;
                    Treasures.Add(reward);
                    break;

                case SoloBattleRewardVO.Kind.exp:
                    if (!muted) _seContainer.PlaySEByName("getfieldexp");
                    Exp.Value += reward.num;
                    break;

                case SoloBattleRewardVO.Kind.money:
                    if (!muted) _seContainer.PlaySEByName("getfieldmoney");
                    Money.Value += reward.num;
                    break;
            }
        }

        public void UnMuteSE()
        {
            muted = false;
        }

        public void MuteSE()
        {
            muted = true;
        }

        /// <summary>
        /// The counters are set to 0 before being dropped, so the bound texts show zero rather than
        /// the last totals. The footer is disposed here too.
        /// </summary>
        public void Dispose()
        {
            _fieldNameText.text = string.Empty;
            _footer.Dispose();
            Exp.Value = 0;
            Money.Value = 0;
            TreasureCount.Value = 0;
            Exp = null;
            Money = null;
            TreasureCount = null;
            _popupRewardTextures = null;
            if (Treasures != null)
            {
                Treasures.Clear();
                Treasures = null;
            }

            if(_surrender != null)
            {
                _surrender = null;
            }
            _seContainer = null;
        }
    }
}
