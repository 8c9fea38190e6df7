/*
 * Keeps the renderers of an entity's body and sets how they look: transparency, rim lighting,
 * shader swaps and visibility. Init takes the parent entity and looks up the chest and bip bones
 * on its model. While m_bCreated is false, it also creates the renderer lists and subscribes
 * handlers for the rim, alpha, fade, PvM-end and avatar-change messages. Subclasses fill
 * m_listRender through the AddRender methods, and the per-renderer methods skip null entries. Each
 * Update aligns the hitbox root with the bip bone and advances any fade started by OnDoLastAlpha.
 */
using Framework;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace JalreRia
{
    public class AvatarBase : GameComponent
    {
        /// <summary>
        /// Parent entity, cast in Init; its model, facing and position drive the bone lookups,
        /// hitbox alignment and chest fallback.
        /// </summary>
        protected EntityBase m_trunk;

        /// <summary>
        /// 身体根节点
        /// </summary>
        protected Transform m_mainTrans;

        protected Transform m_trans;

        /// <summary>
        /// Chest bone under the model, looked up by avatar type; null when the model or bone is
        /// missing, so GetChestPos falls back to the entity position.
        /// </summary>
        private Transform m_tranChest;


        /// <summary>
        /// /动态骨骼
        /// </summary>
        private Transform m_transBip;

        /// <summary>
        /// Hitbox展开根节点
        /// </summary>
        private Transform m_transHitRoot;

        protected Vector3 m_vecPos = Vector3.zero;

        /// <summary>
        /// Fetches the Action component on first access and caches it in m_action.
        /// </summary>
        private Action action
        {
            get
            {
                if (m_action == null)
                {
                    m_action = GetComponent<Action>();
                }
                return m_action;
            }
        }

        protected Action m_action = null;
        protected bool m_bCreated = false;

        protected List<Renderer> m_listRender = null;

        // 需要销毁的显示物体
        protected List<Renderer> m_listTobeDelete = null;

        // 特效表现渲染器
        protected List<Renderer> m_listParticleRender = null;

        Shader m_shaderAlpha;
        /// <summary>
        /// Seconds left in the timed fade; while above zero, each Update lowers the alpha.
        /// </summary>
        float fDoAlphaLastTime = 0f;
        /// <summary>
        /// Current fade alpha: starts at 1, drops by deltaTime each frame and stops at 0.5.
        /// </summary>
        float fAlphaTime = 1f;

        /// <summary>
        /// Shared scratch block for the rim setters: each renderer's block is read into it, changed
        /// and written back, so other per-renderer properties are kept.
        /// </summary>
        protected MaterialPropertyBlock m_propertyBlock = null;

        public override void Init(object obj)
        {
            m_propertyBlock = new MaterialPropertyBlock();

            // Throws InvalidCastException if the parent is not an EntityBase.
            m_trunk = (EntityBase)m_Parent;
            m_mainTrans = m_trunk.objMain.transform;
            if(m_trunk.m_objModle != null)
            {
                // The bone path comes from a table indexed by avatar type and the chest part id.
                m_tranChest = m_trunk.m_objModle.transform.Find(GameData.AvatarDefine.partBoneNameList[m_trunk.m_nAvatarType, (int)GameData.EM_PartID.CHEST]);
                // Avatar type 0 uses the Bip01 path and any other type uses Bip001; a failed Find
                // leaves null, which turns off hitbox syncing in Update.
                m_transBip = m_trunk.m_objModle.transform.Find(m_trunk.m_nAvatarType == 0 ? "Dummy_01/Bip01" : "Dummy_01/Bip001");
            }
            if (!m_bCreated)
            {
				// The hitbox root is looked up under the body root, not under the model.
				m_transHitRoot = m_mainTrans.Find("hitroot/hitbox_01");
                m_listRender = new List<Renderer>();
                m_listTobeDelete = new List<Renderer>();
                m_listParticleRender = new List<Renderer>();
                m_shaderAlpha = ShaderManager.Instance().ModelUseShaderAlpha;

                RegisterMsg<object[]>((uint)GameLogic.MSG_TYPE.MSG_RIM_PARAM, OnSetRimParam);
                RegisterMsg((uint)GameLogic.MSG_TYPE.MSG_AVATAR_SET_ALPHA_GHOST_EN, OnAlphaAndGhostEn);
                RegisterMsg<float>((uint)GameLogic.MSG_TYPE.MSG_AVATAR_DO_LASTALPHA, OnDoLastAlpha);
                RegisterMsg((uint)GameLogic.MSG_TYPE.MSG_AVATAR_SET_ALPHA_GHOST_DIS, OnAlphaAndGhostDis);

                RegisterMsg((uint)GameLogic.MSG_TYPE.MSG_PVM_END, OnPvmEnd);

                RegisterMsg((uint)GameLogic.MSG_TYPE.MSG_AVATAR_CHANGE, OnAvatarChange);
            }
        }

        /// <summary>
        /// Euler angles in degrees: 180 on X and Z, subtracted from the
        /// bone's degree angles when the avatar faces left.
        /// </summary>
        Vector3 vecCache = new Vector3(180f, 0, 180f);
        public override void Update()
        {
            if (m_transHitRoot != null && m_transBip != null)
            {
                // Facing right copies the bone rotation. Facing left mirrors it: bone Euler angles
                // (10, 30, 0) become (170, -30, 180).
                if (m_trunk.FaceRight())
                {
                    m_transHitRoot.localRotation = m_transBip.localRotation;
                    
                }
                else
                {
                    m_transHitRoot.localRotation = Quaternion.Euler(vecCache - m_transBip.localRotation.eulerAngles);
                }

                // The position is copied every frame so the hitbox follows the bone.
                m_transHitRoot.position = m_transBip.position;
            }

            // The fade advances even when the bones are missing.
            DoLastAlphaEffect();
        }

        /// <summary>
        /// Restores full opacity and the weapon, frees resources through the virtual hooks, and
        /// then resets the transform shader values to a white color, zero line-adjust and twinkle
        /// colors, and outline 0.
        /// </summary>
        public void OnPvmEnd()
        {
            SetDoEventReturnFlag(false);
            DoParentAlpha(1f);
            RestoreWeapon();
            DestroyRes();

            //清除变身时的shader表现
            m_trunk.SetRendererMaterialColor(Color.white);
            m_trunk.SetRendererMaterialLineAdjustColor(new Color(0,0,0,0));
            m_trunk.SetRendererMaterialOutline(0);
            m_trunk.SetRendererMaterialTwinkleColor(new Color(0,0,0,0));
        }

        public List<Renderer> GetRenderList()
        {
            return m_listRender;
        }

        /// <summary>
        /// The weapon and resource hooks are empty here; subclasses override them.
        /// </summary>
        public virtual void ResetWeapon()
        {
        }

        public virtual void RestoreWeapon()
        {
        }

        protected virtual void DestroyRes()
        {
        }
        /// <summary>
        /// For example, OnDoLastAlpha(2) gives alpha 0.7 after 0.3 s and 0.5 from 0.5 s until the
        /// two seconds run out. Nothing here sets the alpha back to 1; OnAlphaAndGhostDis,
        /// SetRender or OnPvmEnd do that.
        /// </summary>
        void DoLastAlphaEffect()
        {
            if(fDoAlphaLastTime > 0f)
            {
                fDoAlphaLastTime -= Time.deltaTime;
                fAlphaTime -= Time.deltaTime;
                if (fAlphaTime <= 0.5)
                    fAlphaTime = 0.5f;

                DoParentAlpha(fAlphaTime);
            }

        }
        /// <summary>
        /// Calling this again restarts the fade from full opacity.
        /// </summary>
        public void OnDoLastAlpha(float fTime)
        {
            fAlphaTime = 1f;
            fDoAlphaLastTime = fTime;
        }
        public void OnAlphaAndGhostEn()
        {
            DoParentAlpha(0.5f);
        }
        public void OnAlphaAndGhostDis()
        {
            DoParentAlpha(1f);
        }

        /// <summary>
        /// Keeps each material's RGB and changes only its alpha, and only on materials that have
        /// _Color. Renderer.material gives each renderer its own material instance.
        /// </summary>
        private void DoParentAlpha(float fAlpha)
        {
            Color color = GameData.UseColor.black.ToColor();
            Material material = null;
            for (int i = 0; i < m_listRender.Count; i++)
            {
                if (m_listRender[i] == null)
                    continue;
                material = m_listRender[i].material;
                if (m_listRender[i] == null)
                {
                    UnityEngine.Debug.LogError("DoParentAlpha no render");
                }
                else if (material.HasProperty("_Color"))
                {
                    color = material.color;
                    color.a = fAlpha;
                    m_listRender[i].material.color = color;
                }
            }
        }

        /// <summary>
        /// 获取胸部的位置，如果没有设置胸部的位置 则返回角色位置
        /// </summary>
        /// <returns></returns>
        public Vector3 GetChestPos()
        {
            if (m_tranChest != null)
                return m_tranChest.position;

            return m_trunk.GetPos();
        }

        protected void AddRender(GameObject obj)
        {
            if (obj != null)
            {
                // Only the first Renderer found on the object or its children is added;
                // AddRenderList adds them all, skipping duplicates.
                Renderer render = obj.GetComponentInChildren<Renderer>();
                if (render != null && !m_listRender.Contains(render))
                {
                    m_listRender.Add(render);
                }
            }
        }

        protected void AddRenderList(GameObject obj)
        {
            if (obj != null)
            {
                Renderer[] renders = obj.GetComponentsInChildren<Renderer>();
                if (renders != null)
                {
                    foreach (Renderer render in renders)
                    {
                        if (!m_listRender.Contains(render))
                        {
                            m_listRender.Add(render);
                        }
                    }
                }
            }
        }

        protected void AddRender(Renderer render)
        {
            if (render != null && !m_listRender.Contains(render))
            {
                m_listRender.Add(render);
            }
        }
        /// <summary>
        /// Turns on or off both the body renderers and the particle renderers.
        /// </summary>
        public virtual void SetRender(bool bRender)
        {
            int iCount = m_listRender.Count;
            for (int i = 0; i < iCount; ++i)
            {
                if (m_listRender[i] != null)
                {
                    m_listRender[i].enabled = bRender;
                }
            }
            iCount = m_listParticleRender.Count;
            for (int i = 0; i < iCount; ++i)
            {
                if (m_listParticleRender[i] != null)
                {
                    m_listParticleRender[i].enabled = bRender;
                }
            }
            if (bRender)
            {
                // The exact-type check means subclasses of CharacterEntity do not get their alpha
                // reset.
                if (m_trunk != null && m_trunk.GetType() == typeof(CharacterEntity))
                    DoParentAlpha(1f);
            }

        }
        /// <summary>
        /// The payload must be [Color, float]; the unboxing casts throw on any other types.
        /// </summary>
        public void OnSetRimParam(object[] arrObj)
        {
            SetRimColorAndPower((Color)arrObj[0], (float)arrObj[1]);
        }
        public void SetRimColorAndPower(Color color, float fPower)
        {
            int iCount = m_listRender.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (m_listRender[i] != null)
                {
                    if (m_listRender[i].material != null)
                    {
                        // The existing block is read first so that only the rim values change.
                        m_listRender[i].GetPropertyBlock(m_propertyBlock);

                        m_propertyBlock.SetColor("_RimColor", color);
                        m_propertyBlock.SetFloat("_RimPower", fPower);

                        m_listRender[i].SetPropertyBlock(m_propertyBlock);
                    }
                }
            }
        }
        /// <summary>
        /// Same as SetRimColorAndPower but leaves the rim color as it is.
        /// </summary>
        public void SetRimPower(float fPower)
        {
            int iCount = m_listRender.Count;
            for (int i = 0; i < iCount; i++)
            {
                if (m_listRender[i] != null)
                {
                    if (m_listRender[i].material != null)
                    {
                        m_listRender[i].GetPropertyBlock(m_propertyBlock);

                        m_propertyBlock.SetFloat("_RimPower", fPower);

                        m_listRender[i].SetPropertyBlock(m_propertyBlock);
                    }
                }
            }
        }

        public void SetRendererMaterialShader(Shader shader)
        {
            int iCount = m_listRender.Count;
            for (int i = 0; i < iCount; ++i)
            {
                if (m_listRender[i] != null)
                {
                    if (m_listRender[i].material != null)
                    {
                        m_listRender[i].material.shader = shader;
                    }
                }
            }
        }

        /// <summary>
        /// After a model swap, looks up the body root and chest bone again; the bip bone and hitbox
        /// root are not looked up again, and the old chest stays when there is no model.
        /// </summary>
        public void OnAvatarChange()
        {
            m_mainTrans = m_trunk.objMain.transform;
            if (m_trunk.m_objModle != null)
                m_tranChest = m_trunk.m_objModle.transform.Find(GameData.AvatarDefine.partBoneNameList[m_trunk.m_nAvatarType, (int)GameData.EM_PartID.CHEST]);

            SetDoEventReturnFlag(false);
        }
    }
}
