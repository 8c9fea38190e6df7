using System.Collections.Generic;

namespace Tableload
{
    /// <summary>
    /// One table file: its name and how its rows are read into the table.
    /// </summary>
    public abstract class CTblBase
    {
        public abstract string FileName { get; }

        public abstract void Load(byte[] data);
    }

    public class CTblTown : CTblBase
    {
        public Dictionary<int, StrucCTblTown> m_hTblTown = new Dictionary<int, StrucCTblTown>();

        public override string FileName { get { return "Town"; } }

        public StrucCTblTown Get(int nID)
        {
            StrucCTblTown row = null;
            if (m_hTblTown != null)
            {
                m_hTblTown.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTown = TableReader.ReadTable<int, StrucCTblTown>(data);
        }
    }

    public class CTblBuddy : CTblBase
    {
        public Dictionary<int, StrucCTblBuddy> m_hTblBuddy = new Dictionary<int, StrucCTblBuddy>();

        public override string FileName { get { return "Buddy"; } }

        public StrucCTblBuddy Get(int nID)
        {
            StrucCTblBuddy row = null;
            if (m_hTblBuddy != null)
            {
                m_hTblBuddy.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblBuddy = TableReader.ReadTable<int, StrucCTblBuddy>(data);
        }
    }

    public class CTblItem : CTblBase
    {
        public Dictionary<int, StrucCTblItem> m_hTblItem = new Dictionary<int, StrucCTblItem>();

        public override string FileName { get { return "Item"; } }

        public StrucCTblItem Get(int nID)
        {
            StrucCTblItem row = null;
            if (m_hTblItem != null)
            {
                m_hTblItem.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblItem = TableReader.ReadTable<int, StrucCTblItem>(data);
        }
    }

    public class CTblModel : CTblBase
    {
        public Dictionary<int, StrucCTblModel> m_hTblModel = new Dictionary<int, StrucCTblModel>();

        public override string FileName { get { return "Model"; } }

        public StrucCTblModel Get(int nID)
        {
            StrucCTblModel row = null;
            if (m_hTblModel != null)
            {
                m_hTblModel.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblModel = TableReader.ReadTable<int, StrucCTblModel>(data);
        }
    }

    public class CTblJumpPoint : CTblBase
    {
        public Dictionary<int, StrucCTblJumpPoint> m_hTblJumpPoint = new Dictionary<int, StrucCTblJumpPoint>();

        public override string FileName { get { return "JumpPoint"; } }

        public StrucCTblJumpPoint Get(int nID)
        {
            StrucCTblJumpPoint row = null;
            if (m_hTblJumpPoint != null)
            {
                m_hTblJumpPoint.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblJumpPoint = TableReader.ReadTable<int, StrucCTblJumpPoint>(data);
        }
    }

    public class CTblItemGet : CTblBase
    {
        public Dictionary<int, StrucCTblItemGet> m_hTblItemGet = new Dictionary<int, StrucCTblItemGet>();

        public override string FileName { get { return "ItemGet"; } }

        public StrucCTblItemGet Get(int nID)
        {
            StrucCTblItemGet row = null;
            if (m_hTblItemGet != null)
            {
                m_hTblItemGet.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblItemGet = TableReader.ReadTable<int, StrucCTblItemGet>(data);
        }
    }

    public class CTblError : CTblBase
    {
        public Dictionary<int, StrucCTblError> m_hTblError = new Dictionary<int, StrucCTblError>();

        public override string FileName { get { return "Error"; } }

        public StrucCTblError Get(int nID)
        {
            StrucCTblError row = null;
            if (m_hTblError != null)
            {
                m_hTblError.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblError = TableReader.ReadTable<int, StrucCTblError>(data);
        }
    }

    public class CTblAchievement : CTblBase
    {
        public Dictionary<int, StrucCTblAchievement> m_hTblAchievement = new Dictionary<int, StrucCTblAchievement>();

        public override string FileName { get { return "Achievement"; } }

        public StrucCTblAchievement Get(int nID)
        {
            StrucCTblAchievement row = null;
            if (m_hTblAchievement != null)
            {
                m_hTblAchievement.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblAchievement = TableReader.ReadTable<int, StrucCTblAchievement>(data);
        }
    }

    public class CTblStore : CTblBase
    {
        public Dictionary<int, List<StrucCTblStore>> m_hTblStore = new Dictionary<int, List<StrucCTblStore>>();

        public override string FileName { get { return "Store"; } }

        public List<StrucCTblStore> Get(int nID)
        {
            List<StrucCTblStore> rows = null;
            if (m_hTblStore != null)
            {
                m_hTblStore.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblStore = TableReader.ReadGroupTable<int, StrucCTblStore>(data);
        }
    }

    public class CTblMap : CTblBase
    {
        public Dictionary<int, StrucCTblMap> m_hTblMap = new Dictionary<int, StrucCTblMap>();

        public override string FileName { get { return "Map"; } }

        public StrucCTblMap Get(int nID)
        {
            StrucCTblMap row = null;
            if (m_hTblMap != null)
            {
                m_hTblMap.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblMap = TableReader.ReadTable<int, StrucCTblMap>(data);
        }
    }

    public class CTblVIPWeal : CTblBase
    {
        public Dictionary<int, List<StrucCTblVIPWeal>> m_hTblVIPWeal = new Dictionary<int, List<StrucCTblVIPWeal>>();

