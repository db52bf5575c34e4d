/// <summary>
/// SceneNameクラス
/// </summary>
public class SceneName
{
    /// <summary>Scene名「Initialize」</summary>
    public const string Initialize = "Initialize";
    /// <summary>Scene名「PlayerCreate」</summary>
    public const string PlayerCreate = "PlayerCreate";
    /// <summary>Scene名「UnitDetail」</summary>
    public const string UnitDetail = "UnitDetail";
    /// <summary>Scene名「SoundTest」</summary>
    public const string SoundTest = "SoundTest";
    /// <summary>Scene名「EffectTest」</summary>
    public const string EffectTest = "EffectTest";
    /// <summary>Scene名「AssetBundleDownload」</summary>
    public const string AssetBundleDownload = "AssetBundleDownload";
    /// <summary>Scene名「AssetBundleCheck」</summary>
    public const string AssetBundleCheck = "AssetBundleCheck";
    /// <summary>Scene名「MainMenu」</summary>
    public const string MainMenu = "MainMenu";
    /// <summary>Scene名「ProduceableFacilityMenu」</summary>
    public const string ProduceableFacilityMenu = "ProduceableFacilityMenu";
    /// <summary>Scene名「Settings」</summary>
    public const string Settings = "Settings";
    /// <summary>Scene名「ExpeditionMenu」</summary>
    public const string ExpeditionMenu = "ExpeditionMenu";
    /// <summary>Scene名「SoloBattleRegionList」</summary>
    public const string SoloBattleRegionList = "SoloBattleRegionList";
    /// <summary>Scene名「SoloBattleAreaList」</summary>
    public const string SoloBattleAreaList = "SoloBattleAreaList";
    /// <summary>Scene名「SoloBattleField」</summary>
    public const string SoloBattleField = "SoloBattleField";
    /// <summary>Scene名「ExpeditionResultExp」</summary>
    public const string ExpeditionResultExp = "ExpeditionResultExp";
    /// <summary>Scene名「ExpeditionResultDrop」</summary>
    public const string ExpeditionResultDrop = "ExpeditionResultDrop";
    /// <summary>Scene名「RaidRoomList」</summary>
    public const string RaidRoomList = "RaidRoomList";
    /// <summary>Scene名「StoryList」</summary>
    public const string StoryList = "StoryList";
    /// <summary>Scene名「OtherMenu」</summary>
    public const string OtherMenu = "OtherMenu";
    /// <summary>Scene名「ItemMenu」</summary>
    public const string ItemMenu = "ItemMenu";
    /// <summary>Scene名「EquipmentMenu」</summary>
    public const string EquipmentMenu = "EquipmentMenu";
    /// <summary>Scene名「ProduceEquipmentSelect」</summary>
    public const string ProduceEquipmentSelect = "ProduceEquipmentSelect";
    /// <summary>Scene名「ProducableEquipmentList」</summary>
    public const string ProducableEquipmentList = "ProducableEquipmentList";
    /// <summary>Scene名「ProduceEquipmentConfirm」</summary>
    public const string ProduceEquipmentConfirm = "ProduceEquipmentConfirm";
    /// <summary>Scene名「EnchantTargetEquipmentList」</summary>
    public const string EnchantTargetEquipmentList = "EnchantTargetEquipmentList";
    /// <summary>Scene名「BeforeEnchant」</summary>
    public const string BeforeEnchant = "BeforeEnchant";
    /// <summary>Scene名「EnchantResult」</summary>
    public const string EnchantResult = "EnchantResult";
    /// <summary>Scene名「DisenchantTargetEquipmentList」</summary>
    public const string DisenchantTargetEquipmentList = "DisenchantTargetEquipmentList";
    /// <summary>Scene名「BeforeDisenchant」</summary>
    public const string BeforeDisenchant = "BeforeDisenchant";
    /// <summary>Scene名「DisenchantResult」</summary>
    public const string DisenchantResult = "DisenchantResult";
    /// <summary>Scene名「EquipmentList」</summary>
    public const string EquipmentList = "EquipmentList";
    /// <summary>Scene名「AppraisementList」</summary>
    public const string AppraisementList = "AppraisementList";
    /// <summary>Scene名「BeforeAppraise」</summary>
    public const string BeforeAppraise = "BeforeAppraise";
    /// <summary>Scene名「AppraiseResult」</summary>
    public const string AppraiseResult = "AppraiseResult";
    /// <summary>Scene名「SellItemList」</summary>
    public const string SellItemList = "SellItemList";
    /// <summary>Scene名「UseItemList」</summary>
    public const string UseItemList = "UseItemList";
    /// <summary>Scene名「UnitMenu」</summary>
    public const string UnitMenu = "UnitMenu";
    /// <summary>Scene名「UnitList」</summary>
    public const string UnitList = "UnitList";
    /// <summary>Scene名「EvolveUnitSelect」</summary>
    public const string EvolveUnitSelect = "EvolveUnitSelect";
    /// <summary>Scene名「BeforeEvolve」</summary>
    public const string BeforeEvolve = "BeforeEvolve";
    /// <summary>Scene名「Evolve」</summary>
    public const string Evolve = "Evolve";
    /// <summary>Scene名「EvolveResult」</summary>
    public const string EvolveResult = "EvolveResult";
    /// <summary>Scene名「ComposeBaseUnitSelect」</summary>
    public const string ComposeBaseUnitSelect = "ComposeBaseUnitSelect";
    /// <summary>Scene名「BeforeCompose」</summary>
    public const string BeforeCompose = "BeforeCompose";
    /// <summary>Scene名「ComposeMaterialUnitSelect」</summary>
    public const string ComposeMaterialUnitSelect = "ComposeMaterialUnitSelect";
    /// <summary>Scene名「Compose」</summary>
    public const string Compose = "Compose";
    /// <summary>Scene名「ComposeResult」</summary>
    public const string ComposeResult = "ComposeResult";
    /// <summary>Scene名「PartyList」</summary>
    public const string PartyList = "PartyList";
    /// <summary>Scene名「EquipChange」</summary>
    public const string EquipChange = "EquipChange";
    /// <summary>Scene名「SoloBattle」</summary>
    public const string SoloBattle = "SoloBattle";
    /// <summary>Scene名「RaidBattle」</summary>
    public const string RaidBattle = "RaidBattle";
    /// <summary>Scene名「PassiveAbilityChange」</summary>
    public const string PassiveAbilityChange = "PassiveAbilityChange";
    /// <summary>Scene名「MeritUnitSelect」</summary>
    public const string MeritUnitSelect = "MeritUnitSelect";
    /// <summary>Scene名「MeritStatusesChange」</summary>
    public const string MeritStatusesChange = "MeritStatusesChange";
    /// <summary>Scene名「PartyUnitSelect」</summary>
    public const string PartyUnitSelect = "PartyUnitSelect";
    /// <summary>Scene名「MeritAbilitiesChange」</summary>
    public const string MeritAbilitiesChange = "MeritAbilitiesChange";
    /// <summary>Scene名「MeritTypeSelect」</summary>
    public const string MeritTypeSelect = "MeritTypeSelect";
    /// <summary>Scene名「Summon」</summary>
    public const string Summon = "Summon";
    /// <summary>Scene名「SelectList」</summary>
    public const string SelectList = "SelectList";
    /// <summary>Scene名「SelectSummon」</summary>
    public const string SelectSummon = "SelectSummon";
    /// <summary>Scene名「QuestMenu」</summary>
    public const string QuestMenu = "QuestMenu";
    /// <summary>Scene名「QuestDetail」</summary>
    public const string QuestDetail = "QuestDetail";
    /// <summary>Scene名「InBoxMailDetail」</summary>
    public const string InBoxMailDetail = "InBoxMailDetail";
    /// <summary>Scene名「InBoxMailMenu」</summary>
    public const string InBoxMailMenu = "InBoxMailMenu";
    /// <summary>Scene名「InBoxMailSend」</summary>
    public const string InBoxMailSend = "InBoxMailSend";
    /// <summary>Scene名「OutBoxMailMenu」</summary>
    public const string OutBoxMailMenu = "OutBoxMailMenu";
    /// <summary>Scene名「OutBoxMailDetail」</summary>
    public const string OutBoxMailDetail = "OutBoxMailDetail";
    /// <summary>Scene名「FriendMenu」</summary>
    public const string FriendMenu = "FriendMenu";
    /// <summary>Scene名「FriendList」</summary>
    public const string FriendList = "FriendList";
    /// <summary>Scene名「FriendSearch」</summary>
    public const string FriendSearch = "FriendSearch";
    /// <summary>Scene名「FriendSearchResult」</summary>
    public const string FriendSearchResult = "FriendSearchResult";
    /// <summary>Scene名「OfferdList」</summary>
    public const string OfferdList = "OfferdList";
    /// <summary>Scene名「ItemSummon」</summary>
    public const string ItemSummon = "ItemSummon";
    /// <summary>Scene名「ChainItemSummon」</summary>
    public const string ChainItemSummon = "ChainItemSummon";
    /// <summary>Scene名「AbilityTypeSelect」</summary>
    public const string AbilityTypeSelect = "AbilityTypeSelect";
    /// <summary>Scene名「ActiveAbilityChange」</summary>
    public const string ActiveAbilityChange = "ActiveAbilityChange";
    /// <summary>Scene名「SellEquipmentList」</summary>
    public const string SellEquipmentList = "SellEquipmentList";
    /// <summary>Scene名「PlayerRentalList」</summary>
    public const string PlayerRentalList = "PlayerRentalList";
    /// <summary>Scene名「SelectParty」</summary>
    public const string SelectParty = "SelectParty";
    /// <summary>Scene名「ItemList」</summary>
    public const string ItemList = "ItemList";
    /// <summary>Scene名「HeroineMenu」</summary>
    public const string HeroineMenu = "HeroineMenu";
    /// <summary>Scene名「PlayerName」</summary>
    public const string PlayerName = "PlayerName";
    /// <summary>Scene名「ChangeJob」</summary>
    public const string ChangeJob = "ChangeJob";
    /// <summary>Scene名「UseItemTargetSelect」</summary>
    public const string UseItemTargetSelect = "UseItemTargetSelect";
    /// <summary>Scene名「EntryList」</summary>
    public const string EntryList = "EntryList";
    /// <summary>Scene名「SellItemConfirm」</summary>
    public const string SellItemConfirm = "SellItemConfirm";
    /// <summary>Scene名「UseItemToUnitConfirm」</summary>
    public const string UseItemToUnitConfirm = "UseItemToUnitConfirm";
    /// <summary>Scene名「UseItemToPlayerConfirm」</summary>
    public const string UseItemToPlayerConfirm = "UseItemToPlayerConfirm";
    /// <summary>Scene名「ShopMenu」</summary>
    public const string ShopMenu = "ShopMenu";
    /// <summary>Scene名「PowerShop」</summary>
    public const string PowerShop = "PowerShop";
    /// <summary>Scene名「PowerConfirm」</summary>
    public const string PowerConfirm = "PowerConfirm";
    /// <summary>Scene名「School」</summary>
    public const string School = "School";
    /// <summary>Scene名「EquipmentShopMenu」</summary>
    public const string EquipmentShopMenu = "EquipmentShopMenu";
    /// <summary>Scene名「BuyEquipmentInShop」</summary>
    public const string BuyEquipmentInShop = "BuyEquipmentInShop";
    /// <summary>Scene名「BuyEquipmentTargetUnitSelect」</summary>
    public const string BuyEquipmentTargetUnitSelect = "BuyEquipmentTargetUnitSelect";
    /// <summary>Scene名「SellEquipmentInShop」</summary>
    public const string SellEquipmentInShop = "SellEquipmentInShop";
    /// <summary>Scene名「ExchangeItemList」</summary>
    public const string ExchangeItemList = "ExchangeItemList";
    /// <summary>Scene名「ExchangeQuestList」</summary>
    public const string ExchangeQuestList = "ExchangeQuestList";
    /// <summary>Scene名「FriendApplication」</summary>
    public const string FriendApplication = "FriendApplication";
    /// <summary>Scene名「ExchangeQuestDetail」</summary>
    public const string ExchangeQuestDetail = "ExchangeQuestDetail";
    /// <summary>Scene名「ExchangeItemDetail」</summary>
    public const string ExchangeItemDetail = "ExchangeItemDetail";
    /// <summary>Scene名「SummonIntroduction」</summary>
    public const string SummonIntroduction = "SummonIntroduction";
    /// <summary>Scene名「Quest」</summary>
    public const string Quest = "Quest";
    /// <summary>Scene名「QuestInfo」</summary>
    public const string QuestInfo = "QuestInfo";
    /// <summary>Scene名「QuestResultExp」</summary>
    public const string QuestResultExp = "QuestResultExp";
    /// <summary>Scene名「ReleaseLevelCapQuest」</summary>
    public const string ReleaseLevelCapQuest = "ReleaseLevelCapQuest";
    /// <summary>Scene名「ReleaseLevelCapQuestInfo」</summary>
    public const string ReleaseLevelCapQuestInfo = "ReleaseLevelCapQuestInfo";
    /// <summary>Scene名「SummonResult」</summary>
    public const string SummonResult = "SummonResult";
    /// <summary>Scene名「ChainSummon」</summary>
    public const string ChainSummon = "ChainSummon";
    /// <summary>Scene名「ItemSummonResult」</summary>
    public const string ItemSummonResult = "ItemSummonResult";
    /// <summary>Scene名「UseSkillItemToUnitConfirm」</summary>
    public const string UseSkillItemToUnitConfirm = "UseSkillItemToUnitConfirm";
    /// <summary>Scene名「RaidMenu」</summary>
    public const string RaidMenu = "RaidMenu";
    /// <summary>Scene名「RecruitBossList」</summary>
    public const string RecruitBossList = "RecruitBossList";
    /// <summary>Scene名「SelectRaidParty」</summary>
    public const string SelectRaidParty = "SelectRaidParty";
    /// <summary>Scene名「JoinBossList」</summary>
    public const string JoinBossList = "JoinBossList";
    /// <summary>Scene名「RecruitRoom」</summary>
    public const string RecruitRoom = "RecruitRoom";
    /// <summary>Scene名「JoinRoomList」</summary>
    public const string JoinRoomList = "JoinRoomList";
    /// <summary>Scene名「JoinRoom」</summary>
    public const string JoinRoom = "JoinRoom";
    /// <summary>Scene名「ExchangeSoulList」</summary>
    public const string ExchangeSoulList = "ExchangeSoulList";
    /// <summary>Scene名「ExchangeSoulDetail」</summary>
    public const string ExchangeSoulDetail = "ExchangeSoulDetail";
    /// <summary>Scene名「RaidFriendsApplication」</summary>
    public const string RaidFriendsApplication = "RaidFriendsApplication";
    /// <summary>Scene名「ShikihimeCatalogDetail」</summary>
    public const string ShikihimeCatalogDetail = "ShikihimeCatalogDetail";
    /// <summary>Scene名「ShikihimeCatalogList」</summary>
    public const string ShikihimeCatalogList = "ShikihimeCatalogList";
    /// <summary>Scene名「AssetBundleFirstDownload」</summary>
    public const string AssetBundleFirstDownload = "AssetBundleFirstDownload";
    /// <summary>Scene名「TutorialSoloBattle」</summary>
    public const string TutorialSoloBattle = "TutorialSoloBattle";
    /// <summary>Scene名「PlayTutorialStory」</summary>
    public const string PlayTutorialStory = "PlayTutorialStory";
    /// <summary>Scene名「TapStart」</summary>
    public const string TapStart = "TapStart";
    /// <summary>Scene名「SummonList」</summary>
    public const string SummonList = "SummonList";
    /// <summary>Scene名「BuyInformation」</summary>
    public const string BuyInformation = "BuyInformation";

