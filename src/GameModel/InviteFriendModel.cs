/*
 * Wraps the single InviteFriendData instance and decides whether binding and inviting are
 * available. The server response fills in the id, count, bind state and reward entries; the
 * availability checks combine the platform setting, the player's level and the system-open state.
 */
using System.Collections.Generic;
using GameData;
using protocol;
using Tableload;

namespace GameModel{
    public class InviteFriendModel : ModelData
    {
        private readonly InviteFriendData m_inviteFriendData;
        public InviteFriendModel(){
            m_inviteFriendData = new InviteFriendData();
        }

        public bool IsClose()
        {
            var plate = noticeData.GetCurrentCostPlatform();
            if (plate != null)
            {
                // The feature counts as closed when the platform setting marks it "1", and also
                // when there is no platform setting at all.
                return plate.close_invite_friend == "1";
            }
            return true;
        }

        public bool HasNotice()
        {
            return m_inviteFriendData.CanGet();
        }

        public void InitInviteFriendInfo(C2SInviteIDInfoResponse res){
            m_inviteFriendData.SetInviteFriendID(res.invite_id);
            m_inviteFriendData.inviteCount = res.invite_count;
            // Only a state of 1 counts as bound.
            m_inviteFriendData.isBind = res.invite_state == 1;
            InitInviteFriendInfo(res.invite_info_list);
        }

        public void InitInviteFriendInfo(List<BindInviteRewardInfo> serverInfo){
            m_inviteFriendData.InitInfo(serverInfo);
        }

        public InviteFriendData GetInviteFriendData(){
            return m_inviteFriendData;
        }

        public string GetInviteID(){
            return m_inviteFriendData.inviteID;
        }

        public bool IsCanBind(){
            // True while binding is still allowed: not yet bound and level at most
            // _nInviteBindCloseLv. Example: with a limit of 30, level 30 may still bind and level
            // 31 may not.
            var isClose = !m_inviteFriendData.isBind && !(curLv > miscData._nInviteBindCloseLv);
            return isClose && !IsClose() && systemOpen.IsSystemOpen(ENSystemID.em_SystemID_Addict_Friend_Rewards);
        }

        public bool IsCanInvite()
        {
            return systemOpen.IsSystemOpen(ENSystemID.em_SystemID_Addict_Friend) && !IsClose();
        }

        public void BindOk(){
            m_inviteFriendData.isBind = true;
        }

        private int curLv{
            get{
                return playerData.GetPlayerAttrInt(PlayerAttrID.PA_LEVEL);
            }
        }

        private PlayerModel playerData{
            get{
                return ModelLayer.Instance.playerModel;
            }
        }

        private MiscData miscData{
            get{
                return DataLayer.Instance.miscData;
            }
        }

        private SystemOpenModel systemOpen
        {
            get{
                return ModelLayer.Instance.systemOpenModel;
            }
        }

        private NoticeData _noticeData;

        private NoticeData noticeData
        {
            // Cached after first access.
            get { return _noticeData ?? (_noticeData = ModelLayer.Instance.noticeData); }
        }
    }
}
