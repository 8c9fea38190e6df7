/*
 * Creates one instance of each game model, keeps them both in creation order and by concrete type,
 * and drives their life cycle. The constructor publishes the layer through Instance and builds
 * every model. Initialize then runs each model's Initialize in that same order, Update forwards
 * the per-frame tick to the login-protocol and anti-addiction models, and Finalized destroys the
 * models in reverse order. GetCollection and UpdateCollection find a model by its exact type, so a
 * JSON notice reaches it without the caller holding a reference. A few models have no property and
 * are reachable only that way.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// Holds one instance of every model. All models are created and initialised when the layer is
    /// built (WorldManager.InitDataLayer: constructor, then Initialize), so their Messenger
    /// listeners are in place before the first server notice arrives. Models are also kept by
    /// type for UpdateCollection and GetCollection, which route JSON notices to the model of that
    /// type.
    /// </summary>
    public class ModelLayer : JalreRia.BaseLayer
    {
        /// <summary>
        /// Set at the start of the constructor and reset to null only by Finalized of the same
        /// layer, so while a layer exists it points at the one built last.
        /// </summary>
        public static ModelLayer Instance = null;

        /// <summary>
        /// Lookup by the exact type given to AddModel, one model per type; a second model of the
        /// same type would replace the first here while both stay in m_listModel.
        /// </summary>
        private Dictionary<Type, ModelData> m_dictModel = new Dictionary<Type, ModelData>();
        /// <summary>
        /// Creation order, which is the order Initialize runs the models in and the reverse of the
        /// order Finalized destroys them in.
        /// </summary>
        private List<ModelData> m_listModel = new List<ModelData>();

        #region models
        /// <summary>
        /// Every property below is assigned once in the constructor from AddModel's return value,
        /// so it refers to the same object as the dictionary entry of its type.
        /// </summary>
        public CopyItemDevModel CopyItemDevModel { get; private set; }
        public AccessoryModuleData accessoryModuleData { get; private set; }
        public AchievementModel achievementModel { get; private set; }
        public ActCopyModel actCopyModel { get; private set; }
        public ActivityModel activitiyModel { get; private set; }
        public ActivityTabDisplayData activityTabDisplayData { get; private set; }
        public AntiAddictionModel antiAddModel { get; private set; }
        public ArcadeMachineModel arcadeModel { get; private set; }
        public BagModelData bagModel { get; private set; }
        public BagData bagModelData { get; private set; }
        public BattlePassData battlePassData { get; private set; }
        public CampBookData campBookData { get; private set; }
        public ChallengeModuleData challengeModuleData { get; private set; }
        public CitySceneModel citySceneModel { get; private set; }
        public CollectionModel collectionModel { get; private set; }
        public CommunityMediaData communityMediaData { get; private set; }
        public CopyLimitModel copyLimitModel { get; private set; }
        public DailyCostInfoModel dailyCostInfoModel { get; private set; }
        public DemonSpiritModel demonSpiritModel { get; private set; }
        public DesignationModel designationModel { get; private set; }
        public DirectBuyModel directBuyModel { get; private set; }
        public DoorModel doorModel { get; private set; }
        public DrawCardModel drawCardModel { get; private set; }
        public DTGuaidingAllModel dtGuaidingAllModel { get; private set; }
        public EarlyDaysRewardData earlyDaysRewardData { get; private set; }
        public EquipModel equipModel { get; private set; }
        public ExchangeEventAllData exchangeEvtData { get; private set; }
        public FestivalEventAllData festivalEvtData { get; private set; }
        public FiveEleTalismanModel fiveEleTalismanModel { get; private set; }
        public FreeFightModel freeFightModel { get; private set; }
        public FriendModuleData friendModuleData { get; private set; }
        public GamePlayRewardData gamePlayRewardData { get; private set; }
        public GameVideoModule gameVideoModule { get; private set; }
        public GeneralsAwardData generalsAward { get; private set; }
        public GroupPurchaseMultiData groupPurchMulData { get; private set; }
        public GrowthGuide_Model growthGuideModel { get; private set; }
        public GuildListModelData guildListModel { get; private set; }
        public GuildMyModelData guildMyModel { get; private set; }
        public GuildPkModel guildPkModel { get; private set; }
        public GuildPromotionModel guildPromotionModel { get; private set; }
        public HeroLayOutModel heroLayOut { get; private set; }
        public HeroModel heroModel { get; private set; }
        public HeroesWarModel heroesWarModel { get; private set; }
        public InviteFriendModel inviteFriendModel { get; private set; }
        public ItemChangeData itemChangeData { get; private set; }
        public LevelExpCopyModel levelExpCopyModel { get; private set; }
        public LoadingConfigData loadConfigData { get; private set; }
        public LobbyRoomModel lobbyRoomModel { get; private set; }
        public LoginProtocolData loginProtocolData { get; private set; }
        public LoginRewardData loginRewardData { get; private set; }
        public LuckPackData luckPackData { get; private set; }
        public MailData mailData { get; private set; }
        public MasterModel masterModel { get; private set; }
        public MatchModuleModel matchModuleModel { get; private set; }
        public MergeServerEventAllData mergeServerEvtData { get; private set; }
        public MissionModel missionModelData { get; private set; }
        public NationResModel nationResModel { get; private set; }
        public NoticeData noticeData { get; private set; }
        public NoticePointData noticePointData { get; private set; }
        public OfflinePkModuleModel officePKModuleModel { get; private set; }
        public OpenServerFundData openServerFundData { get; private set; }
        public OtherPlayerData otherPlayerData { get; private set; }
        public PeakData peakData { get; private set; }
        public PkModuleModel pkModuleModel { get; private set; }
        public PlatformSdkModel platformSdkModel { get; private set; }
        public PlayerListData playerListData { get; private set; }
        public PlayerModel playerModel { get; private set; }
        public PlayerOtherListData playerOtherListData { get; private set; }
        public PracticeGameData practiceGameData { get; private set; }
        public ProductEventData productEvtData { get; private set; }
        public PvmModel pvmModel { get; private set; }
        public RechargeEventData rechargeEvtData { get; private set; }
        public RechargeNewbieData rechargeEvtNewbieData { get; private set; }
        public RechargeLimitShareData rechargeLimitShareData { get; private set; }
        public RechargeNoticeData rechargeNoticeData { get; private set; }
        public ResourceKeepData resKeepData { get; private set; }
        public RunningHeroModel runningHeroModel { get; private set; }
        public SeasonActivityModel seasonAvtModel { get; private set; }
        public SevenDaysLoginModel sevenDaysLoginModel { get; private set; }
        public ShareModel shareModel { get; private set; }
        public SignData signData { get; private set; }
        public SkillModelData skillModelData { get; private set; }
        public SlotMachineData slotMachineData { get; private set; }
        public SoundSettingModel soundSettingModel { get; private set; }
        public StoreModelData storeModelData { get; private set; }
        public SystemOpenModel systemOpenModel { get; private set; }
        public TeamCopyModel teamCopyModel { get; private set; }
        public TSportsModel tsportsModel { get; private set; }
        public TurnplateLuckyDrawData turpLuckDrawData { get; private set; }
        public UChatModel uChatModel { get; private set; }
        public VersionData versionData { get; private set; }
        public VIPData vipData { get; private set; }
        public VIPWealData vipWealData { get; private set; }
        public WingModel wingModel { get; private set; }
        public WorldMapModel worldMapModel { get; private set; }
        #endregion

        public ModelLayer()
        {
            // Models read each other through ModelLayer.Instance, possibly while they initialise,
            // and WorldManager only stores the layer once the constructor has returned.
            Instance = this;

            // A model's constructor runs while the properties of models added after it are still
            // null, so reads between models belong in Initialize, when all of them exist.
            CopyItemDevModel = AddModel(new CopyItemDevModel());
            accessoryModuleData = AddModel(new AccessoryModuleData());
            achievementModel = AddModel(new AchievementModel());
            actCopyModel = AddModel(new ActCopyModel());
            activitiyModel = AddModel(new ActivityModel());
            activityTabDisplayData = AddModel(new ActivityTabDisplayData());
            antiAddModel = AddModel(new AntiAddictionModel());
            arcadeModel = AddModel(new ArcadeMachineModel());
            // ArenaModel gets no property; it is reached only through GetCollection or
            // UpdateCollection, yet it is initialised and destroyed with the rest.
            AddModel(new ArenaModel());
            bagModel = AddModel(new BagModelData());
            bagModelData = AddModel(new BagData());
            battlePassData = AddModel(new BattlePassData());
            // Like ArenaModel, BriefCopyData is held only in the two collections.
            AddModel(new BriefCopyData());
            campBookData = AddModel(new CampBookData());
            challengeModuleData = AddModel(new ChallengeModuleData());
            citySceneModel = AddModel(new CitySceneModel());
            collectionModel = AddModel(new CollectionModel());
            communityMediaData = AddModel(new CommunityMediaData());
            copyLimitModel = AddModel(new CopyLimitModel());
            dailyCostInfoModel = AddModel(new DailyCostInfoModel());
            demonSpiritModel = AddModel(new DemonSpiritModel());
            designationModel = AddModel(new DesignationModel());
            directBuyModel = AddModel(new DirectBuyModel());
            doorModel = AddModel(new DoorModel());
            drawCardModel = AddModel(new DrawCardModel());
            dtGuaidingAllModel = AddModel(new DTGuaidingAllModel());
            earlyDaysRewardData = AddModel(new EarlyDaysRewardData());
            equipModel = AddModel(new EquipModel());
            exchangeEvtData = AddModel(new ExchangeEventAllData());
            festivalEvtData = AddModel(new FestivalEventAllData());
            fiveEleTalismanModel = AddModel(new FiveEleTalismanModel());
            freeFightModel = AddModel(new FreeFightModel());
            friendModuleData = AddModel(new FriendModuleData());
            gamePlayRewardData = AddModel(new GamePlayRewardData());
            gameVideoModule = AddModel(new GameVideoModule());
            generalsAward = AddModel(new GeneralsAwardData());
            groupPurchMulData = AddModel(new GroupPurchaseMultiData());
            growthGuideModel = AddModel(new GrowthGuide_Model());
            guildListModel = AddModel(new GuildListModelData());
            guildMyModel = AddModel(new GuildMyModelData());
            guildPkModel = AddModel(new GuildPkModel());
            guildPromotionModel = AddModel(new GuildPromotionModel());
            heroLayOut = AddModel(new HeroLayOutModel());
            heroModel = AddModel(new HeroModel());
            heroesWarModel = AddModel(new HeroesWarModel());
            inviteFriendModel = AddModel(new InviteFriendModel());
            itemChangeData = AddModel(new ItemChangeData());
            levelExpCopyModel = AddModel(new LevelExpCopyModel());
            loadConfigData = AddModel(new LoadingConfigData());
            lobbyRoomModel = AddModel(new LobbyRoomModel());
            loginProtocolData = AddModel(new LoginProtocolData());
            loginRewardData = AddModel(new LoginRewardData());
            luckPackData = AddModel(new LuckPackData());
            mailData = AddModel(new MailData());
            masterModel = AddModel(new MasterModel());
            matchModuleModel = AddModel(new MatchModuleModel());
            // MeltData is also kept only in the collections, with no property.
            AddModel(new MeltData());
            mergeServerEvtData = AddModel(new MergeServerEventAllData());
            missionModelData = AddModel(new MissionModel());
            nationResModel = AddModel(new NationResModel());
            noticeData = AddModel(new NoticeData());
            noticePointData = AddModel(new NoticePointData());
            officePKModuleModel = AddModel(new OfflinePkModuleModel());
            openServerFundData = AddModel(new OpenServerFundData());
            otherPlayerData = AddModel(new OtherPlayerData());
            peakData = AddModel(new PeakData());
            pkModuleModel = AddModel(new PkModuleModel());
            platformSdkModel = AddModel(new PlatformSdkModel());
            playerListData = AddModel(new PlayerListData());
            playerModel = AddModel(new PlayerModel());
            playerOtherListData = AddModel(new PlayerOtherListData());
            practiceGameData = AddModel(new PracticeGameData());
            productEvtData = AddModel(new ProductEventData());
            pvmModel = AddModel(new PvmModel());
            rechargeEvtData = AddModel(new RechargeEventData());
            rechargeEvtNewbieData = AddModel(new RechargeNewbieData());
            rechargeLimitShareData = AddModel(new RechargeLimitShareData());
            rechargeNoticeData = AddModel(new RechargeNoticeData());
            resKeepData = AddModel(new ResourceKeepData());
            runningHeroModel = AddModel(new RunningHeroModel());
            seasonAvtModel = AddModel(new SeasonActivityModel());
            sevenDaysLoginModel = AddModel(new SevenDaysLoginModel());
            shareModel = AddModel(new ShareModel());
            signData = AddModel(new SignData());
            skillModelData = AddModel(new SkillModelData());
            slotMachineData = AddModel(new SlotMachineData());
            soundSettingModel = AddModel(new SoundSettingModel());
            storeModelData = AddModel(new StoreModelData());
            systemOpenModel = AddModel(new SystemOpenModel());
            // TaskModelData has no property either; MissionModel above is the model exposed for
            // missions.
            AddModel(new TaskModelData());
            teamCopyModel = AddModel(new TeamCopyModel());
            tsportsModel = AddModel(new TSportsModel());
            turpLuckDrawData = AddModel(new TurnplateLuckyDrawData());
            uChatModel = AddModel(new UChatModel());
            versionData = AddModel(new VersionData());
            vipData = AddModel(new VIPData());
            vipWealData = AddModel(new VIPWealData());
            wingModel = AddModel(new WingModel());
            // The last model added here is the first one that Finalized destroys.
            worldMapModel = AddModel(new WorldMapModel());
        }

        /// <summary>
        /// Runs right after the constructor (WorldManager.AddLayerToDict). Every model exists by
        /// then, so a model may reach another one while it adds its listeners.
        /// </summary>
        public override bool Initialize()
        {
            // Starts true and can only turn false, so a single failing model makes the whole layer
            // report failure.
            bool bResult = true;
            for (int i = 0; i < m_listModel.Count; i++)
            {
                // A failure does not stop the loop: the remaining models still initialise, so
                // their listeners are in place even when an earlier model failed.
                if (!m_listModel[i].Initialize())
                {
                    // Logs the concrete type name, for example "MailData", so the log shows which
                    // model failed.
                    Debug.LogError("ModelLayer: Initialize failed for " + m_listModel[i].GetType().Name);
                    bResult = false;
                }
            }
            // False if at least one model returned false; which models failed is recorded only in
            // the log.
            return bResult;
        }

        /// <summary>
        /// Drives the after-login load each frame: LoginProtocolData sends its queue, resends what
        /// stays unanswered and ends the load, whichever state the game is in by then. The
        /// anti-addiction model runs its heartbeat and online-time checks (only once a login has
        /// started it).
        /// </summary>
        public override void Update()
        {
            // Runs before the anti-addiction tick every frame; both models are created in the
            // constructor, so neither property is null once the layer is built.
            loginProtocolData.OnUpdate();
            // This call is made every frame regardless; the anti-addiction model's own Update
            // decides whether its heartbeat and online-time checks do anything yet.
            antiAddModel.Update();
        }

        /// <summary>
        /// Registers a model under typeof(T), which is the static type of the argument; the callers
        /// pass new X(), so T is the concrete class. Returning the model lets the constructor store
        /// it in a property in the same statement.
        /// </summary>
        private T AddModel<T>(T model) where T : ModelData
        {
            // The indexer replaces an earlier model of the same type instead of throwing, as
            // Dictionary.Add would.
            m_dictModel[typeof(T)] = model;
            // The list keeps every call, duplicates included, so every added model runs Initialize
            // and Destroy.
            m_listModel.Add(model);
            return model;
        }

        /// <summary>
        /// Returns the model of type T, or null if the layer holds none.
        /// </summary>
        public ModelData GetCollection<T>() where T : ModelData
        {
            // TryGetValue leaves model null when the type is missing, and only the exact type
            // matches: asking for a base class of a held model returns null.
            ModelData model = null;
            m_dictModel.TryGetValue(typeof(T), out model);
            // Typed as ModelData, so callers cast the result to T themselves.
            return model;
        }

        /// <summary>
        /// Hands a JSON notice to the model of type T. A type the layer does not hold is logged and
        /// the notice dropped.
        /// </summary>
        public void UpdateCollection<T>(JsonData data) where T : ModelData
        {
            // Uses the same exact-type lookup as GetCollection; for example,
            // UpdateCollection<MailData> reaches the MailData instance built in the constructor.
            ModelData model = GetCollection<T>();
            if (model == null)
            {
                Debug.LogError("ModelLayer.UpdateCollection: no model " + typeof(T).Name);
                return;
            }
            // This is a virtual call. A model that does not override UpdateData ignores the
            // notice, because the base method is empty.
            model.UpdateData(data);
        }

        /// <summary>
        /// By default Destroy runs the model's Finalized, which is where models remove their
        /// Messenger listeners.
        /// </summary>
        public override void Finalized()
        {
            // Reverse order of creation, so a model goes before the ones created ahead of it.
            for (int i = m_listModel.Count - 1; i >= 0; i--)
            {
                // With three models A, B and C added in that order, the loop destroys C, then B,
                // then A.
                m_listModel[i].Destroy();
            }
            // Both collections are emptied after the loop, so GetCollection and UpdateCollection
            // find nothing once the layer is torn down.
            m_listModel.Clear();
            m_dictModel.Clear();
            // Only the layer that Instance points at clears it, so tearing down an older layer
            // leaves a newer one reachable.
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