        public override string FileName { get { return "VIPWeal"; } }

        public List<StrucCTblVIPWeal> Get(int nID)
        {
            List<StrucCTblVIPWeal> rows = null;
            if (m_hTblVIPWeal != null)
            {
                m_hTblVIPWeal.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblVIPWeal = TableReader.ReadGroupTable<int, StrucCTblVIPWeal>(data);
        }
    }

    public class CTblVIPDescription : CTblBase
    {
        public Dictionary<int, List<StrucCTblVIPDescription>> m_hTblVIPDescription = new Dictionary<int, List<StrucCTblVIPDescription>>();

        public override string FileName { get { return "VIPDescription"; } }

        public List<StrucCTblVIPDescription> Get(int nID)
        {
            List<StrucCTblVIPDescription> rows = null;
            if (m_hTblVIPDescription != null)
            {
                m_hTblVIPDescription.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblVIPDescription = TableReader.ReadGroupTable<int, StrucCTblVIPDescription>(data);
        }
    }

    public class CTblVIP : CTblBase
    {
        public Dictionary<int, StrucCTblVIP> m_hTblVIP = new Dictionary<int, StrucCTblVIP>();

        public override string FileName { get { return "VIP"; } }

        public StrucCTblVIP Get(int nID)
        {
            StrucCTblVIP row = null;
            if (m_hTblVIP != null)
            {
                m_hTblVIP.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblVIP = TableReader.ReadTable<int, StrucCTblVIP>(data);
        }
    }

    public class CTblTreasureReward : CTblBase
    {
        public Dictionary<int, List<StrucCTblTreasureReward>> m_hTblTreasureReward = new Dictionary<int, List<StrucCTblTreasureReward>>();

        public override string FileName { get { return "TreasureReward"; } }

        public List<StrucCTblTreasureReward> Get(int nID)
        {
            List<StrucCTblTreasureReward> rows = null;
            if (m_hTblTreasureReward != null)
            {
                m_hTblTreasureReward.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblTreasureReward = TableReader.ReadGroupTable<int, StrucCTblTreasureReward>(data);
        }
    }

    public class CTblTownNpc : CTblBase
    {
        public Dictionary<int, StrucCTblTownNpc> m_hTblTownNpc = new Dictionary<int, StrucCTblTownNpc>();

        public override string FileName { get { return "TownNpc"; } }

        public StrucCTblTownNpc Get(int nID)
        {
            StrucCTblTownNpc row = null;
            if (m_hTblTownNpc != null)
            {
                m_hTblTownNpc.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTownNpc = TableReader.ReadTable<int, StrucCTblTownNpc>(data);
        }
    }

    public class CTblTimesCost : CTblBase
    {
        public Dictionary<int, StrucCTblTimesCost> m_hTblTimesCost = new Dictionary<int, StrucCTblTimesCost>();

        public override string FileName { get { return "TimesCost"; } }

        public StrucCTblTimesCost Get(int nID)
        {
            StrucCTblTimesCost row = null;
            if (m_hTblTimesCost != null)
            {
                m_hTblTimesCost.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTimesCost = TableReader.ReadTable<int, StrucCTblTimesCost>(data);
        }
    }

    public class CTblTimeReward : CTblBase
    {
        public Dictionary<int, StrucCTblTimeReward> m_hTblTimeReward = new Dictionary<int, StrucCTblTimeReward>();

        public override string FileName { get { return "TimeReward"; } }

        public StrucCTblTimeReward Get(int nID)
        {
            StrucCTblTimeReward row = null;
            if (m_hTblTimeReward != null)
            {
                m_hTblTimeReward.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTimeReward = TableReader.ReadTable<int, StrucCTblTimeReward>(data);
        }
    }

    public class CTblSign : CTblBase
    {
        public Dictionary<int, List<StrucCTblSign>> m_hTblSign = new Dictionary<int, List<StrucCTblSign>>();

        public override string FileName { get { return "Sign"; } }

        public List<StrucCTblSign> Get(int nID)
        {
            List<StrucCTblSign> rows = null;
            if (m_hTblSign != null)
            {
                m_hTblSign.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblSign = TableReader.ReadGroupTable<int, StrucCTblSign>(data);
        }
    }

    public class CTblSeptAward : CTblBase
    {
        public Dictionary<int, StrucCTblSeptAward> m_hTblSeptAward = new Dictionary<int, StrucCTblSeptAward>();

        public override string FileName { get { return "SeptAward"; } }

        public StrucCTblSeptAward Get(int nID)
        {
            StrucCTblSeptAward row = null;
            if (m_hTblSeptAward != null)
            {
                m_hTblSeptAward.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblSeptAward = TableReader.ReadTable<int, StrucCTblSeptAward>(data);
        }
    }

    public class CTblResourceKeep : CTblBase
    {
        public Dictionary<int, StrucCTblResourceKeep> m_hTblResourceKeep = new Dictionary<int, StrucCTblResourceKeep>();

        public override string FileName { get { return "ResourceKeep"; } }

        public StrucCTblResourceKeep Get(int nID)
        {
            StrucCTblResourceKeep row = null;
            if (m_hTblResourceKeep != null)
            {
                m_hTblResourceKeep.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblResourceKeep = TableReader.ReadTable<int, StrucCTblResourceKeep>(data);
        }
    }

