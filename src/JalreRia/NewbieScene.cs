/*
 * Runs the intro scene. Create loads the scene object, turns its Animator off, pauses background
 * music, gives the main camera a solid black background and hides the scene object. After entities
 * finish loading, the NPCs are disabled, parented to "hero_N" anchor transforms and moved onto
 * them, and then scene-enter-ready is sent. StartAnimation turns on the Animator, resumes the
 * music and shows the scene. When the layer-0 animation finishes, Update picks the first NPC whose
 * model matches the created role's template. It re-enables that NPC's action, sends it into the
 * landing substate with the configured force and plays its audio. After a further 0.5 s it reports
 * stage leave OK.
 */
using GameData;
using Msg.ClientMessage;
using Heroes.UI;
using UnityEngine;
using UnityEngine.Events;
using Scenario;
using System.Collections.Generic;

#region 前导场景
/// <summary>
/// 前导场景
/// </summary>
namespace JalreRia
{
    class NewbieScene : Scene
    {       
        public NewbieScene(Copy stage)
            : base(stage)
        {
        }

      
        private Animator m_animator = null;
        /// <summary>
        /// Delay in seconds between the end of the animation and the leave message. Update counts
        /// it down by Time.deltaTime: at 60 fps, 0.5 s lasts about 30 frames.
        /// </summary>
        private float m_fWaitTime = 0.5f;
        /// <summary>
        /// m_bGoNext gates the countdown and is cleared once the leave message is sent, so the
        /// message goes out only once.
        /// </summary>
        private bool m_bGoNext = false;
        /// <summary>
        /// isAniend makes the end-of-animation handling run on a single frame only.
        /// </summary>
        private bool isAniend = false;
        public override bool Init()
        {
            base.Init();
            Global.Messenger.AddListener(DgMsgID.EntityLoadComplete, OnEntityLoadFinish);

            return true;
        }

        public void OnEntityLoadFinish()
        {
           
            Dictionary<int, EntityBase> dictEntity = GetEntityManager().GetNpcList();
            // The anchor index starts at 1. Entities 1 to 3 go under zhuangchuan_04, and entity 4
            // and later go under zhuangchuan_05. The order in which the dictionary is enumerated
            // decides which entity gets which anchor.
            int i = 1;
            foreach (KeyValuePair<int, EntityBase> enity in dictEntity)
            {
                EntityBase entity = enity.Value;
                Action action = entity.GetComponent<Action>();
                if (action != null)
                {
                    // Every NPC stays disabled until Update re-enables the one that matches the
                    // created role.
                    action.SetEnable(false);
                }

                string parentName = "zhuangchuan/xiaochuan/zhuangchuan_04/hero_" + i;
                if (i >= 4)
                {
                    parentName = "zhuangchuan/xiaochuan/zhuangchuan_05/hero_" + i;
                }
                // Each anchor path must exist under m_objScene, because Find returns null for a
                // missing path and reading .gameObject then throws.
                GameObject heroParent = m_objScene.transform.Find(parentName).gameObject;
                entity.transMain.SetParent(heroParent.transform);
                entity.SetPos(heroParent.transform.position);
                i++;
            }

            GetCopy().ProcessMsg<bool>((int)GameMsg.MSG_SCENE_ENTER_READY, false, MsgDispatchDir.MsgToAll);
            // The listener is removed after the first call, so placement and the ready message
            // happen once.
            Global.Messenger.RemoveListener(DgMsgID.EntityLoadComplete, OnEntityLoadFinish);
        }
      
        public override bool Create()
        {
            base.Create();

            AddObject();
            m_animator = m_objScene.GetComponent<Animator>();
            // The Animator stays off until StartAnimation, so the layer-0 animation has not played
            // before then.
            m_animator.enabled = false;
            (AudioManager.Instance as CAudioManager).PauseBGM();
            (CameraManager.Instance as CCameraManager).SetMainCameraClearFlag(CameraClearFlags.SolidColor);
            (CameraManager.Instance as CCameraManager).SetMainCameraBackGroundColor(new Color(0,0,0));
            // The scene object stays hidden until StartAnimation shows it.
            if (m_objScene.activeSelf)
            {
                m_objScene.SetActive(false);
            }
            return true;
        }

        public override void InitComponent()
        {
            AddComponent<SceneCamera>();
        }


        public override void CreateFinished()
        {

        }
        public  override void Update()
        {
            base.Update();
            if (m_animator != null && !isAniend)
            {               
                AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);

                // A normalizedTime of 1.0 or more means the current layer-0 state has played
                // through at least once.
                if (state.normalizedTime >= 1.0f)
                {
                    EntityTempData etd = DataLayer.Instance.entityTempData;
                    EntityTplData heroData = etd.GetEntityTempByID(WorldManager.CreatRoleTplID);
                    Dictionary<int, EntityBase> dictEntity = GetEntityManager().GetNpcList();                   
                    foreach (KeyValuePair<int, EntityBase> enity in dictEntity)
                    {
                        NpcEntity entity = enity.Value as NpcEntity;
                        int heroTableId = entity.TemplateID;
                        EntityTplData data = etd.GetEntityTempByID(heroTableId);
                        // NPCs are matched by model name, not template ID, so any NPC that shares
                        // the created role's model qualifies. The break below means only the first
                        // match in enumeration order is handled.
                        if (data.GetModelName() == heroData.GetModelName())
                        {
                            Action action = entity.GetComponent<Action>();

                            if (action != null)
                            {
                                action.SetEnable(true);
                            }

                            LVector3 force;
                            // If heroTableId has no entry, force keeps its default value, and the
                            // landing still starts with that value.
                            m_curPartInfo.dictBoatHitHeroForce.TryGetValue(heroTableId, out force);
                            entity.stateMain.GotoSubState((int)GameConsts.GAME_SUBSTATE_BATTLE18_LANDING, new object[] { force.x, force.y, force.z, true });

                            string audioName;
                            // If there is no entry, audioName stays null and is still passed to
                            // PlayBgmAudio.
                            m_curPartInfo.dictBoatHitHeroAudio.TryGetValue(heroTableId, out audioName);
                            WwiseManager.Instance.PlayBgmAudio(audioName);

                            break;
                        }
                    }                   

                    // These flags are set even when no NPC matched, so the leave countdown starts
                    // either way.
                    isAniend = true;
                    m_bGoNext = true;
                }

            }

            if (isAniend && m_bGoNext)
            {
                m_fWaitTime -= Time.deltaTime;
                if (m_fWaitTime <= 0)
                {
                    m_bGoNext = false;
                    WorldManager.Instance().ProcessMsg<StageLayer>((int)GameMsg.MSG_STAGE_LEAVE_OK);
                }
            }
        }

        public void StartAnimation()
        {
            m_animator.enabled = true;
            (AudioManager.Instance as CAudioManager).PlayBGM();
            if (!m_objScene.activeSelf)
            {
                m_objScene.SetActive(true);
            }
        }
    }
    
}
#endregion
