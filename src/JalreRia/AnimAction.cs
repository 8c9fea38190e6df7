/*
 * Runs the per-frame animation, movement and hit reactions of a battle entity, using state that
 * Init fetches from the entity's components and template. Each frame, Update runs the shake and
 * slow-motion timers. It then sets animator speed from three multipliers, detects when the current
 * clip has finished, and integrates gravity, sliding and collision-limited movement. Incoming
 * attacks pass through BeAttack_Common, which gates and turns the entity, and then BeAttack, which
 * maps the hit name through buff, bounce, air, lay or ground tables and enters the matching
 * sub-state. ActiveEffect registers spawned effects in lists that OnAnimateEnd and Destroy later
 * use to clear them.
 */
using UnityEngine;
using GameData;
using AbstractVisual;
using System;
using LSMessenger = global::LSMessenger;
using BattleLogic;
using System.Collections.Generic;
using VisualExtension = global::VisualExtension;
using XplCommon = GameData.XplCommon;

namespace JalreRia
{
    public class AnimAction : Action
    {
        /// <summary>
        /// Animator driven by clip names and by speed changes; most methods here assume it has been
        /// assigned before they run.
        /// </summary>
        protected Animator m_aniModle = null;
        protected Animator m_aniBox = null;
        /// <summary>
        /// The three speed fields are multiplied together into animator speed. With base 1, slow
        /// 0.2 and scale 1.5, clips play at 0.3.
        /// </summary>
        protected float m_fSpeed = 1.0f;
        protected float m_fSlowSpeed = 1.0f;
        protected float m_fScaleSpeed = 1.0f;
        protected bool m_bKeepSlowDown = false;
        /// <summary>
        /// Clip that CheckAnimateEnd expects to be playing; a null or empty value turns off end
        /// detection.
        /// </summary>
        protected string m_strModleAniName = null;
        protected bool m_bCheckPlay = false;
        /// <summary>
        /// Air stay holds vertical velocity at zero until m_fAirStayTime runs out; the lock flag
        /// also freezes position during the stay.
        /// </summary>
        protected bool m_bAirStay = false;
        protected float m_fAirStayTime = 0;
        protected bool m_bLockPosition = false;
        protected bool m_bIsCheckCanGo = true;
        protected BornParam m_bornParam = null;
        protected float m_fBornDelay = 1.0f;
        protected bool m_bStarteBorn = false;
        protected bool m_bActiveBorn = false;
        /// <summary>
        /// Scaled time that has built up inside the expected clip; it is compared with the clip
        /// length to detect the end.
        /// </summary>
        protected float m_fDuration = 0.0f;
        /// <summary>
        /// Set each movement step from the collision test: X gates the x axis and Y gates the z
        /// axis; height is never gated.
        /// </summary>
        protected bool m_bCanGoX = false;
        protected bool m_bCanGoY = false;
        /// <summary>
        /// Position at the start of the last movement step, used to undo x movement and to detect
        /// whether the entity moved at all.
        /// </summary>
        protected Vector3 m_vecOldPos;
        protected Vector3 m_vecNextPos;

        private Dictionary<string, BattleEntityActing> m_dictActing = null;
        private Dictionary<string, BeHitActing> m_dictBeHitActing = null;

        /// <summary>
        /// Per-template tables that rename a hit action for the entity's current posture; Init
        /// copies the references from the template data.
        /// </summary>
        private Dictionary<string, string> m_dictHitMapGround = null;
        private Dictionary<string, string> m_dictHitMapAir = null;
        private Dictionary<string, string> m_dictHitMapLay = null;
        private Dictionary<string, string> m_dictHitMapBounce = null;
        private Dictionary<string, string> m_dictHitMapElement = null;
        /// <summary>
        /// Be-hit entry chosen by the last hit. DoHitAction keeps the earlier entry when the new
        /// name is not in the table.
        /// </summary>
        private BeHitActing m_curBeHitActing = null;


        public bool _bKeepSlowDown
        {
            set
            {
                m_bKeepSlowDown = value;
            }
        }

        /// <summary>
        /// The animation name is reset only before the first creation, so a re-Init keeps the clip
        /// being tracked. Init must run before Update, since it fetches the audio sources, the
        /// steady and god managers and the hit maps.
        /// </summary>
        public override void Init(System.Object obj)
        {
            if (!m_bCreated)
            {
                m_strModleAniName = null;
            }

            base.Init(obj);

            bEnable = false;

            m_audio = m_objMain.GetComponent<AudioSource>();
            // A separate AudioSource is added for voice, so voice and effect sounds do not cut
            // each other off on m_audio.
            m_audioVoice = m_objMain.AddComponent<AudioSource>();

            m_steady = m_trunk.GetComponent<SteadyManager>();
            m_god = m_trunk.GetComponent<GodManager>();

            if (obj != null)
            {
                // The argument must be an sEntityConstructionParam or the cast throws; a null
                // argument leaves all hit maps null, and each hit-map lookup then returns the name
                // unchanged.
                sEntityConstructionParam param = (sEntityConstructionParam)obj;
                EntityTplData dataCh = param.tpltData;
                m_dictHitMapGround = dataCh.dictGroundHitMap;
                m_dictHitMapAir = dataCh.dictAirHitMap;
                m_dictHitMapLay = dataCh.dictLayHitMap;
                m_dictHitMapBounce = dataCh.dictBounceHitMap;
                m_dictHitMapElement = dataCh.dictElementHitMap;
            }
        }

        public override void Destroy()
        {
            // Effects are cleared first; then every asset recorded for this object through
            // AddToUsedAssets, such as animator controllers from ResetAniCtrl, is released.
            ClearEffectData();
            AssetManager.UnloadAndRemoveUsedAsset(this);
        }

        /// <summary>
        /// The shake timer always runs. While a shake or slow frame is active, Update returns
        /// before base.Update, clip-end detection, movement and born handling, so the entity
        /// freezes in place while the animator still plays at its slowed speed. A halt skips
        /// everything except the shake timer and born handling.
        /// </summary>
        public override void Update()
        {
            UpdateShake();

            if (!IsHalt())
            {
                UpdateSlow();
                UpdateAnimate();
            }

            if (InShakeFrame() || InSlowFrame())
            {
                return;
            }

            if (!IsHalt())
            {
                base.Update();

                CheckAnimateEnd();
            }

            if (!IsHalt())
            {
                UpdatePosition();
            }
            UpdateBorn();

        }