    public class CTblPlayerLevel : CTblBase
    {
        public Dictionary<int, StrucCTblPlayerLevel> m_hTblPlayerLevel = new Dictionary<int, StrucCTblPlayerLevel>();

        public override string FileName { get { return "PlayerLevel"; } }

        public StrucCTblPlayerLevel Get(int nID)
        {
            StrucCTblPlayerLevel row = null;
            if (m_hTblPlayerLevel != null)
            {
                m_hTblPlayerLevel.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblPlayerLevel = TableReader.ReadTable<int, StrucCTblPlayerLevel>(data);
        }
    }

    public class CTblMasterAccessoryRefineLock : CTblBase
    {
        public Dictionary<int, StrucCTblMasterAccessoryRefineLock> m_hTblMasterAccessoryRefineLock = new Dictionary<int, StrucCTblMasterAccessoryRefineLock>();

        public override string FileName { get { return "MasterAccessoryRefineLock"; } }

        public StrucCTblMasterAccessoryRefineLock Get(int nID)
        {
            StrucCTblMasterAccessoryRefineLock row = null;
            if (m_hTblMasterAccessoryRefineLock != null)
            {
                m_hTblMasterAccessoryRefineLock.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblMasterAccessoryRefineLock = TableReader.ReadTable<int, StrucCTblMasterAccessoryRefineLock>(data);
        }
    }

    public class CTblLoginTimeReward : CTblBase
    {
        public Dictionary<int, StrucCTblLoginTimeReward> m_hTblLoginTimeReward = new Dictionary<int, StrucCTblLoginTimeReward>();

        public override string FileName { get { return "LoginTimeReward"; } }

        public StrucCTblLoginTimeReward Get(int nID)
        {
            StrucCTblLoginTimeReward row = null;
            if (m_hTblLoginTimeReward != null)
            {
                m_hTblLoginTimeReward.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblLoginTimeReward = TableReader.ReadTable<int, StrucCTblLoginTimeReward>(data);
        }
    }

    public class CTblLoginDaysReward : CTblBase
    {
        public Dictionary<int, StrucCTblLoginDaysReward> m_hTblLoginDaysReward = new Dictionary<int, StrucCTblLoginDaysReward>();

        public override string FileName { get { return "LoginDaysReward"; } }

        public StrucCTblLoginDaysReward Get(int nID)
        {
            StrucCTblLoginDaysReward row = null;
            if (m_hTblLoginDaysReward != null)
            {
                m_hTblLoginDaysReward.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblLoginDaysReward = TableReader.ReadTable<int, StrucCTblLoginDaysReward>(data);
        }
    }

    public class CTblLevelGift : CTblBase
    {
        public Dictionary<int, StrucCTblLevelGift> m_hTblLevelGift = new Dictionary<int, StrucCTblLevelGift>();

        public override string FileName { get { return "LevelGift"; } }

        public StrucCTblLevelGift Get(int nID)
        {
            StrucCTblLevelGift row = null;
            if (m_hTblLevelGift != null)
            {
                m_hTblLevelGift.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblLevelGift = TableReader.ReadTable<int, StrucCTblLevelGift>(data);
        }
    }

    public class CTblGuildPkNotice : CTblBase
    {
        public Dictionary<int, List<StrucCTblGuildPkNotice>> m_hTblGuildPkNotice = new Dictionary<int, List<StrucCTblGuildPkNotice>>();

        public override string FileName { get { return "GuildPkNotice"; } }

        public List<StrucCTblGuildPkNotice> Get(int nID)
        {
            List<StrucCTblGuildPkNotice> rows = null;
            if (m_hTblGuildPkNotice != null)
            {
                m_hTblGuildPkNotice.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblGuildPkNotice = TableReader.ReadGroupTable<int, StrucCTblGuildPkNotice>(data);
        }
    }

    public class CTblGuildPkInspire : CTblBase
    {
        public Dictionary<int, StrucCTblGuildPkInspire> m_hTblGuildPkInspire = new Dictionary<int, StrucCTblGuildPkInspire>();

        public override string FileName { get { return "GuildPkInspire"; } }

        public StrucCTblGuildPkInspire Get(int nID)
        {
            StrucCTblGuildPkInspire row = null;
            if (m_hTblGuildPkInspire != null)
            {
                m_hTblGuildPkInspire.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGuildPkInspire = TableReader.ReadTable<int, StrucCTblGuildPkInspire>(data);
        }
    }

    public class CTblCopy : CTblBase
    {
        public Dictionary<int, StrucCTblCopy> m_hTblCopy = new Dictionary<int, StrucCTblCopy>();

        public override string FileName { get { return "Copy"; } }

        public StrucCTblCopy Get(int nID)
        {
            StrucCTblCopy row = null;
            if (m_hTblCopy != null)
            {
                m_hTblCopy.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblCopy = TableReader.ReadTable<int, StrucCTblCopy>(data);
        }
    }

    public class CTblCompetition : CTblBase
    {
        public Dictionary<int, StrucCTblCompetition> m_hTblCompetition = new Dictionary<int, StrucCTblCompetition>();

        public override string FileName { get { return "Competition"; } }

        public StrucCTblCompetition Get(int nID)
        {
            StrucCTblCompetition row = null;
            if (m_hTblCompetition != null)
            {
                m_hTblCompetition.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblCompetition = TableReader.ReadTable<int, StrucCTblCompetition>(data);
        }
    }

