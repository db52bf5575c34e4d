using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Battle.Solo
{
    /// <summary>
    /// 遠征中のユニットの状態 (HP/MP と、この遠征で得た経験)。
    /// </summary>
    public class UnitData
    {
        public int id;
        public int hp;
        public int mp;
        public List<int> OffenseExps;
        public List<int> DefenseExps;

        public UnitData()
        {
        }

        public UnitData(int id, int hp, int mp, List<int> offenseExps = default(List<int>), List<int> defenseExps = default(List<int>))
        {
            this.id = id;
            this.hp = hp;
            this.mp = mp;
            OffenseExps = offenseExps != null ? new List<int>(offenseExps) : new List<int>();
            DefenseExps = defenseExps != null ? new List<int>(defenseExps) : new List<int>();
        }
    }

    /// <summary>
    /// 遠征で得た、または使ったアイテム。
    /// </summary>
    public class Item
    {
        public int code;
        public int num;
        public int rarity;
    }

    /// <summary>
    /// ソロ遠征の途中経過の保存データ。遠征の開始で StartRun、終了 (脱出・撤退・全滅) で Reset。
    /// 保存中の遠征があれば IsClear() は false で、メインメニューが再開を勧める。
    /// </summary>
    public class SaveData : SavableSingleton<SaveData>
    {
        public bool inProgress;
        public int returnNum;
        public bool loseFlg;
        public string version;
        public int rewardExp;
        public int rewardMon;
        public List<Item> rewardItems = new List<Item>();
        public List<UnitData> unitDatas = new List<UnitData>();
        public List<Item> usedItems = new List<Item>();

        /// <summary>この遠征でアイテムを使った回数 (全アイテムの合計)。</summary>
        public int usedItemsCount
        {
            get { return usedItems.Sum(item => item.num); }
        }

        public bool IsClear()
        {
            return !inProgress;
        }

        /// <summary>遠征を始める (保存中の遠征があればそれを続ける)。</summary>
        public void StartRun()
        {
            if (inProgress)
            {
                return;
            }
            Clear();
            inProgress = true;
            version = ServerConfig.Instance.assetsVersion;
            Save();
        }

        public override void Reset()
        {
            Clear();
            Save();
        }

        /// <summary>戦闘の結果を記録する: 味方の HP/MP と経験、勝てばお金・経験・ドロップ、負ければ loseFlg。</summary>
        public void StoreBattleResult(BattleResultVO resultVO, List<PlayerUnit> playerUnits, int exp)
        {
            unitDatas = playerUnits.Select(pu => new UnitData(pu.id, pu.real_hp, pu.real_mp, pu.OffenseExps, pu.DefenseExps)).ToList();
            if (resultVO.battle_result == BattleResultVO.RESULT_PLAYER_WON)
            {
                rewardMon += resultVO.money;
                rewardExp += exp;
                if (resultVO.itemVOs != null)
                {
                    foreach (var itemVO in resultVO.itemVOs)
                    {
                        AddRewardItem(itemVO.code, 1, itemVO.rarity);
                    }
                }
            }
            else
            {
                loseFlg = true;
            }
            Save();
        }

        /// <summary>報酬アイテムを足す (同じコードはまとめる)。</summary>
        public void AddRewardItem(int code, int num, int rarity)
        {
            var item = rewardItems.FirstOrDefault(i => i.code == code);
            if (item == null)
            {
                rewardItems.Add(new Item { code = code, num = num, rarity = rarity });
            }
            else
            {
                item.num += num;
            }
        }

        private void Clear()
        {
            inProgress = false;
            returnNum = 0;
            loseFlg = false;
            version = null;
            rewardExp = 0;
            rewardMon = 0;
            rewardItems = new List<Item>();
            unitDatas = new List<UnitData>();
            usedItems = new List<Item>();
        }
    }
}