        public void UpdateAnimate()
        {
            if (m_aniModle != null)
            {
                // Applied every frame so that a change to any one multiplier takes effect on the
                // next Update, including after SetHalt restores only the base speed.
                m_aniModle.speed = m_fSpeed * m_fSlowSpeed * m_fScaleSpeed;
            }

            if (m_aniBox != null)
            {
                m_aniBox.speed = m_fSpeed * m_fSlowSpeed * m_fScaleSpeed;
            }
        }

        public void UpdateShake()
        {
            if (InShakeFrame())
            {
                // The shake lasts m_fShakeFrame seconds of frame time; when it reaches zero the
                // shake state ends and the counter is clamped to zero.
                m_fShakeFrame -= Time.deltaTime;
                if (m_fShakeFrame <= 0)
                {
                    SetInShakeFrame(false);
                    m_fShakeFrame = 0;
                }
                else
                {
                    m_fShakeTemp -= Time.deltaTime;
                    if (m_fShakeTemp <= 0)
                    {
                        Vector3 vecPos = GetPos();
                        // Every m_fShakeFre seconds the offset flips sign, giving an alternating
                        // left/right value of the same size.
                        m_fShakeDis = -m_fShakeDis;
                        vecPos.x += m_fShakeDis;
                        vecPos = m_pickManager.FormatWalkBoundVec(vecPos);
                        bool bX = m_pickManager.PointBeBlocked(ref vecPos.x, ref vecPos.z);
                        m_fShakeTemp = m_fShakeFre;
                    }
                }
            }
        }

        public void OnResetSlowDown()
        {
            m_fSlowSpeed = 1.0f; //media为默认值
        }

        public override void SetSlowSpeed(float fValue)
        {
            m_fSlowSpeed = fValue;
        }

        public void UpdateSlow()
        {
            if (InSlowFrame())
            {
                // When the slow time runs out, the full slowdown count is raised, the slow factor
                // goes back to 1 and the effects are re-sped with only base and scale speed. With
                // speed 1 and scale 1.5, effects run at 1.5 again.
                m_fSlowDurate -= Time.deltaTime;
                if (m_fSlowDurate <= 0)
                {
                    IncreaseFullSlowDownCount();
                    SetInSlowFrame(false);
                    m_fSlowDurate = 0;
                    m_fSlowSpeed = 1.0f; //media为默认值
                    {
                        MakeEffectSlow(m_fSpeed * m_fScaleSpeed);
                    }
                }
            }
        }

        public virtual void UpdatePosition()
        {
            // Disabled entities do not move. Init clears bEnable, so movement starts only once it
            // is enabled again.
            if (!bEnable) return;
            // Outside an air stay, gravity is added every airborne frame. With gravity -9.81,
            // scale 2 and a 0.02 s frame, y velocity drops by about 0.39 per frame.
            if (InTheAir())
            {
                if (m_bAirStay)
                {
                    m_vecCurVel.y = 0;
                    m_fAirStayTime -= Time.deltaTime;
                    if (m_fAirStayTime <= 0)
                    {
                        m_fAirStayTime = 0;
                        m_bAirStay = false;
                        m_bLockPosition = false;
                    }

                    // A locked stay returns before any integration, so neither gravity, sliding
                    // nor position change until the stay time runs out.
                    if (m_bLockPosition) return;
                }
                else
                {
                    // update current velocity based on gravity
                    m_vecCurVel += Physics.gravity * m_fGravityScale * Time.deltaTime;
                }
            }

            // Sliding drag only reduces x velocity: vx += -vx * drag * dt. With vx 10, drag 5 and
            // dt 0.02, vx becomes 9. The slide stops and clears horizontal velocity when the
            // horizontal speed falls below 1 or the direction flips on either axis.
            if (m_bSliding)
            {
                Vector3 oldVec = m_vecCurVel;

                Vector2 vec2OldDir = Vector2.zero;
                vec2OldDir.x = m_vecCurVel.x;
                vec2OldDir.y = m_vecCurVel.z;
                vec2OldDir.Normalize();

                m_vecCurVel.x += (-oldVec.x) * m_slideDrag * Time.deltaTime;

                Vector2 vec2NewDir = Vector2.zero;
                vec2NewDir.x = m_vecCurVel.x;
                vec2NewDir.y = m_vecCurVel.z;
                float fLength = vec2NewDir.magnitude;
                vec2NewDir.Normalize();

                // A zero vector normalizes to zero, so an axis that had no speed gives a product
                // of 0 and never counts as a flip.
                if ((vec2OldDir.x * vec2NewDir.x < 0)
                    || (vec2OldDir.y * vec2NewDir.y < 0)
                    || fLength < 1)
                {
                    m_bSliding = false;
                    m_vecCurVel.x = 0;
                    m_vecCurVel.z = 0;

                }
            }

            // update position 
            m_vecPosition = m_mainTrans.position;
            // Stored before integration so that the x lock and the position-changed broadcast can
            // compare against it.
            m_vecOldPos = m_vecPosition;
            Vector3 vecSpeed = m_vecCurVel;

            //兼容2.5D跳转
            vecSpeed.x *= speedRadio;
            // The force-field velocity adds to this step only, and is cleared right after, so a
            // field must push again each frame to keep acting.
            m_vecNextPos = m_vecPosition + (vecSpeed + m_vecVelForceField) * Time.deltaTime;
            //重力场引起的速度
            m_vecVelForceField = Vector3.zero;

            // Nothing moved and the entity already sits at ground height, so the step is skipped
            // entirely, which also sends no broadcast.
            if (m_vecPosition == m_vecNextPos && m_vecNextPos.y == m_fGroundHeigh)
                return;

            //无视场景障碍
            m_bCanGoX = true;
            // Both axes are allowed by default. They are tested against scene bounds only when
            // checks are enabled and the trunk computes bounds; pushing the map blocks horizontal
            // movement completely.
            m_bCanGoY = true;
            if (m_bIsCheckCanGo && m_trunk.CaculateBound)
            {
                if (m_trunk._bIsPushMap) //推墙就算Jump向左方向也会移动
                {
                    m_bCanGoX = false;
                    m_bCanGoY = false;
                }
                else
                {
                    // The collision test may clamp the positions passed by reference and reports
                    // per axis whether the move is allowed.
                    m_pickManager.TestCanGo(ref m_vecPosition, ref m_vecNextPos, out m_bCanGoX, out m_bCanGoY);
                }
            }

            if (m_bCanGoX)
            {
                m_vecPosition.x = m_vecNextPos.x;
            }
            if (m_bCanGoY)
            {
                m_vecPosition.z = m_vecNextPos.z;
            }
            // Height is always taken from the next position, so blocking never stops a jump or a
            // fall.
            m_vecPosition.y = m_vecNextPos.y;

            //更新重力变化
            if (CalcuHeigh)
            {
                // Without height calculation the ground follows the entity's own y, so any
                // airborne entity with non-positive vertical velocity lands on the spot.
                m_fGroundHeigh = m_pickManager.CalculatePointHeigh(ref m_vecPosition);
            }
            else
            {
                m_fGroundHeigh = m_vecPosition.y;
            }

            if (!InTheAir())
            {
                // A grounded entity is snapped to ground height and loses vertical velocity, so it
                // follows terrain slopes.
                m_vecPosition.y = m_fGroundHeigh;
                m_vecCurVel.y = 0;
            }
            else if (m_vecCurVel.y <= 0 &&
                m_vecPosition.y <= m_fGroundHeigh)
            {
                // Landing needs a falling or zero vertical velocity and a position at or below the
                // ground. It clears the air flag, snaps to the ground, sends the on-ground message
                // and resets the gravity scale changed during the air phase.
                SetInTheAir(false);
                m_vecPosition.y = m_fGroundHeigh;
                m_stateMain.ProcessMsg((int)DgMsgID.MSG_ENTITY_ONGROUND);
                OnResetGravityScale();
            }

            if (bForcLock_XMove)
            {
                // The x lock is applied after collision and landing, so the entity can still move
                // in z and y.
                m_vecPosition.x = m_vecOldPos.x;
            }

            SetPos(m_vecPosition);

            // The broadcast fires only for a real move; the message id is passed both as the event
            // key and as the last argument.
            if (m_vecOldPos != m_vecPosition)
                Global.Messenger.Broadcast<System.Object, System.Object, DgMsgID>(DgMsgID.MSG_ENTITY_POS_CHANGED, m_vecPosition, Parent, DgMsgID.MSG_ENTITY_POS_CHANGED);
        }

