/*
 * Base component for city avatar visuals. It collects renderers into lists so they can be shown or
 * hidden together, and it turns camera alpha messages into a transparency value for the avatar.
 * Init must run first, since it builds the renderer lists that AddRender, AddRenderList and
 * SetRender use and registers the message handlers. The three camera messages set transparency to
 * 0.5, set it back to 1, or start a timed fade that Update advances. Each value goes to
 * DoParentAlpha, which subclasses override to apply it.
 */
using System.Collections.Generic;
using GameData;
using GameData.XplCommon;
using libLockstep;
using LSCommon;
using protocol;
using UnityEngine;

namespace JalreRia
{
    public class CityAvatarBase : CityEntityComponent
    {
        #region 私有变量

        protected Vector3 m_vecPos = Vector3.zero;
        protected bool m_bCreated = false;

        // 渲染组件
        protected List<Renderer> m_listRender = null;
        protected List<Renderer> m_listTobeDelete = null;
        protected List<Renderer> m_listParticleRender = null;
        protected Transform m_mainTrans;
        protected Transform m_trans;

        /// <summary>
        /// Seconds left in the timed fade started by OnDoLastAlpha; the fade advances only while
        /// this is positive.
        /// </summary>
        private float fDoAlphaLastTime = 0f;
        /// <summary>
        /// Current fade alpha, reset to 1 when a fade starts and never driven below 0.5.
        /// </summary>
        float fAlphaTime = 1f;

        // 材质球
        protected MaterialPropertyBlock m_propertyBlock = null;
        #endregion

        private Transform m_tranChest;
        private Transform m_transBip;
        public override void Init(object obj)
        {
            // Lists are created and handlers registered only while m_bCreated is false.
            if (!m_bCreated)
            {
                m_listRender = new List<Renderer>();
                m_listTobeDelete = new List<Renderer>();
                m_listParticleRender = new List<Renderer>();

                RegisterMsg((int)UIEventID.EventCameraLastAlphaTimeSync, OnAlphaAndGhostEn);
                RegisterMsg<float>((int)UIEventID.EventDoCameraLastAlphaSync, OnDoLastAlpha);
                RegisterMsg((int)UIEventID.EventCameraLastAlphaOutTime, OnAlphaAndGhostDis);
                RegisterMsg((int)MsgDefineEnum.AvatarChange, OnAvatarChange);
            }
        }

        public override void Update()
        {
            //延时恢复透明度
            DoLastAlphaEffect();
        }

        private Vector3 vecCache = new Vector3(Mathf.PI, 0, Mathf.PI);

        public virtual void ResetWeapon()
        {
        }

        /// <summary>
        /// 比如手持物品状态、武器呢，会隐藏，这时候要还原
        /// </summary>
        public virtual void RestoreWeapon()
        {
        }

        protected virtual void DestroyRes()
        { }

        /// <summary>
        /// 延时恢复透明度
        /// </summary>
        private void DoLastAlphaEffect()
        {
            // Example: after OnDoLastAlpha(2), 0.3 s of frames gives alpha 0.7. From 0.5 s on, the
            // alpha holds at 0.5 until the two seconds run out, and after that DoParentAlpha is no
            // longer called from here.
            if (fDoAlphaLastTime >  0f)
            {
                fDoAlphaLastTime -= UnityEngine.Time.deltaTime;
                fAlphaTime -= UnityEngine.Time.deltaTime;
                if (fAlphaTime <= 0.5f)
                    fAlphaTime = 0.5f;
                DoParentAlpha(fAlphaTime);
            }
        }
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
        /// Empty here; subclasses apply the alpha to their renderers.
        /// </summary>
        protected virtual void DoParentAlpha(float fAlpha)
        {
        }

        /// <summary>
        /// 部位渲染
        /// </summary>
        /// <param name="obj"></param>
        protected void AddRender(GameObject obj)
        {
            if (obj != null)
            {
                // Only the first renderer found on the object or its children is taken;
                // AddRenderList takes all of them.
                Renderer renderer = obj.GetComponentInChildren<Renderer>();
                // The Contains check keeps a renderer from being listed twice when the same part
                // is added again.
                if (renderer != null && !m_listRender.Contains(renderer))
                {
                    m_listRender.Add(renderer);
                }
            }
        }

        /// <summary>
        /// 部位渲染 数组到list
        /// </summary>
        /// <param name="obj"></param>
        protected void AddRenderList(GameObject obj)
        {
            if (obj != null)
            {
                Renderer[] renders = obj.GetComponentsInChildren<Renderer>();
                if (renders != null)
                {
                    foreach (var VARIABLE in renders)
                    {
                        if (!m_listRender.Contains(VARIABLE))
                        {
                            m_listRender.Add(VARIABLE);
           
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

        public virtual void SetRender(bool bRender)
        {
            // Both lists must already exist, so this depends on Init having run.
            int nRenders = m_listRender.Count;
            for (int i = 0; i < nRenders; i++)
            {
                // Null checks skip renderers whose objects were destroyed after being added, since
                // Unity's equality reports those as null.
                if (m_listRender[i] != null)
                {
                    m_listRender[i].enabled = bRender;
                }
          
            }

            // 部分粒子特效组件 单独enable
            nRenders = m_listParticleRender.Count;
            for (int i = 0; i < nRenders; i++)
            {
                if (m_listParticleRender[i] != null)
                {
                    m_listParticleRender[i].enabled = bRender;
                }
            }

        }

        public void OnAvatarChange()
        {
        }
    }
}
