/*
 * Keeps one shared set of design table objects and fills them from raw bytes. LoadAllTables walks
 * the list from GetAllTables, asks LoadTable for each table's FileName and passes any bytes found
 * to that table's Load, counting the hits. LoadTable looks in the table bundle first, then in the
 * data folder's nation subfolder, then in the common table folder. LoadAllTables also stores the
 * folder and nation, which LoadRows reuses to read other files through TableReader.ReadRows, so
 * LoadRows finds disk files only after LoadAllTables has run.
 */
using System.Collections.Generic;
using Framework;
using Tableload;

/// <summary>
/// Holds every design table the client reads (g_oTbl*). LoadAllTables fills them through the
/// table helper: the table bundle first, then the plain text file on disk.
/// </summary>
public class tablemgr
{
    /// <summary>
    /// Created on the first read of Instance and cleared by empty; every g_oTbl field belongs to
    /// this one object, so replacing it replaces all tables at once.
    /// </summary>
    private static tablemgr s_instance = null;

    public static tablemgr Instance
    {
        get
        {
            // A fresh instance has new, unloaded table objects and m_bLoaded false until
            // LoadAllTables runs on it.
            if (s_instance == null)
            {
                s_instance = new tablemgr();
            }
            return s_instance;
        }
    }

    /// <summary>
    /// Drops every loaded table; the next Instance starts empty.
    /// </summary>
    public static void empty()
    {
        // Code that still holds the old instance or one of its table objects keeps using the old
        // data; only later reads of Instance see the new, empty one.
        s_instance = null;
    }

    /// <summary>
    /// Stays null until LoadAllTables creates it, unless it is assigned from outside; LoadRows and
    /// LoadTable both depend on it.
    /// </summary>
    public TableHelper tableHelper = null;

    /// <summary>
    /// Set true by LoadAllTables once its loop ends, even when no table file was found; nothing
    /// here sets it back to false, apart from empty dropping the whole instance.
    /// </summary>
    public bool m_bLoaded = false;