        /// <summary>
        /// A null parameter does nothing. Otherwise end effects and the end sound are played before
        /// the entity is made visible again, the god flag is cleared, and the entity is placed.
        /// </summary>
        public override void OnDoFlash(FlashParam paramFlash, EntityBase assignTarget)
        {
            if (paramFlash == null)
                return;

            //结束特效
            for (int i = 0; i < paramFlash.listEndEff.Count; i++)
            {
                // Each listed end effect goes through ActiveSkillEffect, which in this class
                // returns null without spawning anything.
                ActiveSkillEffect(paramFlash.listEndEff[i]);
            }

            //结束音乐
            playAudioByID(paramFlash.strEndSound);

            m_trunk.SetRender(true);
            m_trunk.SetGod(false);

            //朝向和位置
            SetVanishEndPostionAndFace(paramFlash, assignTarget);

            // A flash that ends above the target's height leaves the entity airborne and starts a
            // 50-second air stay without a position lock. The time is set first, as SetAirStay
            // only starts a stay that has time left.
            if (paramFlash.vecRelatPos.y > 0)
            {
                SetInTheAir(true);
                SetAirStayTime(50);
                SetAirStay(true);
            }
        }

        private void SetVanishEndPostionAndFace(FlashParam paramFlash, EntityBase assignTarget)
        {
        }

        /// <summary>
        /// After DoBornAction arms it, the delay counts down and the born step becomes active once
        /// the delay drops below zero. With a 1.0 s delay at 0.02 s frames that takes 51 frames.
        /// </summary>
        public virtual void UpdateBorn()
        {
            if (m_bStarteBorn)
            {
                if (!m_bActiveBorn)
                {
                    m_fBornDelay -= Time.deltaTime;
                    if (m_fBornDelay < 0)
                    {
                        m_bActiveBorn = true;
                    }
                }
                if (m_bActiveBorn)
                {
                    if (m_bornParam.typeBorn == BornType.Order)
                    {
                    }
                    else if (m_bornParam.typeBorn == BornType.Chaos)
                    {
                        // A chaotic stand birth tries the walking clip and, if it cannot play,
                        // falls back to the walk sub-state.
                        if (m_bornParam.actBorn == BornAction.Stand)
                        {
                            if (!PlayAnimate("zoulu_01"))
                            {
                                m_stateMain.GotoSubState((int)EntityStateType.EST_Walk);
                            }
                        }
                    }

                    Vector3 vecFaceDir = Vector3.zero;
                    if (System.Math.Abs(vecFaceDir.x) < 0.02 && System.Math.Abs(vecFaceDir.z) < 0.02)
                    {
                        m_bStarteBorn = false;
                        m_bActiveBorn = false;
                        m_stateMain.GotoSubState((int)EntityStateType.EST_Walk);
                    }
                    else
                    {
                        vecFaceDir = vecFaceDir.normalized;
                        Vector3 vecMyVel = Vector3.zero;
                        vecMyVel.x = vecFaceDir.x * m_trunk.m_vecVelocity.x * 0.5f;
                        vecMyVel.z = vecFaceDir.z * m_trunk.m_vecVelocity.z * 0.5f;
                        SetVel(vecMyVel);
                    }
                }
            }
        }

        public override void ResetAniCtrl(string strName)
        {
            // The controller comes from the shared asset cache, and is recorded as used so that
            // Destroy releases it. A name not in the cache leaves the current controller in place.
            UnityEngine.Object obj = AssetManager.globalAssetManager.UseCachedObj(strName);
            if (obj != null)
            {
                AssetManager.AddToUsedAssets(this, strName);
                m_aniModle.runtimeAnimatorController = obj as RuntimeAnimatorController;
            }
        }

