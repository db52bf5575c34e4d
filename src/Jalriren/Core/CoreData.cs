using System.Collections.Generic;
using Jalriren.Battle;
using Jalriren.Battle.Solo;
using Jalriren.VO;

namespace Jalriren.Core
{
    /// <summary>
    /// The data the screens and proxies share (App.core). The masters and the player are loaded at login,
    /// and the proxies update it from their answers.
    /// </summary>
    public class CoreData
    {
        /// <summary>Game-wide constants (master/all).</summary>
        public GameInfoVO gameInfoVO;
        /// <summary>The logged-in player (player/load_self).</summary>
        public PlayerVO playerVO;
        /// <summary>Own units; the proxies merge answers into the existing instances by id.</summary>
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
        /// <summary>The party out on the field, the rental unit included.</summary>
        public List<UnitVO> fieldPartyUnitVOs = new List<UnitVO>();

        /// <summary>Active ability level to the total exp at which that level starts.</summary>
        public Dictionary<int, int> activeAbilityExpMasters = new Dictionary<int, int>();
        /// <summary>Passive ability level to the total exp at which that level starts.</summary>
        public Dictionary<int, int> passiveAbilityExpMasters = new Dictionary<int, int>();
        /// <summary>Job level to the total exp at which that level starts.</summary>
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
    /// Per-run app state (App.main).
    /// </summary>
    public class MainState
    {
        /// <summary>Whether the battle restart check has been called during this run.</summary>
        public bool battleCanRestartApiCalled;
    }
}
