/*
 * Holds each game data table as an int-keyed dictionary filled from a byte buffer. Every table
 * class derives from one of two bases. CTblSingle<T> keeps one row object per key, and
 * CTblGroup<T> keeps a list of row objects per key. Each concrete table only supplies a constant
 * FileName and a typed property over the shared m_hTable field. A caller hands the file's bytes to
 * Load, which replaces the whole dictionary with what TableReader returns. Rows are then read
 * through Get or the typed property. Before any Load, Get finds nothing and returns null, because
 * the field starts as an empty dictionary.
 */
using System.Collections.Generic;

namespace Tableload
{
    /// <summary>
    /// One table file: its name and how its rows are read into the table.
    /// </summary>
    public abstract class CTblBase
    {
        /// <summary>
        /// Each subclass returns a fixed string literal, so every instance of a table class reports
        /// the same name. The bases never read it themselves, so the code that calls Load decides
        /// where the bytes come from.
        /// </summary>
        public abstract string FileName { get; }

        /// <summary>
        /// Takes the raw bytes of one whole table. Both shown implementations assign a new
        /// dictionary rather than adding rows to the old one, so calling Load twice keeps only the
        /// second buffer's rows.
        /// </summary>
        public abstract void Load(byte[] data);
    }

    /// <summary>
    /// A table with one row a key (the first column).
    /// </summary>
    public abstract class CTblSingle<T> : CTblBase where T : class, new()
    {
        /// <summary>
        /// Starts as an empty dictionary so that Get works before Load. Load and the typed setters
        /// in the subclasses assign over this field, so a dictionary a caller took earlier may no
        /// longer be the one Get reads.
        /// </summary>
        protected Dictionary<int, T> m_hTable = new Dictionary<int, T>();

        /// <summary>
        /// The row of a key, or null.
        /// </summary>
        public T Get(int nID)
        {
            // On a miss TryGetValue writes the default, which is null for a class type, so an
            // unknown key and a null table both give null. Example: after rows keyed 1 and 2 are
            // loaded, Get(3) returns null. Get(2) returns the stored row object itself, so changes
            // made to its fields are seen by every later Get(2).
            T row = null;
            // The field can become null through a subclass setter, or through Load if the reader
            // yields null. This check turns that case into a null result instead of an exception.
            if (m_hTable != null)
            {
                m_hTable.TryGetValue(nID, out row);
            }
            return row;
        }

        /// <summary>
        /// Replaces rather than merges, so a dictionary set earlier through a subclass property or
        /// a previous Load is no longer used by this table.
        /// </summary>
        public override void Load(byte[] data)
        {
            m_hTable = TableReader.ReadTable<int, T>(data);
        }
    }

    /// <summary>
    /// A table with several rows a key (the first column), in file order.
    /// </summary>
    public abstract class CTblGroup<T> : CTblBase where T : class, new()
    {
        /// <summary>
        /// Each value is the list of all rows that share one key. It starts empty, as in the
        /// single-row base.
        /// </summary>
        protected Dictionary<int, List<T>> m_hTable = new Dictionary<int, List<T>>();

        /// <summary>
        /// The rows of a key, or null.
        /// </summary>
        public List<T> Get(int nID)
        {
            // Returns the stored list itself, so adding or removing through it changes the table.
            // A key with no rows gives null, not an empty list. Example: if three Store rows have
            // key 7, Get(7) returns a list of those three and Get(8) returns null, so a caller
            // must check before iterating.
            List<T> rows = null;
            // Same guard as in the single-row Get, for a null assigned through a setter or by
            // Load.
            if (m_hTable != null)
            {
                m_hTable.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            // Uses ReadGroupTable, which yields a list per key. Which base class a table derives
            // from therefore decides which reader fills it and what shape Get returns.
            m_hTable = TableReader.ReadGroupTable<int, T>(data);
        }
    }

    /// <summary>
    /// A concrete table only names its file and exposes m_hTable under a typed name. The getter and
    /// setter reach the same field as Get and Load, so assigning m_hTblTown replaces what Get
    /// reads, and a later Load replaces it again.
    /// </summary>
    public class CTblTown : CTblSingle<StrucCTblTown>
    {
        public override string FileName { get { return "Town"; } }

