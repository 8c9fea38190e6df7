/*
 * Static entry points send item-server RPCs for copy items. They cover putting items into a battle
 * matrix, activating tryouts, level-up, star-up, talent upgrades, combining, using items and
 * toggling active state. Each nested sender builds a protocol request and hands it to an
 * RpcNet.stubItemS method with SetCallback(), and the reply comes back in its OnResponse override.
 * Most senders dispatch from their constructor, so a factory returns an object whose request is
 * already on its way. ItemUse's sender waits for an explicit Send(), and ActiveTryoutItem calls
 * Send itself. Replies write results into the bag or hero model, then broadcast messages so views
 * refresh.
 */
using System.Collections.Generic;
using GameData;
using GameModel;
using protocol;
using UnityEngine.Events;

namespace JalreRia
{
    /// <summary>
    /// Holds no state of its own; per-request state lives in the nested sender classes.
    /// </summary>
    public class CopyItemService : IMsgPipe
    {
        /// <summary>
        /// Sends one copy item's guid for the given matrix; the sender object is discarded because
        /// its constructor has already dispatched the request.
        /// </summary>
        public static void SyncCopyItemEquip(long guid, int matrixType)
        {
            new _C2SItemPutGateOnBattleRequest(guid, matrixType);
        }

        /// <summary>
        /// Same as the single-guid overload but sends every guid of the list in one request, in
        /// list order.
        /// </summary>
        public static void SyncCopyItemEquip(List<long> guidList, int matrixType)
        {
            new _C2SItemPutGateOnBattleRequest(guidList, matrixType);
        }

        /// <summary>
        /// Unlike most factories here, this sender does not dispatch on construction, so Send() is
        /// called explicitly.
        /// </summary>
        public static void ActiveTryoutItem(int itemID)
        {
            var req = new _C2SGateItemActRequest(itemID);
            req.Send();
        }

        /// <summary>
        /// The request carries no fields; the reply supplies the new base level, which the handler
        /// stores.
        /// </summary>
        public static _C2SGateItemLevelUpRequest LevelUp()
        {
            return new _C2SGateItemLevelUpRequest();
        }

        /// <summary>
        /// tempID becomes item_template_id; the returned sender has already sent the request.
        /// </summary>
        public static _C2SGateItemStarUpRequest StarUp(int tempID)
        {
            return new _C2SGateItemStarUpRequest(tempID);
        }

        /// <summary>
        /// copyItemID fills item_template_id and talentID fills eff_template_id of the request.
        /// </summary>
        public static _C2SGateItemEffLevelUpRequest TalentLevelUp(int copyItemID, int talentID)
        {
            return new _C2SGateItemEffLevelUpRequest(copyItemID, talentID);
        }

        /// <summary>
        /// Always combines a count of one at zero diamond cost, as fixed in the sender constructor.
        /// </summary>
        public static _C2SItemCombieRequest Combie(int itemID)
        {
            return new _C2SItemCombieRequest(itemID);
        }

        /// <summary>
        /// Returns an unsent sender; the caller must call Send() on it, or the request never
        /// reaches the server.
        /// </summary>
        public static _C2SItemUseRequest ItemUse(ItemData data, long count)
        {
            return new _C2SItemUseRequest(data, count);
        }

        /// <summary>
        /// The reply stores the item's new state and base exp, then announces the change with the
        /// item's template id.
        /// </summary>
        public static _C2SGateItemActiveRequest ChangeState(int id)
        {
            return new _C2SGateItemActiveRequest(id);
        }

        #region inner class

