/*
 * Keeps one LuckPackUnitInfo per luck id, built from server LuckPackInfo messages, and records
 * which ids should raise a tip. Initialize subscribes to the pay-success and pack-info
 * notifications and Finalized removes the same two listeners, so the calls must pair. A pack
 * notification replaces the stored pack and queues its id for a tip. A pay notification or
 * UpdateLuckPackUnit marks a matching unit as got and broadcasts both update messages. Active
 * packs have remaining time and hasFree or hasDirect true, and GetNextEndTime takes the earliest
 * end time among them.
 */
using GameData;
using System.Collections.Generic;
using System.Linq;

namespace GameModel
{
    public class LuckPackData : ModelData
    {
        public override bool Initialize() {
            Global.Messenger.AddListener<protocol.S2CVipPayProductNtf>(DgMsgID.VipPayProductNtf,OnCostSuccessNtf);
			Global.Messenger.AddListener<protocol.C2SLuckPackInfoNtf>(DgMsgID.PKLUCKPACKINFO, SetLuckInfoNtf);
			return base.Initialize();
        }
        public override void Finalized() {
            Global.Messenger.RemoveListener<protocol.S2CVipPayProductNtf>(DgMsgID.VipPayProductNtf, OnCostSuccessNtf);
			Global.Messenger.RemoveListener<protocol.C2SLuckPackInfoNtf>(DgMsgID.PKLUCKPACKINFO,SetLuckInfoNtf);
			base.Finalized();
        }

		private void OnCostSuccessNtf(protocol.S2CVipPayProductNtf ntf)
        {
            if (ntf == null)
                return;

            foreach(int key in allInfo.Keys.ToList())
            {
                for (int j = 0; j < allInfo[key].luckPackUnits.Count; j++)
                {
                    // The break stops at the first matching unit within a pack, but every pack
                    // holding that direct id gets a unit marked and broadcasts once.
                    if (ntf.pay_info.direct_buy_id == allInfo[key].luckPackUnits[j].directId)
                    {
                        allInfo[key].luckPackUnits[j].bGet = true;
                        Global.Messenger.Broadcast(DgMsgID.UpdateLuckPackUnit);
                        Global.Messenger.Broadcast(DgMsgID.UpdateLuckPackUnit2);
                        break;
                    }
                }
                
            }
        }

        public void UpdateLuckPackUnit(int luckId,int index)
        {
            foreach (int key in allInfo.Keys.ToList())
            {
                // All keys are scanned, but only the pack whose id equals luckId is searched for a
                // unit with the given index.
                if (key == luckId)
                {
                    for (int j = 0; j < allInfo[key].luckPackUnits.Count; j++)
                    {
                        if (index == allInfo[key].luckPackUnits[j].index)
                        {
                            allInfo[key].luckPackUnits[j].bGet = true;
                            Global.Messenger.Broadcast(DgMsgID.UpdateLuckPackUnit);
                            Global.Messenger.Broadcast(DgMsgID.UpdateLuckPackUnit2);
                            break;
                        }
                    }
                }

            }
        }

        private void SetLuckInfoNtf(protocol.C2SLuckPackInfoNtf ntf)
        {
           if(ntf != null&& ntf.info != null)
            {
                this.RefreshluckPackInfo(ntf.info);
                // needTipIds is a list, so a repeated notification for the same id adds a
                // duplicate, and GetNeedTipInfos then returns that pack more than once.
                this.needTipIds.Add(ntf.info.luck_id);
            }
            else
            {
                // The log only records whether ntf itself was null.
                LSLog.LogError("C2SLuckPackInfoNtf Error  : " + (ntf == null).ToString());
            }
            
        }

        public List<LuckPackUnitInfo> GetCurActiveInfos()
        {
            List<LuckPackUnitInfo> luckPackInfos = new List<LuckPackUnitInfo>();
            foreach (var item in allInfo)
            {
                // 直购或赠送未领取
                if (item.Value.GetRemainTime() > 0 && (item.Value.hasFree() || item.Value.hasDirect()))
                {
                    luckPackInfos.Add(item.Value);
                }
            }
            return luckPackInfos;
        }

