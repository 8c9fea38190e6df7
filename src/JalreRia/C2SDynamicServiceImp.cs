/*
 * Handles three server notifications: a dynamic-score response is rebroadcast unchanged, mythic
 * words are stored on the arcade model, and a team-copy count broadcasts the count and then the
 * player profile.
 */
using Global;
using protocol;
using System;

namespace JalreRia
{
    internal class C2SDynamicServiceImp : C2SDynamicService
    {

        public override void DynamicGetScoreNtf(IRpcController controller, C2SGetDynamicScoreResponse request, Action<Void> done)
        {
            Global.Messenger.Broadcast<protocol.C2SGetDynamicScoreResponse>(DgMsgID.DYNAMIC_SET_SINGLESCORE, request);
        }
        public override void MythicWordsNtf(IRpcController controller, S2CMythicWordNtf ntf, Action<Void> done)
        {
            if (ntf != null && ntf.mythic_words != null)
            {
                // Replaces the model's list reference outright; skipped when either the
                // notification or its mythic_words is null.
                GameModel.ModelLayer.Instance.arcadeModel.mythicWordList = ntf.mythic_words.mythic_word_infos;
            }
        }
        /// <summary>
        /// 英雄次数推送
        /// </summary>
        public override void TeamCopyCountNtf(IRpcController controller, S2CTeamCopyCountNtf ntf, Action<Void> done)
        {
            if (ntf != null)
            {
                Messenger.Broadcast<int>(DgMsgID.UPDATE_TEAM_COPYINFO, ntf.level_team_count);
                // Uses the same message ID as the activity service's reward change.
                Messenger.Broadcast<PlayerProfile>(DgMsgID.UPDATA_ACTIVITY_VIRUTAL, ntf.profile);
            }
        }

    }
}