        /// <summary>
        /// Unlike the RpcSenderSimple senders below, this one passes its built request to the base
        /// Send(req) and names the stub method through GetSendAction.
        /// </summary>
        public class _C2SItemPutGateOnBattleRequest : RpcSenderBase<C2SItemPutGateOnBattleRequest,
            C2SItemPutGateOnBattleResponse>
        {
            public _C2SItemPutGateOnBattleRequest(long guid, int matrixType)
            {
                var req = new C2SItemPutGateOnBattleRequest();
                req.matrix_type = matrixType;
                req.gate_list.Add(guid);
                Send(req);
            }

            public _C2SItemPutGateOnBattleRequest(List<long> guidList, int matrixType)
            {
                var req = new C2SItemPutGateOnBattleRequest();
                req.matrix_type = matrixType;
                // The count is read once before copying; the list must not be null, and an empty
                // list sends a request with an empty gate_list.
                int count = guidList.Count;
                for (int i = 0; i < count; i++)
                {
                    req.gate_list.Add(guidList[i]);
                }

                Send(req);
            }

            protected override SendDelegate GetSendAction()
            {
                return RpcNet.stubItemS.PutGateOnBattle;
            }

            /// <summary>
            /// The reply's matrix is applied with the matrix_type read back from the echoed
            /// request, so the hero model updates the matrix that was asked for.
            /// </summary>
            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                var req = request as C2SItemPutGateOnBattleRequest;
                var res = response as C2SItemPutGateOnBattleResponse;

                ModelLayer.Instance.heroModel.UpdateData(res.matrix, req.matrix_type);

                // Base handling runs after the hero model update and before the broadcasts, so
                // CopyItemUpdate listeners read the new matrix.
                base.OnResponse(res);
                Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);

                Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
            }
        }

        public class _C2SGateItemActRequest : RpcSenderSimple
        {
            private protocol.C2SGateItemActRequest req;

            private BagModelData m_bagModel;
            private ItemTryoutData m_tryoutData;

            /// <summary>
            /// The bag model is captured at construction and reused when the reply arrives.
            /// </summary>
            public _C2SGateItemActRequest(int template_id)
            {
                m_bagModel = ModelLayer.Instance.bagModel;
                req = new protocol.C2SGateItemActRequest();
                req.template_id = template_id;
            }

            public override void Send()
            {
                // The stub call comes before base.Send(); SetCallback() routes the reply to
                // OnResponse.
                RpcNet.stubItemS.GateItemAct(SetCallback(), req, null);
                base.Send();
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                var req = request as C2SGateItemActRequest;
                var res = response as C2SGateItemActResponse;
                if (res != null)
                {
                    // When is_all_convert equals 1, only the decompose-all prompt is shown;
                    // otherwise the tryout tip path runs. Both paths then refresh the profile and
                    // the gate data.
                    if (res.is_all_convert == 1)
                    {
                        UnityAction a = () =>
                        {
                            Global.Messenger.Broadcast(DgMsgID.ShowPromptFromLua, "UGUI_Prompt_TipsCtrl",
                                PromptData.GetPrompt("CopyItemDecomposeAllTip"));
                        };
                        // Outside the lobby the prompt is queued through
                        // DelayAddCallBack2StateUpdate instead of being shown at once; in the
                        // lobby it runs immediately.
                        if (!WorldManager.Instance().IsInLobby())
                        {
                            Global.Messenger.Broadcast(DgMsgID.DelayAddCallBack2StateUpdate, a, true);
                        }
                        else
                        {
                            a.Invoke();
                        }
                    }
                    else
                    {
                        // The template id is read from the echoed request because the tip lookup
                        // is keyed by it.
                        if (req != null)
                        {
                            OnTryoutItemUseOK(req.template_id);
                        }
                    }

                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);

                    // Gate info is stored before CopyItemUpdate is broadcast so listeners read the
                    // updated bag.
                    m_bagModel.UpdateGateItemData(res.gate_info);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);
                }

                // Runs even when the reply is not a C2SGateItemActResponse, so base handling
                // always happens.
                base.OnResponse(request, response);
            }

            /// <summary>
            /// Picks a tip for a used tryout item. Example: if the original copy item exists and
            /// IsTryout() is false but IsHas() is true, the CopyItemGotTryout prompt is used; if
            /// IsTryout() is true, ownedTip; otherwise activeTip. A tryout id with no data shows
            /// nothing.
            /// </summary>
            public void OnTryoutItemUseOK(int tryoutItemID)
            {
                TryoutData tryoutData = DataLayer.Instance.itemTryoutData.GetTryoutData(tryoutItemID);
                if (tryoutData != null)
                {
                    string tip;
                    UICopyItem original = ModelLayer.Instance.bagModel.GetCopyItem(tryoutData.originID);
                    // With no original copy item the active tip is broadcast right away, without
                    // the lobby check used in the other branch.
                    if (original == null)
                    {
                        Global.Messenger.Broadcast(DgMsgID.ShowPromptFromLua, "UGUI_Prompt_TipsCtrl",
                            tryoutData.activeTip);
                    }
                    else
                    {
                        if (original.IsTryout())
                        {
                            tip = tryoutData.ownedTip;
                        }
                        else
                        {
                            tip = original.IsHas() ? PromptData.GetPrompt("CopyItemGotTryout") : tryoutData.activeTip;
                        }

                        // The lambda captures tip, which every branch above assigns before this
                        // point.
                        UnityAction a = () => { Global.Messenger.Broadcast(DgMsgID.ShowPromptFromLua, "UGUI_Prompt_TipsCtrl", tip); };
                        if (!WorldManager.Instance().IsInLobby())
                        {
                            Global.Messenger.Broadcast(DgMsgID.DelayAddCallBack2StateUpdate, a, true);
                        }
                        else
                        {
                            a.Invoke();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Star-up sender; the request is dispatched from the constructor.
        /// </summary>
        public class _C2SGateItemStarUpRequest : RpcSenderSimple
        {
            public _C2SGateItemStarUpRequest(int templateID)
            {
                var req = new C2SGateItemStarUpRequest();
                req.item_template_id = templateID;
                RpcNet.stubItemS.GateItemStarUp(SetCallback(), req, null);
            }

            private BagModelData _bagModel;

            /// <summary>
            /// The bag model is fetched from ModelLayer on first access and cached for later
            /// replies.
            /// </summary>
            private BagModelData bagModel
            {
                get
                {
                    if (_bagModel == null) _bagModel = ModelLayer.Instance.bagModel;
                    return _bagModel;
                }
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                // Base handling runs first, then the new star level and base exp from the reply
                // are stored before the update broadcasts.
                base.OnResponse(request, response);
                var res = response as S2CGateItemStarUpResponse;
                if (res != null)
                {
                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
                    bagModel.SetStarLv(res.item_template_id, res.new_star);
                    bagModel.SetBaseLvExp(res.exp);

                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemStarUp);
                    
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdateBase);
                    // The upgrade sound plays only when the reply has the expected type.
                    AudioManager.Instance.PlayAudioByID("RAB_ui_daojushengji");
                }
            }
        }

        /// <summary>
        /// Level-up sender with an empty request, dispatched from the constructor.
        /// </summary>
        public class _C2SGateItemLevelUpRequest : RpcSenderSimple
        {
            public _C2SGateItemLevelUpRequest()
            {
                var req = new C2SGateItemLevelUpRequest();
                RpcNet.stubItemS.GateItemLevelUp(SetCallback(), req, null);
            }

            private CopyItemDevModel _devModel;

            private CopyItemDevModel devModel
            {
                get
                {
                    if (_devModel == null)
                    {
                        _devModel = ModelLayer.Instance.CopyItemDevModel;
                    }

                    return _devModel;
                }
            }

            private BagModelData _bagModel;

            private BagModelData bagModel
            {
                get
                {
                    if (_bagModel == null) _bagModel = ModelLayer.Instance.bagModel;
                    return _bagModel;
                }
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                base.OnResponse(request, response);
                var res = response as S2CGateItemLevelUpResponse;
                if (res != null)
                {
                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
                    // Only the base level is stored. Unlike star-up, this reply refreshes views
                    // through CopyItemUpdateView rather than CopyItemUpdateBase.
                    bagModel.SetBaseLevel(res.new_lvl);

                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemLevelUp);
                    
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdateView);
                    AudioManager.Instance.PlayAudioByID("RAB_ui_daojushengji");
                }
            }
        }

        public class _C2SItemCombieRequest : RpcSenderSimple
        {
            /// <summary>
            /// Only the template id varies; count is fixed at 1 and cost_diamond at 0.
            /// </summary>
            public _C2SItemCombieRequest(int itemID)
            {
                var req = new C2SItemCombieRequest();
                req.template_id = itemID;
                req.cost_diamond = 0;
                req.count = 1;
                RpcNet.stubItemS.CombieItem(SetCallback(), req, null);
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                base.OnResponse(request, response);
                var res = response as C2SItemCombieResponse;
                if (res != null)
                {
                    ModelLayer.Instance.bagModel.SetBaseLvExp(res.exp);
                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdateBase);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);
                    // The template id comes from the echoed request and is handed to
                    // CopyItemOnCombie listeners as their argument.
                    var r = request as C2SItemCombieRequest;
                    if (r != null)
                    {
                        Global.Messenger.Broadcast(DgMsgID.CopyItemOnCombie, r.template_id);
                    }
                }
            }
        }

        public class _C2SGateItemEffLevelUpRequest : RpcSenderSimple
        {
            /// <summary>
            /// Talent upgrade sender, dispatched from the constructor.
            /// </summary>
            public _C2SGateItemEffLevelUpRequest(int tempID, int effectID)
            {
                var req = new C2SGateItemEffLevelUpRequest();
                req.item_template_id = tempID;
                req.eff_template_id = effectID;
                RpcNet.stubItemS.GateItemEffLevelUp(SetCallback(), req, null);
            }


            private BagModelData _bagModel;

            private BagModelData bagModel
            {
                get
                {
                    if (_bagModel == null) _bagModel = ModelLayer.Instance.bagModel;
                    return _bagModel;
                }
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                base.OnResponse(request, response);
                var res = response as S2CGateItemEffLevelUpResponse;
                if (res != null)
                {
                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
                    // The talent level is keyed by both the item and the talent template ids taken
                    // from the reply.
                    bagModel.SetTalentLv(res.item_template_id, res.eff_template_id, res.new_lvl);

                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);

                    Global.Messenger.Broadcast(DgMsgID.CopyItemTalentLevelUp);
                    // The talent's template id is passed to listeners of the animation message.
                    Global.Messenger.Broadcast(DgMsgID.CopyItemTalentLevelUpAni, res.eff_template_id);
                    
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdateView);
                    AudioManager.Instance.PlayAudioByID("RAB_ui_daojushengji");
                }
            }
        }

        public class _C2SItemUseRequest : RpcSenderSimple
        {
            private C2SItemUseRequest m_req;

            public _C2SItemUseRequest(ItemData data, long count)
            {
                m_req = new C2SItemUseRequest();
                m_req.item_guid = data.guid;
                // count is narrowed from long to int; in an unchecked context, values outside the
                // int range wrap.
                m_req.count = (int)count;
                m_req.template_id = data.m_nItemID;
            }

            public override void Send()
            {
                // Here base.Send() runs before the stub call, the reverse of the order in the
                // tryout activation sender.
                base.Send();
                RpcNet.stubItemS.UseItem(SetCallback(), m_req, null);
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                base.OnResponse(request, response);
                var res = response as C2SItemUseResponse;
                if (res != null)
                {
                    // The profile is read from the nested playerlevelchange field, not from a
                    // top-level profile as in the other replies.
                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.playerlevelchange.profile);
                    Global.Messenger.Broadcast(DgMsgID.AddPrizeShowItems, res.prize_show_item);
                }
            }
        }

        public class _C2SGateItemActiveRequest : RpcSenderSimple
        {
            public _C2SGateItemActiveRequest(int tempID)
            {
                var req = new C2SGateItemActiveRequest();
                req.item_template_id = tempID;
                RpcNet.stubItemS.GateItemActive(SetCallback(), req, null);
            }


            private BagModelData _bagModel;

            private BagModelData bagModel
            {
                get
                {
                    if (_bagModel == null) _bagModel = ModelLayer.Instance.bagModel;
                    return _bagModel;
                }
            }

            protected override void OnResponse(ProtoBuf.IExtensible request, ProtoBuf.IExtensible response)
            {
                base.OnResponse(request, response);
                var res = response as S2CGateItemActiveResponse;
                if (res != null)
                {
                    // The new state and base exp are stored before the broadcasts so listeners see
                    // them.
                    bagModel.SetNewState(res.item_template_id);
                    bagModel.SetBaseLvExp(res.exp);

                    Global.Messenger.Broadcast(DgMsgID.RefeshPlayerProfile, res.profile);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdateBase);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemUpdate);
                    Global.Messenger.Broadcast(DgMsgID.CopyItemActiveChanged, res.item_template_id);
                }
            }
        }

        #endregion
    }
}