        /// <summary>
        /// Each field starts as a constructed table object, and LoadAllTables calls Load on these
        /// same objects, so references taken before loading point at the loaded objects.
        /// </summary>
        public CTblTown g_oTblTown = new CTblTown();
    public CTblBuddy g_oTblBuddy = new CTblBuddy();
    public CTblItem g_oTblItem = new CTblItem();
    public CTblModel g_oTblModel = new CTblModel();
    public CTblJumpPoint g_oTblJumpPoint = new CTblJumpPoint();
    public CTblItemGet g_oTblItemGet = new CTblItemGet();
    public CTblError g_oTblError = new CTblError();
    public CTblAchievement g_oTblAchievement = new CTblAchievement();
    public CTblStore g_oTblStore = new CTblStore();
    public CTblMap g_oTblMap = new CTblMap();
    public CTblVIPWeal g_oTblVIPWeal = new CTblVIPWeal();
    public CTblVIPDescription g_oTblVIPDescription = new CTblVIPDescription();
    public CTblVIP g_oTblVIP = new CTblVIP();
    public CTblTreasureReward g_oTblTreasureReward = new CTblTreasureReward();
    public CTblTownNpc g_oTblTownNpc = new CTblTownNpc();
    public CTblTimesCost g_oTblTimesCost = new CTblTimesCost();
    public CTblTimeReward g_oTblTimeReward = new CTblTimeReward();
    public CTblSign g_oTblSign = new CTblSign();
    public CTblSeptAward g_oTblSeptAward = new CTblSeptAward();
    public CTblResourceKeep g_oTblResourceKeep = new CTblResourceKeep();
    public CTblPlayerLevel g_oTblPlayerLevel = new CTblPlayerLevel();
    public CTblMasterAccessoryRefineLock g_oTblMasterAccessoryRefineLock = new CTblMasterAccessoryRefineLock();
    public CTblLoginTimeReward g_oTblLoginTimeReward = new CTblLoginTimeReward();
    public CTblLoginDaysReward g_oTblLoginDaysReward = new CTblLoginDaysReward();
    public CTblLevelGift g_oTblLevelGift = new CTblLevelGift();
    public CTblGuildPkNotice g_oTblGuildPkNotice = new CTblGuildPkNotice();
    public CTblGuildPkInspire g_oTblGuildPkInspire = new CTblGuildPkInspire();
    public CTblCopy g_oTblCopy = new CTblCopy();
    public CTblCompetition g_oTblCompetition = new CTblCompetition();
    public CTblChat g_oTblChat = new CTblChat();
    public CTblAnswerReward g_oTblAnswerReward = new CTblAnswerReward();
    public CTblActCopy g_oTblActCopy = new CTblActCopy();
    public CTblpeak g_oTblpeak = new CTblpeak();
    public CTblVipPaySpecial g_oTblVipPaySpecial = new CTblVipPaySpecial();
    public CTblVipPay g_oTblVipPay = new CTblVipPay();
    public CTblTitle g_oTblTitle = new CTblTitle();
    public CTblTaskActivation g_oTblTaskActivation = new CTblTaskActivation();
    public CTblTask g_oTblTask = new CTblTask();
    public CTblStoreTask g_oTblStoreTask = new CTblStoreTask();
    public CTblStage g_oTblStage = new CTblStage();
    public CTblServiceActivity g_oTblServiceActivity = new CTblServiceActivity();
    public CTblRankCapacity g_oTblRankCapacity = new CTblRankCapacity();
    public CTblPlayPeriod g_oTblPlayPeriod = new CTblPlayPeriod();
    public CTblMisc g_oTblMisc = new CTblMisc();
    public CTblMasterEquipQuality g_oTblMasterEquipQuality = new CTblMasterEquipQuality();
    public CTblMasterAccessoryAttrCoefficient g_oTblMasterAccessoryAttrCoefficient = new CTblMasterAccessoryAttrCoefficient();
    public CTblInviteAchievement g_oTblInviteAchievement = new CTblInviteAchievement();
    public CTblGuildQuitTimes g_oTblGuildQuitTimes = new CTblGuildQuitTimes();
    public CTblGuildPkScoreReward g_oTblGuildPkScoreReward = new CTblGuildPkScoreReward();
    public CTblGroup g_oTblGroup = new CTblGroup();
    public CTblGateitemPandect g_oTblGateitemPandect = new CTblGateitemPandect();
    public CTblGateItemDev g_oTblGateItemDev = new CTblGateItemDev();
    public CTblDropPrize g_oTblDropPrize = new CTblDropPrize();
    public CTblDevicecpufrequency g_oTblDevicecpufrequency = new CTblDevicecpufrequency();
    public CTblDelegateTask g_oTblDelegateTask = new CTblDelegateTask();
    public CTblCommentTip g_oTblCommentTip = new CTblCommentTip();
    public CTblCollectionRelic g_oTblCollectionRelic = new CTblCollectionRelic();
    public CTblChest g_oTblChest = new CTblChest();
    public CTblChatQuickMsg g_oTblChatQuickMsg = new CTblChatQuickMsg();
    public CTblChatEmotion g_oTblChatEmotion = new CTblChatEmotion();
    public CTblChannelProduct g_oTblChannelProduct = new CTblChannelProduct();
    public CTblBuddyTaskDesc g_oTblBuddyTaskDesc = new CTblBuddyTaskDesc();
    public CTblBuddyTSports g_oTblBuddyTSports = new CTblBuddyTSports();
    public CTblAchievementActiveDegree g_oTblAchievementActiveDegree = new CTblAchievementActiveDegree();
    public CTblAI g_oTblAI = new CTblAI();
    public CTblArtifactBuddy g_oTblArtifactBuddy = new CTblArtifactBuddy();
    public CTblBuddyAssistance g_oTblBuddyAssistance = new CTblBuddyAssistance();
    public CTblMasterWuXingLuLevel g_oTblMasterWuXingLuLevel = new CTblMasterWuXingLuLevel();
    public CTblMasterWuXingLuStar g_oTblMasterWuXingLuStar = new CTblMasterWuXingLuStar();
    public CTblMasterWuXingLuStudy g_oTblMasterWuXingLuStudy = new CTblMasterWuXingLuStudy();
    public CTblNewPlayerActivity g_oTblNewPlayerActivity = new CTblNewPlayerActivity();
    public CTblPkTitle g_oTblPkTitle = new CTblPkTitle();
    public CTblHotMisc g_oTblHotMisc = new CTblHotMisc();
    public CTblGameConfig g_oTblGameConfig = new CTblGameConfig();
    /// <summary>
    /// Builds a new list on each call from the current field values, so a field set to null shows
    /// up as a null entry. The list order is the order in which LoadAllTables reads files, and a
    /// new table field must be added here too or it is never loaded.
    /// </summary>
    public List<CTblBase> GetAllTables()
    {
        return new List<CTblBase>
        {
            g_oTblTown,
            g_oTblBuddy,
            g_oTblItem,
            g_oTblModel,
            g_oTblJumpPoint,
            g_oTblItemGet,
            g_oTblError,
            g_oTblAchievement,
            g_oTblStore,
            g_oTblMap,
            g_oTblVIPWeal,
            g_oTblVIPDescription,
            g_oTblVIP,
            g_oTblTreasureReward,
            g_oTblTownNpc,
            g_oTblTimesCost,
            g_oTblTimeReward,
            g_oTblSign,
            g_oTblSeptAward,
            g_oTblResourceKeep,
            g_oTblPlayerLevel,
            g_oTblMasterAccessoryRefineLock,
            g_oTblLoginTimeReward,
            g_oTblLoginDaysReward,
            g_oTblLevelGift,
            g_oTblGuildPkNotice,
            g_oTblGuildPkInspire,
            g_oTblCopy,
            g_oTblCompetition,
            g_oTblChat,
            g_oTblAnswerReward,
            g_oTblActCopy,
            g_oTblpeak,
            g_oTblVipPaySpecial,
            g_oTblVipPay,
            g_oTblTitle,
            g_oTblTaskActivation,
            g_oTblTask,
            g_oTblStoreTask,
            g_oTblStage,
            g_oTblServiceActivity,
            g_oTblRankCapacity,
            g_oTblPlayPeriod,
            g_oTblMisc,
            g_oTblMasterEquipQuality,
            g_oTblMasterAccessoryAttrCoefficient,
            g_oTblInviteAchievement,
            g_oTblGuildQuitTimes,
            g_oTblGuildPkScoreReward,
            g_oTblGroup,
            g_oTblGateitemPandect,
            g_oTblGateItemDev,
            g_oTblDropPrize,
            g_oTblDevicecpufrequency,
            g_oTblDelegateTask,
            g_oTblCommentTip,
            g_oTblCollectionRelic,
            g_oTblChest,
            g_oTblChatQuickMsg,
            g_oTblChatEmotion,
            g_oTblChannelProduct,
            g_oTblBuddyTaskDesc,
            g_oTblBuddyTSports,
            g_oTblAchievementActiveDegree,
            g_oTblAI,
            g_oTblArtifactBuddy,
            g_oTblBuddyAssistance,
            g_oTblMasterWuXingLuLevel,
            g_oTblMasterWuXingLuStar,
            g_oTblMasterWuXingLuStudy,
            g_oTblNewPlayerActivity,
            g_oTblPkTitle,
            g_oTblHotMisc,
            g_oTblGameConfig,
        };
    }

