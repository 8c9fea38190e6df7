/*
 * Defines the character entity that the player and other fighters use, on top of a thin
 * animated-entity base that exposes the action component. Creation registers two message handlers,
 * adds Unity audio and physics components plus the gameplay components, and leaves the character
 * hidden, disabled and neutral. Direction input runs from DirectInput, through a network-aware
 * message send, to OnDirectInput and the state machine. Damage runs through DoAttackHurt into
 * DoHurt, which adjusts HP for the current game mode and can end in death. The swap cooldown is
 * started by a message and counted down in Update.
 */
using UnityEngine;
using GameData;
using BattleLogic;

namespace JalreRia
{
    public class AnimatedEntity : EntityTouchPickHandler
    {
        /// <summary>
        /// Stays null until a subclass assigns it, so GetEnitityAction returns null before then;
        /// CharacterEntity sets it in CreateEntity.
        /// </summary>
        protected Action m_comAnimate = null;
        public Action GetEnitityAction()
        {
            return m_comAnimate;
        }
        public override void OnKeyDown(InputKeyDefine input)
        {
            base.OnKeyDown(input);
        }
        /// <summary>
        /// Returns false, so in CharacterEntity.OnKeyDown an Attack press by the current player
        /// goes on to the operation-limit check.
        /// </summary>
        public bool PickDropItem()
        {
            return false;
        }
    }

    public class CharacterEntity : AnimatedEntity
    {
        private AvatarComp m_Avatar = null;
        /// <summary>
        /// Together with m_vecDirTemp, this records the last direction input that differed from the
        /// action's current velocity; ClearInPut resets both.
        /// </summary>
        private bool m_bIsRun = false;
        public bool IsRun { get { return m_bIsRun; } }
        /// <summary>
        /// Grows by deltaTime every Update; SetCityUpdateTime overwrites it with whole seconds.
        /// </summary>
        private float m_fCityUpdateTime = 0f;
        private bool m_isSlink = false;
        /// <summary>
        /// Swap cooldown state: the active flag, the seconds left and how many times a cooldown has
        /// been started. The round count selects the duration from config, and ClearData resets all
        /// three.
        /// </summary>
        bool m_bInSwopCD = false;
        float m_fSwopCD = 0f;
        int nSwopRound = 0;
        public bool IsSlink { get { return m_isSlink; } set { m_isSlink = value; } }

        private Vector3 m_vecDirTemp;

        public bool isMoveUp = false;

