using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>Kinds of per-entity logic data that GetEntityComponentData looks up.</summary>
    public enum ComponentDataType
    {
        None = 0,
        SkillLogic = 1,
        OperationLimit = 2,
    }

    /// <summary>
    /// One unit of the lockstep battle (hero, monster, summon, missile, breakable, drop item). It
    /// owns its logic parts (transform, attribute, behaviour, AI, skills) and the visual parts the
    /// class factory created for it (visual, avatar, hud, shadow, effects).
    /// </summary>
    public class LSEntity
    {
        #region 基础信息
        public int ID;
        public int TemplateID;
        public int BuddyID;
        public int Kind;
        public int Camp;
        public int SeatIndex = -1;
        public int PosIndex;
        public long PlayerGUID;
        public string PlayerName = string.Empty;
        public int DesignationID;

        public bool IsLocalPlayer;
        public bool IsRobot;
        public bool IsCharacter;
        public bool IsMonster;
        public bool IsNpc;
        public bool IsSummon;
        public bool IsWatchEntity;
        /// <summary>Whether this entity is moved by client-side prediction (its visual lerps).</summary>
        public bool bPrediction;
        public bool bPredict_Visual_Log;
        public bool Destorying;
        /// <summary>Whether the entity takes part in the frames (a disabled entity is skipped).</summary>
        public bool Enable = true;
        /// <summary>The entity that created this one (summoner, missile shooter), or null.</summary>
        public LSEntity Owner;

        public LSEntityWorld EntityWorld;
        #endregion

        #region 逻辑组件
        public LSTransform Transform = new LSTransform();
        public LSAttribute Attribute;
        public LSBehavior Behavior;
        public LSBehaviorDataHolder BehaviorData = new LSBehaviorDataHolder();
        public LSAISystem AISystem;
        public LSSkill LsSkill = new LSSkill();
        public LSModel Model = new LSModel();
        public LSPredictHandler PredictHandler = new LSPredictHandler();
        public LSEntityScaleComp EntityScaleComp = new LSEntityScaleComp();
        public LSSwitchBrother SwitchBrother;
        public LSCollectEnergyComp CollectEnergyComp;
        public LSPlayerOperationLimitComp OperationLimitComp;
        public LSGodComp GodComp;
        public LSCountProtectComp CountProtectComp;

        private readonly Dictionary<ComponentDataType, object> m_dictComponentData = new Dictionary<ComponentDataType, object>();
        #endregion

        #region 表现组件
        public AbstractVisual.LSVisual Visual;
        public AbstractVisual.LSAvatar Avatar;
        public AbstractVisual.LSHudComp HudComp;
        public AbstractVisual.LSShadowComp ShadowComp;
        public AbstractVisual.LSEffectVisual EffectVisual;
        public AbstractVisual.LSGhostingComp GhostingComp;
        public AbstractVisual.LSWarnEffComp WarnEffComp;
        /// <summary>Loads the entity's assets; when done it sends eMT_DoClientAni, which makes the visual.</summary>
        public AbstractVisual.LSPreload Preload;
        #endregion

        public LSEntity()
        {
            Attribute = new LSAttribute(this);
            Behavior = new LSBehavior(this);
            AISystem = new LSAISystem(this);
            CollectEnergyComp = new LSCollectEnergyComp(this);
            GodComp = new LSGodComp(this);
            CountProtectComp = new LSCountProtectComp(this);
        }

        public LSGame game
        {
            get { return EntityWorld != null ? EntityWorld.game : null; }
        }

        public bool IsPrediction()
        {
            return bPrediction;
        }

        /// <summary>True when the entity is in the local player's camp (and is not the local player's hero).</summary>
        public bool IsAllyCamp
        {
            get
            {
                LSEntity self = EntityWorld != null ? EntityWorld.EntitySelf : null;
                return self != null && self != this && self.Camp == Camp;
            }
        }

        public string GetBuddyName()
        {
            return string.IsNullOrEmpty(Model.modelName) ? BuddyID.ToString() : Model.modelName;
        }

        /// <summary>Logic data of one kind, registered with SetEntityComponentData.</summary>
        public T GetEntityComponentData<T>(ComponentDataType type) where T : class
        {
            object data;
            if (m_dictComponentData.TryGetValue(type, out data))
            {
                return data as T;
            }
            return null;
        }

        public void SetEntityComponentData(ComponentDataType type, object data)
        {
            m_dictComponentData[type] = data;
        }

        #region 表现
        /// <summary>
        /// Makes the visual parts through the installed class factory (none without one): the
        /// body visual (told whether it is the local player), model, hud, shadow and effects,
        /// then puts them into the scene.
        /// </summary>
        public void CreateVisual()
        {
            AbstractVisual.LSClassFactory factory = AbstractVisual.LSClassFactory.Instance;
            LSGame curGame = game;
            if (factory == null || curGame == null || Visual != null)
            {
                return;
            }
            Visual = factory.CreateClass<AbstractVisual.LSVisual>();
            Avatar = factory.CreateClass<AbstractVisual.LSAvatar>();
            HudComp = factory.CreateClass<AbstractVisual.LSHudComp>();
            ShadowComp = factory.CreateClass<AbstractVisual.LSShadowComp>();
            EffectVisual = factory.CreateClass<AbstractVisual.LSEffectVisual>();
            if (IsCharacter || IsMonster)
            {
                // Fighting units also get the afterimage trail and the warning flashes.
                GhostingComp = factory.CreateClass<AbstractVisual.LSGhostingComp>();
                WarnEffComp = factory.CreateClass<AbstractVisual.LSWarnEffComp>();
            }
            if (Visual != null)
            {
                Visual.Parent = this;
                Visual.Init(curGame, IsLocalPlayer);
                if (EffectVisual != null)
                {
                    Visual.AddComponent(EffectVisual);
                }
            }
            InitPart(Avatar, curGame);
            InitPart(HudComp, curGame);
            InitPart(ShadowComp, curGame);
            InitPart(EffectVisual, curGame);
            InitPart(GhostingComp, curGame);
            InitPart(WarnEffComp, curGame);
            foreach (AbstractVisual.LSVisualComponent part in VisualParts())
            {
                part.PostInit();
                part.AttachToWorld();
            }
            Preload = factory.CreateClass<AbstractVisual.LSPreload>();
            if (Preload != null)
            {
                InitPart(Preload, curGame);
                Preload.PreLoadByOther(TemplateID, null);
            }
        }

        private void InitPart(AbstractVisual.LSVisualComponent part, LSGame curGame)
        {
            if (part != null)
            {
                part.Parent = this;
                part.Init(curGame, this);
            }
        }

        private IEnumerable<AbstractVisual.LSVisualComponent> VisualParts()
        {
            if (Visual != null) yield return Visual;
            if (Avatar != null) yield return Avatar;
            if (HudComp != null) yield return HudComp;
            if (ShadowComp != null) yield return ShadowComp;
            if (GhostingComp != null) yield return GhostingComp;
            if (WarnEffComp != null) yield return WarnEffComp;
        }

        /// <summary>One engine frame of the visual parts.</summary>
        public void UpdateVisual()
        {
            foreach (AbstractVisual.LSVisualComponent part in VisualParts())
            {
                part.Update();
            }
        }

        public void LateUpdateVisual()
        {
            foreach (AbstractVisual.LSVisualComponent part in VisualParts())
            {
                part.LateUpdate();
            }
        }
        #endregion

        /// <summary>Shows or hides every visual part of this entity.</summary>
        public void SetRender(bool bRender)
        {
            if (Avatar != null) Avatar.SetRender(bRender);
            if (HudComp != null) HudComp.SetRender(bRender);
            if (ShadowComp != null) ShadowComp.SetRender(bRender);
        }

        /// <summary>Puts the visual back on its default render queue.</summary>
        public void ResetRenderQueue()
        {
            if (Visual != null) Visual.SetZRenderQ(0);
            if (ShadowComp != null) ShadowComp.SetZRenderQ(0);
        }

        /// <summary>Runs PreloadPostInit on the visual parts once their assets are loaded.</summary>
        public void PreloadPostInit()
        {
            foreach (AbstractVisual.LSVisualComponent part in VisualParts())
            {
                part.PreloadPostInit();
            }
        }

        /// <summary>Hands a local message to the entity's logic parts.</summary>
        public void ProcessMsg(int msgID, params object[] args)
        {
            if (msgID == (int)LSEntityMsg.Dead)
            {
                Behavior.DoDead(DeadType.CommonDead);
            }
            else if (msgID == eMsgType.eMT_DoClientAni && Visual != null)
            {
                // The preload finished: the visual makes its objects and plays the animation named.
                Visual.OnPreLoadOK(args.Length > 0 ? args[0] as string : null);
            }
        }

        /// <summary>One lockstep frame of this entity.</summary>
        public virtual void UpdateLockstep()
        {
            if (!Enable)
            {
                return;
            }
            CountProtectComp.UpdateLockstep();
            Transform.UpdateLockstep();
            Behavior.UpdateLockstep();
            AISystem.UpdateLockstep();
            UpdateSkillHit();
            if (Visual != null)
            {
                // The visual lerps from the last logic position to this frame's.
                Visual.SetPos(Transform.Pos);
            }
        }

        /// <summary>Reach of a skill hit in logic units on the ground (3 m).</summary>
        public const long SKILL_REACH = 30000;

        /// <summary>
        /// On the frame a key started a skill, the skill hits the nearest living enemy within
        /// reach: the damage is the attacker's attack less the target's defence (at least 1); it is
        /// recorded for the settlement and taken from the target's life.
        /// </summary>
        private void UpdateSkillHit()
        {
            LSSkillLogicComponent skill = GetEntityComponentData<LSSkillLogicComponent>(ComponentDataType.SkillLogic);
            if (skill == null || skill.SkillId == 0 || EntityWorld == null || skill.StartFrame != EntityWorld.GetFrameIndex() || !Attribute.IsAlive)
            {
                return;
            }
            LSEntity target = EntityWorld.EntityCollection.FindNearestEnemy(this);
            if (target == null || LSVector.DistanceXZ(Transform.Pos, target.Transform.Pos) > SKILL_REACH)
            {
                return;
            }
            long damage = Math.Max(1, Attribute.GetAttr(AttrID.Attr_NormalAttack) - target.Attribute.GetAttr(AttrID.Attr_NormalDefence));
            Attribute.DamageData.nSkillID = skill.SkillId;
            Attribute.DamageData.nDamage = damage;
            EntityWorld.MatchFightRecord.AddDamage(this, damage);
            target.Attribute.SetCurHp(target.Attribute.CurHp - damage);
        }

        public virtual void Destroy()
        {
            Destorying = true;
            foreach (AbstractVisual.LSVisualComponent part in VisualParts())
            {
                if (part.IsAttached)
                {
                    part.DetachFromWorld();
                }
            }
            if (Avatar != null)
            {
                Avatar.Destroy();
                Avatar = null;
            }
            if (Visual != null)
            {
                Visual.Destroy();
                Visual = null;
            }
            if (HudComp != null)
            {
                HudComp.Destroy();
                HudComp = null;
            }
            if (ShadowComp != null)
            {
                ShadowComp.Destroy();
                ShadowComp = null;
            }
            if (GhostingComp != null)
            {
                GhostingComp.Destroy();
                GhostingComp = null;
            }
            if (WarnEffComp != null)
            {
                WarnEffComp.Destroy();
                WarnEffComp = null;
            }
            if (Preload != null)
            {
                Preload.Destroy();
                Preload = null;
            }
            m_dictComponentData.Clear();
        }
    }

    /// <summary>Local entity messages of the logic side.</summary>
    public enum LSEntityMsg
    {
        Dead = 1,
    }

    /// <summary>How an entity dies.</summary>
    public enum DeadType
    {
        Normal = 0,
        CommonDead = Normal,
        Nothing = 1,
        Stamp = 2,
        DeathFromNormalKill = 3,
        SkillDead = 4,
        FallDead = 5,
        // Names the JalreRia battle code uses: a normal death, a death while airborne, a death
        // from a kill trigger (DeadTri).
        NORMAL = Normal,
        AIRFALL = 6,
        DT_KILL = 7,
    }

    /// <summary>Invulnerability of an entity, forced on or off (GM tools, scripted scenes).</summary>
    public class LSGodComp
    {
        private readonly LSEntity m_entity;

        public LSGodComp(LSEntity entity)
        {
            m_entity = entity;
        }

        public bool IsGod
        {
            get { return m_entity.Attribute.IsGod; }
        }

        public void ForceSetGod(bool god)
        {
            m_entity.Attribute.IsGod = god;
        }
    }

    /// <summary>
    /// Protection after a revival: the entity is invulnerable for the given number of frames,
    /// then mortal again.
    /// </summary>
    public class LSCountProtectComp
    {
        private readonly LSEntity m_entity;
        private int m_nLeftFrames;

        public LSCountProtectComp(LSEntity entity)
        {
            m_entity = entity;
        }

        public bool InProtect
        {
            get { return m_nLeftFrames > 0; }
        }

        public void SetProtectTime(int frames)
        {
            m_nLeftFrames = frames;
            if (frames > 0)
            {
                m_entity.Attribute.IsGod = true;
            }
        }

        public void UpdateLockstep()
        {
            if (m_nLeftFrames > 0)
            {
                m_nLeftFrames--;
                if (m_nLeftFrames == 0)
                {
                    m_entity.Attribute.IsGod = false;
                }
            }
        }
    }

    /// <summary>Logic position, facing and scale of an entity (whole-number units).</summary>
    public class LSTransform
    {
        public LSVector Pos = LSVector.Zero;
        public LSVector Vel = LSVector.Zero;
        public LSVector Scale = new LSVector(10000, 10000, 10000);
        /// <summary>Euler rotation in logic units (degrees x LSDataHelper.UNIT_RATE).</summary>
        public LSVector Rotation = LSVector.Zero;
        public bool FaceRight = true;
        public bool FaceFront = true;
        public bool matchFace;
        public bool Mirror;
        public bool ReversBone;
        public bool InAir;
        /// <summary>Initial scale ratio in ten-thousandths (10000 = unscaled).</summary>
        public int nInalScaleRatio = 10000;

        /// <summary>Scale ratio as a float (1 = unscaled).</summary>
        public float ScaleRa
        {
            get { return nInalScaleRatio / 10000f; }
        }

        /// <summary>Moves by the velocity once per frame.</summary>
        public void UpdateLockstep()
        {
            if (Vel != LSVector.Zero)
            {
                Pos += Vel;
                if (Vel.x != 0)
                {
                    FaceRight = Vel.x > 0;
                }
            }
        }
    }

    /// <summary>Attribute values of an entity, keyed by attribute id.</summary>
    public class LSAttribute
    {
        private readonly LSEntity m_entity;
        private readonly Dictionary<int, long> m_dictAttr = new Dictionary<int, long>();

        public JalreRia.eDeathORAlive DeathORAliveFlag = JalreRia.eDeathORAlive.Alive;
        public bool IsBoss;
        public bool IsGod;
        public long CurHp;
        public long MaxHp;
        public Matrix2x2 DropedArea = new Matrix2x2();
        public LSTeamAttr teamAttr = new LSTeamAttr();
        /// <summary>The last damage this entity dealt (skill and amount).</summary>
        public LSDamageData DamageData = new LSDamageData();

        public LSAttribute(LSEntity entity)
        {
            m_entity = entity;
        }

        public bool IsAlive
        {
            get { return DeathORAliveFlag == JalreRia.eDeathORAlive.Alive; }
        }

        /// <summary>An attribute; maxHP is the entity's MaxHp.</summary>
        public long GetAttr(AttrID id)
        {
            if (id == AttrID.maxHP)
            {
                return MaxHp;
            }
            long value;
            return m_dictAttr.TryGetValue((int)id, out value) ? value : 0;
        }

        public void SetAttr(AttrID id, long value)
        {
            m_dictAttr[(int)id] = value;
        }

        /// <summary>Sets the current hp, clamped to 0..MaxHp; reaching 0 kills the entity.</summary>
        public void SetCurHp(long hp)
        {
            if (IsGod && hp < CurHp)
            {
                return;
            }
            CurHp = hp < 0 ? 0 : (MaxHp > 0 && hp > MaxHp ? MaxHp : hp);
            if (CurHp == 0 && IsAlive)
            {
                m_entity.Behavior.DoDead(DeadType.CommonDead);
            }
        }

        /// <summary>Changes the shared rage of the entity's team by delta, within 0..MaxRage.</summary>
        public void ModifyTeamCurRage(int delta)
        {
            teamAttr.CurRage = (int)LMathf.Clamp(teamAttr.CurRage + delta, 0, teamAttr.MaxRage);
        }
    }

    /// <summary>Values shared by a player's team (rage).</summary>
    public class LSTeamAttr
    {
        public int CurRage;
        public int MaxRage = 1000;
        public int TeamCurEnergy;
        public int teamMaxEnergy = 1000;
    }

    /// <summary>One hit an entity dealt: the skill it came from and the damage.</summary>
    public class LSDamageData
    {
        public int nSkillID;
        public long nDamage;
    }

    /// <summary>Behaviour of an entity: its state machine, death and path finding.</summary>
    public class LSBehavior
    {
        protected readonly LSEntity m_entity;
        public LSStateMain StateMain = new LSStateMain();
        public LSVector PathTarget = LSVector.Zero;
        public PathWay CurPathWay = PathWay.Walking;
        public PathType CurPathType = PathType.PathTypeNormal;
        public bool bInPath;
        public int AnimSpeed = 1000;

        public LSBehavior(LSEntity entity)
        {
            m_entity = entity;
        }

        /// <summary>Kills the entity once: marks it dead, stops its AI and reports the death.</summary>
        public virtual void DoDead(DeadType type)
        {
            if (!m_entity.Attribute.IsAlive)
            {
                return;
            }
            m_entity.Attribute.DeathORAliveFlag = JalreRia.eDeathORAlive.Dead;
            m_entity.Attribute.CurHp = 0;
            m_entity.AISystem.SetEnableAI(false);
            StateMain.GotoSubState((int)LSStateSubCommon.Dead);
            if (m_entity.EntityWorld != null)
            {
                m_entity.EntityWorld.OnEntityDead(m_entity, null);
            }
        }

        /// <summary>
        /// Starts walking or running to a target; returns false when the entity cannot move
        /// (dead) or is already there.
        /// </summary>
        public virtual bool TryFindPath(LSVector target, PathWay way, bool bForce, PathType type)
        {
            if (!m_entity.Attribute.IsAlive)
            {
                return false;
            }
            if (!bForce && bInPath)
            {
                return false;
            }
            PathTarget = target;
            CurPathWay = way;
            CurPathType = type;
            bInPath = m_entity.Transform.Pos != target;
            return bInPath;
        }

        /// <summary>Moves one frame along the current path.</summary>
        public virtual void UpdateLockstep()
        {
            if (!bInPath)
            {
                return;
            }
            long speed = CurPathWay == PathWay.Walking ? 1000 : 2000;
            LSVector delta = PathTarget - m_entity.Transform.Pos;
            if (delta.magnitude <= speed)
            {
                m_entity.Transform.Pos = PathTarget;
                bInPath = false;
                return;
            }
            m_entity.Transform.Pos += delta.Normalized(speed);
            if (delta.x != 0)
            {
                m_entity.Transform.FaceRight = delta.x > 0;
            }
        }
    }

    /// <summary>Missile behaviour (projectiles turn to their flight direction).</summary>
    public class LSMissileBehavior : LSBehavior
    {
        public LSMissileLaunch MissileLaunch = new LSMissileLaunch();

        public LSMissileBehavior(LSEntity entity) : base(entity)
        {
        }
    }

    /// <summary>Launch settings of a missile.</summary>
    public class LSMissileLaunch
    {
        /// <summary>Whether the missile model turns to its flight direction.</summary>
        public bool m_bRotateToVel;
        public int nSpeed;
    }

    /// <summary>Sub-states every entity state machine has.</summary>
    public enum LSStateSubCommon
    {
        Idle = 0,
        Move = 1,
        Skill = 2,
        BeHit = 3,
        Dead = 4,
    }

    /// <summary>One sub-state of an entity state machine.</summary>
    public class LSSubState
    {
        public int StateID;

        public LSSubState(int id)
        {
            StateID = id;
        }
    }

    /// <summary>Main state machine of an entity; raises OnStateChange on every switch.</summary>
    public class LSStateMain
    {
        public LSSubState CurSubState = new LSSubState((int)LSStateSubCommon.Idle);
        /// <summary>New state id, its parameters, previous state id.</summary>
        public event Action<int, object[], int> OnStateChange;

        public void GotoSubState(int stateID, object[] parameter = null)
        {
            int old = CurSubState.StateID;
            CurSubState = new LSSubState(stateID);
            if (OnStateChange != null)
            {
                OnStateChange(stateID, parameter, old);
            }
        }
    }

    /// <summary>Behaviour data blocks of an entity, keyed by id.</summary>
    public class LSBehaviorDataHolder
    {
        private readonly Dictionary<int, object> m_dictData = new Dictionary<int, object>();
        public bool IsInExplore;

        /// <summary>Data block with the id; created on first use.</summary>
        public T GetBehaviorData<T>(int id) where T : class, new()
        {
            object data;
            if (!m_dictData.TryGetValue(id, out data) || !(data is T))
            {
                data = new T();
                m_dictData[id] = data;
            }
            return (T)data;
        }

        public void SetBehaviorData(int id, object data)
        {
            m_dictData[id] = data;
        }
    }

    /// <summary>Visual behaviour flags (data block 9): steady shield state.</summary>
    public class BehaviorData_Visual
    {
        public bool bInSteady;
        private readonly Dictionary<int, FresnelState> m_dictFresnel = new Dictionary<int, FresnelState>();
        private readonly Dictionary<int, OutlineState> m_dictOutline = new Dictionary<int, OutlineState>();

        /// <summary>A fresnel rim effect of one layer, lasting the given frames.</summary>
        public class FresnelState
        {
            public int frames;
            public float rim;
            public float power;
            public LColor color;
        }

        /// <summary>An outline of one layer, lasting the given frames.</summary>
        public class OutlineState
        {
            public int frames;
            public float width;
            public LColor color;
        }

        public void StartFresnelShaderEffect(FresnelAndOutlineLayer layer, int frames, float rim, float power, LColor color)
        {
            m_dictFresnel[(int)layer] = new FresnelState { frames = frames, rim = rim, power = power, color = color };
        }

        public void ClearFresnelShaderEffect(FresnelAndOutlineLayer layer)
        {
            m_dictFresnel.Remove((int)layer);
        }

        public void StartOutline(FresnelAndOutlineLayer layer, int frames, float width, LColor color)
        {
            m_dictOutline[(int)layer] = new OutlineState { frames = frames, width = width, color = color };
        }

        public void ClearOutline(FresnelAndOutlineLayer layer)
        {
            m_dictOutline.Remove((int)layer);
        }

        /// <summary>Effect of the highest layer still running, or null.</summary>
        public FresnelState GetTopFresnel()
        {
            FresnelState top = null;
            int topLayer = int.MinValue;
            foreach (KeyValuePair<int, FresnelState> pair in m_dictFresnel)
            {
                if (pair.Key > topLayer)
                {
                    topLayer = pair.Key;
                    top = pair.Value;
                }
            }
            return top;
        }
    }

    /// <summary>Layers of fresnel and outline effects; a higher layer shows over a lower one.</summary>
    public enum FresnelAndOutlineLayer
    {
        TypeNone = 0,
        TypeSelect = 1,
        TypeSteadyShield = 2,
        TypeBuff = 3,
        TypeGod = 4,
    }

    /// <summary>AI switch, pause and target of an entity.</summary>
    public class LSAISystem
    {
        private readonly LSEntity m_entity;
        private bool m_bEnable = true;
        private LSEntity m_target;
        private bool m_bDroped;

        public bool Pause;

        public LSAISystem(LSEntity entity)
        {
            m_entity = entity;
        }

        public bool IsEnable
        {
            get { return m_bEnable; }
        }

        /// <summary>True when the AI may act this frame.</summary>
        public bool IsRunning
        {
            get { return m_bEnable && !Pause && m_entity.Attribute.IsAlive; }
        }

        public void SetEnableAI(bool enable)
        {
            m_bEnable = enable;
        }

        public LSEntity GetTarget()
        {
            if (m_target != null && (!m_target.Attribute.IsAlive || m_target.Destorying))
            {
                m_target = null;
            }
            return m_target;
        }

        public void SetTarget(LSEntity target)
        {
            m_target = target;
        }

        /// <summary>A player whose connection dropped is taken over by the AI until it returns.</summary>
        public void OnPlayerContantDroped(bool droped)
        {
            m_bDroped = droped;
            SetEnableAI(droped);
        }

        /// <summary>Frames between two attacks of the AI.</summary>
        public const int ATTACK_INTERVAL = 20;

        /// <summary>
        /// Picks the nearest living enemy as target when the current one is gone (dead, or a hero
        /// swapped off the field). A monster (or a player taken over after a drop) then walks to its
        /// target and, once in range, attacks it with its normal attack as the key would (the skill
        /// of the normal-attack key, started this frame, which hits within LSEntity.SKILL_REACH), at
        /// most once every ATTACK_INTERVAL frames.
        /// </summary>
        public void UpdateLockstep()
        {
            if (!IsRunning || m_entity.EntityWorld == null)
            {
                return;
            }
            if (GetTarget() == null || !LSEntityCollection.IsOnField(m_target))
            {
                m_target = m_entity.EntityWorld.EntityCollection.FindNearestEnemy(m_entity);
            }
            if (m_target == null || (!m_entity.IsMonster && !m_bDroped))
            {
                return;
            }
            LSVector targetPos = m_target.Transform.Pos;
            if (LSVector.DistanceXZ(m_entity.Transform.Pos, targetPos) > LSEntity.SKILL_REACH)
            {
                m_entity.Behavior.TryFindPath(new LSVector(targetPos.x, m_entity.Transform.Pos.y, targetPos.z), PathWay.Walking, true, PathType.PathTypeNormal);
                return;
            }
            m_entity.Behavior.bInPath = false;
            if (targetPos.x != m_entity.Transform.Pos.x)
            {
                m_entity.Transform.FaceRight = targetPos.x > m_entity.Transform.Pos.x;
            }
            int frame = m_entity.EntityWorld.GetFrameIndex();
            LSSkillLogicComponent last = m_entity.GetEntityComponentData<LSSkillLogicComponent>(ComponentDataType.SkillLogic);
            if (last != null && last.SkillId != 0 && frame - last.StartFrame < ATTACK_INTERVAL)
            {
                return;
            }
            m_entity.LsSkill.UsingSkillID = m_entity.LsSkill.GetSkillIDByKeyDown(InputKeyDefine.Key_Normal);
            m_entity.SetEntityComponentData(ComponentDataType.SkillLogic, new LSSkillLogicComponent { SkillId = m_entity.LsSkill.UsingSkillID, StartFrame = frame });
        }
    }

    /// <summary>Skill state of an entity: the skill in use and the skill bound to each key.</summary>
    public class LSSkill
    {
        public int UsingSkillID;
        private readonly Dictionary<int, int> m_dictKeySkill = new Dictionary<int, int>();

        public void SetSkillByKey(InputKeyDefine key, int skillID)
        {
            m_dictKeySkill[(int)key] = skillID;
        }

        public int GetSkillIDByKeyDown(InputKeyDefine key)
        {
            int skillID;
            return m_dictKeySkill.TryGetValue((int)key, out skillID) ? skillID : 0;
        }
    }

    /// <summary>Per-frame skill logic data (component data SkillLogic).</summary>
    public class LSSkillLogicComponent
    {
        public int SkillId;
        public int StartFrame;
    }

    /// <summary>One animation the model is playing.</summary>
    public class LSAnimInfo
    {
        public string AnimName;
        public int StartFrame;
    }

    /// <summary>Model of an entity: its asset name and the animations it plays.</summary>
    public class LSModel
    {
        public string modelName = string.Empty;
        private readonly List<LSAnimInfo> m_lstCurrentAnim = new List<LSAnimInfo>();

        public List<LSAnimInfo> GetLstCurrentAnim()
        {
            return m_lstCurrentAnim;
        }

        public void SetCurrentAnim(string animName, int frame)
        {
            m_lstCurrentAnim.Clear();
            m_lstCurrentAnim.Add(new LSAnimInfo { AnimName = animName, StartFrame = frame });
        }
    }

    /// <summary>
    /// Prediction bookkeeping of an entity: the visual offset still to lerp away after a
    /// rollback and the animations already played in the predicted frames.
    /// </summary>
    public class LSPredictHandler
    {
        public LSVector lerpLength = LSVector.Zero;
        public LSVector predictErrorPos = LSVector.Zero;
        private readonly List<string> m_lstRecordAnim = new List<string>();
        private const int LERP_FRAMES = 5;

        public bool HasPosLerp()
        {
            return lerpLength != LSVector.Zero;
        }

        /// <summary>After a rollback the recorded animations no longer count.</summary>
        public void Do_Rollback_After()
        {
            m_lstRecordAnim.Clear();
        }

        /// <summary>
        /// Returns the part of the remaining lerp to apply this frame (a fifth of it, at least the
        /// rest) and removes it, so the visual converges on the logic position.
        /// </summary>
        public LSVector CalPredictLerp(LSVector lastDelta)
        {
            if (!HasPosLerp())
            {
                return LSVector.Zero;
            }
            LSVector step = lerpLength / LERP_FRAMES;
            if (step == LSVector.Zero)
            {
                step = lerpLength;
            }
            lerpLength -= step;
            return step;
        }

        public bool CheckAnimRepeat(string aniName)
        {
            return m_lstRecordAnim.Contains(aniName);
        }

        public void DoRecordAnim(string aniName)
        {
            if (!m_lstRecordAnim.Contains(aniName))
            {
                m_lstRecordAnim.Add(aniName);
            }
        }
    }

    /// <summary>Extra scale of an entity in ten-thousandths (10000 = unscaled).</summary>
    public class LSEntityScaleComp
    {
        public int EntityScale = 10000;
    }

    /// <summary>Hero swap state of a player's team.</summary>
    public class LSSwitchBrother
    {
        public bool m_bInSkillSwitch;
    }

    /// <summary>Energy of an entity for its energy skill.</summary>
    public class LSCollectEnergyComp
    {
        private readonly LSEntity m_entity;
        public int CurEnergy;
        public int MaxEnergy = 1000;

        public LSCollectEnergyComp(LSEntity entity)
        {
            m_entity = entity;
        }

        public bool IsFull
        {
            get { return CurEnergy >= MaxEnergy; }
        }

        public void SetFullEnergy()
        {
            CurEnergy = MaxEnergy;
            if (m_entity.Visual != null)
            {
                m_entity.Visual.PlayCollectEnergyBlink(true);
            }
        }
    }
}