    /// <summary>
    /// Loads every table. strPath is the data folder that holds "table/"; a table found under
    /// "table/<strNation>/" is used before the common one. Returns the number of tables read.
    /// </summary>
    private string m_strPath = null;
    /// <summary>
    /// Both are set by LoadAllTables and reused by LoadRows; before that call they are null, so
    /// LoadTable can only use the bundle.
    /// </summary>
    private string m_strNation = null;

    /// <summary>
    /// Rows of a table file that has no g_oTbl entry (data sets read their own tables), read from
    /// the folder given to LoadAllTables; null when the file is missing.
    /// </summary>
    public List<T> LoadRows<T>(string strName) where T : new()
    {
        // Before LoadAllTables has created the helper there is nothing to load with, so the result
        // is null, the same as for a missing file.
        if (tableHelper == null)
        {
            return null;
        }
        // Uses the same lookup as the g_oTbl tables: bundle, then nation folder, then common
        // folder. ReadRows turns missing bytes into null and otherwise returns the rows in file
        // order, which can be an empty list.
        return TableReader.ReadRows<T>(LoadTable(m_strPath, m_strNation, strName));
    }

    /// <summary>
    /// Returns how many tables had a file, not how many rows. For example, with 3 tables where one
    /// file is missing from the bundle and from both folders, the result is 2 and that table keeps
    /// its earlier state.
    /// </summary>
    public int LoadAllTables(string strPath, string strNation)
    {
        m_strPath = strPath;
        m_strNation = strNation;
        if (tableHelper == null)
        {
            // Reused on later calls, so reloading with another path or nation keeps the same
            // helper.
            tableHelper = new TableHelper();
        }

        int nLoaded = 0;
        List<CTblBase> tables = GetAllTables();
        for (int i = 0; i < tables.Count; i++)
        {
            // A user may have released its table (set it to null) once read.
            if (tables[i] == null)
            {
                continue;
            }
            // FileName is the bare table name; LoadTable adds the folder and the gamedata/ prefix
            // itself.
            byte[] data = LoadTable(strPath, strNation, tables[i].FileName);
            if (data != null)
            {
                // Only reached when data was found; a table whose file is missing is not touched
                // at all.
                tables[i].Load(data);
                nLoaded++;
            }
        }
        // Marks the pass as done, whatever nLoaded is.
        m_bLoaded = true;
        return nLoaded;
    }

    /// <summary>
    /// Search order, where the first non-null result wins: bundle by bare name, then
    /// &lt;strPath&gt;table/&lt;strNation&gt;/, then &lt;strPath&gt;table/. For strPath "data",
    /// strNation "tw" and name "item", the folder tries are "data/table/tw/" and then
    /// "data/table/", each given the name "gamedata/item". A bundle copy therefore wins over a
    /// nation copy.
    /// </summary>
    byte[] LoadTable(string strPath, string strNation, string strName)
    {
        byte[] data = tableHelper.LoadBundleFile(strName);
        if (data != null)
        {
            return data;
        }
        // Without a data folder no disk file can be found, so only the bundle counts and strNation
        // is ignored.
        if (string.IsNullOrEmpty(strPath))
        {
            return null;
        }
        // Makes "data" and "data/" give the same folder strings.
        if (!strPath.EndsWith("/"))
        {
            strPath += "/";
        }
        // LoadTableTxt drops the 9 characters of "gamedata/" from the name.
        if (!string.IsNullOrEmpty(strNation))
        {
            // Tries the nation-specific copy first; an empty or null nation goes straight to the
            // common folder.
            data = tableHelper.LoadTableTxt(strPath + "table/" + strNation + "/", "gamedata/" + strName);
            if (data != null)
            {
                return data;
            }
        }
        // Last resort; a null result here means the table was found nowhere.
        return tableHelper.LoadTableTxt(strPath + "table/", "gamedata/" + strName);
    }
}