        public List<LuckPackUnitInfo> GetNeedTipInfos()
        {
            List<LuckPackUnitInfo> luckPackInfos = new List<LuckPackUnitInfo>();
            foreach (int id in needTipIds)
            {
                // Ids whose pack is no longer stored are skipped but stay in needTipIds until
                // ClearLuckPackTip.
                if (allInfo.ContainsKey(id))
                {
                    LuckPackUnitInfo info = allInfo[id];
                    if (info.GetRemainTime() > 0 && (info.hasFree() || info.hasDirect()))
                    {
                        // The flag is set on the stored object itself and stays set until
                        // RefreshluckPackInfo replaces that pack with needTip false.
                        info.needTip = true;
                        luckPackInfos.Add(info);
                    }
                }
            }
            return luckPackInfos;
        }

        // 清空提示
        public void ClearLuckPackTip()
        {
            needTipIds.Clear();
        }

        public long GetNextEndTime()
        {
            List<LuckPackUnitInfo> luckPackInfos = GetCurActiveInfos();
            long nextEndtime = 0;
            for (int i = 0; i < luckPackInfos.Count; i++)
            {
                // Zero means no end time has been taken yet: end times 500, 300 and 400 give 300,
                // and no active pack gives 0.
                if (luckPackInfos[i].endTime < nextEndtime || nextEndtime == 0)
                    nextEndtime = luckPackInfos[i].endTime;
            }
            return nextEndtime;
        }

        public void RefreshluckPackInfo(protocol.LuckPackInfo luckInfo)
        {
            // A fresh object is built each time, so any earlier bGet or needTip values for this id
            // are replaced by the server's values.
            LuckPackUnitInfo info=new LuckPackUnitInfo();
            info.luckId = luckInfo.luck_id;
            info.luckType = luckInfo.type;
            info.title = luckInfo.title;
            info.mainViewIcon = luckInfo.main_view_icon;
            info.titleImg = luckInfo.title_img;
            info.desc = luckInfo.desc;
            info.bg = luckInfo.bg;
			info.sprite = luckInfo.sprite;
			info.discount = luckInfo.discount;
            info.endTime = luckInfo.endtime;
            info.needTip = false;

            if (luckInfo.items != null)
            {
                foreach (protocol.LuckPackInfo.Item item in luckInfo.items)
                {
                    luckPackUnit unit = new luckPackUnit();
                    unit.index = item.index;
                    unit.directId = item.directid;
                    unit.bGet = item.status;
                    unit.buyType = item.buy_type; // 购买类型
                    unit.price = item.price;//货币,类型和数量
                    // free_rewards is parsed only for a non-empty string and otherwise keeps the
                    // unit's default.
                    if (!string.IsNullOrEmpty(item.free_rewards))
                    {
                        unit.free_rewards = RewardData.GetListItems(item.free_rewards);
                    }
                    info.luckPackUnits.Add(unit);
                }
            }

            // Inserts a new id or replaces the stored pack.
            if (allInfo.ContainsKey(info.luckId))
            {
                allInfo[info.luckId] = info;
            }
            else
            {
                allInfo.Add(info.luckId, info);
            }
        }

        public void ResetAllServerInfo(List<protocol.LuckPackInfo> serverInfos)
        {
            // A null list leaves the cache unchanged; otherwise the cache is emptied and rebuilt,
            // while needTipIds is left untouched.
            if (serverInfos == null)
                return;
            allInfo.Clear();
            for (int i = 0; i < serverInfos.Count; i++)
            {
                RefreshluckPackInfo(serverInfos[i]);
            }
        }

        public void ResetInfoFreeRewardState(int luckid)
        {
            
        }

        public override void Clear()
        {
            base.Clear();
            allInfo.Clear();
            needTipIds.Clear();
        }

        Dictionary<int, LuckPackUnitInfo> allInfo = new Dictionary<int, LuckPackUnitInfo>();

        List<int> needTipIds = new List<int>();
    }
}
