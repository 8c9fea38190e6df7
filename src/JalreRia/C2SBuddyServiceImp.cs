/*
 * Turns buddy server notifications into Messenger broadcasts and a model call. A buddy-info notice
 * carries one buddy, which is broadcast three times in order: wrapped in a one-element list, its
 * attributes on their own, and its skills in a one-element list. A camp-book notice runs the base
 * handler first and then notifies the camp-book data.
 */
using System;
using System.Collections.Generic;
using protocol;
using Global;

namespace JalreRia
{
    public class C2SBuddyServiceImp : protocol.C2SBuddyService
    {
		public override void BuddyInfoNtf(IRpcController controller, S2CBuddyInfoNtf request, Action<Void> done)
        {
            if (request != null)
            {
                List<BuddyInfo> data = new List<BuddyInfo>();
                data.Add(request.buddy);
                Messenger.Broadcast<List<BuddyInfo>>(DgMsgID.ON_SC_LOADBUDDYINFO, data);
                Messenger.Broadcast<BuddyAttribute>(DgMsgID.BUDDY_ATTR_RESPONSE, request.buddy.buddy_attrs);
                List<SkillDetailInfo> data1 = new List<SkillDetailInfo>();
                data1.Add(request.buddy.buddy_skills);
                Messenger.Broadcast<List<SkillDetailInfo>>(DgMsgID.ON_SC_SKILLRIGHTINFOS, data1);
            }
        }

        public override void CampBookNtf(IRpcController controller, S2CCampBookNtf request, Action<Void> done)
        {
            base.CampBookNtf(controller, request, done);
            campBookData.OnCampInfoNoticeNtf();
        }
        GameModel.CampBookData campBookData
        {
            get
            {
                return GameModel.ModelLayer.Instance.campBookData;
            }
        }
    }
}