        void CheckPlay()
        {
        }

        /// <summary>
        /// Deactivates the effects that ActiveEffect registered under this clip name, then removes
        /// the key so a later end of the same clip finds nothing to clear.
        /// </summary>
        public void OnAnimateEnd(string strName)
        {
            if (m_dictNeedClearWhileAniEnd.ContainsKey(strName))
            {
                for (int nNumber = 0; nNumber < m_dictNeedClearWhileAniEnd[strName].Count; ++nNumber)
                {
                    m_dictNeedClearWhileAniEnd[strName][nNumber].SetActive(false);
                }
                m_dictNeedClearWhileAniEnd.Remove(strName);
            }
        }

        public override bool IsCurrentAnimatorName(string strAniName)
        {
            // Checks layer 0 only and requires the model animator to be set.
            return m_aniModle.GetCurrentAnimatorStateInfo(0).IsName(strAniName);
        }

        /// <summary>
        /// Detection works only while the model object is active in the hierarchy and a clip name
        /// is set.
        /// </summary>
        private void CheckAnimateEnd()
        {
            if (m_aniModle == null) return;

            if (m_aniModle.gameObject.activeInHierarchy)
            {
                AnimatorStateInfo info = m_aniModle.GetCurrentAnimatorStateInfo(0);

                if (String.IsNullOrEmpty(m_strModleAniName)) return;


                if (info.IsName(m_strModleAniName))
                {
                    // Time builds up scaled by animator speed, so slow motion delays the end. A
                    // 1.0 s clip at speed 0.5 needs about 2 s of frame time.
                    m_fDuration += Time.deltaTime * m_aniModle.speed;
                    if (m_fDuration >= info.length)
                    {
                        // On the end, attached effects are cleared first, then the steady manager,
                        // god manager and main state machine are told of the end in that order.
                        OnAnimateEnd(m_strModleAniName);
                        m_fDuration = 0;

                        if (m_steady != null)
                        {
                            m_steady.OnAnimationEnd(m_strModleAniName);
                        }

                        if (m_god != null)
                        {
                            m_god.OnAnimationEnd(m_strModleAniName);
                        }


                        if (m_stateMain != null)
                        {
                            m_stateMain.OnAnimateEnd(m_strModleAniName);
                        }
                    }
                }
                else
                {
                    try
                    {
                        // When the animator is in some other state, the expected clip is restarted
                        // from time 0. The built-up duration is not reset here, and a failed Play
                        // is only logged.
                        m_aniModle.Play(m_strModleAniName, 0, 0);
                    }
                    catch (System.Exception ex)
                    {
                        LSLog.LogError(ex.Message);
                    }
                }
            }
        }

        public override bool PlayAction(GameData.ExtActing action)
        {
            return false;
        }

        public void OnBounceWall()
        {
            // The wall bounce reacts only when the attribute and the local flag both say the
            // entity is airborne.
            if (m_trunk.GetAttrBool(GameData.AttrID.ATT_IN_AIR) && InTheAir())
            {
                DoHitAction("Bounce_wall", null);
                if (m_curBeHitActing != null)
                    SlowDown(m_curBeHitActing.nSlowFrame.Value, m_curBeHitActing.nAnimScale);
            }
        }

        public void OnSetTrappedForHelp(System.Object obj)
        {
            // START stops physical movement, halts animation and marks the trunk trapped; END
            // undoes the halt and the flag. Other context types are ignored.
            SAttrContext sAttr = (SAttrContext)obj;
            switch (sAttr.type)
            {
                case eAttrParType.START:
                    {
                        StopPhisycalTrans();
                        SetHalt(true);
                        m_trunk.SetInTrappedForHelp(true);
                        break;
                    }
                case eAttrParType.END:
                    {
                        SetHalt(false);
                        m_trunk.SetInTrappedForHelp(false);
                        break;
                    }
            }
        }


        public void OnFreezMov(System.Object obj)
        {
            SAttrContext sAttr = (SAttrContext)obj;
            switch (sAttr.type)
            {
                case eAttrParType.START:
                    {
                        // Freezing stops physical movement and halts animation until END arrives;
                        // movement is not restarted on END.
                        StopPhisycalTrans();
                        SetHalt(true);
                        break;
                    }
                case eAttrParType.END:
                    {
                        SetHalt(false);
                        break;
                    }
            }
        }

        public void OnDoHypnotism(System.Object obj)
        {
            SAttrContext sAttr = (SAttrContext)obj;
            switch (sAttr.type)
            {
                case eAttrParType.START:
                    {
                        // Confusion is sent downward with the buff id so handlers can tie it to
                        // the buff; the cure message carries no id.
                        ProcessMsg((int)DgMsgID.MSG_SET_CONFUSED, sAttr.nBuffID, MsgDispatchDir.Downward, null);
                        break;
                    }
                case eAttrParType.END:
                    {
                        ProcessMsg((int)DgMsgID.MSG_CURE_CONFUSED, MsgDispatchDir.Downward, null);
                        break;
                    }
            }
        }

        public void OnDoDizzyAction(System.Object obj)
        {
            SAttrContext sAttr = (SAttrContext)obj;
            switch (sAttr.type)
            {
                case eAttrParType.START:
                    {
                        // The dizzy hit action is skipped while the trunk is being attacked, but
                        // the dizzy flag is set either way. An END context is ignored here.
                        if (m_trunk != null && !m_trunk.IsbeAttatck())
                        {
                            StopPhisycalTrans();
                            DoDizzyAction();
                        }
                        InDizzy = true;
                        break;
                    }
            }
        }

        protected override void DoHitAction(string strAction, EntityBase enAttackOwer)
        {
            // A missing name or an unset table does nothing. An unknown name keeps the previous
            // entry, which is then replayed.
            if (strAction == null || m_dictBeHitActing == null) return;

            if (m_dictBeHitActing.ContainsKey(strAction))
            {
                m_curBeHitActing = m_dictBeHitActing[strAction];
            }

            if (m_curBeHitActing != null)
            {
                long nAttackOwerID = 0;
                if (enAttackOwer != null)
                    nAttackOwerID = enAttackOwer.NetID;
                // The attacker's network id is passed to the sub-state, and 0 when there is no
                // attacker.
                m_stateMain.GotoSubState((int)m_curBeHitActing.state, strAction, nAttackOwerID);

                if (m_curBeHitActing.bAutoSlide)
                    m_vecCurVel.x = FaceRight() ? m_curBeHitActing.nSpeedX.Divided : -m_curBeHitActing.nSpeedX.Divided;
                StartJump(m_curBeHitActing.nSpeedY.Divided);
            }
        }

