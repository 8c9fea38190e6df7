/*
 * Exposes eighteen activity request methods and two server pushes on top of RpcService. Each
 * request forwards a fixed name string, the controller, the request and an optional reply callback
 * to CallMethod. Each push is virtual and falls back to OnNoticeNotHandled with its own name
 * unless a subclass overrides it. No fields are declared, so calls share no state in this class
 * and it imposes no order on them.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SActivityService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SActivityService : RpcService
    {
        #region 请求
        public void DirectBuyTableInfo(IRpcController controller, C2SDirectBuyTableInfoRequest request, Action<C2SDirectBuyTableInfoResponse> done = null)
        {
            // The literal passed to CallMethod is the name used, independent of the C# method
            // name. Keep the two in step by hand when renaming.
            CallMethod("DirectBuyTableInfo", controller, request, done);
        }

        public void DailyThewActivityInfo(IRpcController controller, C2SDailyThewActivityInfoRequest request, Action<C2SDailyThewActivityInfoResponse> done = null)
        {
            CallMethod("DailyThewActivityInfo", controller, request, done);
        }

        public void OpenServerFundInfo(IRpcController controller, C2SOpenServerFundInfoRequest request, Action<C2SOpenServerFundInfoResponse> done = null)
        {
            CallMethod("OpenServerFundInfo", controller, request, done);
        }

        public void GiftPackInfo(IRpcController controller, C2SGiftPackInfoRequest request, Action<C2SGiftPackInfoResponse> done = null)
        {
            CallMethod("GiftPackInfo", controller, request, done);
        }

        public void GiftSpecInfo(IRpcController controller, C2SGiftSpecInfoRequest request, Action<C2SGiftSpecInfoResponse> done = null)
        {
            CallMethod("GiftSpecInfo", controller, request, done);
        }

        public void MonthCardInfo(IRpcController controller, C2SMonthCardInfoRequest request, Action<C2SMonthCardInfoResponse> done = null)
        {
            CallMethod("MonthCardInfo", controller, request, done);
        }

        /// <summary>
        /// The request and reply types carry an Activity infix that both the method name and the
        /// name string lack. A search on the string will therefore not find these message types.
        /// </summary>
        public void LevelGiftInfo(IRpcController controller, C2SActivityLevelGiftInfoRequest request, Action<C2SActivityLevelGiftInfoResponse> done = null)
        {
            CallMethod("LevelGiftInfo", controller, request, done);
        }

        public void ResourceKeepInfo(IRpcController controller, C2SResourceKeepInfoRequest request, Action<C2SResourceKeepInfoResponse> done = null)
        {
            CallMethod("ResourceKeepInfo", controller, request, done);
        }

        public void FestivalActivityInfo(IRpcController controller, C2SFestivalActivityInfoRequest request, Action<C2SFestivalActivityInfoResponse> done = null)
        {
            CallMethod("FestivalActivityInfo", controller, request, done);
        }

        public void PlayPeriodActivityInfo(IRpcController controller, C2SPlayPeriodActivityInfoRequest request, Action<C2SPlayPeriodActivityInfoResponse> done = null)
        {
            CallMethod("PlayPeriodActivityInfo", controller, request, done);
        }

        public void ProductionActivityInfo(IRpcController controller, C2SProductionActivityInfoRequest request, Action<C2SProductionActivityInfoResponse> done = null)
        {
            CallMethod("ProductionActivityInfo", controller, request, done);
        }

        /// <summary>
        /// As with every request here, done is optional and defaults to null. Leaving it out still
        /// sends the request.
        /// </summary>
        public void VIPWealInfo(IRpcController controller, C2SVIPWealInfoRequest request, Action<C2SVIPWealInfoResponse> done = null)
        {
            CallMethod("VIPWealInfo", controller, request, done);
        }

        public void SlotMachineActivityInfo(IRpcController controller, C2SSlotMachineActivityInfoRequest request, Action<C2SSlotMachineActivityInfoResponse> done = null)
        {
            CallMethod("SlotMachineActivityInfo", controller, request, done);
        }

        /// <summary>
        /// The name string is LimitShare, while the message types are named
        /// C2SLimitShareActivityShareRequest and C2SLimitShareActivityShareResponse. Match on the
        /// types, not the string, when tracing this call.
        /// </summary>
        public void LimitShare(IRpcController controller, C2SLimitShareActivityShareRequest request, Action<C2SLimitShareActivityShareResponse> done = null)
        {
            CallMethod("LimitShare", controller, request, done);
        }

        /// <summary>
        /// This method and SharePromotionActivityInfo below both use the SharePromotionActivity
        /// message family. They differ only in the Reward and Info request and response types.
        /// </summary>
        public void SharePromotionActivityReward(IRpcController controller, C2SSharePromotionActivityRewardRequest request, Action<C2SSharePromotionActivityRewardResponse> done = null)
        {
            CallMethod("SharePromotionActivityReward", controller, request, done);
        }

        public void SharePromotionActivityInfo(IRpcController controller, C2SSharePromotionActivityInfoRequest request, Action<C2SSharePromotionActivityInfoResponse> done = null)
        {
            CallMethod("SharePromotionActivityInfo", controller, request, done);
        }

        /// <summary>
        /// ShareActivity sends C2SSharePromotionActivityRequest, the same promotion family as the
        /// two methods above. Its name string, however, does not mention promotion.
        /// </summary>
        public void ShareActivity(IRpcController controller, C2SSharePromotionActivityRequest request, Action<C2SSharePromotionActivityResponse> done = null)
        {
            CallMethod("ShareActivity", controller, request, done);
        }

        public void NewAdvanceRoutineActivityInfo(IRpcController controller, C2SNewAdvanceRoutineActivityInfoRequest request, Action<C2SNewAdvanceRoutineActivityInfoResponse> done = null)
        {
            CallMethod("NewAdvanceRoutineActivityInfo", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// A subclass overriding this virtual method replaces the OnNoticeNotHandled fallback. The
        /// override must keep this exact parameter list, and done is a callback taking
        /// JalreRia.Void that the base body never invokes.
        /// </summary>
        public virtual void ChangeRewardNtf(IRpcController controller, S2CChangeRewardNtf request, Action<JalreRia.Void> done)
        {
            // The base body reads neither controller nor request. It only reports the name string
            // as unhandled.
            OnNoticeNotHandled("ChangeRewardNtf");
        }

        /// <summary>
        /// The name string lacks the Ntf suffix that both the payload type
        /// S2COpenServerFundDirectBuyNtf and the other push carry. OnNoticeNotHandled therefore
        /// receives the method name exactly as written.
        /// </summary>
        public virtual void OpenServerFundDirectBuy(IRpcController controller, S2COpenServerFundDirectBuyNtf request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("OpenServerFundDirectBuy");
        }
        #endregion
    }
}