    public class CTblChat : CTblBase
    {
        public Dictionary<int, StrucCTblChat> m_hTblChat = new Dictionary<int, StrucCTblChat>();

        public override string FileName { get { return "Chat"; } }

        public StrucCTblChat Get(int nID)
        {
            StrucCTblChat row = null;
            if (m_hTblChat != null)
            {
                m_hTblChat.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblChat = TableReader.ReadTable<int, StrucCTblChat>(data);
        }
    }

    public class CTblAnswerReward : CTblBase
    {
        public Dictionary<int, StrucCTblAnswerReward> m_hTblAnswerReward = new Dictionary<int, StrucCTblAnswerReward>();

        public override string FileName { get { return "AnswerReward"; } }

        public StrucCTblAnswerReward Get(int nID)
        {
            StrucCTblAnswerReward row = null;
            if (m_hTblAnswerReward != null)
            {
                m_hTblAnswerReward.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblAnswerReward = TableReader.ReadTable<int, StrucCTblAnswerReward>(data);
        }
    }

    public class CTblActCopy : CTblBase
    {
        public Dictionary<int, StrucCTblActCopy> m_hTblActCopy = new Dictionary<int, StrucCTblActCopy>();

        public override string FileName { get { return "ActCopy"; } }

        public StrucCTblActCopy Get(int nID)
        {
            StrucCTblActCopy row = null;
            if (m_hTblActCopy != null)
            {
                m_hTblActCopy.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblActCopy = TableReader.ReadTable<int, StrucCTblActCopy>(data);
        }
    }

    public class CTblpeak : CTblBase
    {
        public Dictionary<int, List<StrucCTblpeak>> m_hTblpeak = new Dictionary<int, List<StrucCTblpeak>>();

        public override string FileName { get { return "peak"; } }

        public List<StrucCTblpeak> Get(int nID)
        {
            List<StrucCTblpeak> rows = null;
            if (m_hTblpeak != null)
            {
                m_hTblpeak.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblpeak = TableReader.ReadGroupTable<int, StrucCTblpeak>(data);
        }
    }

    public class CTblVipPaySpecial : CTblBase
    {
        public Dictionary<int, List<StrucCTblVipPaySpecial>> m_hTblVipPaySpecial = new Dictionary<int, List<StrucCTblVipPaySpecial>>();

        public override string FileName { get { return "VipPaySpecial"; } }

        public List<StrucCTblVipPaySpecial> Get(int nID)
        {
            List<StrucCTblVipPaySpecial> rows = null;
            if (m_hTblVipPaySpecial != null)
            {
                m_hTblVipPaySpecial.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblVipPaySpecial = TableReader.ReadGroupTable<int, StrucCTblVipPaySpecial>(data);
        }
    }

    public class CTblVipPay : CTblBase
    {
        public Dictionary<int, StrucCTblVipPay> m_hTblVipPay = new Dictionary<int, StrucCTblVipPay>();

        public override string FileName { get { return "VipPay"; } }

        public StrucCTblVipPay Get(int nID)
        {
            StrucCTblVipPay row = null;
            if (m_hTblVipPay != null)
            {
                m_hTblVipPay.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblVipPay = TableReader.ReadTable<int, StrucCTblVipPay>(data);
        }
    }

    public class CTblTitle : CTblBase
    {
        public Dictionary<int, StrucCTblTitle> m_hTblTitle = new Dictionary<int, StrucCTblTitle>();

        public override string FileName { get { return "Title"; } }

        public StrucCTblTitle Get(int nID)
        {
            StrucCTblTitle row = null;
            if (m_hTblTitle != null)
            {
                m_hTblTitle.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTitle = TableReader.ReadTable<int, StrucCTblTitle>(data);
        }
    }

    public class CTblTaskActivation : CTblBase
    {
        public Dictionary<int, StrucCTblTaskActivation> m_hTblTaskActivation = new Dictionary<int, StrucCTblTaskActivation>();

        public override string FileName { get { return "TaskActivation"; } }

        public StrucCTblTaskActivation Get(int nID)
        {
            StrucCTblTaskActivation row = null;
            if (m_hTblTaskActivation != null)
            {
                m_hTblTaskActivation.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTaskActivation = TableReader.ReadTable<int, StrucCTblTaskActivation>(data);
        }
    }

    public class CTblTask : CTblBase
    {
        public Dictionary<int, StrucCTblTask> m_hTblTask = new Dictionary<int, StrucCTblTask>();

        public override string FileName { get { return "Task"; } }

        public StrucCTblTask Get(int nID)
        {
            StrucCTblTask row = null;
            if (m_hTblTask != null)
            {
                m_hTblTask.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblTask = TableReader.ReadTable<int, StrucCTblTask>(data);
        }
    }

    public class CTblStoreTask : CTblBase
    {
        public Dictionary<int, List<StrucCTblStoreTask>> m_hTblStoreTask = new Dictionary<int, List<StrucCTblStoreTask>>();

        public override string FileName { get { return "StoreTask"; } }

        public List<StrucCTblStoreTask> Get(int nID)
        {
            List<StrucCTblStoreTask> rows = null;
            if (m_hTblStoreTask != null)
            {
                m_hTblStoreTask.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblStoreTask = TableReader.ReadGroupTable<int, StrucCTblStoreTask>(data);
        }
    }