        /// <summary>
        /// Setup runs only when the base creation succeeds, otherwise false is returned. In Unity a
        /// kinematic Rigidbody is not moved by gravity or forces, so useGravity has no effect while
        /// isKinematic stays true.
        /// </summary>
        public override bool CreateEntity(ref sEntityConstructionParam param)
        {
            if (base.CreateEntity(ref param))
            {
                RegisterMsg<Vector3, bool>((int)DgMsgID.CharacterDirectInput, OnDirectInput);
                RegisterMsg<bool>((int)DgMsgID.SwitchInSwopCD, OnSwopInCD);
                UnityEngine.Object.DontDestroyOnLoad(m_objMain);
                HeroTplData charConfig = (HeroTplData)param.tpltData;
                TemplateID = charConfig.nTemplateID;
                AddMainObjComponent<AudioSource>();
                Rigidbody obj = AddMainObjComponent<Rigidbody>();
                obj.freezeRotation = true;
                Rigidbody entityRigidbody = m_objMain.GetComponent<Rigidbody>();
                entityRigidbody.useGravity = true;
                entityRigidbody.isKinematic = true;
                // SendMessage calls a method named SetEntity on the components of the
                // AnimationEvent's object, handing them this entity.
                AddModleObjComponent<AnimationEvent>().SendMessage("SetEntity", this);

                //get avatar component
                m_Avatar = AddComponent<AvatarComp>(param);
                AddComponent<SteadyManager>(param);
                AddComponent<GodManager>(param);
                AddComponent<BreakthroughComp>(param);
                AddComponent<BuffComp>(param);
                // AttributeComp is not added in this method; m_attr takes whatever GetComponent
                // finds, the same component DoHurt reads HP from.
                m_attr = GetComponent<AttributeComp>();
                // Stores the ActionComp registered under the Action type, the object
                // GetEnitityAction returns.
                m_comAnimate = AddComponent<ActionComp, Action>(param);
                AddComponent<BehaviorDirector>(param);

                AddComponent<AIPlayer, AI_System>(param);

                base.AddComponent<SummonedEntityComp>();
                base.AddComponent<Boxing>();
                OperationLimit = base.AddComponent<PlayerOperationLimitCom>();
                // The body goes on the "Character" layer and the hit box on "AttackBox".
                // Colliders, enable, rendering and AI all start off, so the entity stays inert
                // until they are switched back on, as Revival does with SetNtfEnable and
                // SetNtfRender.
                SetLayer(m_objMain, "Character");
                SetLayer(m_objAckBox, "AttackBox");
                SetTagName(m_objAckBox, "AttackBox");
                SetColliderEnable(false);
                SetEnable(false);
                SetRender(false);
                SetEnableAI(false);
                SetKindOfCamp(eCampKind.Camp_Neutral);
                DoScale();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Resets the height clip to 1.0 and clears the flag; does nothing when not slinking.
        /// </summary>
        public void ClearSlinkState()
        {
            if (!IsSlink)
            {
                return;
            }
            SetHeightClip(1.0f);
            IsSlink = false;
        }

        public void CheckAvatar(bool bShowFashion = true)
        {
            if (m_Avatar != null)
            {
                m_Avatar.CheckAvatar(bShowFashion);
            }
        }

        /// <summary>
        /// Writes _HeightClip into the property block of every skinned and plain mesh renderer
        /// under the model. Each block is read first so the renderer's other per-renderer values
        /// survive. The one m_matPro block is reused, and nothing happens before the model exists.
        /// </summary>
        public void SetHeightClip(float _clip)
        {
            if (m_objModle == null)
            {
                return;
            }
            SkinnedMeshRenderer[] mr = m_objModle.GetComponentsInChildren<SkinnedMeshRenderer>();
            int j = mr.Length;
            for (int i = 0; i < j; i++)
            {
                mr[i].GetPropertyBlock(m_matPro);
                m_matPro.SetFloat("_HeightClip", _clip);
                mr[i].SetPropertyBlock(m_matPro);
            }
            MeshRenderer[] mrs = m_objModle.GetComponentsInChildren<MeshRenderer>();
            j = mrs.Length;
            for (int i = 0; i < j; i++)
            {
                mrs[i].GetPropertyBlock(m_matPro);
                m_matPro.SetFloat("_HeightClip", _clip);
                mrs[i].SetPropertyBlock(m_matPro);
            }
        }

        /// <summary>
        /// Every character broadcasts CharacterEntityCreated after base setup, and remote ones also
        /// broadcast RemotePlayerCreated.
        /// </summary>
        public override void CreateLater(object param = null, object[] paramList = null)
        {
            base.CreateLater(param, paramList);
            Global.Messenger.Broadcast(DgMsgID.CharacterEntityCreated);
            if (IsRemote)
            {
                Global.Messenger.Broadcast(DgMsgID.RemotePlayerCreated);
            }
        }

        /// <summary>
        /// Repeats the main-object setup from CreateEntity after an asset loads: persistence,
        /// audio, kinematic rigidbody, animation-event link, layers, and hidden, neutral state. It
        /// does not add the gameplay components, disable AI or rescale.
        /// </summary>
        public override void LoadFinishedEx(string strAssetID, Object obj)
        {
            base.LoadFinishedEx(strAssetID, obj);
            UnityEngine.Object.DontDestroyOnLoad(m_objMain);
            AddMainObjComponent<AudioSource>();
            Rigidbody entityRigidbody = AddMainObjComponent<Rigidbody>();
            entityRigidbody.freezeRotation = true;
            entityRigidbody.useGravity = true;
            entityRigidbody.isKinematic = true;
            AddModleObjComponent<AnimationEvent>().SendMessage("SetEntity", this);
            SetLayer(m_objMain, "Character");
            SetLayer(m_objAckBox, "AttackBox");
            SetTagName(m_objAckBox, "AttackBox");
            SetColliderEnable(false);
            SetEnable(false);
            SetRender(false);
            SetKindOfCamp(eCampKind.Camp_Neutral);
        }

        public override void ClearHurList()
        {
            base.ClearHurList();
        }

        /// <summary>
        /// Clears the recorded direction, so GetVecDir returns zero until the next accepted input.
        /// </summary>
        public override void ClearInPut()
        {
            m_vecDirTemp = Vector3.zero;
            m_bIsRun = false;

        }

        /// <summary>
        /// Order of gates: with no action the key is logged and dropped. An Attack from the current
        /// player first tries to pick up a drop. The operation limit can then veto the key, and
        /// only then do base and action handle it.
        /// </summary>
        public override void OnKeyDown(InputKeyDefine input)
        {
            if (action == null)
            {
                LSLog.LogError("CharacterEntity.cs action == null TemplateID:" + TemplateID.ToString());
                return;
            }
            if (IsCurPlayerUse && input == InputKeyDefine.Attack)
            {
                if (PickDropItem())
                    return;
            }
            if (OperationLimit != null && !OperationLimit.CheckCanUse(input))
            {
                return;
            }
            base.OnKeyDown(input);
            action.OnKeyDown(input);
        }

        public override Object GetMainObj()
        {
            return m_objMain;
        }

        public override void Update()
        {
            base.Update();
            m_fCityUpdateTime += Time.deltaTime;
            UpdateSwopCD();
        }

        /// <summary>
        /// Counts down only while the flag is set. For example, 3.0 s at 60 fps loses about 0.0167
        /// each frame and ends after about 180 frames, when EndSwopCD zeroes the state.
        /// </summary>
        void UpdateSwopCD()
        {
            if (m_bInSwopCD)
            {
                m_fSwopCD -= Time.deltaTime;
                if (m_fSwopCD <= 0f)
                {
                    EndSwopCD();
                }
            }
        }

        void EndSwopCD()
        {
            m_fSwopCD = 0f;
            m_bInSwopCD = false;
        }

        /// <summary>
        /// The round counter is pre-incremented, so the first call asks config for round 1 and the
        /// second for round 2. The duration is loaded even when bInCD is false, but UpdateSwopCD
        /// ignores it while the flag is off.
        /// </summary>
        public void OnSwopInCD(bool bInCD)
        {
            m_bInSwopCD = bInCD;
            m_fSwopCD = DataLayer.Instance.gameConfigData.GetSwopRoundCD(++nSwopRound);
        }

        public override bool IsSwopInCD()
        {
            return m_bInSwopCD;
        }

        public override float GetCurSwopCD()
        {
            return m_fSwopCD;
        }

        public override void ClearData()
        {
            base.ClearData();
            m_bInSwopCD = false;
            m_fSwopCD = 0f;
            nSwopRound = 0;
        }

        public float GetCityUpdateTime()
        {
            return m_fCityUpdateTime;
        }

        /// <summary>
        /// Takes an int, so only whole seconds can be set.
        /// </summary>
        public void SetCityUpdateTime(int time)
        {
            m_fCityUpdateTime = time;
        }

        public void ChangePart()
        {
        }


        /// <summary>
        /// The operation limit may rewrite dir in place. A nonzero RushHitDir negates x and y but
        /// not z, so (1,0,0) becomes (-1,0,0). Input is recorded and sent only when it differs from
        /// the action's normalized velocity, so repeats are dropped, and nothing happens without an
        /// action.
        /// </summary>
        public void DirectInput(Vector3 dir, bool bIsRun)
        {
            if (OperationLimit != null)
                OperationLimit.CheckInput(ref dir);
            if (GetAttrDouble(AttrID.RushHitDir) != 0)
            {
                dir.x *= -1.0f;
                dir.y *= -1.0f;
            }
            if (action != null && action.GetVelNormalized() != dir)
            {
                m_vecDirTemp = dir;
                m_bIsRun = bIsRun;
                // Sends under CharacterDirectInput, the message ID that CreateEntity binds to
                // OnDirectInput.
                DoAndSendEventForNet<Vector3, bool>((int)DgMsgID.CharacterDirectInput, dir, bIsRun);
            }

        }

        public override void Skill()
        {
            LightmapSettings.lightProbes = null;
        }

        /// <summary>
        /// Passes the state ID to the main state machine; does nothing without one.
        /// </summary>
        public override void SwitchState(int nStateID)
        {
            if (stateMain != null)
            {
                stateMain.GotoSubState(nStateID);
            }

        }

        /// <summary>
        /// The state machine sees the event first. A weapon event then switches hands using obj[0]
        /// and obj[1], so it must carry two boxed ints, and the base handler runs last.
        /// </summary>
        public override void OnAnimationEvent(AniEventType type, object[] obj = null)
        {
            if (stateMain != null)
            {
                stateMain.OnAnimationEvent(type, obj);
            }

            if (AniEventType.AET_Weapon == type)
            {
                m_Avatar.WeaponHandChange((int)obj[0], (int)obj[1]);
            }

            base.OnAnimationEvent(type, obj);
            obj = null;
        }

        /// <summary>
        /// Handler for CharacterDirectInput; passes the direction and run flag to the state machine
        /// when it exists.
        /// </summary>
        public void OnDirectInput(Vector3 vecDir, bool bIsRun)
        {
            if (stateMain != null)
            {
                stateMain.DirectInput(vecDir, bIsRun);
            }
        }

        public override Vector3 GetInputDir()
        {
            return Vector3.zero;
        }

        public override void SetRageChang(int nValue)
        {
            if (IsCurPlayerUse)
            {
                if (nValue > 0)
                {
                }
                else if (nValue < 0)
                {
                }
            }
        }

        public void SetFace(Vector3 vecInput)
        {
            SetFaceRight(vecInput);
        }

        public void AnyKeyDown()
        {
            if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                LSLog.Log(LSLogTag.LogTest, KeyCode.Alpha1);
            }
            else if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                LSLog.Log(LSLogTag.LogTest, KeyCode.Keypad1);
            }
        }

