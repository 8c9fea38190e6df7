/*
 * Represents one entity in the city scene. It holds the identity data the factory sets (template,
 * owner, name, fashion, UId, kind, buddy index) and gives typed access to components in the
 * component dictionary it inherits from IEntity. SetEnable shows or hides the main object, shadow
 * and HUD together, and CheckEntityEnable decides that visibility from the dialog, scenario and
 * unlock state. SetEntityParent moves the model under a UI root and ResetEntityModel moves it back
 * out. PostInit, AttachToWorld and DetachFromWorld pass their call to every non-null component.
 */
using System;

namespace JalreRia
{
    using GameData;
    using UnityEngine;
    using ProtoTable;
    using GameModel;

    public class CityEntity : IEntity
    {
        private int templateId;
        public int TemplateID { get { return templateId; } set { templateId = value; } }

        private bool isLocalPlayer = false;
        public bool IsLocalPlayer { get { return isLocalPlayer; } set { isLocalPlayer = value; } }

        private long playerGUID = 0;
        public long PlayerGUID { get { return playerGUID; } set { playerGUID = value; } }

        private string playerName = "";
        public string PlayerName { get { return playerName; } set { playerName = value; } }

        private int fashionAvatarID = 0;
        public int FashionAvatarID { get { return fashionAvatarID; } set { fashionAvatarID = value; } }

        private uint uId = 0;
        public uint UId { get { return uId; } set { uId = value; } }

        private CityAudio lsAudio;
        private CityAttribute attribute;
        private CityBehavior behavior;
        private CityEntityPreload preload;
        private CityShadowComp shadowComp;
        private CityDelayDestroyComp delayDestoryComp;
        private CityLSModel model;
        /// <summary>
        /// Holds an EntityKind value as an int; IsCharacter, IsJumpPoint and IsNpc compare against
        /// it.
        /// </summary>
        public int Kind { get; set; }

        private bool isRobot = false;
        public bool IsRobot { get { return isRobot; } set { isRobot = value; } }

        private bool isUIEntity = false;
        public bool IsUIEntity { get { return isUIEntity; } set { isUIEntity = value; } }
        private bool isCreateEntity = false;
        public bool IsCreateEntity { get { return isCreateEntity; } set { isCreateEntity = value; } }
        private bool isDisplay = false;
        /// <summary>
        /// Read-only from outside. SetDiaplayFlag sets it at the end of SetEntityParent, and
        /// ResetEntityModel clears it.
        /// </summary>
        public bool IsDisplay { get { return isDisplay; } }

        bool destorying = false;
        public bool Destorying { get { return destorying; } }

        /// <summary>
        /// The factory sets this from the entity manager's running UniqueIndex; UI show entities
        /// keep the default 0.
        /// </summary>
        public int BuddyID { get { return buddyID; } set { buddyID = value; } }


        private int buddyID;


        /// <summary>
        /// Looked up again on every access, unlike the cached accessors further down; several
        /// methods here read it many times per call.
        /// </summary>
        public CityTransform Transform
        {
            get
            {
                return GetComponent<CityTransform>();
            }
        }

        public CityAvatarComp Avatar
        {
            get
            {
                return GetComponent<CityAvatarComp>();
            }
        }

        public CityEffectVisual EffectVisual
        {
            get { return GetComponent<CityEffectVisual>(); }
        }

        public CityHud Hud
        {
            get
            {
                return GetComponent<CityHud>();
            }
        }

        /// <summary>
        /// Cached after the first non-null lookup. A null result is not cached, so the lookup
        /// repeats until the component exists; the same holds for the accessors below.
        /// </summary>
        public CityAudio Audio
        {
            get
            {
                if (lsAudio == null)
                    lsAudio = GetComponent<CityAudio>();

                return lsAudio;
            }
        }

        public CityAttribute Attribute
        {
            get
            {
                if (attribute == null)
                    attribute = GetComponent<CityAttribute>();

                return attribute;
            }
        }

