/*
 * Groups one instance of each server proxy as public fields, so callers reach any proxy through a
 * single holder object. Field initialisers run when the holder is constructed, so every proxy
 * except fayeProxy exists as soon as the holder does.
 */
using Jalriren.Proxy;

namespace Jalriren.Core
{
    /// <summary>
    /// The server proxies (App.proxy).
    /// </summary>
    public class ProxyHolder
    {
        /// <summary>
        /// Each of these is created once per holder, so two holders would each have separate proxy
        /// instances.
        /// </summary>
        public UnitProxy unitProxy = new UnitProxy();
        /// <summary>
        /// Not initialised here, so it is null unless it is assigned after construction, and
        /// callers must check it before use.
        /// </summary>
        public FayeProxy fayeProxy;
        public MailProxy mailProxy = new MailProxy();
        public SummonProxy summonProxy = new SummonProxy();
        public SoloBattleProxy soloBattleProxy = new SoloBattleProxy();
        public PlayerProxy playerProxy = new PlayerProxy();
        public InventoryProxy inventoryProxy = new InventoryProxy();
        public FriendProxy friendProxy = new FriendProxy();
        public MatchingProxy matchingProxy = new MatchingProxy();
        public FieldProxy fieldProxy = new FieldProxy();
        public BattleProxy battleProxy = new BattleProxy();
        public TravelProxy travelProxy = new TravelProxy();
        public StoryProxy storyProxy = new StoryProxy();
        public SoloRealtimeBattleProxy soloRealtimeBattleProxy = new SoloRealtimeBattleProxy();
        public PassiveProxy passiveProxy = new PassiveProxy();
        public PlayerRentalProxy playerRentalProxy = new PlayerRentalProxy();
        public EnchantProxy enchantProxy = new EnchantProxy();
        public ComposeProxy composeProxy = new ComposeProxy();
        public PaymentShopProxy paymentShopProxy = new PaymentShopProxy();
        public ItemProxy itemProxy = new ItemProxy();
        public ExchangeProxy exchangeProxy = new ExchangeProxy();
        public EvolveProxy evolveProxy = new EvolveProxy();
        public TransferCodeProxy transferCodeProxy = new TransferCodeProxy();
        public ShopProxy shopProxy = new ShopProxy();
        public QuestProxy questProxy = new QuestProxy();
        public HousingProxy housingProxy = new HousingProxy();
        /// <summary>
        /// Adding a proxy means adding a field with an initialiser here. Otherwise it stays null
        /// like fayeProxy.
        /// </summary>
        public EnemyCatalogProxy enemyCatalogProxy = new EnemyCatalogProxy();
    }
}