        public void AnyKey()
        {
            if (Input.GetKey(KeyCode.RightArrow))
            {

            }
            else if (Input.GetKey(KeyCode.LeftArrow))
            {

            }
        }

        /// <summary>
        /// Moves to the camera target's position if there is one, restores alive state, protection
        /// time and non-god state, and points the camera back at this entity. RevivalOther does the
        /// same without the camera steps.
        /// </summary>
        public override void Revival(float fRevivalProtectTime = 0f)
        {
            Transform cameraTarget = ((object)CameraManager.Instance as CCameraManager).GetCameraTarget();
            if (cameraTarget != null)
                SetPos(cameraTarget.position);
            SetAliveFlag(eDeathORAlive.Alive);
            SetProtectTime(fRevivalProtectTime);
            SetGod(false);
            CameraManager.Instance.SetCameraTarget(this.objMain);
            SetNtfEnable(true);
            SetNtfRender(true);
        }

        public override void RevivalOther(float fRevivalProtectTime = 0f)
        {
            SetAliveFlag(eDeathORAlive.Alive);
            SetProtectTime(fRevivalProtectTime);
            SetGod(false);
            SetNtfEnable(true);
            SetNtfRender(true);
        }

        /// <summary>
        /// The base check can reject the hit before any HP change; otherwise DoHurt decides the
        /// result.
        /// </summary>
        public override bool DoAttackHurt(int damage, AnimatedEntity attacker)
        {
            if (!base.DoAttackHurt(damage, attacker))
                return false;

            return DoHurt(damage, attacker);
        }