    public class CTblStage : CTblBase
    {
        public Dictionary<int, StrucCTblStage> m_hTblStage = new Dictionary<int, StrucCTblStage>();

        public override string FileName { get { return "Stage"; } }

        public StrucCTblStage Get(int nID)
        {
            StrucCTblStage row = null;
            if (m_hTblStage != null)
            {
                m_hTblStage.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblStage = TableReader.ReadTable<int, StrucCTblStage>(data);
        }
    }

    public class CTblServiceActivity : CTblBase
    {
        public Dictionary<int, StrucCTblServiceActivity> m_hTblServiceActivity = new Dictionary<int, StrucCTblServiceActivity>();

        public override string FileName { get { return "ServiceActivity"; } }

        public StrucCTblServiceActivity Get(int nID)
        {
            StrucCTblServiceActivity row = null;
            if (m_hTblServiceActivity != null)
            {
                m_hTblServiceActivity.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblServiceActivity = TableReader.ReadTable<int, StrucCTblServiceActivity>(data);
        }
    }

    public class CTblRankCapacity : CTblBase
    {
        public Dictionary<int, StrucCTblRankCapacity> m_hTblRankCapacity = new Dictionary<int, StrucCTblRankCapacity>();

        public override string FileName { get { return "RankCapacity"; } }

        public StrucCTblRankCapacity Get(int nID)
        {
            StrucCTblRankCapacity row = null;
            if (m_hTblRankCapacity != null)
            {
                m_hTblRankCapacity.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblRankCapacity = TableReader.ReadTable<int, StrucCTblRankCapacity>(data);
        }
    }

    public class CTblPlayPeriod : CTblBase
    {
        public Dictionary<int, List<StrucCTblPlayPeriod>> m_hTblPlayPeriod = new Dictionary<int, List<StrucCTblPlayPeriod>>();

        public override string FileName { get { return "PlayPeriod"; } }

        public List<StrucCTblPlayPeriod> Get(int nID)
        {
            List<StrucCTblPlayPeriod> rows = null;
            if (m_hTblPlayPeriod != null)
            {
                m_hTblPlayPeriod.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblPlayPeriod = TableReader.ReadGroupTable<int, StrucCTblPlayPeriod>(data);
        }
    }

    public class CTblMisc : CTblBase
    {
        public Dictionary<int, StrucCTblMisc> m_hTblMisc = new Dictionary<int, StrucCTblMisc>();

        public override string FileName { get { return "Misc"; } }

        public StrucCTblMisc Get(int nID)
        {
            StrucCTblMisc row = null;
            if (m_hTblMisc != null)
            {
                m_hTblMisc.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblMisc = TableReader.ReadTable<int, StrucCTblMisc>(data);
        }
    }

    public class CTblMasterEquipQuality : CTblBase
    {
        public Dictionary<int, List<StrucCTblMasterEquipQuality>> m_hTblMasterEquipQuality = new Dictionary<int, List<StrucCTblMasterEquipQuality>>();

        public override string FileName { get { return "MasterEquipQuality"; } }

        public List<StrucCTblMasterEquipQuality> Get(int nID)
        {
            List<StrucCTblMasterEquipQuality> rows = null;
            if (m_hTblMasterEquipQuality != null)
            {
                m_hTblMasterEquipQuality.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblMasterEquipQuality = TableReader.ReadGroupTable<int, StrucCTblMasterEquipQuality>(data);
        }
    }

    public class CTblMasterAccessoryAttrCoefficient : CTblBase
    {
        public Dictionary<int, List<StrucCTblMasterAccessoryAttrCoefficient>> m_hTblMasterAccessoryAttrCoefficient = new Dictionary<int, List<StrucCTblMasterAccessoryAttrCoefficient>>();

        public override string FileName { get { return "MasterAccessoryAttrCoefficient"; } }

        public List<StrucCTblMasterAccessoryAttrCoefficient> Get(int nID)
        {
            List<StrucCTblMasterAccessoryAttrCoefficient> rows = null;
            if (m_hTblMasterAccessoryAttrCoefficient != null)
            {
                m_hTblMasterAccessoryAttrCoefficient.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblMasterAccessoryAttrCoefficient = TableReader.ReadGroupTable<int, StrucCTblMasterAccessoryAttrCoefficient>(data);
        }
    }

    public class CTblInviteAchievement : CTblBase
    {
        public Dictionary<int, StrucCTblInviteAchievement> m_hTblInviteAchievement = new Dictionary<int, StrucCTblInviteAchievement>();

        public override string FileName { get { return "InviteAchievement"; } }

        public StrucCTblInviteAchievement Get(int nID)
        {
            StrucCTblInviteAchievement row = null;
            if (m_hTblInviteAchievement != null)
            {
                m_hTblInviteAchievement.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblInviteAchievement = TableReader.ReadTable<int, StrucCTblInviteAchievement>(data);
        }
    }

    public class CTblGuildQuitTimes : CTblBase
    {
        public Dictionary<int, StrucCTblGuildQuitTimes> m_hTblGuildQuitTimes = new Dictionary<int, StrucCTblGuildQuitTimes>();

        public override string FileName { get { return "GuildQuitTimes"; } }

        public StrucCTblGuildQuitTimes Get(int nID)
        {
            StrucCTblGuildQuitTimes row = null;
            if (m_hTblGuildQuitTimes != null)
            {
                m_hTblGuildQuitTimes.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGuildQuitTimes = TableReader.ReadTable<int, StrucCTblGuildQuitTimes>(data);
        }
    }

