/*
 * Holds the invite-a-friend state: the bind flag, the invite count, the player's invite id and one
 * InviteFriendInfo per server reward entry. InitInfo rebuilds that list, pairing each server entry
 * with its achievement table row by achievement id. CanGet reports whether any entry still has
 * draws to claim, and InviteFriendInfo orders entries by claim state before id.
 */
using System;
using System.Collections.Generic;
using GameData;
using protocol;
using Tableload;

namespace GameModel{
    public class InviteFriendData{
        public bool isBind;
        public int inviteCount;
        public string inviteID { get; private set; }

        public List<InviteFriendInfo> infos;
        public InviteFriendData(){
            infos = new List<InviteFriendInfo>();
        }

        public void SetInviteFriendID(string id){
            inviteID = id;
        }

        public void InitInfo(List<BindInviteRewardInfo> serverInfo){
            infos.Clear();
            for (int i = 0; i < serverInfo.Count; i++){
                var info = serverInfo[i];
                // Null when the id is missing from the table; the info then keeps a default id, an
                // empty title and times of 0, but still takes the server counts.
                var tbl = GetTbl(info.achievement_id);
                var inviteInfo = new InviteFriendInfo(info, tbl);
                infos.Add(inviteInfo);
            }
        }

        private StrucCTblInviteAchievement GetTbl(int id){
            var dict = tablemgr.Instance.g_oTblInviteAchievement.m_hTblInviteAchievement;
            if(dict.ContainsKey(id))
                return dict[id];
            return null;
        }

        public int GetCount(){
            if(infos != null) {
                return infos.Count;
            }
            return 0;
        }

        public bool CanGet(){
            for (int i = 0; i < infos.Count; i++){
                var info = infos[i];
                if (info.CanGet()){
                    return true;
                }
            }

            return false;
        }

        public class InviteFriendInfo : IComparer<InviteFriendInfo> , IComparable{
            public int id;
            public string title = "";
            private string m_desString = "";
            public List<ItemData> rewards;
            public int times;
            public int alreadyTimes;
            public int canRewardTimes;
            /// <summary>
            /// Claimable while the server reports at least one draw available; IsOver compares the
            /// draws done with the table's required times.
            /// </summary>
            public bool CanGet(){
                return canRewardTimes > 0;
            }

            public bool IsOver(){
                return alreadyTimes >= times;
            }

            public InviteFriendInfo(BindInviteRewardInfo info, StrucCTblInviteAchievement tbl){
                rewards = new List<ItemData>();
                ParseTbl(tbl);
                SetInfo(info);
            }

            public void ParseTbl(StrucCTblInviteAchievement tbl){
                rewards.Clear();
                if (tbl == null) return;
                
                id = tbl.m_nID;
                title = tbl.m_strName;
                var db = DataLayer.Instance;
                var ld = db.languageData;
                // The description is a format string: GetDescription fills {0} with alreadyTimes
                // and {1} with times.
                m_desString = ld.AppendString( tbl.m_strDescription);
                times = tbl.m_nTimes;
                rewards = ItemData.UnpackItemDatas(tbl.m_strPrize);
            }

            public void SetInfo(BindInviteRewardInfo info){
                alreadyTimes = info.draw_count;
                canRewardTimes = info.can_draw_count;
            }

            public string GetDescription(){
                var desc = string.Format(m_desString, alreadyTimes, times);
                return desc;
            }

            public int Compare(InviteFriendInfo x, InviteFriendInfo y){
                // A null y returns -1, which places the non-null x first. The CanGet rule is added
                // before the id rule, so id only decides between entries with the same claim
                // state.
                if (y == null) return -1;
                var sorter = new Sorter();
                sorter.AddSortRule(x.CanGet(), y.CanGet(), true);
                sorter.AddSortRule(x.id, y.id);
                return sorter.DoSort();
            }

            public int CompareTo(object obj){
                // An obj that is not an InviteFriendInfo becomes null and so compares as -1.
                return Compare(this, obj as InviteFriendInfo);
            }
        }
    }
}