        /// <summary>
        /// Ignores zero or negative damage, then follows the same gate and DoHurt path as
        /// DoAttackHurt, discarding the result.
        /// </summary>
        public override void DoReBoundAttackHurt(int damage, AnimatedEntity attacker)
        {
            if (damage <= 0)
                return;

            if (!base.DoAttackHurt(damage, attacker))
            {
                return;
            }

            DoHurt(damage, attacker);
        }

        protected override bool DoHurt(int nDamage, AnimatedEntity attacker)
        {
            if (!base.DoHurt(nDamage, attacker))
                return false;

            AttributeComp attrcom = GetComponent<AttributeComp>() as AttributeComp;

            int hp = (int)(attrcom.GetAttrDouble(AttrID.CHAR_HP));

            // In quick-run modes the incoming damage is replaced by a share of max HP, regardless
            // of the hit. With max HP 10000 and a share of 0.05, every hit deals 500.
            if (WorldManager.Instance().IsInQuickRunCopy()
                || WorldManager.Instance().IsInQuickRunGame())
            {
                int bossmaxhp = (int)(attrcom.GetAttrDouble(AttrID.CHAR_MAX_HP));
                nDamage = (int)(bossmaxhp * GameData.DataLayer.Instance.gameConfigData._m_fQuickRunBossDamagePer);
            }

            int nNewHP = hp - nDamage;
  
            // In the newbie stage HP cannot drop below max HP times fHpLessGod. With max 1000 and
            // 0.3 the floor is 300, so HP 400 taking 200 ends at 300.
            if (WorldManager.Instance().IsInNewbie())
            {
                GameData.GameConfigData data = DataLayer.Instance.gameConfigData;
                GameData.StoryCopyData sData = data.GetStoryCopyData();
                int maxHp = (int)(attrcom.GetAttrDouble(AttrID.CHAR_MAX_HP) * sData.fHpLessGod);
                if (nNewHP <= maxHp &&
                    maxHp > 0)
                {
                    nNewHP = maxHp;
                }
            }

            // Fires on every lethal hit, even when the checks below keep the character at 1 HP.
            if (nNewHP <= 0)
            {
                ProcessMsg<eBuffTriggerType>((int)DgMsgID.BuffCheck, eBuffTriggerType.HpChange, MsgDispatchDir.eMsgDispatchDir_ChildBecomeOwner);
            }
            // A nonzero CannotDead attribute turns a lethal hit into 1 HP.
            if (nNewHP <= 0 && !(GetAttrDouble(AttrID.CannotDead) == 0))
            {
                nNewHP = 1;
            }
            // A lethal hit also leaves 1 HP when CheckAsyncCheat reports a large fight-power gap
            // in the target's favour.
            if (nNewHP <= 0 && CheckAsyncCheat(this, attacker))
            {
                nNewHP = 1;
            }

            // Death uses the air-fall type when airborne and the normal type otherwise, passing
            // the attacker or null. HP is then stored as 0.
            if (nNewHP <= 0)
            {
                if (attacker != null)
                {
                    if (IsInAir())
                    {
                        GetComponent<Action>().DoDead(DeadType.AIRFALL, attacker);
                    }
                    else
                    {
                        GetComponent<Action>().DoDead(DeadType.NORMAL, attacker);
                    }
                }
                else
                {
                    if (IsInAir())
                    {
                        GetComponent<Action>().DoDead(DeadType.AIRFALL, null);
                    }
                    else
                    {
                        GetComponent<Action>().DoDead(DeadType.NORMAL, null);
                    }
                }

                nNewHP = 0;
                attrcom.SetAttrDouble(AttrID.CHAR_HP, nNewHP);
                return true;
            }
            else
            {
                // A surviving hit in quick-run modes triggers a story-speak message on the world
                // manager before the new HP is stored.
                if (WorldManager.Instance().IsInQuickRunCopy()
                    || WorldManager.Instance().IsInQuickRunGame())
                {
                    WorldManager.Instance().ProcessMsg<StageLayer, object>((int)DgMsgID.TriggerStorySpeak, this);
                }

                attrcom.SetAttrDouble(AttrID.CHAR_HP, nNewHP);
                return true;
            }
        }