    public class CTblGuildPkScoreReward : CTblBase
    {
        public Dictionary<int, StrucCTblGuildPkScoreReward> m_hTblGuildPkScoreReward = new Dictionary<int, StrucCTblGuildPkScoreReward>();

        public override string FileName { get { return "GuildPkScoreReward"; } }

        public StrucCTblGuildPkScoreReward Get(int nID)
        {
            StrucCTblGuildPkScoreReward row = null;
            if (m_hTblGuildPkScoreReward != null)
            {
                m_hTblGuildPkScoreReward.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGuildPkScoreReward = TableReader.ReadTable<int, StrucCTblGuildPkScoreReward>(data);
        }
    }

    public class CTblGroup : CTblBase
    {
        public Dictionary<int, StrucCTblGroup> m_hTblGroup = new Dictionary<int, StrucCTblGroup>();

        public override string FileName { get { return "Group"; } }

        public StrucCTblGroup Get(int nID)
        {
            StrucCTblGroup row = null;
            if (m_hTblGroup != null)
            {
                m_hTblGroup.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGroup = TableReader.ReadTable<int, StrucCTblGroup>(data);
        }
    }

    public class CTblGateitemPandect : CTblBase
    {
        public Dictionary<int, StrucCTblGateitemPandect> m_hTblGateitemPandect = new Dictionary<int, StrucCTblGateitemPandect>();

        public override string FileName { get { return "GateitemPandect"; } }

        public StrucCTblGateitemPandect Get(int nID)
        {
            StrucCTblGateitemPandect row = null;
            if (m_hTblGateitemPandect != null)
            {
                m_hTblGateitemPandect.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGateitemPandect = TableReader.ReadTable<int, StrucCTblGateitemPandect>(data);
        }
    }

    public class CTblGateItemDev : CTblBase
    {
        public Dictionary<int, StrucCTblGateItemDev> m_hTblGateItemDev = new Dictionary<int, StrucCTblGateItemDev>();

        public override string FileName { get { return "GateItemDev"; } }

        public StrucCTblGateItemDev Get(int nID)
        {
            StrucCTblGateItemDev row = null;
            if (m_hTblGateItemDev != null)
            {
                m_hTblGateItemDev.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGateItemDev = TableReader.ReadTable<int, StrucCTblGateItemDev>(data);
        }
    }

    public class CTblDropPrize : CTblBase
    {
        public Dictionary<int, List<StrucCTblDropPrize>> m_hTblDropPrize = new Dictionary<int, List<StrucCTblDropPrize>>();

        public override string FileName { get { return "DropPrize"; } }

        public List<StrucCTblDropPrize> Get(int nID)
        {
            List<StrucCTblDropPrize> rows = null;
            if (m_hTblDropPrize != null)
            {
                m_hTblDropPrize.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblDropPrize = TableReader.ReadGroupTable<int, StrucCTblDropPrize>(data);
        }
    }

    public class CTblDevicecpufrequency : CTblBase
    {
        public Dictionary<int, StrucCTblDevicecpufrequency> m_hTblDevicecpufrequency = new Dictionary<int, StrucCTblDevicecpufrequency>();

        public override string FileName { get { return "Devicecpufrequency"; } }

        public StrucCTblDevicecpufrequency Get(int nID)
        {
            StrucCTblDevicecpufrequency row = null;
            if (m_hTblDevicecpufrequency != null)
            {
                m_hTblDevicecpufrequency.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblDevicecpufrequency = TableReader.ReadTable<int, StrucCTblDevicecpufrequency>(data);
        }
    }

    public class CTblDelegateTask : CTblBase
    {
        public Dictionary<int, StrucCTblDelegateTask> m_hTblDelegateTask = new Dictionary<int, StrucCTblDelegateTask>();

        public override string FileName { get { return "DelegateTask"; } }

        public StrucCTblDelegateTask Get(int nID)
        {
            StrucCTblDelegateTask row = null;
            if (m_hTblDelegateTask != null)
            {
                m_hTblDelegateTask.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblDelegateTask = TableReader.ReadTable<int, StrucCTblDelegateTask>(data);
        }
    }

    public class CTblCommentTip : CTblBase
    {
        public Dictionary<int, StrucCTblCommentTip> m_hTblCommentTip = new Dictionary<int, StrucCTblCommentTip>();

        public override string FileName { get { return "CommentTip"; } }

        public StrucCTblCommentTip Get(int nID)
        {
            StrucCTblCommentTip row = null;
            if (m_hTblCommentTip != null)
            {
                m_hTblCommentTip.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblCommentTip = TableReader.ReadTable<int, StrucCTblCommentTip>(data);
        }
    }

    public class CTblCollectionRelic : CTblBase
    {
        public Dictionary<int, StrucCTblCollectionRelic> m_hTblCollectionRelic = new Dictionary<int, StrucCTblCollectionRelic>();

        public override string FileName { get { return "CollectionRelic"; } }

        public StrucCTblCollectionRelic Get(int nID)
        {
            StrucCTblCollectionRelic row = null;
            if (m_hTblCollectionRelic != null)
            {
                m_hTblCollectionRelic.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblCollectionRelic = TableReader.ReadTable<int, StrucCTblCollectionRelic>(data);
        }
    }