        protected override bool DoAction(string strAction)
        {
            return false;
        }

        public void DoDizzyAction()
        {
            DoHitAction("Dizzy", null);
        }

        public void DoBornAction(BornParam param)
        {
            // Arms the birth; UpdateBorn then waits for the parameter's delay before acting.
            m_bStarteBorn = true;
            m_bornParam = param;
            m_fBornDelay = param.fDelayTime.Value;
        }

        public override BeHitActing GetBeHitActing(string strActing)
        {
            if (m_dictBeHitActing != null && m_dictBeHitActing.ContainsKey(strActing))
                return m_dictBeHitActing[strActing];
            else
                return null;
        }

        public override BattleEntityActing GetActiveActing(string strActing)
        {
            if (String.IsNullOrEmpty(strActing))
            {
                // An empty acting name is logged with the trunk's template id and gives null, like
                // an unknown name.
                Debug.LogError("no act buddyid:" + m_trunk.TemplateID);
                return null;
            }
            else if (m_dictActing != null && m_dictActing.ContainsKey(strActing))
                return m_dictActing[strActing];
            else
                return null;
        }

        public override void DoDead(DeadType type, EntityBase entity = null, bool bSync = true)
        {
            if (m_trunk == null)
                return;

            if (m_stateMain == null)
                return;

            // A remote entity ignores a synced death request; the non-short-circuit & gives the
            // same result for two bools.
            if (m_trunk.IsRemote & bSync)
                return;

            // Already-dead entities are skipped, so repeated death requests run the base death
            // only once.
            if (m_trunk.HasDead())
                return;

            base.DoDead(type, entity);
        }

        public override void StartDoAttract(Vector3 vecCentralPoint)
        {
        }

        public override void EndDoAttract()
        {
            if (m_stateMain != null)
            {
                if (m_trunk.GetAttrDouble(AttrID.ATT_HP) <= 0)
                { // 死亡后倒地期间 被引力波范围黑洞吸引后设定其death状态
                    DoDead(DeadType.DeathFromNormalKill);
                }
            }
        }

        /// <summary>
        /// The singleton is cast to CAudioManager and the sound plays on the main audio source;
        /// bCanBreak is passed through unchanged.
        /// </summary>
        public override void playAudioByID(string soundId, bool bCanBreak = true)
        {
            (LSSingleton<AudioManager>.Instance as CAudioManager).PlayAudioByID(soundId, m_audio, bCanBreak);
        }

        public override void StartSliding()
        {
        }



        public override void StartSliding(float fSlidePower)
        {
            // Starts a slide with the given drag and keeps the current velocity.
            m_bSliding = true;
            m_slideDrag = fSlidePower;

        }

        public override void StartSliding(float fSlidePower, float fSpeed, float fSpeedZ = 0)
        {
            m_bSliding = true;
            m_slideDrag = fSlidePower;
            // The slide pushes against the facing: facing right gives x = -speed. Speed 6 facing
            // left gives x = 6, while z is set directly.
            m_vecCurVel.z = fSpeedZ;
            if (FaceRight())
            {
                m_vecCurVel.x = -fSpeed;
            }
            else
            {
                m_vecCurVel.x = fSpeed;
            }
        }

        public override void EndSliding()
        {
            m_bSliding = false;
            m_vecCurVel.x = 0;
            m_vecCurVel.z = 0;
        }

        public override void SetAirStay(bool bStayAir, bool bLockPosition = false)
        {
            // Turning the stay on works only if time is already set, so SetAirStayTime must come
            // first; a zero time leaves the stay off. Turning it off clears the time and the lock.
            if (bStayAir)
            {
                if (m_fAirStayTime > 0)
                {
                    m_bAirStay = bStayAir;
                    m_bLockPosition = bLockPosition;
                }
            }
            else
            {
                m_fAirStayTime = 0;
                m_bAirStay = bStayAir;
                m_bLockPosition = bLockPosition;
            }
        }

        public override bool GetAirStay()
        {
            return m_bAirStay;
        }

        public override void SetAirStayTime(float fTime)
        {
            m_fAirStayTime = fTime;
        }

        public override void StartJump(float fJumpSpeed)
        {
            // Vertical speed is scaled by jumpRadio, and the air flag starts gravity in
            // UpdatePosition. A speed of 10 with ratio 1.2 gives 12.
            m_vecCurVel.y = fJumpSpeed * jumpRadio;
            SetInTheAir(true);
        }

        public override void SetScaleSpeed(float fScaleSpeed)
        {
            // Effects are re-sped with the current slow factor and the new scale; animator speed
            // picks the change up on the next Update.
            m_fScaleSpeed = fScaleSpeed;
            // play effect
            MakeEffectSlow(m_fSlowSpeed * m_fScaleSpeed);
        }

        public override void SlowDown(float fDurate, float fSlowSpeed, bool bKeepSlowDown = false)
        {
            // The slow state makes Update skip movement for fDurate seconds while animator speed
            // uses the slow factor; UpdateSlow restores both.
            SetInSlowFrame(true);
            m_fSlowDurate = fDurate;
            m_fSlowSpeed = fSlowSpeed;
            m_bKeepSlowDown = bKeepSlowDown;
            // play effect
            MakeEffectSlow(fSlowSpeed * m_fScaleSpeed);
        }

        public override void SetFaceRight(Vector3 vecDir)
        {
            if (m_trunk != null)
            {
                m_trunk.SetFaceRight(vecDir);
            }
        }

        public override string GetCurAniName()
        {
            return m_strModleAniName;
        }