        /// <summary>
        /// Works only in the World game state and needs masters for both entities. It returns true
        /// when the target's team fight exceeds the attacker's and target divided by attacker,
        /// times 100, exceeds the configured threshold. For example, 15000 against 10000 gives 150,
        /// which beats a threshold of 120.
        /// </summary>
        public bool CheckAsyncCheat(EntityBase target, EntityBase attacker)
        {
            if (GameData.Config.CurGameStateType != GameStateType.World)
                return false;
            var director = WorldManager.Instance();
            GameModel.MasterModel targetMaster = director.GetEntityMaster(target);
            GameModel.MasterModel attackerMaster = director.GetEntityMaster(attacker);

            if (targetMaster == null || attackerMaster == null)
                return false;

            float targetFight = targetMaster.GetServerTeamFight(MatrixType.World);
            float attackerFight = attackerMaster.GetServerTeamFight(MatrixType.World);

            if (targetFight <= attackerFight)
                return false;

            if (targetFight <= 0)
                return false;

            float destFight = targetFight / attackerFight * 100f;

            return destFight > DataLayer.Instance.miscData._nAsyncPk_DefendCheat;
        }

        /// <summary>
        /// In the lobby a click opens the player menu for this character's CHAR_ID; elsewhere it
        /// selects this entity as look target by PlayerGuid. It returns true in both cases.
        /// </summary>
        public override bool OnMouseLButtonDown()
        {
            if(WorldManager.Instance().IsInLobby())
            {
                Global.Messenger.Broadcast<int>(DgMsgID.ShowPlayerMenu, (int)GetAttrDouble(AttrID.CHAR_ID));
            }
            else
            { 
                Global.Messenger.Broadcast<long>(DgMsgID.SelectLookTarget, PlayerGuid);
            }
            return true;
        }

        /// <summary>
        /// Acts only in the lobby, while OnTouchEnd always broadcasts the selection, so a lobby
        /// touch that reaches both handlers fires both broadcasts.
        /// </summary>
        public override bool OnTouchIn()
        {

            if (WorldManager.Instance().IsInLobby())
            {
                Global.Messenger.Broadcast<int>(DgMsgID.ShowPlayerMenu, (int)GetAttrDouble(AttrID.CHAR_ID));
            }

            return true;
        }

        public override bool OnTouchEnd()
        {
            Global.Messenger.Broadcast<long>(DgMsgID.SelectLookTarget, PlayerGuid);
            return true;
        }


        
        /// <summary>
        /// Returns the last direction accepted by DirectInput, unlike GetInputDir, which returns
        /// zero.
        /// </summary>
        public override Vector3 GetVecDir()
        {
            return m_vecDirTemp;
        }

    }
}