        public CityBehavior Behavior
        {
            get
            {
                if (behavior == null)
                    behavior = GetComponent<CityBehavior>();

                return behavior;
            }
        }

        public CityEntityPreload Preload
        {
            get
            {
                if (preload == null)
                    preload = GetComponent<CityEntityPreload>();

                return preload;
            }
        }

        public CityShadowComp ShadowComp
        {
            get
            {
                if (shadowComp == null)
                    shadowComp = GetComponent<CityShadowComp>();

                return shadowComp;
            }
        }

        public CityDelayDestroyComp DelayDestoryComp
        {
            get
            {
                if (delayDestoryComp == null)
                    delayDestoryComp = GetComponent<CityDelayDestroyComp>();

                return delayDestoryComp;
            }
        }

        public CityLSModel Model
        {
            get
            {
                if (model == null)
                    model = GetComponent<CityLSModel>();

                return model;
            }
        }

        public bool IsCharacter { get { return Kind == (int)EntityKind.CHARACTER; } }
        public bool IsJumpPoint { get { return Kind == (int)EntityKind.JUMPPOINT; } }
        public bool IsNpc { get { return Kind == (int)EntityKind.NPC; } }

        /// <summary>
        /// Each part is switched only if it exists, so an entity built without a shadow or HUD,
        /// such as a UI show entity, only switches its main object. Transform itself must exist,
        /// because it is read without a check.
        /// </summary>
        public void SetEnable(bool show)
        {
            if (Transform.MainObj != null) Transform.MainObj.Visible(show);
            if (ShadowComp != null)
                ShadowComp.SetEnable(show);

            if (Hud != null)
                Hud.SetEnable(show);
        }

        /// <summary>
        /// Uses activeInHierarchy, so an inactive parent object also gives false; with no main
        /// object the result is false.
        /// </summary>
        public bool IsEnable()
        {
            if (Transform.MainObj != null)
            {
                return Transform.MainObj.activeInHierarchy;
            }

            return false;
        }

        /// <summary>
        /// The flag is set only after base.Destroy returns, so code running inside the base
        /// teardown still sees Destorying as false.
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            destorying = true;
        }

        /// <summary>
        /// Clears the flag only; it does not undo anything base.Destroy has already done.
        /// </summary>
        public void BreakDestroy()
        {
            destorying = false;
        }

        /// <summary>
        /// Calls each non-null component in the dictionary's enumeration order; AttachToWorld and
        /// DetachFromWorld follow the same pattern.
        /// </summary>
        public void PostInit()
        {
            foreach (IComponent component in m_dictCom.Values)
            {
                if (component != null)
                {
                    component.PostInit();
                }
            }
        }

        public void AttachToWorld()
        {
            foreach (IComponent component in m_dictCom.Values)
            {
                if (component != null)
                {
                    component.AttachToWorld();
                }
            }
        }

        public void DetachFromWorld()
        {
            foreach (IComponent component in m_dictCom.Values)
            {
                if (component != null)
                {
                    component.DetachFromWorld();
                }
            }
        }

        public override void Update()
        {
            base.Update();
        }

        public void SetDiaplayFlag()
        {
            isDisplay = true;
        }

        /// <summary>
        /// Moves the model under a UI root. It makes the entity visible, puts it on the UICharacter
        /// layer, moves the shadow under the same root, resets the local pose and puts the state
        /// machine into IdleMain. Without a main transform it returns before changing anything.
        /// </summary>
        public void SetEntityParent(Transform root)
        {
            if (Transform == null || Transform.MainTrans == null)
                return;
            SetEnable(true);
            Transform.SetLayer(Transform.MainObj, "UICharacter", true);
            Transform.MainTrans.SetParent(root.transform);

            if (ShadowComp != null)
            {
                ShadowComp.ChangeParent(root.transform, true);
            }

            // SetParent keeps the world pose by default, so the local values are reset afterwards;
            // this places the model at the root's origin with unit scale.
            Transform.MainTrans.localScale = Vector3.one; ;
            Transform.MainTrans.localRotation = Quaternion.identity;
            Transform.MainTrans.localPosition = Vector3.zero;
            // Reads the Behavior property without a null check, so the entity must have a
            // CityBehavior; the factory adds one to UI show, player and NPC entities.
            Behavior.StateMain.GotoSubState((int)FsmStateMainSubStateId.IdleMain);

            SetDiaplayFlag();
        }

