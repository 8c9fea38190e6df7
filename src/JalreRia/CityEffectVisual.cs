/*
 * Plays, tracks and clears visual effects for a city entity. PlayEffect either plays an effect at
 * once or queues it, and Update counts queued requests down by frame time until PlayDelayEffect
 * runs them. PlayDelayEffect builds the effect's init data from the request and the entity's
 * transform, asks the effect manager for the effect, sets its render layer, records it and may
 * start a camera swirl. Recorded effects turn when the entity changes facing, are re-parented by
 * ChangeParent, are hidden by DestroyEffect and leave the record when they report their own
 * destruction. Effects flagged to clear on animation or state end are stopped together by
 * OnEntityActionStateEnd.
 */
using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    public class CityEffectVisual : CityEntityComponent
    {
        /// <summary>
        /// Every effect the effect manager returned in PlayDelayEffect, kept until its OnDestory
        /// event removes it; FaceRight, ChangeParent and DestroyEffect walk this list.
        /// </summary>
        private List<LSEffect> lstAllEffect = new List<LSEffect>();
        /// <summary>
        /// Requests whose fTempDelayTime was above zero; Update subtracts frame time from each and
        /// plays the ones that reach zero or below.
        /// </summary>
        private List<EffectPlayParam> delayEffectList = new List<EffectPlayParam>();

        /// <summary>
        /// Effects flagged to clear on animation end or on state end; both flags put the effect
        /// here, and OnEntityActionStateEnd stops them all and empties the list.
        /// </summary>
        private List<LSEffect> lstClearWhileStateEnd = new List<LSEffect>();

        public delegate void Delegate_OnEffectActived(LSEffect effect, EffectPlayParam effectParam);

        /// <summary>
        /// Raised from PlayDelayEffect for each created effect, together with the request that
        /// produced it, after the effect is recorded and hooked to OnEffectDestory.
        /// </summary>
        public Delegate_OnEffectActived OnEffectActived;

        public override void Init(object obj)
        {
            base.Init(obj);
            // Subscribes to facing changes so recorded effects turn with the entity; Destroy
            // removes the same handler.
            if (Parent.Transform != null)
                Parent.Transform.OnFaceRightChange += FaceRight;
        }

        public override void Destroy()
        {
            base.Destroy();
            if (Parent.Transform != null)
                Parent.Transform.OnFaceRightChange -= FaceRight;
        }

        public void FaceRight(bool faceRight)
        {
            // Null entries are skipped; each live effect is told the new facing.
            for (int i = 0; i < lstAllEffect.Count; ++i)
            {
                if (lstAllEffect[i] is not null)
                {
                    lstAllEffect[i].FaceRight(faceRight);
                }
            }
        }
        /// <summary>
        /// 播特效
        /// </summary>
        /// <param name="effectPlayer">特效数据</param>
        /// <returns>返回特效</returns>
        public LSEffect PlayEffect(ref SEffectPlay effectPlayer)
        {
            // The ID "0" is rejected with an error naming the owner's template ID, and nothing is
            // played.
            if (effectPlayer.strEffectID == "0")
            {
                LSLog.LogError("Hero TemplateID:" + Parent.TemplateID);
                return null;
            }
            // Wraps the struct in a parameter object and hands it to the entity's effect visual,
            // so the null, empty-ID and delay rules of the other overload apply.
            EffectPlayParam param = new(effectPlayer);
            return Parent.EffectVisual.PlayEffect(param);
        }

        /// <summary>
        /// 特效
        /// </summary>
        /// <param name="effectParam"></param>
        /// <returns></returns>
        public LSEffect PlayEffect(EffectPlayParam effectParam)
        {
            // Null requests and empty IDs return null. A delay of zero or less plays now and
            // returns the effect; otherwise the request is queued and null is returned, so a
            // caller only sees a delayed effect through OnEffectActived.
            if (effectParam is not null && !string.IsNullOrEmpty(effectParam.strEffectID))
            {
                if (effectParam.fTempDelayTime <= 0)
                {
                    return PlayDelayEffect(effectParam);
                }

                delayEffectList.Add(effectParam);
            }
            return null;
        }

        private LSEffect PlayDelayEffect(EffectPlayParam effectParam)
        {
            if (!string.IsNullOrEmpty(effectParam.strEffectID))
            {
                // Starts from cleared init data; the follow fields are filled only when a follow
                // object is named, otherwise the effect gets no follow target.
                sEffectInit initData = sEffectInit.Clear;

                Transform trans = null;
                if (!string.IsNullOrEmpty(effectParam.strFollowObj))
                {
                    // Resolves the follow transform by flow type; when it is found, its world
                    // position becomes the start position, and RelatePos is kept as the offset
                    // either way.
                    trans = GetTargetByName(effectParam.flowType, effectParam.strFollowObj);
                    initData.flowType = effectParam.flowType;
                    initData.strFollowObj = effectParam.strFollowObj;
                    initData.bFollow = effectParam.bFollow;
                    initData.transFollowTarg = trans;
                    if (trans != null)
                        initData.vecPos = trans.position.ToLVector3();

                    initData.vecDeltaPos = effectParam.RelatePos;
                }

                initData.bAutoSwap = effectParam.bAutoSwap;
                initData.bSlowByAni = effectParam.bSlowByAni;
                initData.bNeedClearWhileAniEnd = effectParam.bNeedClearWhileAniEnd;
                initData.bNeedClearWhileStateEnd = effectParam.bNeedClearWhileStateEnd;
                initData.strAniName = effectParam.strAniName;

                initData.bFaceRight = Parent.Transform.FaceRight; // 保证创建的时候特效是方向正确的
                initData.bReversBone = Parent.Transform.ReversBone;
                // Effect scale is the entity's scale ratio times the main object's world Y scale,
                // e.g. ratio 1.5 with lossy Y 2 gives 3. Playback speed always starts at 1.
                initData.fScale = Parent.Transform.GetChangeScaleRatio() * Parent.Transform.MainObj.transform.lossyScale.y;
                initData.fSpeedScale = 1;
                initData.bNeedFaceRight = effectParam.bNeedFaceRight;

                LSEffect effect = AbstractVisual.EffectManager.Instance().ActiveEffect(effectParam.strEffectID, null, ref initData);
                // CheckLayer runs before the null test and handles a null or non-CEffectPlayer
                // result itself by logging an error.
                CheckLayer(effect as BattleVisual.CEffectPlayer);
                if (effect is null)
                {
                    return null;
                }
                // Recording and the destroy hook come before OnEffectActived, so handlers receive
                // an effect that is already tracked.
                lstAllEffect.Add(effect);
                effect.OnDestory += OnEffectDestory;

                if (OnEffectActived is not null)
                {
                    OnEffectActived(effect, effectParam);
                }

                if (effectParam.bNeedClearWhileStateEnd || effectParam.bNeedClearWhileAniEnd)
                {
                    lstClearWhileStateEnd.Add(effect);
                }

                // 震屏效果
                if ((effectParam.m_cameraSwirl is not null) && (effectParam.m_cameraSwirl.nCameraSwirlType > 0))
                {
                    // Only swirl types above zero trigger this. The offset's X is mirrored by
                    // facing, and facing right negates it: with entity X 5 and offset X 2, facing
                    // right gives 3 and facing left gives 7. Y and Z offsets are added unchanged.
                    var pos = Parent.Transform.MainTrans.position;
                    var num = (Parent.Transform.FaceRight ? (-1) : 1);
                    float ox = pos.x + (effectParam.m_cameraSwirl.vec3CameraSwirlPos.x * num);
                    LSSingleton<CameraManager>.Instance.DoCameraSwirlEffect(new LVector3(ox, pos.y + effectParam.m_cameraSwirl.vec3CameraSwirlPos.y, effectParam.m_cameraSwirl.vec3CameraSwirlPos.z + pos.z), effectParam.m_cameraSwirl.fCameraSwirlTime, effectParam.m_cameraSwirl.fCameraSwirlRadius);
                }

                return effect;
            }
            return null;
        }

        /// <summary>
        /// UI entities get only the UICharacter layer on the effect. Other entities get Character
        /// on the effect, and its _objEffect is also passed to SetLayer with that layer name.
        /// </summary>
        private void CheckLayer(BattleVisual.CEffectPlayer effect)
        {
            if (effect is null)
            {
                LSLog.LogErrorEmphasis("Effect Null : ");
                return;
            }
            if (Parent.IsUIEntity)
            {
                effect.SetLayer(LayerMask.NameToLayer("UICharacter"));
                return;
            }
            effect.SetLayer(LayerMask.NameToLayer("Character"));
            SetLayer(effect._objEffect, "Character", true);
        }
        public override void Update()
        {
            base.Update();
            // Frame time comes from UnityEngine.Time.deltaTime, so delays count down in seconds of
            // scaled game time.
            if ((delayEffectList is not null) && (delayEffectList.Count > 0))
            {

                for (int i = 0; i < delayEffectList.Count; ++i)
                {
                    delayEffectList[i].fTempDelayTime -= UnityEngine.Time.deltaTime;
                    // An expired request is played and removed in the same pass; the played effect
                    // is returned to no one but is tracked like any other.
                    if (delayEffectList[i].fTempDelayTime <= 0)
                    {
                        PlayDelayEffect(delayEffectList[i]);
                        delayEffectList.Remove(delayEffectList[i]);
                    }
                }
            }
        }

        public void ChangeParent()
        {
            // Looks up each recorded EffectPlayer's follow target again from the flow type and
            // follow name stored in its EffectInfo, and re-parents the effect only when that
            // lookup finds a transform.
            if (lstAllEffect is not null)
            {
                for (int i = 0; i < lstAllEffect.Count; ++i)
                {
                    if (lstAllEffect[i] is AbstractVisual.EffectPlayer)
                    {
                        AbstractVisual.EffectPlayer effect = (lstAllEffect[i] as AbstractVisual.EffectPlayer);
                        Transform trans = GetTargetByName(((effect as BattleVisual.CEffectPlayer).EffectInfo.flowType), ((effect as BattleVisual.CEffectPlayer).EffectInfo.strFollowObj));
                        if (trans != null)
                        {
                            lstAllEffect[i].SetParent(trans);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Flow_ModelTransform searches the model transform's hierarchy by name and retries once
        /// with "001" replaced by "01", so a point ending in 001 also matches one ending in 01.
        /// Flow_ModelBone asks the avatar. Any other flow type, or a missing ModelTrans, gives
        /// null.
        /// </summary>
        public Transform GetTargetByName(GameData.FlowType type, string strName)
        {
            if (type == GameData.FlowType.Flow_ModelTransform)
            {
                if (Parent.Transform.ModelTrans == null)
                {
                    LSLog.LogError("not find ModelTrans TemplateID:" + Parent.TemplateID);
                    return null;
                }
                Transform trans = FindModelEffectPoint(Parent.Transform.ModelTrans, strName);
                if (trans == null)
                {
                    strName = strName.Replace("001", "01");
                }
                return FindModelEffectPoint(Parent.Transform.ModelTrans, strName);
            }
            else if (type == GameData.FlowType.Flow_ModelBone)
            {

                return Parent.Avatar.GetChildByName(strName); ;
            }
            return null;
        }
        /// <summary>
        /// 特效销毁回调
        /// </summary>
        /// <param name="effect"></param>
        private void OnEffectDestory(LSEffect effect)
        {
            // Keeps the record limited to effects that still exist, so the loops over lstAllEffect
            // do not touch destroyed effects.
            lstAllEffect.Remove(effect);
        }

        /// <summary>
        /// Hides recorded CEffectPlayer effects with SetActive(false); they stay in every list, and
        /// other effect types are left as they are.
        /// </summary>
        public void DestroyEffect() /*角色销毁调用_停止播放需要的特效*/
        {
            if (lstAllEffect is not null)
            {
                for (int i = 0; i < lstAllEffect.Count; ++i)
                {
                    if (lstAllEffect[i] is BattleVisual.CEffectPlayer)
                    {
                        (lstAllEffect[i] as BattleVisual.CEffectPlayer).SetActive(false);
                    }
                }
            }
        }

        public void OnEntityActionStateEnd()
        {
            // Stop is called on every flagged effect, then the list is emptied so the next state
            // starts with none.
            for (int i = 0; i < lstClearWhileStateEnd.Count; ++i)
            {
                lstClearWhileStateEnd[i].Stop();
            }
            lstClearWhileStateEnd.Clear();
        }

        /// <summary>
        /// Checks all direct children first and only then recurses into each child in order. A
        /// shallower match therefore wins over a deeper one, and an earlier child's subtree is
        /// searched before its later siblings. The root itself is never compared, and null means no
        /// match.
        /// </summary>
        public Transform FindModelEffectPoint(Transform transform, string pointName)
        {
            for (int i = 0; i < transform.childCount; ++i)
            {
                if (transform.GetChild(i).name == pointName)
                {
                    return transform.GetChild(i);
                }
            }
            for (int i = 0; i < transform.childCount; ++i)
            {
                Transform value = FindModelEffectPoint(transform.GetChild(i), pointName);
                if (value != null)
                    return value;
            }

            return null;
        }
    }
}
