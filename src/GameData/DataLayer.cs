/*
 * Keeps one instance of each design data set and drives them through their lifetime. The
 * constructor creates every set and registers it through Add, under its bare type name and under
 * its Type. Initialize subscribes to MSG_FILESYSTEM_OK and runs each set's Initialize. The ready
 * notice calls LoadGameData, which has tablemgr load the shipped tables if it has not yet done so,
 * lets every set fill itself from them, and then marks the layer loaded. GetCollection and
 * UpdateCollection find a set by type, and Finalized removes the listener and releases the sets.
 */
using System;
using System.Collections.Generic;
using JalreRia;
using LitJson;
using UnityEngine;

namespace GameData
{
    /// <summary>
    /// Holds every design data set. The sets exist from the start; their content is read when the
    /// file system reports ready (MSG_FILESYSTEM_OK): tablemgr loads the shipped tables, then each
    /// set fills itself from them.
    /// </summary>
    public class DataLayer : JalreRia.BaseLayer
    {
        /// <summary>
        /// Static handle to the layer; Finalized clears it only while it still points at this
        /// instance.
        /// </summary>
        public static DataLayer Instance = null;

        /// <summary>
        /// Every data set by type name.
        /// </summary>
        public Dictionary<string, DataBase> dictStaticData = new Dictionary<string, DataBase>();

        /// <summary>
        /// Holds the same set objects as dictStaticData, keyed by Type for GetCollection; Add
        /// writes both maps, so they stay in step.
        /// </summary>
        private Dictionary<Type, DataBase> m_dictByType = new Dictionary<Type, DataBase>();
        /// <summary>
        /// Set by LoadGameData once every set has filled and reported by IsLoaded; Finalized does
        /// not reset it.
        /// </summary>
        private bool m_bLoaded = false;

        /// <summary>
        /// Pack that DataBase.Serialize writes each set's entry into; HasStreamData reports whether
        /// it holds any entry.
        /// </summary>
        public BinerySerialize binerySerialize = new BinerySerialize();

        #region data sets
        /// <summary>
        /// Direct references to the sets, assigned from Add's return in the constructor; they are
        /// the same objects held in both maps.
        /// </summary>
        public GameConfigData gameConfigData;
        public SceneDirInfoData sceneDirInfo;
        public EntityTempData entityTempData;
        public MatchModuleData matchModuleData;
        public LanguageData languageData;
        public LanguageXmlData languageXmlData;
        public EquipTemplateData equipTplData;
        public AttrExchangeData attrExchangeData;
        /// <summary>
        /// Comes from the BattleLogic namespace but is registered, like the others, under its bare
        /// type name BuffData.
        /// </summary>
        public BattleLogic.BuffData buffData;
        public SkillTemplateData skillTplata;
        public SkillLevelTempData skillLevelTplata;
        public MiscData miscData;
        public PvmData pvmData;
        public PerformData performData;
        public WingData wingData;
        public CitySceneData citySceneData;
        public MysteryData mysteryData;
        public PkModuleData pkModuleData;
        public Effectdata effectData;
        public SceneConfigData sceneConfigData;
        public GuildTemplateData guildTplData;
        public AvatarData avaterData;
        public FiveEleTalismanData fiveEleTalismanData;
        public BuddyStarData buddyStartData;
        public RoleData roleData;
        public OfficePkModuleData officePkMouduleData;
        public CopyWordData copyWordData;
        public AudioData audioData;
        public AccessoryTemplateData accessoryTplata;
        public UISceneData uiSceneData;
        public SystemOpenData systemOpenData;
        public NpcModelData npcModelData;
        public ItemTryoutData itemTryoutData;
        public DoorData doorData;
        public CopyLimitData copyLimitData;
        public AIParamData aiParamData;
        public PromptSet PromptData;
        public TreasureShowData treasureShowData;
        public ScenarioData scenarioData;
        public RunningHeroModuleData runningHeroData;
        public RewardData rewardData;
        public HeaderData headerData;
        public GuideNewData guideNewData;
        public GlobleData globalData;
        public FreeFightData freeFightData;
        public DesignationData designationData;
        public CopyLevelData copyLevelData;
        public CopyItemDevData copyItemDevData;
        public CommonData commonData;
        public BehaviorConfigData behaviorConfigData;
        #endregion