        public Dictionary<int, StrucCTblTown> m_hTblTown
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// One Buddy row per key. A missing key yields null from Get, as in every table built on
    /// CTblSingle.
    /// </summary>
    public class CTblBuddy : CTblSingle<StrucCTblBuddy>
    {
        public override string FileName { get { return "Buddy"; } }

        /// <summary>
        /// Hands out the dictionary object itself, not a copy. Entries added through it are visible
        /// to Get at once, without a reload.
        /// </summary>
        public Dictionary<int, StrucCTblBuddy> m_hTblBuddy
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row table. The key used for Get is the dictionary key, which is separate from the
    /// m_nItemID field inside the row.
    /// </summary>
    public class CTblItem : CTblSingle<StrucCTblItem>
    {
        public override string FileName { get { return "Item"; } }

        public Dictionary<int, StrucCTblItem> m_hTblItem
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row table. The row's fields come from the Model rows defined alongside.
    /// </summary>
    public class CTblModel : CTblSingle<StrucCTblModel>
    {
        public override string FileName { get { return "Model"; } }

        public Dictionary<int, StrucCTblModel> m_hTblModel
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblJumpPoint : CTblSingle<StrucCTblJumpPoint>
    {
        public override string FileName { get { return "JumpPoint"; } }

        public Dictionary<int, StrucCTblJumpPoint> m_hTblJumpPoint
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblItemGet : CTblSingle<StrucCTblItemGet>
    {
        public override string FileName { get { return "ItemGet"; } }

        public Dictionary<int, StrucCTblItemGet> m_hTblItemGet
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row table whose rows carry only a key and one description string.
    /// </summary>
    public class CTblError : CTblSingle<StrucCTblError>
    {
        public override string FileName { get { return "Error"; } }

        public Dictionary<int, StrucCTblError> m_hTblError
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblAchievement : CTblSingle<StrucCTblAchievement>
    {
        public override string FileName { get { return "Achievement"; } }

        public Dictionary<int, StrucCTblAchievement> m_hTblAchievement
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Built on the group base, so each key maps to a list, and m_hTblStore exposes a dictionary of
    /// lists.
    /// </summary>
    public class CTblStore : CTblGroup<StrucCTblStore>
    {
        public override string FileName { get { return "Store"; } }

        /// <summary>
        /// The lists inside a dictionary assigned here are the ones Get later returns. They are
        /// shared with the caller, not copied.
        /// </summary>
        public Dictionary<int, List<StrucCTblStore>> m_hTblStore
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblMap : CTblSingle<StrucCTblMap>
    {
        public override string FileName { get { return "Map"; } }

        public Dictionary<int, StrucCTblMap> m_hTblMap
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so Get returns every row with the key, or null when there are none.
    /// </summary>
    public class CTblVIPWeal : CTblGroup<StrucCTblVIPWeal>
    {
        public override string FileName { get { return "VIPWeal"; } }

        public Dictionary<int, List<StrucCTblVIPWeal>> m_hTblVIPWeal
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table. CTblVIP below is single-row, so the three VIP-named tables do not all return
    /// the same shape from Get.
    /// </summary>
    public class CTblVIPDescription : CTblGroup<StrucCTblVIPDescription>
    {
        public override string FileName { get { return "VIPDescription"; } }

        public Dictionary<int, List<StrucCTblVIPDescription>> m_hTblVIPDescription
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row table, so Get returns one row object rather than a list.
    /// </summary>
    public class CTblVIP : CTblSingle<StrucCTblVIP>
    {
        public override string FileName { get { return "VIP"; } }

        public Dictionary<int, StrucCTblVIP> m_hTblVIP
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so several reward rows can share one key.
    /// </summary>
    public class CTblTreasureReward : CTblGroup<StrucCTblTreasureReward>
    {
        public override string FileName { get { return "TreasureReward"; } }

        public Dictionary<int, List<StrucCTblTreasureReward>> m_hTblTreasureReward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblTownNpc : CTblSingle<StrucCTblTownNpc>
    {
        public override string FileName { get { return "TownNpc"; } }

        public Dictionary<int, StrucCTblTownNpc> m_hTblTownNpc
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblTimesCost : CTblSingle<StrucCTblTimesCost>
    {
        public override string FileName { get { return "TimesCost"; } }

        public Dictionary<int, StrucCTblTimesCost> m_hTblTimesCost
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblTimeReward : CTblSingle<StrucCTblTimeReward>
    {
        public override string FileName { get { return "TimeReward"; } }

        public Dictionary<int, StrucCTblTimeReward> m_hTblTimeReward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so each key gives a list of sign rows in the order the reader returns them.
    /// </summary>
    public class CTblSign : CTblGroup<StrucCTblSign>
    {
        public override string FileName { get { return "Sign"; } }

        public Dictionary<int, List<StrucCTblSign>> m_hTblSign
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblSeptAward : CTblSingle<StrucCTblSeptAward>
    {
        public override string FileName { get { return "SeptAward"; } }

        public Dictionary<int, StrucCTblSeptAward> m_hTblSeptAward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblResourceKeep : CTblSingle<StrucCTblResourceKeep>
    {
        public override string FileName { get { return "ResourceKeep"; } }

        public Dictionary<int, StrucCTblResourceKeep> m_hTblResourceKeep
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblPlayerLevel : CTblSingle<StrucCTblPlayerLevel>
    {
        public override string FileName { get { return "PlayerLevel"; } }

        public Dictionary<int, StrucCTblPlayerLevel> m_hTblPlayerLevel
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblMasterAccessoryRefineLock : CTblSingle<StrucCTblMasterAccessoryRefineLock>
    {
        public override string FileName { get { return "MasterAccessoryRefineLock"; } }

        public Dictionary<int, StrucCTblMasterAccessoryRefineLock> m_hTblMasterAccessoryRefineLock
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblLoginTimeReward : CTblSingle<StrucCTblLoginTimeReward>
    {
        public override string FileName { get { return "LoginTimeReward"; } }

        public Dictionary<int, StrucCTblLoginTimeReward> m_hTblLoginTimeReward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblLoginDaysReward : CTblSingle<StrucCTblLoginDaysReward>
    {
        public override string FileName { get { return "LoginDaysReward"; } }

        public Dictionary<int, StrucCTblLoginDaysReward> m_hTblLoginDaysReward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblLevelGift : CTblSingle<StrucCTblLevelGift>
    {
        public override string FileName { get { return "LevelGift"; } }

        public Dictionary<int, StrucCTblLevelGift> m_hTblLevelGift
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so several notice rows can share one key.
    /// </summary>
    public class CTblGuildPkNotice : CTblGroup<StrucCTblGuildPkNotice>
    {
        public override string FileName { get { return "GuildPkNotice"; } }

        public Dictionary<int, List<StrucCTblGuildPkNotice>> m_hTblGuildPkNotice
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblGuildPkInspire : CTblSingle<StrucCTblGuildPkInspire>
    {
        public override string FileName { get { return "GuildPkInspire"; } }

        public Dictionary<int, StrucCTblGuildPkInspire> m_hTblGuildPkInspire
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblCopy : CTblSingle<StrucCTblCopy>
    {
        public override string FileName { get { return "Copy"; } }

        public Dictionary<int, StrucCTblCopy> m_hTblCopy
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblCompetition : CTblSingle<StrucCTblCompetition>
    {
        public override string FileName { get { return "Competition"; } }

        public Dictionary<int, StrucCTblCompetition> m_hTblCompetition
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblChat : CTblSingle<StrucCTblChat>
    {
        public override string FileName { get { return "Chat"; } }

        public Dictionary<int, StrucCTblChat> m_hTblChat
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblAnswerReward : CTblSingle<StrucCTblAnswerReward>
    {
        public override string FileName { get { return "AnswerReward"; } }

        public Dictionary<int, StrucCTblAnswerReward> m_hTblAnswerReward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblActCopy : CTblSingle<StrucCTblActCopy>
    {
        public override string FileName { get { return "ActCopy"; } }

        public Dictionary<int, StrucCTblActCopy> m_hTblActCopy
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table whose file name is the lowercase literal peak, returned exactly as written,
    /// unlike the capitalised names of the other tables.
    /// </summary>
    public class CTblpeak : CTblGroup<StrucCTblpeak>
    {
        public override string FileName { get { return "peak"; } }

        public Dictionary<int, List<StrucCTblpeak>> m_hTblpeak
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table. VipPay below is single-row even though the two row types have nearly the same
    /// fields, so their Get methods return different shapes.
    /// </summary>
    public class CTblVipPaySpecial : CTblGroup<StrucCTblVipPaySpecial>
    {
        public override string FileName { get { return "VipPaySpecial"; } }

        public Dictionary<int, List<StrucCTblVipPaySpecial>> m_hTblVipPaySpecial
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row counterpart of the table above. A key that repeats in this table's data still
    /// gives only one row from Get.
    /// </summary>
    public class CTblVipPay : CTblSingle<StrucCTblVipPay>
    {
        public override string FileName { get { return "VipPay"; } }

        public Dictionary<int, StrucCTblVipPay> m_hTblVipPay
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblTitle : CTblSingle<StrucCTblTitle>
    {
        public override string FileName { get { return "Title"; } }

        public Dictionary<int, StrucCTblTitle> m_hTblTitle
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblTaskActivation : CTblSingle<StrucCTblTaskActivation>
    {
        public override string FileName { get { return "TaskActivation"; } }

        public Dictionary<int, StrucCTblTaskActivation> m_hTblTaskActivation
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblTask : CTblSingle<StrucCTblTask>
    {
        public override string FileName { get { return "Task"; } }

        public Dictionary<int, StrucCTblTask> m_hTblTask
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so one key can list several store rows.
    /// </summary>
    public class CTblStoreTask : CTblGroup<StrucCTblStoreTask>
    {
        public override string FileName { get { return "StoreTask"; } }

        public Dictionary<int, List<StrucCTblStoreTask>> m_hTblStoreTask
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblStage : CTblSingle<StrucCTblStage>
    {
        public override string FileName { get { return "Stage"; } }

        public Dictionary<int, StrucCTblStage> m_hTblStage
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblServiceActivity : CTblSingle<StrucCTblServiceActivity>
    {
        public override string FileName { get { return "ServiceActivity"; } }

        public Dictionary<int, StrucCTblServiceActivity> m_hTblServiceActivity
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblRankCapacity : CTblSingle<StrucCTblRankCapacity>
    {
        public override string FileName { get { return "RankCapacity"; } }

        public Dictionary<int, StrucCTblRankCapacity> m_hTblRankCapacity
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table. The rows also carry m_nSeqID, but Get does not sort by it.
    /// </summary>
    public class CTblPlayPeriod : CTblGroup<StrucCTblPlayPeriod>
    {
        public override string FileName { get { return "PlayPeriod"; } }

        public Dictionary<int, List<StrucCTblPlayPeriod>> m_hTblPlayPeriod
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblMisc : CTblSingle<StrucCTblMisc>
    {
        public override string FileName { get { return "Misc"; } }

        public Dictionary<int, StrucCTblMisc> m_hTblMisc
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table whose rows hold only a key and a level, so each list is a set of levels for one
    /// key.
    /// </summary>
    public class CTblMasterEquipQuality : CTblGroup<StrucCTblMasterEquipQuality>
    {
        public override string FileName { get { return "MasterEquipQuality"; } }

        public Dictionary<int, List<StrucCTblMasterEquipQuality>> m_hTblMasterEquipQuality
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so several coefficient rows can share one key.
    /// </summary>
    public class CTblMasterAccessoryAttrCoefficient : CTblGroup<StrucCTblMasterAccessoryAttrCoefficient>
    {
        public override string FileName { get { return "MasterAccessoryAttrCoefficient"; } }

        public Dictionary<int, List<StrucCTblMasterAccessoryAttrCoefficient>> m_hTblMasterAccessoryAttrCoefficient
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblInviteAchievement : CTblSingle<StrucCTblInviteAchievement>
    {
        public override string FileName { get { return "InviteAchievement"; } }

        public Dictionary<int, StrucCTblInviteAchievement> m_hTblInviteAchievement
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblGuildQuitTimes : CTblSingle<StrucCTblGuildQuitTimes>
    {
        public override string FileName { get { return "GuildQuitTimes"; } }

        public Dictionary<int, StrucCTblGuildQuitTimes> m_hTblGuildQuitTimes
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblGuildPkScoreReward : CTblSingle<StrucCTblGuildPkScoreReward>
    {
        public override string FileName { get { return "GuildPkScoreReward"; } }

        public Dictionary<int, StrucCTblGuildPkScoreReward> m_hTblGuildPkScoreReward
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// A non-generic class named CTblGroup can exist beside the generic base CTblGroup&lt;T&gt;,
    /// because the two differ in type-parameter count. This one derives from CTblSingle, so Get
    /// returns one StrucCTblGroup row, not a list.
    /// </summary>
    public class CTblGroup : CTblSingle<StrucCTblGroup>
    {
        /// <summary>
        /// The file name is Group, like the class name. The shape of the table comes from the base
        /// class, not from this name.
        /// </summary>
        public override string FileName { get { return "Group"; } }

        public Dictionary<int, StrucCTblGroup> m_hTblGroup
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblGateitemPandect : CTblSingle<StrucCTblGateitemPandect>
    {
        public override string FileName { get { return "GateitemPandect"; } }

        public Dictionary<int, StrucCTblGateitemPandect> m_hTblGateitemPandect
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblGateItemDev : CTblSingle<StrucCTblGateItemDev>
    {
        public override string FileName { get { return "GateItemDev"; } }

        public Dictionary<int, StrucCTblGateItemDev> m_hTblGateItemDev
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table whose rows carry only their key. Each list therefore tells only how many rows
    /// share an id.
    /// </summary>
    public class CTblDropPrize : CTblGroup<StrucCTblDropPrize>
    {
        public override string FileName { get { return "DropPrize"; } }

        public Dictionary<int, List<StrucCTblDropPrize>> m_hTblDropPrize
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblDevicecpufrequency : CTblSingle<StrucCTblDevicecpufrequency>
    {
        public override string FileName { get { return "Devicecpufrequency"; } }

        public Dictionary<int, StrucCTblDevicecpufrequency> m_hTblDevicecpufrequency
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblDelegateTask : CTblSingle<StrucCTblDelegateTask>
    {
        public override string FileName { get { return "DelegateTask"; } }

        public Dictionary<int, StrucCTblDelegateTask> m_hTblDelegateTask
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblCommentTip : CTblSingle<StrucCTblCommentTip>
    {
        public override string FileName { get { return "CommentTip"; } }

        public Dictionary<int, StrucCTblCommentTip> m_hTblCommentTip
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblCollectionRelic : CTblSingle<StrucCTblCollectionRelic>
    {
        public override string FileName { get { return "CollectionRelic"; } }

        public Dictionary<int, StrucCTblCollectionRelic> m_hTblCollectionRelic
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblChest : CTblSingle<StrucCTblChest>
    {
        public override string FileName { get { return "Chest"; } }

        public Dictionary<int, StrucCTblChest> m_hTblChest
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table. Rows also carry m_nIndex, but the list keeps whatever order the reader
    /// produced.
    /// </summary>
    public class CTblChatQuickMsg : CTblGroup<StrucCTblChatQuickMsg>
    {
        public override string FileName { get { return "ChatQuickMsg"; } }

        public Dictionary<int, List<StrucCTblChatQuickMsg>> m_hTblChatQuickMsg
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblChatEmotion : CTblSingle<StrucCTblChatEmotion>
    {
        public override string FileName { get { return "ChatEmotion"; } }

        public Dictionary<int, StrucCTblChatEmotion> m_hTblChatEmotion
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so one key can list several channel products.
    /// </summary>
    public class CTblChannelProduct : CTblGroup<StrucCTblChannelProduct>
    {
        public override string FileName { get { return "ChannelProduct"; } }

        public Dictionary<int, List<StrucCTblChannelProduct>> m_hTblChannelProduct
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblBuddyTaskDesc : CTblSingle<StrucCTblBuddyTaskDesc>
    {
        public override string FileName { get { return "BuddyTaskDesc"; } }

        public Dictionary<int, StrucCTblBuddyTaskDesc> m_hTblBuddyTaskDesc
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblBuddyTSports : CTblSingle<StrucCTblBuddyTSports>
    {
        public override string FileName { get { return "BuddyTSports"; } }

        public Dictionary<int, StrucCTblBuddyTSports> m_hTblBuddyTSports
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Group table, so one key can list several rows of needed degree and reward.
    /// </summary>
    public class CTblAchievementActiveDegree : CTblGroup<StrucCTblAchievementActiveDegree>
    {
        public override string FileName { get { return "AchievementActiveDegree"; } }

        public Dictionary<int, List<StrucCTblAchievementActiveDegree>> m_hTblAchievementActiveDegree
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row table, so each key maps to one AI row with its many int columns.
    /// </summary>
    public class CTblAI : CTblSingle<StrucCTblAI>
    {
        public override string FileName { get { return "AI"; } }

        public Dictionary<int, StrucCTblAI> m_hTblAI
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblArtifactBuddy : CTblSingle<StrucCTblArtifactBuddy>
    {
        public override string FileName { get { return "ArtifactBuddy"; } }

        public Dictionary<int, StrucCTblArtifactBuddy> m_hTblArtifactBuddy
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblBuddyAssistance : CTblSingle<StrucCTblBuddyAssistance>
    {
        public override string FileName { get { return "BuddyAssistance"; } }

        public Dictionary<int, StrucCTblBuddyAssistance> m_hTblBuddyAssistance
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblMasterWuXingLuLevel : CTblSingle<StrucCTblMasterWuXingLuLevel>
    {
        public override string FileName { get { return "MasterWuXingLuLevel"; } }

        public Dictionary<int, StrucCTblMasterWuXingLuLevel> m_hTblMasterWuXingLuLevel
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblMasterWuXingLuStar : CTblSingle<StrucCTblMasterWuXingLuStar>
    {
        public override string FileName { get { return "MasterWuXingLuStar"; } }

        public Dictionary<int, StrucCTblMasterWuXingLuStar> m_hTblMasterWuXingLuStar
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblMasterWuXingLuStudy : CTblSingle<StrucCTblMasterWuXingLuStudy>
    {
        public override string FileName { get { return "MasterWuXingLuStudy"; } }

        public Dictionary<int, StrucCTblMasterWuXingLuStudy> m_hTblMasterWuXingLuStudy
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblNewPlayerActivity : CTblSingle<StrucCTblNewPlayerActivity>
    {
        public override string FileName { get { return "NewPlayerActivity"; } }

        public Dictionary<int, StrucCTblNewPlayerActivity> m_hTblNewPlayerActivity
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblPkTitle : CTblSingle<StrucCTblPkTitle>
    {
        public override string FileName { get { return "PkTitle"; } }

        public Dictionary<int, StrucCTblPkTitle> m_hTblPkTitle
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    public class CTblHotMisc : CTblSingle<StrucCTblHotMisc>
    {
        public override string FileName { get { return "HotMisc"; } }

        public Dictionary<int, StrucCTblHotMisc> m_hTblHotMisc
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }

    /// <summary>
    /// Single-row table. Its rows hold name and value strings, so callers convert the values
    /// themselves.
    /// </summary>
    public class CTblGameConfig : CTblSingle<StrucCTblGameConfig>
    {
        public override string FileName { get { return "GameConfig"; } }

        /// <summary>
        /// Like every typed property here, this is another name for m_hTable, so it always agrees
        /// with what Get reads.
        /// </summary>
        public Dictionary<int, StrucCTblGameConfig> m_hTblGameConfig
        {
            get { return m_hTable; }
            set { m_hTable = value; }
        }
    }
}
