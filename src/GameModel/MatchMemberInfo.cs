/*
 * Client-side data holders that turn server and configuration input into plain fields and lookup
 * maps for the rest of the game. MatchMemberInfo copies one matchmaking protocol member into flat
 * fields, and MatrixModel indexes formation slots by position. MeltData, MeltInfo and
 * OtherPlayerData read LitJson arrays of ID/value pairs. NoticeData parses an XML notice feed into
 * NoticeInfo entries, restores and saves each entry's show count through Unity PlayerPrefs, and
 * keeps per-type notify flags that a messenger response refreshes. CommunityInfo and
 * AppCommentInfo each turn a single string into an on/off answer.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using protocol;
using GameData;

namespace GameModel
{

    //{{匹配系列 - 匹配过程中表示某个玩家的实际数据
    public class MatchMemberInfo
    {
        /// <summary>
        /// UpdateInfoByServer overwrites every field except bhelp, assist_mode, mysteryLevel,
        /// roomPos and m_posIndex, which keep whatever value they had before the call.
        /// </summary>
        public const int ROBOT_PING = 66;
        public long MainHeroGuid;                  //主角色GUID，real User使用
        public int MainHeroTpl; //主角色英雄Tpl，robot user使用
        public int cur_life;
        public int cur_nu;
        public int cur_breakthrough;
        public int cur_rouse;
        public int fight_score;
        public int fight_score_pvp;
        public int level = 0;                   //等级
        public int mysteryLevel = 0;            //高阶奥秘等级
        public int pk_kof_score;
        public string nickname;          //呢称，仅真实用户使用
        public long user_id;                       //user Id
        public long server_Id;  //非主体模式下的战斗时，本地玩家所属的serverId，需要辅助一起识别唯一玩家
        public int head_icon;            //头像ID
        public int vip;
        public int cur_jungong; //pk_jungong匹配模式下，本地玩家的军功点
        public int curDesignation; //pk_jungong匹配模式下，本地玩家的军衔Id
        public bool bhelp;
        public bool assist_mode;
        public int cur_star;           //英雄星级
        public int fashionId;          //皮肤id
        //robot only;
        public int camp = 0;                        //组队时，标志队伍，用于同队排序。A队，B队，系统AI等。
        public bool ready;                               //房间准备状态
        public int lobby_room_pos;              //匹配房间中，占用的runtim座位索引
        public int robotId;             //AI 模板
        public int grade;               //PVP轮次
        //PVP_KOF 3英雄属性信息
        public int left_heroTpl;
        public long left_guid;
        public int left_entity_fashion = 0;
        public int left_life;
        public int left_nu;
        public int left_breakthrough;
        public int left_rouse;
        public int left_star;
        public int right_heroTpl;
        public long right_guid;
        public int right_entity_fashion = 0;
        public int right_life;
        public int right_nu;
        public int right_breakthrough;
        public int right_rouse;
        public int right_star;
        public protocol.GateItemInfo gateItem; //暂时使用单个的，未来需要是个表
        public List<protocol.GateItemInfo> gateItems;
        public ArtifactInfo artifactInfo; //暂时只用单个的
        public int buddyUpId = 0;                           //推荐助战ID
        public int buddyUpFashion = 0;                      //推荐助战时装ID
        public int buddyUpStar = 0;                         //推荐助战星级
        public GuildInfo guildData = null;              //公会信息，用于显示公会徽记

        //翅膀
        public int curWingID = 0;
        public int curWingImproveLevel = 0;
        public int curWingHide = 0;
        public int leftWingID = 0;
        public int leftWingImproveLevel = 0;
        public int leftWingHide = 0;
        public int rightWingID = 0;
        public int rightWingImproveLevel = 0;
        public int rightWingHide = 0;

        //hot fix!!! 为了解决left，right，main三方（3方不同CS实现）阵型位置的匹配问题，需要5v5设置PickCharacter的位置为runtime_pos.
        //但对于1v1，练兵场等3V3更复杂的战斗会造成实际服务端发来的位置编号在协议层处理为lobby id，而不是实际的小队位置。
        //为了避免修改所有地方的PickCharacter逻辑，此处增加一组字段，专门保存战斗真实位置，进入战场后由逻辑层统一处理position
        public RoomPos roomPos;
        public int m_posIndex;

        public MasterShowInfo masterShowInfo = null;          //大师战力展示信息



        /// <summary>
        /// Copies one server member record field by field, and some names change on the way:
        /// cur_quality becomes cur_breakthrough, cur_entity becomes MainHeroTpl and designation
        /// becomes curDesignation. Calling it again on the same object replaces every copied field,
        /// so it also serves to refresh a member.
        /// </summary>
        public void UpdateInfoByServer(MatchmakingMemberInfo info)
        {
            //主角色
            camp = info.camp;
            cur_life = info.cur_life;
            cur_nu = info.cur_nu;
            cur_breakthrough = info.cur_quality;
            cur_rouse = info.cur_rouse;
            level = info.level;
            MainHeroGuid = info.cur_char;
            MainHeroTpl = info.cur_entity;
            nickname = info.nickname;
            head_icon = info.head_icon;
            curDesignation = info.designation;
            pk_kof_score = info.pk_kof_score;
            fight_score = info.fight_score;
            fight_score_pvp = info.fight_pvp;
            user_id = info.user_id;
            server_Id = info.server_id;
            vip = info.vip;
            cur_jungong = info.cur_jungong;
            cur_star = info.cur_star;
            fashionId = info.cur_entity_fashion;
            guildData = info.guild_info;

            curWingID = info.cur_wing_template_id;
            curWingImproveLevel = info.cur_wing_improve_level;
            curWingHide = info.cur_wing_hide;
            leftWingID = info.left_wing_template_id;
            leftWingImproveLevel = info.left_wing_improve_level;
            leftWingHide = info.left_wing_hide;
            rightWingID = info.right_wing_template_id;
            rightWingImproveLevel = info.right_wing_improve_level;
            rightWingHide = info.right_wing_hide;

            robotId = info.robot_id;
            grade = info.grade;
            // The server sends readiness as an int, and any value above zero counts as ready, so 0
            // or a negative number gives false.
            ready = info.ready > 0 ? true : false;
            lobby_room_pos = info.lobby_room_pos;

            //KOF3英雄暂时不使用角色信息继续
            left_heroTpl = info.left_entity;
            left_guid = info.left_guid;
            left_entity_fashion = info.left_entity_fashion;
            left_life = info.left_life;
            left_nu = info.left_nu;
            left_breakthrough = info.left_quality;
            left_rouse = info.left_rouse;
            left_star = info.left_star;

            right_heroTpl = info.right_entity;
            right_guid = info.right_guid;
            right_entity_fashion = info.right_entity_fashion;
            right_life = info.right_life;
            right_nu = info.right_nu;
            right_breakthrough = info.right_quality;
            right_rouse = info.right_rouse;
            right_star = info.right_star;
            // gateItems holds the message's own list reference, not a copy, and may be null.
            // gateItem below takes only its first entry.
            gateItems = info.gate_items;

            buddyUpId = info.buddy_up; //推荐助战
            buddyUpFashion = info.buddy_up_fashion; //推荐助战时装
            buddyUpStar = info.buddy_up_star; //推荐助战星级

            //logic利用
            if (info.gate_items != null && info.gate_items.Count > 0)
                gateItem = info.gate_items[0]; //暂时先简易搞一个
            else
                gateItem = null;

            //logic利用
            if (info.artifacts != null && info.artifacts.Count > 0)
                artifactInfo = info.artifacts[0]; //暂时先简易搞一个
            else
            {
                // With no artifacts, a placeholder with id 0 is created instead of leaving null.
                // After this call artifactInfo is therefore never null, and callers can test id ==
                // 0 for the no-artifact case.
                artifactInfo = new ArtifactInfo();
                artifactInfo.id = 0; //无神兵
            }

            masterShowInfo = info.master_show_info;
        }
    }
    //}}



    //阵法英雄位置
    public class MatrixModel
    {
        /// <summary>
        /// All four maps are keyed by formation position (matrix_pos) and are filled together by
        /// UpdateMatrixPosData. GetMatrixPosBuddy and GetAttrValue read them and fall back to 0 for
        /// an unknown position.
        /// </summary>
        public Dictionary<int, long> m_oDicGuidHero = null;         //pos:guid
        public Dictionary<int, int> m_oDicTempHero = null;          //pos:TplID
        public Dictionary<int, long> m_oDicMagicItem = null;        //Magic Id

        //动态属性key:阵法位置pos    value:属性属性集合
        public Dictionary<int, List<PropItem>> m_heroPropDic = null;

        public MatrixModel()
        {
            m_oDicGuidHero = new Dictionary<int, long>();
            m_oDicTempHero = new Dictionary<int, int>();
            m_oDicMagicItem = new Dictionary<int, long>();
            m_heroPropDic = new Dictionary<int, List<PropItem>>();
        }

        //查找对应的英雄ID
        public long GetMatrixPosBuddy(int nMatrixPos)
        {
            // Returns 0 when the position has no entry, so an empty slot and a stored guid of 0
            // look the same to callers.
            if (m_oDicGuidHero.ContainsKey(nMatrixPos))
            {
                return m_oDicGuidHero[nMatrixPos];
            }
            return 0;
        }

        //通过key获取并返回属性信息
        public int GetAttrValue(int nMatrixPos, AttrID id)
        {
            // Scans the position's prop list in order and returns the value of the first item
            // whose id equals the AttrID cast to int. For example, with the list [{id 3, value
            // 50}, {id 3, value 70}], asking for id 3 gives 50. A missing position or attribute
            // gives 0.
            List<PropItem> propList = null;
            if (m_heroPropDic.TryGetValue(nMatrixPos, out propList))
            {
                for (int index = 0; index < propList.Count; index++)
                {
                    PropItem prop = propList[index];
                    if (prop.id == (int)id)
                    {
                        return prop.value;
                    }
                }
            }
            return 0;
        }

        public void ParseData(PlayerData data)
        {
            if (data == null)
                return;

            // Only the guid and template maps are cleared here. The magic item and prop maps keep
            // entries for positions that are not sent again, and are overwritten only where a
            // position is updated.
            m_oDicGuidHero.Clear();
            m_oDicTempHero.Clear();

            MatrixInfo info = data.matrix;
            if (info == null)
                return;

            // Main, left and right are applied in that order, so if two slots report the same
            // matrix_pos, the later one wins in every map.
            UpdateMatrixPosData(info.matrix_main);
            UpdateMatrixPosData(info.matrix_left);
            UpdateMatrixPosData(info.matrix_right);
        }

        /// <summary>
        /// Does the same refresh as ParseData but takes a MatrixInfo directly. A null MatrixInfo
        /// returns before anything is cleared, whereas in ParseData a null matrix returns after the
        /// two maps were already cleared.
        /// </summary>
        public void UpdateOtherPlayerData(MatrixInfo data)
        {
            if (data == null)
                return;
            m_oDicGuidHero.Clear();
            m_oDicTempHero.Clear();
            MatrixPosInfo info = data.matrix_main;
            UpdateMatrixPosData(info);
            info = data.matrix_left;
            UpdateMatrixPosData(info);
            info = data.matrix_right;
            UpdateMatrixPosData(info);
        }
        public void UpdateMatrixPosData(MatrixPosInfo info)
        {
            if (info == null)
                return;
            // A null slot is skipped and leaves that position's old entries in place. The prop
            // list reference is stored as given.
            long guid = info.buddy_guid;
            int cur_pos = info.matrix_pos;
            m_oDicGuidHero[cur_pos] = guid;
            m_oDicTempHero[cur_pos] = info.buddy_template_id;
            m_oDicMagicItem[cur_pos] = info.gate_item_id;
            List<PropItem> propList = info.prop_list;
            m_heroPropDic[cur_pos] = propList;
        }
    }

    /// <summary>
    /// Keeps the list produced from the last JSON array. GetMeltData returns that same list object,
    /// so a later UpdateData empties and refills the list that callers already hold.
    /// </summary>
    public class MeltData : ModelData
    {
        public List<ItemData> meltdata = null;
        public override bool Initialize()
        {
            meltdata = new List<ItemData>();
            return true;
        }

        public override void UpdateData(LitJson.JsonData data)
        {
            // Null or non-array input leaves the previous list untouched. A valid array replaces
            // the contents, and entries whose ID reads as null are skipped.
            if ((null == data) || (!data.IsArray))
                return;
            meltdata.Clear();
            foreach (LitJson.JsonData item_data in data as LitJson.JsonData)
            {

                ItemData itemdata = new ItemData();

                if (null == item_data["ID"])
                    continue;

                // Each entry becomes a fresh ItemData with m_nItemID taken from ID and count taken
                // from value, and then UpdateItemData(false) fills in the rest.
                itemdata = GetItemData((int)item_data["ID"], (int)item_data["value"]);
                meltdata.Add(itemdata);

            }
        }

        public List<ItemData> GetMeltData()
        {
            return meltdata;
        }

        private ItemData GetItemData(int id, int count)
        {
            ItemData itemdata = new ItemData();
            itemdata.m_nItemID = id;
            itemdata.count = count;
            itemdata.UpdateItemData(false);
            return itemdata;
        }
    }

    public class MeltInfo
    {
        public int id;
        public string strname;
        public int qaulity;
        public int count;
        /// <summary>
        /// Reads the same ID/value pair shape as MeltData, then takes the display name and quality
        /// from the item table row for that ID.
        /// </summary>
        public void UpdateData(LitJson.JsonData data)
        {
            id = (int)data["ID"];
            count = (int)data["value"];
            Tableload.StrucCTblItem tblItem = tablemgr.Instance.g_oTblItem.Get(id);
            strname = tblItem.m_strName;
            qaulity = tblItem.m_nQuality;
        }
    }


    /// <summary>
    /// Holds the announcement list parsed from XML, a platform remap table, the current recharge
    /// platform setting and per-type notify flags. Initialize and Finalized must be called as a
    /// pair so the messenger listener is added once and removed again.
    /// </summary>
    public class NoticeData : ModelData
    {
        public bool bHasReward = false;
        public bool bClose = false;

        //1最新公告，2活动公告，3系统留资金
        public Dictionary<int, NoticeNotifyInfo> noticeNotifyDict;

        //平台非四大平台时的map
        protected Dictionary<string, string> m_PlatformMap;

        //当前充值的平台
        protected AntiAddictionServices.JsonPlateformSettingData platformCostMapInfo;

        public string sTitle;
        public ShareUrlInfo shareUrlInfo;
        protected List<NoticeInfo> m_listNotice = null;
        public NoticeData()
        {
            shareUrlInfo = new ShareUrlInfo();
            m_listNotice = new List<NoticeInfo>();
            m_PlatformMap = new Dictionary<string, string>();
            noticeNotifyDict = new Dictionary<int, NoticeNotifyInfo>();
            sTitle = "";
        }

        /// <summary>
        /// Resets only the reward and close flags and the notify map. The parsed notice list, the
        /// title and the platform map all survive Clear.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            bHasReward = false;
            bClose = false;
            noticeNotifyDict.Clear();
        }

        public override bool Initialize()
        {
            Global.Messenger.AddListener<C2SNotifyInfoResponse>(DgMsgID.C2SNotifyInfoResponse, OnNoticeNotifyResponse);
            return base.Initialize();
        }

        public override void Finalized()
        {
            Global.Messenger.RemoveListener<C2SNotifyInfoResponse>(DgMsgID.C2SNotifyInfoResponse, OnNoticeNotifyResponse);
            base.Finalized();
        }

        //接收公告的通知数据
        public void OnNoticeNotifyResponse(C2SNotifyInfoResponse res)
        {
            if (res == null)
                return;

            // The service-activity flag and the notify map are updated before the broadcast, so
            // listeners of NoticeNotifyResponse already see the new state.
            ServiceActivityData.IsServiceActivityOpen = res.is_service_activity_open;

            RefreshNoticeNotifyInfo(res.notify_list);

            //广播所有提示更新
            Global.Messenger.Broadcast(DgMsgID.NoticeNotifyResponse, res);
        }

        public NoticeInfo GetNoticeInfoById(int id)
        {
            for (int i = 0; i < m_listNotice.Count; ++i)
            {
                if (m_listNotice[i].NoticeID == id)
                    return m_listNotice[i];
            }
            return null;
        }

        /// <summary>
        /// Returns the destination platform for a source platform, or null when the source is not
        /// in the map loaded by ParsePlatFormMapXML.
        /// </summary>
        public string GetDestPlatform(string src)
        {
            if (m_PlatformMap.ContainsKey(src))
                return m_PlatformMap[src];
            return null;
        }

        public AntiAddictionServices.JsonPlateformSettingData GetCurrentCostPlatform()
        {
            return platformCostMapInfo;
        }

        public void SetCostPlatform(AntiAddictionServices.JsonPlateformSettingData data)
        {
            platformCostMapInfo = data;
        }

        /// <summary>
        /// Expects a root notice element whose content children carry srcplatform and destplatform
        /// attributes. A repeated source keeps the last destination, and a missing attribute yields
        /// an empty string. The map is cleared first, so if parsing fails it holds only the pairs
        /// read before the exception, which is just logged.
        /// </summary>
        public void ParsePlatFormMapXML(string xmlStr)
        {
            m_PlatformMap.Clear();
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xmlStr);

                System.Xml.XmlNode notice = doc.SelectSingleNode("notice");
                if (notice != null)
                {
                    System.Xml.XmlNodeList list = notice.SelectNodes("content");
                    if (list != null)
                    {
                        int n = list.Count;
                        for (int i = 0; i < n; ++i)
                        {
                            System.Xml.XmlElement xmlElem = list[i] as System.Xml.XmlElement;
                            string srcPlatform = xmlElem.GetAttribute("srcplatform");
                            string dceplatform = xmlElem.GetAttribute("destplatform");
                            m_PlatformMap[srcPlatform] = dceplatform;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Rebuilds the notice list from XML, then applies the saved show state from PlayerPrefs.
        /// Any exception ends the work at that point and is only logged: notices added before it
        /// stay in the list, and the saved state is not applied.
        /// </summary>
        public void ParseXML(string xmlStr)
        {
            sTitle = "";
            m_listNotice.Clear();
            try
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(xmlStr);

                System.Xml.XmlNode notice = doc.SelectSingleNode("notice");
                if (notice != null)
                {
                    sTitle = (notice as System.Xml.XmlElement).GetAttribute("title");

                    System.Xml.XmlNodeList list = notice.SelectNodes("content");
                    if (list != null)
                    {
                        int n = list.Count;
                        // we want to parse Annoucement item in here
                        for (int i = 0; i < n; ++i)
                        {
                            System.Xml.XmlElement xmlElem = list[i] as System.Xml.XmlElement;
                            NoticeInfo info = new NoticeInfo();
                            // Each content element needs id, start, end, count and dayreset
                            // attributes plus title and desc children. Start and end must match
                            // the exact invariant-culture pattern, and any other format throws.
                            info.NoticeID = int.Parse(xmlElem.GetAttribute("id"));
                            string strTime = xmlElem.GetAttribute("start");
                            info.startTime = DateTime.ParseExact(strTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            strTime = xmlElem.GetAttribute("end");
                            info.endTime = DateTime.ParseExact(strTime, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            info.Count = int.Parse(xmlElem.GetAttribute("count"));
                            info.DayReset = int.Parse(xmlElem.GetAttribute("dayreset"));
                            var node = xmlElem.SelectSingleNode("title");
                            info.title = node.InnerText;
                            node = xmlElem.SelectSingleNode("desc");
                            info.content = node.InnerText;
                            // ShowTime starts at now and ShowCount at its default of 0 until the
                            // saved state below replaces them.
                            info.ShowTime = DateTime.Now;
                            m_listNotice.Add(info);
                        }
                    }
                }

                //read from playerprefs
                if (UnityEngine.PlayerPrefs.HasKey("NoticeSave"))
                {
                    // The saved text is a set of records split by '|', each in the form
                    // 'time;count;id' as written by SaveNoticeData. For example, a record ending
                    // ';2;7' gives notice 7 a show count of 2. Records for ids no longer in the
                    // feed are skipped.
                    string str = PlayerPrefs.GetString("NoticeSave");
                    string[] strs = str.Split('|');
                    if ((strs == null) || (strs.Length == 0))
                        return;

                    for (int i = 0; i < strs.Length; ++i)
                    {
                        string[] seg = strs[i].Split(';');
                        DateTime sTime = DateTime.Parse(seg[0]);
                        int count = int.Parse(seg[1]);
                        int id = int.Parse(seg[2]);

                        NoticeInfo info = GetNoticeInfoById(id);
                        if (info == null)
                            continue;
                        info.ShowTime = sTime;
                        info.ShowCount = count;
                        // ResetData runs after the restore, so a notice last shown on an earlier
                        // day with DayReset 1 starts today with a count of 0.
                        info.ResetData();
                    }
                }
            }
            catch (Exception ex)
            {
                LSLog.LogError(ex.ToString());
            }
        }

        /// <summary>
        /// Builds a new list on each call that holds the notices IsShow accepts right now, in feed
        /// order.
        /// </summary>
        public List<NoticeInfo> GetShowNoticeList()
        {
            List<NoticeInfo> showList = new List<NoticeInfo>();
            for (int i = 0; i < m_listNotice.Count; ++i)
            {
                if (m_listNotice[i].IsShow())
                    showList.Add(m_listNotice[i]);
            }
            return showList;
        }

        /// <summary>
        /// Each notice that is currently shown has its count raised by one before writing, so every
        /// call counts one more display. All notices are written, shown or not, and the whole
        /// string replaces the saved key. For example, with notice 7 (count 1, shown) and notice 9
        /// (count 0, hidden), the saved text becomes '&lt;time&gt;;2;7|&lt;time&gt;;0;9'.
        /// </summary>
        public void SaveNoticeData()
        {
            string str = "";
            for (int i = 0; i < m_listNotice.Count; ++i)
            {
                if (m_listNotice[i].IsShow())
                    m_listNotice[i].ShowCount = m_listNotice[i].ShowCount + 1;
                // A '|' goes before every record except the first, so records are separated with
                // no trailing separator.
                if (i > 0) str += "|";
                str += m_listNotice[i].ShowTime.ToString("yyyy-MM-dd HH:mm:ss");
                str += ";";
                str += m_listNotice[i].ShowCount.ToString();
                str += ";";
                str += m_listNotice[i].NoticeID.ToString();
            }
            PlayerPrefs.SetString("NoticeSave", str);
        }

        //刷新公告的提示数据
        public void RefreshNoticeNotifyInfo(List<int> resDatas)
        {
            // The scratch instance is Set with each type only to learn the id used as the
            // dictionary key, and the stored entry then receives the same Set call. Types are
            // added or updated here but never removed; only Clear empties the map.
            NoticeNotifyInfo data = new NoticeNotifyInfo();
            for (int i = 0; i < resDatas.Count; ++i)
            {
                int type = resDatas[i];
                data.Set(type);
                if (!noticeNotifyDict.ContainsKey(data.id))
                {
                    noticeNotifyDict.Add(data.id, new NoticeNotifyInfo());
                }
                noticeNotifyDict[data.id].Set(type);

            }
        }

        //获取公告的提示状态
        public bool GetNoticeState(eNoticeNotifyType type)
        {
            // A type with no entry reads as false. Otherwise the stored entry, keyed by the enum
            // value cast to int, decides through IsNotice.
            if (!noticeNotifyDict.ContainsKey((int)type))
            {
                return false;
            }

            return noticeNotifyDict[(int)type].IsNotice();
        }
    }

    public class CommunityInfo
    {
        /// <summary> 是否开启社区 “0”关闭，“1”开启</summary>
        public string open_bbs;

        public CommunityInfo()
        {
            // Defaults to closed until a value of exactly "1" is stored.
            open_bbs = "0";
        }

        public bool IsOpenBBS()
        {
            return open_bbs == "1";
        }

    }

    public class AppCommentInfo
    {

        /// <summary> 跳转地址，appstore为审核地址，空或者pvp-->关闭 </summary>
        public string _appstore_review_url;

        public bool IsOpen()
        {
            // Any non-empty URL counts as open; only a null or empty string closes it.
            return !string.IsNullOrEmpty(_appstore_review_url);
        }
    }

    /// <summary>
    /// Count limits how many times a notice may be shown within its start..end window, with 0
    /// meaning no limit. ShowTime and ShowCount record the last display day and how often the
    /// notice was shown, and DayReset 1 makes that count start over on a new day.
    /// </summary>
    public class NoticeInfo
    {
        public int NoticeID;
        public DateTime startTime;
        public DateTime endTime;
        public int Count;
        public int DayReset;
        public string title;
        public string content;
        public DateTime ShowTime;
        public int ShowCount;
        public void ResetData()
        {
            // Compares only the calendar date with today, so a notice already shown today keeps
            // its count. On any other day the count is reset only when DayReset is 1, and in that
            // case ShowTime moves to now.
            if ((ShowTime.Year == DateTime.Now.Year) && (ShowTime.Month == DateTime.Now.Month) && (ShowTime.Day == DateTime.Now.Day))
                return;
            if (DayReset == 1)
            {
                ShowCount = 0;
                ShowTime = DateTime.Now;
            }
        }

        public bool IsShow()
        {
            // Checks run in order: a time outside start..end (both ends inclusive) gives false,
            // Count 0 means unlimited, and otherwise the notice shows while ShowCount < Count. For
            // example, Count 3 with ShowCount 3 is hidden, while Count 3 with ShowCount 2 is
            // shown.
            if ((DateTime.Now < startTime) || (DateTime.Now > endTime))
                return false;
            if (Count == 0)
                return true;
            if (ShowCount >= Count)
                return false;
            return true;
        }
    }

    /// <summary>
    /// 其他玩家数据
    /// </summary>
	public class OtherPlayerData : ModelData
    {
        /// <summary>
        /// Profile values are kept per user id as raw JsonData keyed by profile ID, and they
        /// persist across UpdateData calls; only Initialize replaces the whole map.
        /// </summary>
        public override bool Initialize()
        {
            m_dictPlayer = new Dictionary<long, Dictionary<int, LitJson.JsonData>>();
            return true;
        }

        /// <summary>
        /// Merges an array of players, each with a user_id and profile_items made of ID/value
        /// pairs, into the map. A known profile ID has its value replaced, and a new one is added.
        /// </summary>
        public override void UpdateData(LitJson.JsonData data)
        {
            int nCount = data.Count;
            if (nCount == 0)
                return;

            for (int i = 0; i < nCount; ++i)
            {
                LitJson.JsonData profileData = data[i]["profile_items"];

                LitJson.JsonData playerData = data[i]["user_id"];

                long playerID = 0;
                Dictionary<int, LitJson.JsonData> dictPlayerProfile = null;

                // A null user_id, a profile list whose Count cannot be read, or an empty profile
                // list returns from the whole method, so players later in the array are not
                // processed.
                if (playerData == null)
                    return;

                // user_id may arrive as an int or a long. An int is widened to long, and any other
                // JSON type leaves the id at 0.
                if (playerData.IsInt)
                {
                    int iPlayerID = (int)playerData;
                    playerID = (long)iPlayerID;
                }
                else if (playerData.IsLong)
                {
                    playerID = (long)playerData;
                }

                if (profileData != null)
                {
                    int nCountProfile = 0;
                    try
                    {
                        nCountProfile = profileData.Count;
                    }
                    catch (Exception ex)
                    {
                        LSLog.LogWarning(ex.Message);
                        return;
                    }

                    if (nCountProfile == 0)
                        return;

                    int profileType = 0;

                    if (m_dictPlayer.ContainsKey(playerID))
                    {
                        dictPlayerProfile = m_dictPlayer[playerID];
                    }
                    else
                    {
                        dictPlayerProfile = new Dictionary<int, LitJson.JsonData>();
                        m_dictPlayer.Add(playerID, dictPlayerProfile);
                    }


                    for (int j = 0; j < nCountProfile; ++j)
                    {

                        profileType = (int)profileData[j]["ID"];

                        if (dictPlayerProfile.ContainsKey(profileType))
                        {
                            dictPlayerProfile[profileType] = profileData[j]["value"];
                        }
                        else
                        {
                            dictPlayerProfile.Add(profileType, profileData[j]["value"]);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// The int id is widened to long for the lookup. An unknown player or attribute gives 0,
        /// and a stored value is converted from JsonData to int.
        /// </summary>
        public int GetPlayerAttrInt(int nPlayerID, GameData.PlayerAttrID attrID)
        {
            int typeID = (int)attrID;
            Dictionary<int, LitJson.JsonData> dictPlayerProfile = null;
            if (m_dictPlayer.ContainsKey(nPlayerID))
            {
                dictPlayerProfile = m_dictPlayer[nPlayerID];
                if (dictPlayerProfile.ContainsKey(typeID))
                {
                    return (int)dictPlayerProfile[typeID];
                }
            }

            return 0;
        }

        public override void Finalized()
        {
        }

        private Dictionary<long, Dictionary<int, LitJson.JsonData>> m_dictPlayer = null;
    }
}