        /// <summary>
        /// Only creates and registers the sets; no table is read here, that waits for LoadGameData.
        /// </summary>
        public DataLayer()
        {
            gameConfigData = Add(new GameConfigData());
            sceneDirInfo = Add(new SceneDirInfoData());
            entityTempData = Add(new EntityTempData());
            matchModuleData = Add(new MatchModuleData());
            languageData = Add(new LanguageData());
            languageXmlData = Add(new LanguageXmlData());
            equipTplData = Add(new EquipTemplateData());
            attrExchangeData = Add(new AttrExchangeData());
            buffData = Add(new BattleLogic.BuffData());
            skillTplata = Add(new SkillTemplateData());
            skillLevelTplata = Add(new SkillLevelTempData());
            miscData = Add(new MiscData());
            pvmData = Add(new PvmData());
            performData = Add(new PerformData());
            wingData = Add(new WingData());
            citySceneData = Add(new CitySceneData());
            mysteryData = Add(new MysteryData());
            pkModuleData = Add(new PkModuleData());
            effectData = Add(new Effectdata());
            sceneConfigData = Add(new SceneConfigData());
            guildTplData = Add(new GuildTemplateData());
            avaterData = Add(new AvatarData());
            fiveEleTalismanData = Add(new FiveEleTalismanData());
            buddyStartData = Add(new BuddyStarData());
            roleData = Add(new RoleData());
            officePkMouduleData = Add(new OfficePkModuleData());
            copyWordData = Add(new CopyWordData());
            audioData = Add(new AudioData());
            accessoryTplata = Add(new AccessoryTemplateData());
            uiSceneData = Add(new UISceneData());
            systemOpenData = Add(new SystemOpenData());
            npcModelData = Add(new NpcModelData());
            itemTryoutData = Add(new ItemTryoutData());
            doorData = Add(new DoorData());
            copyLimitData = Add(new CopyLimitData());
            aiParamData = Add(new AIParamData());
            PromptData = Add(new PromptSet());
            treasureShowData = Add(new TreasureShowData());
            scenarioData = Add(new ScenarioData());
            runningHeroData = Add(new RunningHeroModuleData());
            rewardData = Add(new RewardData());
            headerData = Add(new HeaderData());
            guideNewData = Add(new GuideNewData());
            globalData = Add(new GlobleData());
            freeFightData = Add(new FreeFightData());
            designationData = Add(new DesignationData());
            copyLevelData = Add(new CopyLevelData());
            copyItemDevData = Add(new CopyItemDevData());
            commonData = Add(new CommonData());
            behaviorConfigData = Add(new BehaviorConfigData());
        }

        /// <summary>
        /// Keys by the static type T, so typeof(T).Name drops the namespace; a second set with the
        /// same bare name, or of the same type, replaces the first in the maps while the earlier
        /// field keeps the old object.
        /// </summary>
        private T Add<T>(T data) where T : DataBase
        {
            dictStaticData[typeof(T).Name] = data;
            m_dictByType[typeof(T)] = data;
            return data;
        }

        /// <summary>
        /// Runs every set's Initialize even after one fails, logging each failure, and returns
        /// false if any failed; the file-system listener is added in either case.
        /// </summary>
        public override bool Initialize()
        {
            Global.Messenger.AddListener(DgMsgID.MSG_FILESYSTEM_OK, OnFileSystemOK);
            bool bOk = true;
            foreach (DataBase data in dictStaticData.Values)
            {
                if (!data.Initialize())
                {
                    Debug.LogError("DataLayer: Initialize failed for " + data.GetType().Name);
                    bOk = false;
                }
            }
            return bOk;
        }

        /// <summary>
        /// Undoes Initialize: it removes the listener, lets each set release its data, and leaves
        /// Instance alone when a newer layer has already replaced this one.
        /// </summary>
        public override void Finalized()
        {
            Global.Messenger.RemoveListener(DgMsgID.MSG_FILESYSTEM_OK, OnFileSystemOK);
            foreach (DataBase data in dictStaticData.Values)
            {
                data.Finalized();
            }
            if (Instance == this)
            {
                Instance = null;
            }
        }

        public bool IsLoaded
        {
            get { return m_bLoaded; }
        }

        /// <summary>
        /// Each MSG_FILESYSTEM_OK reruns LoadGameData; after the first run the tables count as
        /// loaded, so later notices only refill the sets.
        /// </summary>
        void OnFileSystemOK()
        {
            LoadGameData();
        }

        /// <summary>
        /// Loads the shipped tables (once) and fills every data set from them.
        /// </summary>
        public void LoadGameData()
        {
            tablemgr tables = tablemgr.Instance;
            // Tables are read only while tablemgr has not marked them loaded; a second call goes
            // straight to refilling the sets.
            if (!tables.m_bLoaded)
            {
                // Creates the table helper on first use, so LoadAllTables has one to work with.
                if (tables.tableHelper == null)
                {
                    tables.tableHelper = new CTableHelper();
                }
                // Path comes from the file system when one exists, otherwise from
                // ConfigData.m_strDataDir.
                string strPath = FileSystem.Instance() != null ? FileSystem.Instance().GetGameDataPath() : ConfigData.Instance.m_strDataDir;
                // The nation from GameConfig is passed as text along with the path; the returned
                // table count is only logged.
                int nCount = tables.LoadAllTables(strPath, GameConfig.nation.ToString());
                Debug.Log("DataLayer: loaded " + nCount + " tables from " + strPath);
            }

            // Every set refills after the table step, whether or not the tables were loaded during
            // this call.
            foreach (DataBase data in dictStaticData.Values)
            {
                data.LoadGameData();
            }
            // Set only after every set has filled, so an exception thrown by a set leaves IsLoaded
            // false.
            m_bLoaded = true;
        }

        /// <summary>
        /// True when a binary data pack has been read.
        /// </summary>
        public bool HasStreamData()
        {
            // True after a Write into the pack or after a ReadDeserialize of a file that holds at
            // least one entry.
            return binerySerialize.HasData();
        }

        /// <summary>
        /// Looks up the exact Type registered in Add; a base or derived type of a registered set,
        /// or an unregistered type, gives null.
        /// </summary>
        public T GetCollection<T>() where T : DataBase
        {
            DataBase data = null;
            m_dictByType.TryGetValue(typeof(T), out data);
            return data as T;
        }

        /// <summary>
        /// Hands a JSON notice to the data set of type T.
        /// </summary>
        public void UpdateCollection<T>(JsonData data) where T : DataBase
        {
            // A null result here covers both an unregistered type and a set of another type; the
            // notice is logged and dropped.
            T set = GetCollection<T>();
            if (set == null)
            {
                Debug.LogError("DataLayer.UpdateCollection: no data set " + typeof(T).Name);
                return;
            }
            set.UpdateData(data);
        }
    }
}