    public class CTblChest : CTblBase
    {
        public Dictionary<int, StrucCTblChest> m_hTblChest = new Dictionary<int, StrucCTblChest>();

        public override string FileName { get { return "Chest"; } }

        public StrucCTblChest Get(int nID)
        {
            StrucCTblChest row = null;
            if (m_hTblChest != null)
            {
                m_hTblChest.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblChest = TableReader.ReadTable<int, StrucCTblChest>(data);
        }
    }

    public class CTblChatQuickMsg : CTblBase
    {
        public Dictionary<int, List<StrucCTblChatQuickMsg>> m_hTblChatQuickMsg = new Dictionary<int, List<StrucCTblChatQuickMsg>>();

        public override string FileName { get { return "ChatQuickMsg"; } }

        public List<StrucCTblChatQuickMsg> Get(int nID)
        {
            List<StrucCTblChatQuickMsg> rows = null;
            if (m_hTblChatQuickMsg != null)
            {
                m_hTblChatQuickMsg.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblChatQuickMsg = TableReader.ReadGroupTable<int, StrucCTblChatQuickMsg>(data);
        }
    }

    public class CTblChatEmotion : CTblBase
    {
        public Dictionary<int, StrucCTblChatEmotion> m_hTblChatEmotion = new Dictionary<int, StrucCTblChatEmotion>();

        public override string FileName { get { return "ChatEmotion"; } }

        public StrucCTblChatEmotion Get(int nID)
        {
            StrucCTblChatEmotion row = null;
            if (m_hTblChatEmotion != null)
            {
                m_hTblChatEmotion.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblChatEmotion = TableReader.ReadTable<int, StrucCTblChatEmotion>(data);
        }
    }

    public class CTblChannelProduct : CTblBase
    {
        public Dictionary<int, List<StrucCTblChannelProduct>> m_hTblChannelProduct = new Dictionary<int, List<StrucCTblChannelProduct>>();

        public override string FileName { get { return "ChannelProduct"; } }

        public List<StrucCTblChannelProduct> Get(int nID)
        {
            List<StrucCTblChannelProduct> rows = null;
            if (m_hTblChannelProduct != null)
            {
                m_hTblChannelProduct.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblChannelProduct = TableReader.ReadGroupTable<int, StrucCTblChannelProduct>(data);
        }
    }

    public class CTblBuddyTaskDesc : CTblBase
    {
        public Dictionary<int, StrucCTblBuddyTaskDesc> m_hTblBuddyTaskDesc = new Dictionary<int, StrucCTblBuddyTaskDesc>();

        public override string FileName { get { return "BuddyTaskDesc"; } }

        public StrucCTblBuddyTaskDesc Get(int nID)
        {
            StrucCTblBuddyTaskDesc row = null;
            if (m_hTblBuddyTaskDesc != null)
            {
                m_hTblBuddyTaskDesc.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblBuddyTaskDesc = TableReader.ReadTable<int, StrucCTblBuddyTaskDesc>(data);
        }
    }

    public class CTblBuddyTSports : CTblBase
    {
        public Dictionary<int, StrucCTblBuddyTSports> m_hTblBuddyTSports = new Dictionary<int, StrucCTblBuddyTSports>();

        public override string FileName { get { return "BuddyTSports"; } }

        public StrucCTblBuddyTSports Get(int nID)
        {
            StrucCTblBuddyTSports row = null;
            if (m_hTblBuddyTSports != null)
            {
                m_hTblBuddyTSports.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblBuddyTSports = TableReader.ReadTable<int, StrucCTblBuddyTSports>(data);
        }
    }

    public class CTblAchievementActiveDegree : CTblBase
    {
        public Dictionary<int, List<StrucCTblAchievementActiveDegree>> m_hTblAchievementActiveDegree = new Dictionary<int, List<StrucCTblAchievementActiveDegree>>();

        public override string FileName { get { return "AchievementActiveDegree"; } }

        public List<StrucCTblAchievementActiveDegree> Get(int nID)
        {
            List<StrucCTblAchievementActiveDegree> rows = null;
            if (m_hTblAchievementActiveDegree != null)
            {
                m_hTblAchievementActiveDegree.TryGetValue(nID, out rows);
            }
            return rows;
        }

        public override void Load(byte[] data)
        {
            m_hTblAchievementActiveDegree = TableReader.ReadGroupTable<int, StrucCTblAchievementActiveDegree>(data);
        }
    }

    public class CTblAI : CTblBase
    {
        public Dictionary<int, StrucCTblAI> m_hTblAI = new Dictionary<int, StrucCTblAI>();

        public override string FileName { get { return "AI"; } }

        public StrucCTblAI Get(int nID)
        {
            StrucCTblAI row = null;
            if (m_hTblAI != null)
            {
                m_hTblAI.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblAI = TableReader.ReadTable<int, StrucCTblAI>(data);
        }
    }

    public class CTblArtifactBuddy : CTblBase
    {
        public Dictionary<int, StrucCTblArtifactBuddy> m_hTblArtifactBuddy = new Dictionary<int, StrucCTblArtifactBuddy>();

        public override string FileName { get { return "ArtifactBuddy"; } }