        public Transform GetTargetAutoByName(FlowType type, string strName)
        {
            // Tries the exact path first. It then tries variants: every "001" shortened to "01",
            // then that form without the spine segment. It then tries the original without "/Bip01
            // Spine2" or "/Bip001 Spine2". For "A/Bip001 Spine2/Hand", "A/Bip01 Spine2/Hand" is
            // tried next, then "A/Hand".
            Transform trans = GetTargetByName(type, strName);
            if (trans == null)
            {
                string strNew = strName;
                strNew = strNew.Replace("001", "01");
                trans = GetTargetByName(type, strNew);
                if (trans == null)
                {
                    strNew = strNew.Replace("/Bip01 Spine2", "");
                    trans = GetTargetByName(type, strNew);
                    if (trans == null)
                    {
                        strNew = strNew.Replace("/Bip001 Spine2", "");
                        trans = GetTargetByName(type, strNew);
                    }
                }
                if (trans == null)
                {
                    strNew = strName;
                    strNew = strNew.Replace("/Bip01 Spine2", "");
                    trans = GetTargetByName(type, strNew);
                    if (trans == null)
                    {
                        strNew = strNew.Replace("/Bip001 Spine2", "");
                        trans = GetTargetByName(type, strNew);
                    }
                }
            }
            return trans;
        }

        public Transform GetTargetByName(FlowType type, string strName)
        {
            // Mecanim paths are resolved with Transform.Find under the trunk's model object;
            // Timeline names go through the AvatarComp. Other flow types, or missing objects, give
            // null.
            if (type == FlowType.Mecanim) //动画
            {
                if (m_trunk == null) return null;
                if (m_trunk.m_objModle == null) return null;
                return m_trunk.m_objModle.transform.Find(strName);
            }
            else if (type == FlowType.Timeline) //时间线
            {
                AvatarComp comp = this.GetComponent<AvatarComp>();
                if (comp != null)
                {
                    return comp.GetChildByName(strName);
                }
            }

            return null;
        }

        public override void ActiveMissileFollow(BoundingData data, Transform missileTrans)
        {
            if (missileTrans == null)
                return;

            if (data == null) return;

            string strBone = data.boundingNode;
            // An empty bone name or "0" means the missile is not attached to any bone.
            if (String.IsNullOrEmpty(strBone) || strBone == "0") return;

            Transform trans = GetTargetAutoByName(FlowType.Mecanim, strBone);
            if (trans == null)
                return;

            // The missile is parented to the bone, then placed at the configured offset in the
            // bone's local space.
            missileTrans.SetParent(trans);

            missileTrans.localPosition = Vector3.zero;
            missileTrans.localPosition += LSDataHelper.LSVector2U3DVector(data.posOffset).ToVector3();
            // Rotation is reset to identity first, so the final local rotation equals the
            // configured rotation offset in Euler angles.
            missileTrans.transform.localRotation = Quaternion.identity;
            Vector3 vecRotation = Vector3.zero;
            Quaternion qb = missileTrans.transform.localRotation;
            vecRotation = qb.eulerAngles;
            vecRotation += LSDataHelper.LSVector2U3DVector(data.rotationOffset).ToVector3();
            qb.eulerAngles = vecRotation;
            missileTrans.localRotation = qb;
        }

        public override SAttackPower GetDamage(string strIndex = null)
        {
            try
            {
                // With no current skill data the cleared attack power is returned. An exception is
                // logged as a warning and gives null, so callers can receive null.
                if (m_curSkillBaseData != null)
                {
                    return m_curSkillBaseData.GetAttackPower(strIndex);
                }
                else
                    return SAttackPower.Clear;
            }
            catch (Exception ex)
            {
                LSLog.LogWarning(ex.Message);
                return null;
            }
        }

        public override AbstractVisual.EffectPlayer ActiveSkillEffect(byte nIndex)
        {
            return null;
        }

        

        public override EffectPlayer ActiveEffect(ref SEffectPlay effectParam)
        {
            // An empty effect id spawns nothing and returns null.
            if (!String.IsNullOrEmpty(effectParam.strEffectID))//特效ID可能会为空
            {
                sEffectInit init = sEffectInit.Clear;
                Transform transTarget = null;

                // Follow settings and the starting position are filled in only when a follow
                // object is named. A missing bone leaves the position at its default while the
                // delta is still applied.
                if (!String.IsNullOrEmpty(effectParam.strFollowObj))
                {
                    transTarget = GetTargetByName(effectParam.flowType, effectParam.strFollowObj);
                    init.flowType = effectParam.flowType;
                    init.bFollow = effectParam.bFollow;
                    init.transFollowTarg = transTarget;
                    if (transTarget != null)
                        init.vecPos = transTarget.position.ToLVector3();

                    init.vecDeltaPos = effectParam.RelatePos;
                }

                init.bAutoSwap = effectParam.bAutoSwap;
                init.bSlowByAni = effectParam.bSlowByAni;
                init.bNeedClearWhileAniEnd = effectParam.bNeedClearWhileAniEnd;
                init.bNeedClearWhileStateEnd = effectParam.bNeedClearWhileStateEnd;
                init.bNeedClearWhileActingEnd = effectParam.bNeedClearWhileActingEnd;
                init.strAniName = effectParam.strAniName;
                init.strActingName = effectParam.strActingName;
                init.bFaceRight = FaceRight();
                init.bReversBone = m_trunk.ReversBone;
                init.fScale = m_trunk.GetScale();
                // Effect speed uses base and scale speed only; the slow factor reaches effects
                // through MakeEffectSlow and the slow-by-animation list.
                init.fSpeedScale = m_fScaleSpeed * m_fSpeed;
                init.bNeedFaceRight = effectParam.bNeedFaceRight;

                EffectPlayer play = EffectManager.Instance().ActiveEffect(effectParam.strEffectID, null, ref init);

                //日常战魂模块层级不一样
                if (m_trunk.IsInModelShowLayer())
                    play.SetLayer(CameraLayer.Layer_ModelTexture);

                // Registration decides cleanup: all effects go into the master list, and some also
                // into the slow list, the per-clip list for OnAnimateEnd and the state-end list.
                if (init.bSlowByAni)
                    m_listNeedSlowByAni.Add(play);

                m_listAllEffect.Add(play);

                if (init.bNeedClearWhileAniEnd)
                {
                    // Effects are grouped by clip name so that one clip end clears all of them
                    // together.
                    if (m_dictNeedClearWhileAniEnd.ContainsKey(init.strAniName))
                    {
                        m_dictNeedClearWhileAniEnd[init.strAniName].Add(play);
                    }
                    else
                    {
                        List<EffectPlayer> list = new List<EffectPlayer>();
                        list.Add(play);
                        m_dictNeedClearWhileAniEnd.Add(init.strAniName, list);
                    }
                }

                if (init.bNeedClearWhileStateEnd)
                {
                    m_listNeedClearWhileStateEnd.Add(play);
                }

                return play;
            }
            else
                return null;
        }

