using System.Collections.Generic;
using Jalriren.Battle;
using Jalriren.Battle.Solo;
using Jalriren.VO;

namespace Jalriren.Core
{
    /// <summary>
    /// 画面とプロキシが共有するデータ（App.core）。マスターとプレイヤーはログイン時に読み込まれ、
    /// 各プロキシが応答で更新する。
    /// </summary>
    public class CoreData
    {
        /// <summary>ゲーム全体の定数（master/all）</summary>
        public GameInfoVO gameInfoVO;
        /// <summary>ログイン中のプレイヤー（player/load_self）</summary>
        public PlayerVO playerVO;
        /// <summary>所持ユニット。プロキシは id で既存のインスタンスに上書きする</summary>
        public List<UnitVO> unitVOs = new List<UnitVO>();

        public BattleVO currentBattleVO;
        public RaidBattle currentRaidBattle;
        public SoloBattle currentSoloBattle;
        public TutorialSoloBattle currentTutorialSoloBattle;
        public MatchingVO currentMatchingVO;

        public RegionVO currentRegionVO;
        public AreaVO currentAreaVO;
        public SoloBattleFieldVO currentSoloBattleFieldVO;
        public SoloBattleRewardVO currentSoloBattleRewardVO;
        /// <summary>フィールドに出ているパーティ（レンタルユニットを含む）</summary>
        public List<UnitVO> fieldPartyUnitVOs = new List<UnitVO>();

        /// <summary>アクティブアビリティのレベル → そのレベルになる累計経験値</summary>
        public Dictionary<int, int> activeAbilityExpMasters = new Dictionary<int, int>();
        /// <summary>パッシブアビリティのレベル → そのレベルになる累計経験値</summary>
        public Dictionary<int, int> passiveAbilityExpMasters = new Dictionary<int, int>();
        /// <summary>ジョブレベル → そのレベルになる累計経験値</summary>
        public Dictionary<int, int> jobExpMasters = new Dictionary<int, int>();
        public List<JobVO> jobCapMasters = new List<JobVO>();
        public List<JobImageMastersVO> jobImageMasters = new List<JobImageMastersVO>();
        public List<JobMessageMaster> jobMessageMasters = new List<JobMessageMaster>();
        public List<ProficientLevelMaster> proficientLevelMasters = new List<ProficientLevelMaster>();
        public List<int> ableToEvoloveJobCode = new List<int>();
        public List<GachaVO> gachaVOs = new List<GachaVO>();

        public List<PassiveAbilityVO> passiveAbilityVOs = new List<PassiveAbilityVO>();
        public List<PassiveStatusVO> passiveStatusVOs = new List<PassiveStatusVO>();

        public BagVO bagVO;
        public List<ItemVO> importantItemVOs = new List<ItemVO>();
        public List<EquipmentVO> equipmentVOs = new List<EquipmentVO>();
        public List<GardenObjectVO> gardenObjectVOs = new List<GardenObjectVO>();
        public List<StoryVO> storyVOs = new List<StoryVO>();
    }

    /// <summary>
    /// 起動ごとのアプリの状態（App.main）
    /// </summary>
    public class MainState
    {
        /// <summary>戦闘再開の確認 API をこの起動中に呼んだか</summary>
        public bool battleCanRestartApiCalled;
    }
}
