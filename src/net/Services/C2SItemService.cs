/*
 * Sends the item requests (using items, the fashion card, fetching the gate, prop, jewelry,
 * fashion, accessory and wing lists, demon get, gate item activation, star and level upgrades,
 * combining items and putting a gate on battle), each by handing CallMethod a fixed method-name
 * string with the controller, the request and an optional done callback. The item lists can also
 * arrive unasked. Each list notice takes the same response type as the matching Get request, so
 * one handler shape can serve both paths. Every notice body only reports its own name to
 * OnNoticeNotHandled until a subclass overrides it.
 */
using System;
using net.Rpc;

namespace protocol
{
    /// <summary>
    /// Client stub of the C2SItemService service. A request method sends its request through RpcNet; the reply goes to the
    /// controller's callback, then to done. A notice method is a server push, overridden by the Imp registered on the gate.
    /// </summary>
    public class C2SItemService : RpcService
    {
        #region 请求
        /// <summary>
        /// done defaults to null, so a caller may send without a typed reply callback. The string
        /// literal, not the C# identifier, is the name CallMethod receives, and every request here
        /// keeps the two identical.
        /// </summary>
        public void UseItem(IRpcController controller, C2SItemUseRequest request, Action<C2SItemUseResponse> done = null)
        {
            CallMethod("UseItem", controller, request, done);
        }

        public void FashionCard(IRpcController controller, C2SFashionCardRequest request, Action<C2SFashionCardResponse> done = null)
        {
            CallMethod("FashionCard", controller, request, done);
        }

        /// <summary>
        /// The method is named GetGateItem, but its request and reply types are
        /// C2SGetGateInfoRequest and C2SGetGateInfoResponse. The same response type also arrives
        /// unasked through GateItemListNtf.
        /// </summary>
        public void GetGateItem(IRpcController controller, C2SGetGateInfoRequest request, Action<C2SGetGateInfoResponse> done = null)
        {
            CallMethod("GetGateItem", controller, request, done);
        }

        public void GetPropItem(IRpcController controller, C2SGetPropInfoRequest request, Action<C2SGetPropInfoResponse> done = null)
        {
            CallMethod("GetPropItem", controller, request, done);
        }

        public void GetJewelryItem(IRpcController controller, C2SGetJewelryInfoRequest request, Action<C2SGetJewelryInfoResponse> done = null)
        {
            CallMethod("GetJewelryItem", controller, request, done);
        }

        public void GetFashionItem(IRpcController controller, C2SGetFashionInfoRequest request, Action<C2SGetFashionInfoResponse> done = null)
        {
            CallMethod("GetFashionItem", controller, request, done);
        }

        public void DemonGet(IRpcController controller, C2SDemonGetRequest request, Action<C2SDemonGetResponse> done = null)
        {
            CallMethod("DemonGet", controller, request, done);
        }

        public void GetAccessoryItem(IRpcController controller, C2SGetAccessoryInfoRequest request, Action<C2SGetAccessoryInfoResponse> done = null)
        {
            CallMethod("GetAccessoryItem", controller, request, done);
        }

        public void GetWingItem(IRpcController controller, C2SGetWingInfoRequest request, Action<C2SGetWingInfoResponse> done = null)
        {
            CallMethod("GetWingItem", controller, request, done);
        }

        public void GateItemAct(IRpcController controller, C2SGateItemActRequest request, Action<C2SGateItemActResponse> done = null)
        {
            CallMethod("GateItemAct", controller, request, done);
        }

        /// <summary>
        /// The reply types of GateItemStarUp, GateItemLevelUp, GateItemEffLevelUp and
        /// GateItemActive carry the S2C prefix, unlike the C2S…Response replies of the other
        /// requests here. A done passed to them must take that S2C type.
        /// </summary>
        public void GateItemStarUp(IRpcController controller, C2SGateItemStarUpRequest request, Action<S2CGateItemStarUpResponse> done = null)
        {
            CallMethod("GateItemStarUp", controller, request, done);
        }

        public void GateItemLevelUp(IRpcController controller, C2SGateItemLevelUpRequest request, Action<S2CGateItemLevelUpResponse> done = null)
        {
            CallMethod("GateItemLevelUp", controller, request, done);
        }

        /// <summary>
        /// Sent as "CombieItem", spelled exactly like the method. The string must keep that
        /// spelling to stay equal to the method name.
        /// </summary>
        public void CombieItem(IRpcController controller, C2SItemCombieRequest request, Action<C2SItemCombieResponse> done = null)
        {
            CallMethod("CombieItem", controller, request, done);
        }

        public void GateItemEffLevelUp(IRpcController controller, C2SGateItemEffLevelUpRequest request, Action<S2CGateItemEffLevelUpResponse> done = null)
        {
            CallMethod("GateItemEffLevelUp", controller, request, done);
        }

        public void GateItemActive(IRpcController controller, C2SGateItemActiveRequest request, Action<S2CGateItemActiveResponse> done = null)
        {
            CallMethod("GateItemActive", controller, request, done);
        }

        public void PutGateOnBattle(IRpcController controller, C2SItemPutGateOnBattleRequest request, Action<C2SItemPutGateOnBattleResponse> done = null)
        {
            CallMethod("PutGateOnBattle", controller, request, done);
        }
        #endregion

        #region 推送
        /// <summary>
        /// The base body reads neither request nor done and never calls done. An override on a
        /// subclass is where the pushed gate list is consumed.
        /// </summary>
        public virtual void GateItemListNtf(IRpcController controller, C2SGetGateInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("GateItemListNtf");
        }

        public virtual void PropItemListNtf(IRpcController controller, C2SGetPropInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("PropItemListNtf");
        }

        public virtual void JewelryItemListNtf(IRpcController controller, C2SGetJewelryInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("JewelryItemListNtf");
        }

        public virtual void FashionItemListNtf(IRpcController controller, C2SGetFashionInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("FashionItemListNtf");
        }

        public virtual void AccessoryItemListNtf(IRpcController controller, C2SGetAccessoryInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("AccessoryItemListNtf");
        }

        public virtual void WingItemListNtf(IRpcController controller, C2SGetWingInfoResponse request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("WingItemListNtf");
        }

        /// <summary>
        /// Unlike the other notices here, this one carries an EquipInfo rather than a list
        /// response, and no request method in this class returns that type.
        /// </summary>
        public virtual void EquipDevelopNtf(IRpcController controller, EquipInfo request, Action<JalreRia.Void> done)
        {
            OnNoticeNotHandled("EquipDevelopNtf");
        }
        #endregion
    }
}
