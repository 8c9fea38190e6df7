/*
 * Holds the logged-in player's profile attributes in a dictionary keyed by attribute ID, applies
 * server profile updates to it, and turns changes into broadcasts for level-ups, fight power,
 * currency and item gains. While StartProfileIntercept is active, UpdateData only queues profiles;
 * RefreshCacheProfile replays them in order and then announces that processing finished. Level-ups
 * outside the lobby are held until CheckLevelUp reads them, and the three go-from-battle flags
 * likewise clear on first check. It also keeps saved login accounts, newest first, persisted to
 * PlayerPrefs, plus per-user MasterInfo records and team ping values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameData;
using protocol;
using Tableload;
using JalreRia;

namespace GameModel
{
    public class PlayerModel : ModelData
    {
        /// <summary>
        /// Set by SetLoginPlayerId and overwritten by each applied profile's user_id; Clear resets
        /// it to 0.
        /// </summary>
        public long m_nPlayerID = 0;
        private uint m_ntownUid;
        /// <summary>
        /// Level pair saved by UpdateData when a level-up happens outside the lobby, handed out
        /// later by CheckLevelUp.
        /// </summary>
        private int m_oldLevel;
        private int m_newLevel;
        /// <summary>
        /// Fight power before and after the last ID_POWER item applied; GetFightPower returns the
        /// new value, and the level-up window and CheckLevelUp report both.
        /// </summary>
        private int oldFightPower;
        private int newFightPower;
        /// <summary>
        /// One-shot flags set by SetGoBag, SetGoHero and SetGoTreasure, cleared by the matching
        /// Check method the first time it returns true.
        /// </summary>
        private bool m_bGoBagFromBattle;
        private bool m_bGoHeroFromBattle;
        private bool m_bGoTreauseFromBattle;

        /// <summary>
        /// True while a level-up from outside the lobby waits for CheckLevelUp.
        /// </summary>
        private bool bIsLevelUp = false;
        /// <summary>
        /// Attribute ID to the latest ProfileItem applied; created in Initialize, so the getters
        /// and Clear rely on Initialize having run first.
        /// </summary>
        private Dictionary<int, ProfileItem> m_dictPlayerAttrNew = null;
        public uint TownUid
        {
            get
            {
                return m_ntownUid;
            }
            set
            {
                m_ntownUid = value;
            }
        }
        /// <summary>
        /// When true, UpdateData skips the ordinary item-get notice for the level memento, total
        /// exp and level gift attributes.
        /// </summary>
        public bool sourceFromUpdateNotice = false;
        /// <summary>
        /// Consumed by each ID_POWER update: false hides the power tip for that one update, after
        /// which UpdateData sets it back to true.
        /// </summary>
        public bool isShowFightPower = true;
        private bool isDelLogin = false;
        public bool activityNotify = false;

        private Dictionary<int, int> m_oldSystemOpen = new Dictionary<int, int>();
        public string platformName;
        public bool bGoBagFromBattle
        {
            get
            {
                return m_bGoBagFromBattle;
            }
        }
        public bool bGoHeroFromBattle
        {
            get
            {
                return m_bGoHeroFromBattle;
            }
        }
        public bool bGoTreauseFromBattle
        {
            get
            {
                return m_bGoTreauseFromBattle;
            }
        }
        public MasterModel m_MasterModel = new MasterModel();
        public int m_nAccountRegion { get; set; }
        
        /// <summary>
        /// True until the first profile is applied outside interception; Clear sets it back.
        /// </summary>
        public bool m_bFirst = true;
        /// <summary>
        /// User ID to ping, rebuilt as a whole by UpdateTeamMemberPingInfo.
        /// </summary>
        private Dictionary<long, int> teamPlayersPingInfo = new Dictionary<long, int>();
        public bool bShowNetTipsByLogin = false;
        /// <summary>
        /// Profiles received while intercepting, replayed in arrival order by RefreshCacheProfile.
        /// </summary>
        private List<PlayerProfile> m_profileCacheList = new List<PlayerProfile>();
        bool m_intercept;
        /// <summary>
        /// Per-user MasterInfo records; SetPlayerInfo adds or replaces by user_id, and Initialize
        /// empties them but Clear does not.
        /// </summary>
        private Dictionary<long, MasterInfo> MasterInfoDic = new Dictionary<long, MasterInfo>();

        /// <summary>
        /// Saved login accounts; AddAccountToListFromServer puts the latest at index 0.
        /// </summary>
        public List<AccountInfo> accountList = new List<AccountInfo>();
        private AccountInfo m_curAccountInfo = null;

        /// <summary>
        /// Cached on first use by the bagModel and sysOpenModel properties.
        /// </summary>
        private BagModelData m_bagModel;
        private SystemOpenModel m_systemOpenModel;

        public bool GetIsDelLogin
        {
            set { isDelLogin = value;}
            get { return isDelLogin;}
        }  

        public override bool Initialize()
        {
            // The dictionary must exist before Clear runs, since Clear calls
            // m_dictPlayerAttrNew.Clear().
            m_dictPlayerAttrNew = new Dictionary<int, ProfileItem>();
            MasterInfoDic.Clear();
            Clear();
            return true;
        }

        public override void Finalized()
        {

        }
        /// <summary>
        /// Changes the image on the current player's cached MasterInfo, found through the ID_UID
        /// attribute; nothing happens when no record is stored for that ID.
        /// </summary>
        public void SetUserImage(int temId)
        {
            long userId = GetPlayerAttrInt64(PlayerAttrID.ID_UID);
            MasterInfo playerInfo = GetPlayerInfo(userId);
            if (playerInfo != null)
            {
                playerInfo.master_show.image = temId;
            }
        }
        /// <summary>
        /// 设置头像
        /// </summary>
        public void SetHead()
        {

        }
        /// <summary>
        /// 设置头像框
        /// </summary>
        public void SetHeadFrame()
        {

        }
        /// <summary>
        /// 设置昵称
        /// </summary>
        /// <param name="nickName"></param>
        public void SetPlayerName(string nickName)
        {
            // Same lookup as SetUserImage: renames only the cached MasterInfo of the current UID,
            // if one exists.
            long userId = GetPlayerAttrInt64(PlayerAttrID.ID_UID);
            MasterInfo playerInfo = GetPlayerInfo(userId);
            if (playerInfo != null)
            {
                playerInfo.name = nickName;
            }
        }
        public void SetPlayerInfo(MasterInfo info)
        {
            // Adds or overwrites, so the latest info for a user_id wins.
            if (MasterInfoDic.ContainsKey(info.user_id))
            {
                MasterInfoDic[info.user_id] = info;
            }
            else
            {
                MasterInfoDic.Add(info.user_id, info);
            }
        }

        public MasterInfo GetPlayerInfo(long uid)
        {
            if (MasterInfoDic.ContainsKey(uid))
            {
                return MasterInfoDic[uid];
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// 获得当前玩家战斗力
        /// </summary>
        /// <returns></returns>
        public int GetFightPower()
        {
            // Changes only when a profile carrying ID_POWER is applied; 0 until then.
            return newFightPower;
        }
        public void StartProfileIntercept()
        {
            // From here until RefreshCacheProfile, UpdateData queues profiles instead of applying
            // them.
            m_intercept = true;
        }

        /// <summary>
        /// profile拦截检测。
        /// 在「拦截」。
        /// 当进入战斗的时候调用，此时记录当前profile数据缓存，但不进行更新
        /// 
        /// 每次逻辑更新调用，判断是否主场景。
        /// 在主场景，则更新
        /// </summary>
        public void RefreshCacheProfile()
        {
            // 退出拦截
            m_intercept = false;

            // 如果缓存有profile数据，则进行刷新
            for (int i = 0; i < m_profileCacheList.Count; i++)
            {
                // With m_intercept already false, each cached profile is applied directly rather
                // than queued again.
                UpdateData((PlayerProfile)m_profileCacheList[i]);
            }
            // Emptied after the loop so a replayed profile cannot be applied a second time.
            m_profileCacheList.Clear();
            // Listeners get this message even when nothing was cached.
            Global.Messenger.Broadcast(DgMsgID.DG_MSG_PLAYER_PROFILE_PROCESS);
        }

        public void SetLoginPlayerId(long id)
        {
            m_nPlayerID = id;

            // 为了让UI显示的时候，玩家ID显示出来
            if (!m_dictPlayerAttrNew.ContainsKey((int)PlayerAttrID.ID_UID))
            {
                // Seeds the UID attribute before any profile arrives, so
                // GetPlayerAttrInt64(ID_UID) already returns the login ID.
                ProfileItem tagItem = new ProfileItem();
                tagItem.ID = (int)PlayerAttrID.ID_UID;
                tagItem.int_value = (id);

                m_dictPlayerAttrNew.Add(tagItem.ID, tagItem);
            }
            else
            {
                m_dictPlayerAttrNew[(int)PlayerAttrID.ID_UID].int_value = id;
            }
        }

        public void UpdateData(PlayerProfile profile)
        {
            // A null profile is ignored, whether or not interception is on.
            if (profile == null)
            {
                return;
            }

            // 如果在战斗中
            if (m_intercept)
            {
                // Queued as-is; no attributes, flags or messages change until RefreshCacheProfile.
                m_profileCacheList.Add(profile);
            }
            else
            {
                bool bLevelUp = false;
                bool bPlayerInfoUpdated = false;
                int nOldLevel = 0;
                int nNewLevel = 0;
                int itemID = 0;

                m_nPlayerID = profile.user_id;
                m_MasterModel.m_nPlayerID = m_nPlayerID;

                List<ProfileItem> profile_items = profile.profile_items;
                // Each item is compared with the stored one before replacing it, so deltas and
                // level changes are measured against the previous profile.
                for (int i = 0; i < profile_items.Count; i++)
                {
                    itemID = profile_items[i].ID;
                    // Known attribute: compute changes against the old item. Unknown ones (else
                    // branch) are first-time values and never count as a level-up.
                    if (m_dictPlayerAttrNew.ContainsKey(itemID))
                    {
                        if (itemID == (int)GameData.PlayerAttrID.ID_LEVEL)
                        {
                            nOldLevel = (int)m_dictPlayerAttrNew[itemID].int_value;
                            nNewLevel = (int)profile_items[i].int_value;
                            // Only a strict increase counts; an equal or lower level is just
                            // stored.
                            if (nOldLevel < nNewLevel)
                            {
                                bLevelUp = true;
                                bPlayerInfoUpdated = true;
                            }
                        }
                        else if (itemID == (int)GameData.PlayerAttrID.ID_UName)
                        {
                            // Any arriving name item marks the player info as updated, even if the
                            // name is unchanged.
                            bPlayerInfoUpdated = true;
                        }
                        else if (itemID == (int)GameData.PlayerAttrID.ID_POWER)
                        {
                            oldFightPower = (int)m_dictPlayerAttrNew[itemID].int_value;
                            newFightPower = (int)profile_items[i].int_value;
                            // Broadcast for every power item, whether power rose or fell.
                            Global.Messenger.Broadcast<int,int>(DgMsgID.DG_MSG_FIGHT_NOTICE, oldFightPower, newFightPower);
                            int state = (int)WorldManager.Instance().GetGameChildStateID();
                            // The tip window opens only for an increase while the child state ID
                            // is 18 and isShowFightPower is true.
                            if (newFightPower > oldFightPower && state== 18 && isShowFightPower)
                                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UGUI_Power_TipsCtrl", new object[] { oldFightPower, newFightPower });
                            isShowFightPower = true;
                        }
                        else if(itemID == (int)GameData.PlayerAttrID.ID_VCoin)
                        {
                            int oldTotalconsume = (int)m_dictPlayerAttrNew[itemID].int_value;
                            int newTotalConsume = (int)profile_items[i].int_value;
                            // Example: old 500, new 300 gives diff -200, and subtracting it raises
                            // curTimeLimitTotalConsume by 200; a rise in ID_VCoin leaves it
                            // untouched.
                            int diff = newTotalConsume - oldTotalconsume;
                            if(diff <= 0)
                            {
                                rechargeData.curTimeLimitTotalConsume -= diff;
                            }
                        }

						// Attributes listed in the item-get table map to an item ID; the notice
						// carries the gain as that item's count.
						if (tablemgr.Instance.g_oTblItemGet.m_hTblItemGet.ContainsKey(itemID))
						{
							//升级时的纪念物获得通知，有特定的升级窗口，不显示普通获得窗口
							if ((itemID == (int)PlayerAttrID.ID_LEVEL_MEMENTO
								|| itemID == (int)PlayerAttrID.ID_TOTAL_EXP
								|| itemID == (int)PlayerAttrID.ID_LEVEL_GIFT) && sourceFromUpdateNotice)
							{

							}
							else
							{
								ItemData dyItemData = bagModel.GetDyItemData(tablemgr.Instance.g_oTblItemGet.m_hTblItemGet[itemID].m_nitemid);
								// Count is the delta: old 100, new 150 gives 50; no change or a
								// decrease gives 0 or less, and no notice is sent.
								dyItemData.count = Convert.ToInt32(profile_items[i].int_value) - Convert.ToInt32(m_dictPlayerAttrNew[itemID].int_value);
								if (dyItemData.count > 0)
								{
									// isForceShowItemView chooses which of two messages carries
									// the item.
									if (bagModel.isForceShowItemView)
									{
										Global.Messenger.Broadcast<ItemData>(DgMsgID.DG_MSG_FORCE_ITEMVIEW, dyItemData);
									}
									else
									{
										Global.Messenger.Broadcast<ItemData>(DgMsgID.DG_MSG_ITEMGETNOTIFY_REFRESHNOTICEDATA, dyItemData);
									}
								}
							}							
						}
                        //设置玩家属性
                        m_dictPlayerAttrNew[itemID] = profile_items[i];
                        // Pushes the raised level into the master model once this profile has
                        // increased it.
                        if (bLevelUp)
                            m_MasterModel.SetAttrbuteValue(AttrID.ID_LEVEL, nNewLevel);
                    }
                    else
                    {
						if (tablemgr.Instance.g_oTblItemGet.m_hTblItemGet.ContainsKey(itemID))
						{
							//升级时的纪念物获得通知，有特定的升级窗口，不显示普通获得窗口
							if ((itemID == (int)PlayerAttrID.ID_LEVEL_MEMENTO
								|| itemID == (int)PlayerAttrID.ID_TOTAL_EXP
								|| itemID == (int)PlayerAttrID.ID_LEVEL_GIFT) && sourceFromUpdateNotice)
							{

							}
							else
							{
								ItemData dyItemData = bagModel.GetDyItemData(tablemgr.Instance.g_oTblItemGet.m_hTblItemGet[itemID].m_nitemid);
								// With no previous value the whole amount counts as gained, e.g. a
								// first value of 30 gives a count of 30.
								dyItemData.count = Convert.ToInt32(profile_items[i].int_value);
								if (dyItemData.count > 0)
								{
									if (bagModel.isForceShowItemView)
									{
										Global.Messenger.Broadcast<ItemData>(DgMsgID.DG_MSG_FORCE_ITEMVIEW, dyItemData);
									}
									else
									{
										Global.Messenger.Broadcast<ItemData>(DgMsgID.DG_MSG_ITEMGETNOTIFY_REFRESHNOTICEDATA, dyItemData);
									}
								}
							}
						   
						}
                        //设置玩家属性
                        m_dictPlayerAttrNew.Add(itemID, profile_items[i]);
                        // A first sighting of the level only syncs the master model; no level-up
                        // message follows.
                        if (itemID == (int)GameData.PlayerAttrID.ID_LEVEL)
                        {
                            m_MasterModel.SetAttrbuteValue(GameData.AttrID.ID_LEVEL, (int)profile_items[i].int_value);
                        }
                    }
                    // Runs for both branches, so every arrival of these two counts refreshes all
                    // hero entities with the raw value.
                    switch (itemID)
                    {
                        case (int)PlayerAttrID.ID_TERR_COUNT: //拥有神的数量更新
                            heroModel.RefreshAllEntity((int)PlayerAttrID.ID_TERR_COUNT, profile_items[i].int_value);
                            break;
                        case (int)PlayerAttrID.ID_MAX_BOUND_TERR: //神上限符合激活特性的数量更新
                            heroModel.RefreshAllEntity((int)PlayerAttrID.ID_MAX_BOUND_TERR, profile_items[i].int_value);
                            break;
                    }
                }

                //更新人物信息
                if (bLevelUp | bPlayerInfoUpdated)
                {
                    // The profile-level message goes out only in the lobby; elsewhere these flags
                    // are dropped, apart from the level-up saved below.
                    if (WorldManager.Instance().IsInLobby())
                        Global.Messenger.Broadcast<bool, bool>(DgMsgID.DG_MSG_PLAYER_PROFILE_LEVEL, bLevelUp, bPlayerInfoUpdated);
                }

                if (bLevelUp)
                {
                    // Sent wherever the player is, unlike the window and platform report.
                    Global.Messenger.Broadcast<int>(DgMsgID.DG_MSG_PLAYER_LEVEL_UPDATE, nNewLevel);
                    
                    if (WorldManager.Instance().IsInLobby())
                    {
                        Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UE_LevelUpCtrl", new object[] { nOldLevel, nNewLevel,oldFightPower,newFightPower});

                        DoLevelChangeScendToPlatform(nNewLevel, (int)SDKDataType.CHANGE_LV);
                    }
                    else
                    {
                        // Outside the lobby the level pair is kept for CheckLevelUp, which hands
                        // it to the caller and reports the level to the platform.
                        m_oldLevel = nOldLevel;
                        m_newLevel = nNewLevel;
                        bIsLevelUp = true;
                    }
                }
                // Set after any applied profile, even one with no items.
                m_bFirst = false;
            }
        }

        /// <summary>
        /// 尝试使用玩家属性，属性消耗如果条件不满足，则弹出消耗UI
        /// </summary>
        /// <param name="attrID">属性ID</param>
        /// <param name="value">值</param>
        /// <returns>如果满足条件返回true，否则false，而且弹出拥有UI</returns>
        public bool TryUsePlayerAttr(PlayerAttrID attrID, long value)
        {
            // Only VCoin and silver show a shortfall dialog; other attributes are just compared
            // with the stored value, which reads 0 when unknown.
            if (attrID == PlayerAttrID.ID_VCoin)
            {
                return TryUsePlayerVcoin(value);
            }
            else if (attrID == PlayerAttrID.ID_SILVER)
            {
                return TryUsePlayerSilver(value);
            }
            else
            {
                long nCurValue = GetPlayerAttrInt64(attrID);

                //如果属性小于要使用的值
                if (nCurValue < value)
                {
                    return false;
                }

                return true;
            }
        }

        bool TryUsePlayerSilver(long sliverValue)
        {
            long curSilver = GetPlayerAttrInt64(PlayerAttrID.ID_SILVER);
            // A shortfall opens a tip dialog whose callback, OnClickSilver, opens the gold
            // purchase window; the caller gets false at once.
            if (curSilver < sliverValue)
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UE_Common_tipsDialogCtrl", new object[] { TipsDialogType.TipsDialogType_TipsWords, new TipsDialogUIData(
                       PromptData.GetPrompt("BuyJinbi"),
                        new Callback(OnClickSilver), null, PromptData.GetPrompt("TipText"))});
                return false;
            }
            return true;
        }

        private void OnClickSilver()
        {
            Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UIBuyGoldOrThewCtrl", BuyResourceType.BuyGoldType);
        }

        public float GetCurExpSliderValue()
        {
            float value = 0f;
            int nLvAttrValue = GetPlayerAttrInt(PlayerAttrID.ID_LEVEL);
            // The level row supplies the exp needed for the next level.
            StrucCTblPlayerLevel pCPlayerProfile = tablemgr.Instance.g_oTblPlayerLevel.Get( nLvAttrValue );
            if (pCPlayerProfile != null)
            {
                // Example: 150 exp against 600 needed gives 0.25; nothing clamps it, so stored exp
                // above the requirement yields more than 1.
                value = ((float)GetPlayerAttrInt(PlayerAttrID.ID_EXP) / (float)pCPlayerProfile.m_nShengJiJingYan);
            }
            else
            {
                Debug.LogError("获取当前等级经验值异常! 等级:" + nLvAttrValue.ToString());
            }

            return value;
        }

        public string GetHeadIconName()
        {
            // Returns the same fixed icon name for every player.
            return string.Format("wj_sunwukong");
        }

        bool TryUsePlayerVcoin(long vcoinValue)
        {
            long curVcoin = GetPlayerAttrInt64(PlayerAttrID.ID_VCoin);
            // Same pattern as silver: a shortfall shows a dialog whose callback leads to recharge.
            if (curVcoin < vcoinValue)
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN, "UE_Common_tipsDialogCtrl", new object[] { TipsDialogType.TipsDialogType_TipsWords, new TipsDialogUIData(
                        PromptData.GetPrompt("YB_NotEnough"),
                        new Callback(OnClickRecharge), null, PromptData.GetPrompt("TipText"))
                }
                    );

                return false;
            }
            return true;
        }

        void OnClickRecharge()
        {
            // 进入充值界面
            if (sysOpenModel.IsSystemOpen((int)ENSystemID.ENSYSTEMID_8))
            {
                Global.Messenger.Broadcast<string, object>(DgMsgID.UI_OPEN_EXCLUSIVE, "UIWestBoundMarketCtrl", WestMarketType.recharge);
                
                UIOperateManager.Instance().AddUIOperateData(EUIInputType.UIINPUTTYPE_BUTTON);
            }
            else
            {
                sysOpenModel.SystemNotOpenShow(ENSystemID.ENSYSTEMID_8);
            }
        }

        /// <summary>
        /// 由登陆模块转交的接口，在成功登陆已经有玩家等级数据之后调用
        /// </summary>
        public void OnLevelChangeScendToPlatform()
        {
            // Reports the stored level with the enter-game type instead of the level-change type.
            DoLevelChangeScendToPlatform(GetPlayerAttrInt(PlayerAttrID.ID_LEVEL), (int)SDKDataType.ENTER_GAME);
        }

        /// <summary>
        /// 玩家等级变化之后通知平台，角色信息更新
        /// </summary>
        public void DoLevelChangeScendToPlatform(int nLevel, int dataType = (int)SDKDataType.CHANGE_LV)
        {
            // Nothing is reported until a current server is set, since the zone fields come from
            // it.
            if (HttpServer.hCurServer != null)
            {
                SDKSubmitRoleParam param = new SDKSubmitRoleParam();
                param.dataType = dataType.ToString();
                param.ext = "";
                param.roleId = m_nPlayerID.ToString();
                param.roleLevel = nLevel.ToString();

                string strPlatform = GameConfig.strGameSDKConfigPlatForm;

                // Role name, balance and VIP level come from the player model registered on
                // ModelLayer.
                PlayerModel pPlayerModel = ModelLayer.Instance.playerModel;

                param.roleName = pPlayerModel.GetPlayerAttrString(PlayerAttrID.ID_UName);
                param.balance = pPlayerModel.GetPlayerAttrInt64(PlayerAttrID.ID_VCoin).ToString();
                param.vipLevel = pPlayerModel.GetPlayerAttrInt(PlayerAttrID.ID_RechargeVipLevel).ToString();
                param.zoneId = HttpServer.hCurServer.strId;
                param.zoneName = HttpServer.hCurServer.strDes;

                // The platform layer receives the parameters through a broadcast naming the
                // command.
                Global.Messenger.Broadcast<string, object>(GMsgID.PLATFORM_REFRESH_ROLE, "submitLoginGameRole", param);
            }

        }

        public Dictionary<int,int> GetOldSysOpen()
        {
            return m_oldSystemOpen;
        }

        /// <summary>
        /// Outputs are filled with the last stored values on every call; the flag makes the true
        /// result and the platform report happen once per pending level-up.
        /// </summary>
        public bool CheckLevelUp(out int oldlevel, out int newlevel, out int oldFight, out int newFight)
        {
            oldlevel = m_oldLevel;
            newlevel = m_newLevel;
            oldFight = oldFightPower;
            newFight = newFightPower;
            if (bIsLevelUp)
            {
                bIsLevelUp = false;

                DoLevelChangeScendToPlatform(m_newLevel, (int)SDKDataType.CHANGE_LV);

                return true;
            }
            else
            {
                return false;
            }
        }
        public void SetGoBag()
        {
            m_bGoBagFromBattle = true;
        }
        public void SetGoHero()
        {
            m_bGoHeroFromBattle = true;
        }
        public void SetGoTreasure()
        {
            m_bGoTreauseFromBattle = true;
        }
        public bool CheckGoBag()
        {
            // Reading clears the flag, so only the first check after SetGoBag returns true;
            // CheckGoHero and CheckGoTreasure work the same way.
            if (m_bGoBagFromBattle)
            {
                m_bGoBagFromBattle = false;

                return true;
            }
            else
            {
                return false;
            }
        }
        public bool CheckGoHero()
        {
            if (m_bGoHeroFromBattle)
            {
                m_bGoHeroFromBattle = false;

                return true;
            }
            else
            {
                return false;
            }
        }
        public bool CheckGoTreasure()
        {
            if (m_bGoTreauseFromBattle)
            {
                m_bGoTreauseFromBattle = false;

                return true;
            }
            else
            {
                return false;
            }
        }


        public int GetPlayerAttrInt(PlayerAttrID attrID)
        {
            int iAttrID = (int)attrID;

            // Missing attributes read as 0, and the stored long is truncated to int.
            if (m_dictPlayerAttrNew.ContainsKey(iAttrID))
            {
                return (int)m_dictPlayerAttrNew[iAttrID].int_value;
            }

            return 0;
        }

        public long GetPlayerAttrInt64(PlayerAttrID attrID)
        {
            int iAttrID = (int)attrID;
            if (m_dictPlayerAttrNew.ContainsKey(iAttrID))
            {
                return m_dictPlayerAttrNew[iAttrID].int_value;
            }

            return 0;
        }
        public bool GetHasShowRedPointToday( MainRedPoint type )
        {
            bool result = false;
            // The key joins the UID attribute's string value with the type name; the stored day
            // defaults to "0" when absent.
            string dayStr = PlayerPrefs.GetString("Show_RedPoint" + GetPlayerAttrString(PlayerAttrID.ID_UID) + type.ToString(), "0");
            
            if (dayStr == CheckRedPointTimeDay())
            {
                result = true;
            }
            // True when the stored day differs from the current day string, so "0" or an older day
            // both give true.
            return !result;
        }    
        string CheckRedPointTimeDay()
        {
            // Day string built from TimeUtil.TimeStamp less a fixed offset, formatted yyyyMMdd.
            return TimeUtil.ConvertIntDateTime(TimeUtil.TimeStamp - 10800).ToString("yyyyMMdd");
        }     

        public string GetPlayerAttrString(PlayerAttrID attrID)
        {
            int iAttrID = (int)attrID;

            if (m_dictPlayerAttrNew.ContainsKey(iAttrID))
            {
                // Missing attributes read as an empty string.
                return m_dictPlayerAttrNew[iAttrID].str_value;
            }

            return "";
        }

        public bool IsCanEnterLevel(int levelType)
        {
            // Only positive GUIDs in the type-0 selection are checked; a single forbidden item
            // blocks entry.
            List<long> guidList = ModelLayer.Instance.heroModel.GetSelectMagicListByType(0);
            for (int i = 0; i < guidList.Count; i++)
            {
                long guid = guidList[i];
                if (guid > 0)
                {
                    ItemData itemData = ModelLayer.Instance.bagModel.GetItemDataByGuid(guid);
                    if (!IsCanCarrayItem(levelType, itemData.m_nCopyItemID))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        public bool IsCanCarrayItem(int levelType, int itemId)
        {
            StrucCTblGateItemDev itemDevData = tablemgr.Instance.g_oTblGateItemDev.Get(itemId);
            if (itemDevData != null)
            {
                char[] splitChar = { ';' };
                // Forbidden match types are semicolon-separated, e.g. "3;7" forbids level types 3
                // and 7; empty entries are skipped, but a non-numeric one makes int.Parse throw.
                string[] splitList = itemDevData.m_strForbidEnterMatchType.Split(splitChar, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < splitList.Length; i++)
                {
                    if (levelType == int.Parse(splitList[i]))
                        return false;
                }
            }
            // Items without a table row are allowed.
            return true;
        }

		/// <summary>
		/// Resets profile state, pending level-up, go flags and interception; accounts, MasterInfo
		/// records and ping data stay.
		/// </summary>
		public override void Clear()
		{
			m_bFirst = true;
			m_nPlayerID = 0;
			bIsLevelUp = false;
			m_bGoBagFromBattle = false;
			m_bGoHeroFromBattle = false;
			m_bGoTreauseFromBattle = false;
			m_dictPlayerAttrNew.Clear();
			if (m_MasterModel != null)
				m_MasterModel.Clear();
			bShowNetTipsByLogin = false;
			m_profileCacheList.Clear();
			m_intercept = false;
		}
        
        /// <summary>
        /// Maps currency item IDs to the attribute that stores them; any other ID gives 0.
        /// </summary>
        public static int ConvertFromItemIDToProfileID(int item_id)
        {
            // 设置金币
            if ((int)ItemType.Gold == item_id)
            {
                return (int)PlayerAttrID.ID_VCoin;
            }
            else if ((int)ItemType.Silver == item_id)
            {
                return (int)PlayerAttrID.ID_SILVER;
            }
            else if ((int)ItemType.Exp == item_id)
            {
                return (int)PlayerAttrID.ID_TOTAL_EXP;
            }
            else if ((int)ItemType.Vit == item_id)
            {
                return (int)PlayerAttrID.ID_VIT;
            }
            else if ((int)ItemType.PvpPoint == item_id)
            {
                return (int)PlayerAttrID.ID_PvpPoint;
            }
            else if ((int)ItemType.PvpCoin == item_id)
            {
                return (int)PlayerAttrID.ID_PvpCoin;
            }
            else if ((int)ItemType.Bind_Vcoin == item_id)
            {
                return (int)PlayerAttrID.ID_Bind_VCoin;
            }
            else if ((int)ItemType.Unbind_Vcoin == item_id)
            {
                return (int)PlayerAttrID.ID_UNBIND_VCOIN;
            }
            return 0;
        }

        SkillModelData skillModelData
        {
            get { return ModelLayer.Instance.skillModelData; }
        }
        HeroModel heroModel
        {
            get { return ModelLayer.Instance.heroModel; }
        }
        public BagModelData bagModel
        {
            get 
            {
                // Fetched from ModelLayer when null and reused after that.
                if (m_bagModel == null)
                    m_bagModel = ModelLayer.Instance.bagModel;
                return m_bagModel; 
            }
        }
        public SystemOpenModel sysOpenModel
        {
            get
            {
                if (m_systemOpenModel == null)
                    m_systemOpenModel = ModelLayer.Instance.systemOpenModel;
                return m_systemOpenModel;
            }
        }

        public void SetCurAccountInfo(string curUID)
        {
            // An unknown UID leaves the current account unchanged.
            for (int i = 0; i < accountList.Count; ++i)
            {
                if (accountList[i].strUID == curUID)
                {
                    m_curAccountInfo = accountList[i];
                    break;
                }
            }
        }

        public void DeleteCurAccount()
        {
            m_curAccountInfo = null;
        }

        public AccountInfo GetCurAccountInfo()
        {
            // With no current account, the first saved one becomes current.
            if (m_curAccountInfo == null && accountList.Count > 0)
            {
                m_curAccountInfo = accountList[0];
            }

            return m_curAccountInfo;
        }
        public AccountInfo GetAccountInfo(string uid)
        {
            for (int i = 0; i < accountList.Count; ++i)
            {
                if (accountList[i].strUID == uid)
                {
                    return accountList[i];
                }
            }

            return null;
        }
        /// <summary>
        /// 得到Ixvovel Passport Account
        /// </summary>
        /// <returns></returns>
        public string GetIxvovelPassportAccount()
        {
            // For third-party login the current account's fields are used; otherwise, or with no
            // account, the value comes from PlayerPrefs.
            if (HttpServer.thirdPlatformLogin)
            {
                AccountInfo accountInfo = GetCurAccountInfo();
                if (accountInfo != null)
                {
                    return accountInfo.strAccount;
                }
            }

            return PlayerPrefs.GetString("Account");
        }
        /// <summary>
        /// 得到Ixvovel Passport Password
        /// </summary>
        /// <returns></returns>
        public string GetIxvovelPassportPassword()
        {
            if (HttpServer.thirdPlatformLogin)
            {
                AccountInfo accountInfo = GetCurAccountInfo();
                if (accountInfo != null)
                {
                    return accountInfo.strPassword;
                }
            }

            return PlayerPrefs.GetString("Pass");
        }

        public void ParseAccountInfoFromServer(object _data)
        {
            if (_data == null)
                return;

            AccountItem accountItem = (AccountItem)_data;
            // error_code -1 only logs; any other code appends a new entry without looking for an
            // existing UID.
            if (Convert.ToInt32(accountItem.error_code.ToString()) == -1)
            {
                UnityEngine.Debug.LogError("GetAccountInfoFromServer:" + accountItem.error_message);
            }
            else
            {
                AccountInfo accountInfo = new AccountInfo();
                accountInfo.strAccount = accountItem.account.ToString();
                accountInfo.strUID = accountItem.uid.ToString();
                accountInfo.strPassword = accountItem.password.ToString();
                // 偶尔出现nullpointer
                if (accountItem.mobile_phone == null)
                {
                    // A missing phone is stored as an empty string.
                    accountInfo.strPhoneNum = string.Empty;
                }
                else
                {
                    accountInfo.strPhoneNum = accountItem.mobile_phone.ToString();
                }

                accountInfo.strAccountType = accountItem.account_type.ToString();
                accountList.Add(accountInfo);
            }
        }

        public void ChangPassword(string uid, string newPassword)
        {
            // Only the first matching UID changes; nothing is written to PlayerPrefs here.
            for (int i = 0; i < accountList.Count; ++i)
            {
                if (accountList[i].strUID == uid)
                {
                    accountList[i].strPassword = newPassword;
                    break;
                }
            }
        }

        public void LoginSuccessAddAccount(string account, string pass, string uid, string phoneNum, string bGuest = "0", int isRealName = 0)
        {
            // Moves the account to the front, makes it current and clears the third-party login
            // flag.
            AddAccountToListFromServer(account, pass, uid, phoneNum, bGuest, isRealName);
            SetCurAccountInfo(uid);
            HttpServer.thirdPlatformLogin = false;
        }

        public void AddAccountToListFromServer(string strAccount, string password, string uid, string phoneNum, string bGuest = "0", int isRealNameAuth=0)
        {
            bool bExist = false;
            AccountInfo oldAccout = null;
            // An existing UID is taken out so it can be reinserted at the front with the new
            // values.
            for (int i = 0; i < accountList.Count; ++i)
            {
                if (uid == accountList[i].strUID)
                {
                    oldAccout = accountList[i];
                    accountList.Remove(oldAccout);
                    bExist = true;
                    break;
                }
            }

            // A new UID with three or more saved accounts first drops the last one: with A,B,C,
            // adding D gives D,A,B.
            if (!bExist && accountList.Count >= 3)
            {
                accountList.RemoveAt(accountList.Count - 1);
            }

            if (oldAccout == null)
            {
                oldAccout = new AccountInfo();
            }

            oldAccout.strAccount = strAccount;
            oldAccout.strPassword = password;
            oldAccout.strUID = uid;
            oldAccout.strPhoneNum = phoneNum;
            oldAccout.strAccountType = bGuest;
            oldAccout.isRealname = isRealNameAuth;
            accountList.Insert(0, oldAccout);
        }

        void ReadAccountData()
        {
            accountList.Clear();
            if (PlayerPrefs.HasKey("AllAccount_Pass"))
            {
                // Entries split on '|' and fields on ';'; the trailing '|' from WriteAccountData
                // leaves an empty last entry, which the length check skips.
                string[] strAccountInfos = PlayerPrefs.GetString("AllAccount_Pass").Split('|');
                for (int i = 0; i < strAccountInfos.Length; ++i)
                {
                    string[] strInfos = strAccountInfos[i].Split(';');
                    if (strInfos.Length >= 4 && !string.IsNullOrEmpty(strInfos[0]))
                    {
                        AccountInfo accountInfo = new AccountInfo();
                        accountInfo.strAccount = strInfos[0];
                        accountInfo.strPassword = strInfos[1];
                        accountInfo.strPhoneNum = strInfos[2];
                        accountInfo.strAccountType = strInfos[3];

                        accountList.Add(accountInfo);
                    }
                }
            }
        }

        public void WriteAccountData()
        {
            // 存格式为 account;pass;phone;type|account;pass;phone;type
            string value = string.Empty;
            for (int i = 0; i < accountList.Count; ++i)
            {
                // Every entry ends with '|', so the saved string always has a trailing separator.
                value += string.Format("{0};{1};{2};{3}|", accountList[i].strAccount, accountList[i].strPassword, accountList[i].strPhoneNum, accountList[i].strAccountType);
            }

            PlayerPrefs.SetString("AllAccount_Pass", value);
        }
        public void UpdateTeamMemberPingInfo(List<protocol.PingInfo> info)
        {
            if (info != null)
            {
                // A null list keeps the old table; otherwise it is rebuilt, and a user_id repeated
                // in the list makes Add throw.
                teamPlayersPingInfo.Clear();
                for (int i = 0; i < info.Count;i++)
                    teamPlayersPingInfo.Add(info[i].user_id, info[i].ping);
            }
        }
        public int GetTeamMemberPing(long user_id)
        {
            int ping = 0;
            // Unknown users read as 0 ping.
            teamPlayersPingInfo.TryGetValue(user_id, out ping);
            return ping;
        }

        RechargeEventData rechargeData
        {
            get { return ModelLayer.Instance.rechargeEvtData; }
        }
    }
}