        public StrucCTblArtifactBuddy Get(int nID)
        {
            StrucCTblArtifactBuddy row = null;
            if (m_hTblArtifactBuddy != null)
            {
                m_hTblArtifactBuddy.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblArtifactBuddy = TableReader.ReadTable<int, StrucCTblArtifactBuddy>(data);
        }
    }

    public class CTblBuddyAssistance : CTblBase
    {
        public Dictionary<int, StrucCTblBuddyAssistance> m_hTblBuddyAssistance = new Dictionary<int, StrucCTblBuddyAssistance>();

        public override string FileName { get { return "BuddyAssistance"; } }

        public StrucCTblBuddyAssistance Get(int nID)
        {
            StrucCTblBuddyAssistance row = null;
            if (m_hTblBuddyAssistance != null)
            {
                m_hTblBuddyAssistance.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblBuddyAssistance = TableReader.ReadTable<int, StrucCTblBuddyAssistance>(data);
        }
    }

    public class CTblMasterWuXingLuLevel : CTblBase
    {
        public Dictionary<int, StrucCTblMasterWuXingLuLevel> m_hTblMasterWuXingLuLevel = new Dictionary<int, StrucCTblMasterWuXingLuLevel>();

        public override string FileName { get { return "MasterWuXingLuLevel"; } }

        public StrucCTblMasterWuXingLuLevel Get(int nID)
        {
            StrucCTblMasterWuXingLuLevel row = null;
            if (m_hTblMasterWuXingLuLevel != null)
            {
                m_hTblMasterWuXingLuLevel.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblMasterWuXingLuLevel = TableReader.ReadTable<int, StrucCTblMasterWuXingLuLevel>(data);
        }
    }

    public class CTblMasterWuXingLuStar : CTblBase
    {
        public Dictionary<int, StrucCTblMasterWuXingLuStar> m_hTblMasterWuXingLuStar = new Dictionary<int, StrucCTblMasterWuXingLuStar>();

        public override string FileName { get { return "MasterWuXingLuStar"; } }

        public StrucCTblMasterWuXingLuStar Get(int nID)
        {
            StrucCTblMasterWuXingLuStar row = null;
            if (m_hTblMasterWuXingLuStar != null)
            {
                m_hTblMasterWuXingLuStar.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblMasterWuXingLuStar = TableReader.ReadTable<int, StrucCTblMasterWuXingLuStar>(data);
        }
    }

    public class CTblMasterWuXingLuStudy : CTblBase
    {
        public Dictionary<int, StrucCTblMasterWuXingLuStudy> m_hTblMasterWuXingLuStudy = new Dictionary<int, StrucCTblMasterWuXingLuStudy>();

        public override string FileName { get { return "MasterWuXingLuStudy"; } }

        public StrucCTblMasterWuXingLuStudy Get(int nID)
        {
            StrucCTblMasterWuXingLuStudy row = null;
            if (m_hTblMasterWuXingLuStudy != null)
            {
                m_hTblMasterWuXingLuStudy.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblMasterWuXingLuStudy = TableReader.ReadTable<int, StrucCTblMasterWuXingLuStudy>(data);
        }
    }

    public class CTblNewPlayerActivity : CTblBase
    {
        public Dictionary<int, StrucCTblNewPlayerActivity> m_hTblNewPlayerActivity = new Dictionary<int, StrucCTblNewPlayerActivity>();

        public override string FileName { get { return "NewPlayerActivity"; } }

        public StrucCTblNewPlayerActivity Get(int nID)
        {
            StrucCTblNewPlayerActivity row = null;
            if (m_hTblNewPlayerActivity != null)
            {
                m_hTblNewPlayerActivity.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblNewPlayerActivity = TableReader.ReadTable<int, StrucCTblNewPlayerActivity>(data);
        }
    }

    public class CTblPkTitle : CTblBase
    {
        public Dictionary<int, StrucCTblPkTitle> m_hTblPkTitle = new Dictionary<int, StrucCTblPkTitle>();

        public override string FileName { get { return "PkTitle"; } }

        public StrucCTblPkTitle Get(int nID)
        {
            StrucCTblPkTitle row = null;
            if (m_hTblPkTitle != null)
            {
                m_hTblPkTitle.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblPkTitle = TableReader.ReadTable<int, StrucCTblPkTitle>(data);
        }
    }

    public class CTblHotMisc : CTblBase
    {
        public Dictionary<int, StrucCTblHotMisc> m_hTblHotMisc = new Dictionary<int, StrucCTblHotMisc>();

        public override string FileName { get { return "HotMisc"; } }

        public StrucCTblHotMisc Get(int nID)
        {
            StrucCTblHotMisc row = null;
            if (m_hTblHotMisc != null)
            {
                m_hTblHotMisc.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblHotMisc = TableReader.ReadTable<int, StrucCTblHotMisc>(data);
        }
    }

    public class CTblGameConfig : CTblBase
    {
        public Dictionary<int, StrucCTblGameConfig> m_hTblGameConfig = new Dictionary<int, StrucCTblGameConfig>();

        public override string FileName { get { return "GameConfig"; } }

        public StrucCTblGameConfig Get(int nID)
        {
            StrucCTblGameConfig row = null;
            if (m_hTblGameConfig != null)
            {
                m_hTblGameConfig.TryGetValue(nID, out row);
            }
            return row;
        }

        public override void Load(byte[] data)
        {
            m_hTblGameConfig = TableReader.ReadTable<int, StrucCTblGameConfig>(data);
        }
    }
}