        private string CheckGroundHitMap(string strHitAct)
        {
            // Returns the ground-mapped name, or the input when the table is unset or has no
            // entry. The air, bounce and lay lookups below work the same way.
            if (m_dictHitMapGround == null)
                return strHitAct;

            string strResult;
            m_dictHitMapGround.TryGetValue(strHitAct, out strResult);

            return strResult == null ? strHitAct : strResult;
        }

        private string CheckAirHitMap(string strHitAct)
        {
            if (m_dictHitMapAir == null)
                return strHitAct;

            string strResult;
            m_dictHitMapAir.TryGetValue(strHitAct, out strResult);

            return strResult == null ? strHitAct : strResult;
        }

        private string CheckBounceHitMap(string strHitAct)
        {
            if (m_dictHitMapBounce == null)
                return strHitAct;

            string strResult;
            m_dictHitMapBounce.TryGetValue(strHitAct, out strResult);

            return strResult == null ? strHitAct : strResult;
        }

        private bool CheckElementHitMap(ref string strHitAct)
        {
            if (m_dictHitMapElement == null)
                return false;

            BuffComp mBuffComp = this.GetComponent<BuffComp>();
            if (mBuffComp == null)
                return false;

            // Each active buff id is turned into a decimal string and looked up. The first buff
            // with an entry, in dictionary enumeration order, replaces the hit name and returns
            // true.
            Dictionary<int, BuffInstance> dictInstance = mBuffComp.GetBuffInsDict();
            Dictionary<int, BuffInstance>.Enumerator enumerator = dictInstance.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string strBuffName = enumerator.Current.Key.ToString();
                if (m_dictHitMapElement.ContainsKey(strBuffName))
                {
                    strHitAct = m_dictHitMapElement[strBuffName];
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Turns an element into a short tag; element types not listed give null.
        /// </summary>
        private string ElementConvertString(ElementType EleType)
        {
            string strEle = null;
            switch (EleType)
            {
                case ElementType.Element_Fire:
                    strEle = "Fire";
                    break;
                case ElementType.Element_Ice:
                    strEle = "Ice";
                    break;
                case ElementType.Element_Thunder:
                    strEle = "Thund";
                    break;
                case ElementType.Element_Dark:
                   strEle = "Bane";
                    break;
                case ElementType.Element_Light:
                    strEle = "Light";
                    break; 
            }

            return strEle;
        }

        private string CheckLayHitMap(string strHitAct)
        {
            if (m_dictHitMapLay == null)
                return strHitAct;

            string strResult;
            m_dictHitMapLay.TryGetValue(strHitAct, out strResult);

            return strResult == null ? strHitAct : strResult;
        }

        public override void BeParrySuc(ref AnimatedEntity enAttacker, string strHitAct)
        {
            if (enAttacker != null)
            {
                // When the trunk turns on hits, the entity faces against the attacker's facing, so
                // an attacker facing right makes it face left.
                if (m_trunk.BeHitNeedChangeFace)
                {
                    SetFaceRight(enAttacker.FaceRight() ? false : true);
                }
            }

            m_curBeHitActing = null;



            // Any parry clears the current be-hit entry; a known name then enters that entry's
            // sub-state, and an unknown name leaves the entity as it is.
            if (String.IsNullOrEmpty(strHitAct))
                return;

            if (m_dictBeHitActing.ContainsKey(strHitAct))
            {
                m_curBeHitActing = m_dictBeHitActing[strHitAct];
            }

            if (m_curBeHitActing != null)
            {
                m_stateMain.GotoSubState((int)m_curBeHitActing.state, strHitAct);
            }
        }

        // backlash enemy : phys owner receive hiting from enemy's skill
        public void BeBacklash(ref AnimatedEntity enAttacker, ref AnimatedEntity enOwner, ref XplCommon.AttackPhysEffect phys)
        {
        }

        public override void BeAttack(ref AnimatedEntity enAttacker, ref AnimatedEntity enOwner, ref XplCommon.AttackPhysEffect phys, bool bIsSameDir = false, ElementType eEleType = ElementType.Element_Fmin)
        {
            m_curBeHitActing = null;

            string strHitAct = phys.m_strHitAct;

            // A hit from the same direction rewrites back and throw hits to fixed same-direction
            // forms; any other name is left as it is.
            if (bIsSameDir)
            {
                if (strHitAct.Contains("Back"))
                {
                    strHitAct = "HitBack_Back";
                }
                else if (strHitAct.Contains("Throw"))
                {
                    strHitAct = "HitBack_Throw";
                }
                else
                {
                    // do nothing
                }
            }
            // Mappings are tried in priority order: a buff element map, then bounce, air, lay and
            // ground posture. Only the first one that applies is used.
            if (CheckElementHitMap(ref strHitAct))
            {
            }
            else if (InTheBounce())
            {
                // An explicit airborne hit name overrides the bounce table unless it is empty or
                // "0", which both mean none.
                if (!String.IsNullOrEmpty(phys.m_strHitAirAct) && !phys.m_strHitAirAct.Equals("0"))
                    strHitAct = phys.m_strHitAirAct;
                else
                    strHitAct = CheckBounceHitMap(strHitAct);
            }
            else if (InTheAir())
            {
                // The air case uses the same override rule as the bounce case.
                if (!String.IsNullOrEmpty(phys.m_strHitAirAct) && !phys.m_strHitAirAct.Equals("0"))
                    strHitAct = phys.m_strHitAirAct;
                else
                    strHitAct = CheckAirHitMap(strHitAct);
            }
            else if (IsInLay())
            {
                strHitAct = CheckLayHitMap(strHitAct);
            }
            else
            {
                strHitAct = CheckGroundHitMap(strHitAct);
            }


            // An empty mapped name stops here, before the sub-state change and the shake.
            if (String.IsNullOrEmpty(strHitAct))
                return;

            if (m_dictBeHitActing.ContainsKey(strHitAct))
            {
                m_curBeHitActing = m_dictBeHitActing[strHitAct];
            }

            if (m_curBeHitActing != null)
            {
                // The owner's network id, not the attacker's, goes to the sub-state along with the
                // same-direction flag.
                m_stateMain.GotoSubState((int)m_curBeHitActing.state, strHitAct, enOwner.NetID, bIsSameDir);
            }

            // The shake runs whenever the mapped name is not empty, even if the be-hit table has
            // no entry for it.
            DoShake(phys.m_oShakeTar, ShakeType.Weak);
        }

        public override void BeAttack_Common(ref AnimatedEntity enAttacker, ref AnimatedEntity enOwner, ref XplCommon.AttackPhysEffect phys, float fYZRate = 1.0f, ElementType eEleType = ElementType.Element_Fmin)
        {
            if (phys == null)
            {
                LSLog.LogError("BeAttack_Common: phys == null");
                return;
            }
            // Hits are ignored in quick-run modes, for dead or god entities, and for the current
            // player's remote copy; an invisible target is made visible before the remaining
            // checks.
            if (WorldManager.Instance().IsInQuickRunCopy() || WorldManager.Instance().IsInQuickRunGame()) {
                return;
            }
            if (!m_trunk.IsAlive())
                return;

            if (m_trunk.IsGod())
                return;

			if (m_trunk.IsCurPlayerUse && m_trunk.IsRemote) {
				return;
			}

            if (!m_trunk.GetRender())
            {
                m_trunk.SetRender(true);
            }

            if (m_trunk.CanBeAttact())
            {
                bool bIsSameDir = false;
                bool bRevers = phys.m_bReverseDir;
                // For characters outside PVP, only the same-direction flag is worked out and
                // facing is left unchanged. The flag is true when attacker and target face the
                // same way.
                if (m_trunk is CharacterEntity && !WorldManager.Instance().IsInPVP())
                {
                    bIsSameDir = (enAttacker.FaceRight() == m_trunk.action.FaceRight());
                }
                else
                {
                    if (enAttacker != null)
                    {
                        if (m_trunk.BeHitNeedChangeFace)
                        {
                            if (phys.m_bRadiateEffect)
                            {
                                // Radiating hits face the target right when the attacker is to its
                                // left, and left otherwise, based on x position alone.
                                if (enAttacker.GetPos().x < GetPos().x)
                                    SetFaceRight(true);
                                else
                                    SetFaceRight(false);
                            }
                            else
                            {
                                if (bRevers)
                                {
                                    // A reversing hit changes nothing when both already face the
                                    // same way; otherwise the target turns to match the attacker's
                                    // facing.
                                    if (enAttacker.FaceRight() == m_trunk.action.FaceRight())
                                    {
                                        //无伤害
                                    }
                                    else
                                    {
                                        SetFaceRight(enAttacker.FaceRight() ? true : false);
                                    }
                                }
                                else
                                {
                                    // Normal hits turn the target against the attacker's facing.
                                    SetFaceRight(enAttacker.FaceRight() ? false : true);
                                }
                            }
                        }
                    }
                }

                if (!String.IsNullOrEmpty(phys.m_strHitAct))
                {
                    BeAttack(ref enAttacker, ref enOwner, ref phys, bIsSameDir, eEleType);
                }

                // The animation scale is set to 2 - fYZRate: a rate of 1 gives 1.0 and a rate of
                // 0.5 gives 1.5.
                SetScaleSpeed(2.0f - fYZRate); //要这么算是因为玩家和非玩家改变了

                //如果存在属性，底色换色
                if (eEleType != ElementType.Element_Fmin)
                {
                    GameConfigData gameConfigData = DataLayer.Instance.gameConfigData;
                    // An element hit starts a color twinkle only when the config gives a positive
                    // effect id and a game is running.
                    int nElementEffID = gameConfigData.GetEleDamageColorID((int)eEleType);

                    if (nElementEffID > 0)
                    {
                        if (WorldManager.Instance().CurLSGame != null)
                            WorldManager.Instance().CurLSGame.Visual_EntityWorld.twinkleManager.StartColorTwinkle(nElementEffID, m_trunk, 0, gameConfigData.GetEleDamageDuration((int)eEleType));
                    }
                }
            }
        }

        public override void BeAttack_Backlash(ref AnimatedEntity enAttacker, ref AnimatedEntity enOwner, ref XplCommon.AttackPhysEffect phys)
        {
        }


        //全局暂时停止animate动作播放
        public void PauseEntity(bool bPause)
        {
            // Pausing is a halt that is also remembered in m_bPause so callers can query it.
            m_bPause = bPause;
            SetHalt(m_bPause);
        }

        //全局暂时停止animate动作播放
        public bool IsEntityPause()
        {
            return m_bPause;
        }

        public override void SetHalt(bool bHalt)
        {
            // Halting zeroes both animators. Releasing sets them to base speed only, and the next
            // Update reapplies the slow and scale factors.
            m_bHalt = bHalt;
            if (m_bHalt)
            {
                if (m_aniModle != null) m_aniModle.speed = 0;
                if (m_aniBox != null) m_aniBox.speed = 0;

            }
            else
            {
                if (m_aniModle != null) m_aniModle.speed = m_fSpeed;
                if (m_aniBox != null) m_aniBox.speed = m_fSpeed;
            }
        }

        public virtual void OnSomeoneStandUp(long nNetID)
        {
            // Sends a stand-up buff trigger downward from the trunk; the network id of the one who
            // stood up is not used.
            if (m_trunk != null)
                m_trunk.ProcessMsg<eBuffTriggerType>((int)DgMsgID.MSG_BUFF_TRIGGER, eBuffTriggerType.StandUp, MsgDispatchDir.Downward, null);
        }

        public override void _SetEnable(bool bEnable)
        {
            // Only disabling does work here: the clip is detached from the main audio source.
            if (!bEnable)
            {
                ClearAudioClip();
            }
        }

        private void ClearAudioClip()
        {
            if (m_audio != null)
            {
                m_audio.clip = null;
            }
        }

        public void ClearExplode()
        {
        }
    }
}