        public void RefreshFashion(bool bShowFashion = true)
        {


        }

        /// <summary>
        /// Reverses SetEntityParent. It clears the display flag before the early-return check, so
        /// the flag is cleared even when there is no transform. It then moves the model to the
        /// scene root, returns the shadow to WorldManager.WorldFoot, destroys effects and resets
        /// the model rotation and idle state.
        /// </summary>
        public void ResetEntityModel(eSceneType type = eSceneType.LOBBY_SCENE)
        {
            //UI场景的实体在切换的时候，消失和设置parent到别的地方，加了滤镜的关系，滤镜会GC,导致所有UI英雄掉帧。
            //需要设置Layer.否则可能只会走 战斗流程的Stop没设置layer相机看不到。
            isDisplay = false;
            if (Transform == null || Transform.MainTrans == null)
                return;
            // Shown during the reset and hidden again by the final SetEnable(false), so a
            // completed reset always leaves the entity hidden.
            SetEnable(true);
            Transform.MainTrans.SetParent(null);

            if (ShadowComp != null)
            {
                ShadowComp.ChangeParent(WorldManager.WorldFoot, true);
            }
            Transform.SetLayer(Transform.MainObj, "UICharacter", true);
            EffectVisual.DestroyEffect();
            GameObject visual_obj = Transform.ModelObj;
            visual_obj.transform.localRotation = Quaternion.identity;
            // Reads the cached field, not the Behavior property, so the idle switch runs only if
            // Behavior was read earlier (SetEntityParent does this) and a state machine exists.
            if (behavior != null && behavior.StateMain != null)
            {
                behavior.StateMain.GotoSubState((int)FsmStateMainSubStateId.IdleMain);
            }
            SetEnable(false);
        }
        /// <summary>
        /// UI entities are never changed. While a dialog is open (nCurDialogNpcID non-zero), only
        /// the NPC whose UId matches stays visible and characters are hidden. For example, with id
        /// 5, NPC 5 is shown and NPC 7 is hidden. Jump points are left as they are in every branch.
        /// </summary>
        public void CheckEntityEnable()
        {
            if (IsUIEntity)
            {
            }
            else if (WorldManager.Instance().m_CityGame.nCurDialogNpcID != 0)
            {
                int dialonUid = WorldManager.Instance().m_CityGame.nCurDialogNpcID;
                if (IsNpc)
                {
                    SetEnable(UId == dialonUid);
                }
                else if (!IsUIEntity && IsCharacter)
                {
                    SetEnable(false);
                }
            }
            else
            {
                // In a scenario, NPCs follow their unlock state and only the character whose UId
                // equals the player's TownUid is shown.
                if (WorldManager.Instance().IsInScenario())
                {
                    if (IsNpc)
                    {
                        if (!ModelLayer.Instance.citySceneModel.CheckNpcIsUnlock((int)UId)
                            )
                        {
                            SetEnable(false);
                        }
                        else
                        {
                            SetEnable(true);
                        }
                    }
                    else if (IsCharacter)
                    {
                        SetEnable(UId == ModelLayer.Instance.playerModel.TownUid);
                    }
                }
                else//普通生活场景只看有没有达到条件显示
                {
                    if (IsNpc)
                    {
                        if (!ModelLayer.Instance.citySceneModel.CheckNpcIsUnlock((int)UId)
                            )
                        {
                            SetEnable(false);
                        }
                        else
                        {
                            SetEnable(true);
                        }
                    }
                    else if (IsCharacter)
                    {
                        SetEnable(true);
                    }
                }
            }
        }
    }
}