    /// <summary>全ての値</summary>
    public static readonly string[] names = new string[]
    {
        Initialize,
        PlayerCreate,
        UnitDetail,
        SoundTest,
        EffectTest,
        AssetBundleDownload,
        AssetBundleCheck,
        MainMenu,
        ProduceableFacilityMenu,
        Settings,
        ExpeditionMenu,
        SoloBattleRegionList,
        SoloBattleAreaList,
        SoloBattleField,
        ExpeditionResultExp,
        ExpeditionResultDrop,
        RaidRoomList,
        StoryList,
        OtherMenu,
        ItemMenu,
        EquipmentMenu,
        ProduceEquipmentSelect,
        ProducableEquipmentList,
        ProduceEquipmentConfirm,
        EnchantTargetEquipmentList,
        BeforeEnchant,
        EnchantResult,
        DisenchantTargetEquipmentList,
        BeforeDisenchant,
        DisenchantResult,
        EquipmentList,
        AppraisementList,
        BeforeAppraise,
        AppraiseResult,
        SellItemList,
        UseItemList,
        UnitMenu,
        UnitList,
        EvolveUnitSelect,
        BeforeEvolve,
        Evolve,
        EvolveResult,
        ComposeBaseUnitSelect,
        BeforeCompose,
        ComposeMaterialUnitSelect,
        Compose,
        ComposeResult,
        PartyList,
        EquipChange,
        SoloBattle,
        RaidBattle,
        PassiveAbilityChange,
        MeritUnitSelect,
        MeritStatusesChange,
        PartyUnitSelect,
        MeritAbilitiesChange,
        MeritTypeSelect,
        Summon,
        SelectList,
        SelectSummon,
        QuestMenu,
        QuestDetail,
        InBoxMailDetail,
        InBoxMailMenu,
        InBoxMailSend,
        OutBoxMailMenu,
        OutBoxMailDetail,
        FriendMenu,
        FriendList,
        FriendSearch,
        FriendSearchResult,
        OfferdList,
        ItemSummon,
        ChainItemSummon,
        AbilityTypeSelect,
        ActiveAbilityChange,
        SellEquipmentList,
        PlayerRentalList,
        SelectParty,
        ItemList,
        HeroineMenu,
        PlayerName,
        ChangeJob,
        UseItemTargetSelect,
        EntryList,
        SellItemConfirm,
        UseItemToUnitConfirm,
        UseItemToPlayerConfirm,
        ShopMenu,
        PowerShop,
        PowerConfirm,
        School,
        EquipmentShopMenu,
        BuyEquipmentInShop,
        BuyEquipmentTargetUnitSelect,
        SellEquipmentInShop,
        ExchangeItemList,
        ExchangeQuestList,
        FriendApplication,
        ExchangeQuestDetail,
        ExchangeItemDetail,
        SummonIntroduction,
        Quest,
        QuestInfo,
        QuestResultExp,
        ReleaseLevelCapQuest,
        ReleaseLevelCapQuestInfo,
        SummonResult,
        ChainSummon,
        ItemSummonResult,
        UseSkillItemToUnitConfirm,
        RaidMenu,
        RecruitBossList,
        SelectRaidParty,
        JoinBossList,
        RecruitRoom,
        JoinRoomList,
        JoinRoom,
        ExchangeSoulList,
        ExchangeSoulDetail,
        RaidFriendsApplication,
        ShikihimeCatalogDetail,
        ShikihimeCatalogList,
        AssetBundleFirstDownload,
        TutorialSoloBattle,
        PlayTutorialStory,
        TapStart,
        SummonList,
        BuyInformation
    };
}
