/*
 * Keeps 3D models and particle effects drawn above NGUI panels by writing a chosen renderQueue
 * into their materials. Both classes first collect Material instances by reading
 * Renderer.material, which gives each renderer its own copy, and later assign one queue value to
 * all of them. ShaderModelRenderQ follows the first draw call of a fixed panel; each Update call
 * reads that queue again and rewrites materials only when it changes. ShaderRenderQ takes its
 * queue from a panel's starting queue and depth or from a widget's draw call, and also plays,
 * stops, shows and hides the effect's particle systems.
 */
using System.Collections.Generic;
using UnityEngine;


namespace JalreRia
{
    /// <summary>
    /// 界面模型的RenderQueue
    /// </summary>
    public class ShaderModelRenderQ
    {
        public int nRenderQ;
        public List<Material> listMat;
        UIPanel panel;
        /// <summary>
        /// The last queue written to the materials; setting it to 0 forces the next Player call to
        /// write again.
        /// </summary>
        private int curRenderQ = 0;
        // 参照模型
        public ShaderModelRenderQ(UIPanel _panel)
        {
            listMat = new List<Material>();
            panel = _panel;
        }
        /// <summary>
        /// 更新一个物品
        /// </summary>
        /// <param name="gObj"></param>
        public void UpdateRenderObj(GameObject gObj, int depth = 0)
        {
            // A null gObj keeps the previous material list, and resetting curRenderQ makes Player
            // rewrite those materials.
            FindAllMat(gObj);
            curRenderQ = 0;
            Player();
        }
        /// <summary>
        /// 更新多个物品
        /// </summary>
        /// <param name="gObj"></param>
        public void UpdateRenders(Renderer[] renders, int depth = 0)
        {
            listMat.Clear();
            for (int i = 0; i < renders.Length; i++)
                listMat.Add(renders[i].GetComponent<Renderer>().material);
            curRenderQ = 0;
            Player();
        }
        public void Player()
        {
            if (listMat.Count == 0) return;

            // One above the panel's first draw call, e.g. 3000 gives 3001, so the model draws
            // after that panel's widgets. The panel must have at least one draw call.
            nRenderQ = (int)panel.drawCalls[0].renderQueue + 1;

            if (curRenderQ == nRenderQ) return;
            SetRenderQ(nRenderQ);
        }
        void SetRenderQ(int nRenderQ)
        {
            curRenderQ = nRenderQ;
            
            //设置物件的材质球
            int nLength = listMat.Count;
            for (int i = 0; i < nLength; i++)
            {
                listMat[i].renderQueue = nRenderQ;
            }
        }
        void FindAllMat(GameObject gObj)
        {
            if (gObj == null) return;
            listMat.Clear();
            Renderer[] renders = gObj.GetComponentsInChildren<Renderer>();
            int nLength = renders.Length;
            for (var i = 0; i < renders.Length; i++)
            {
                listMat.Add(renders[i].GetComponent<Renderer>().material);
            }
        }

        public void Update()
        {
            Player();
        }
    }

    // 参照模型
    public class ShaderRenderQ
    {
        public int nRenderQ;
        public ParticleSystem partic;
        public MeshRenderer render;
        public List<Material> listMat;

        private ParticleSystem[] arrPart;
        private MeshRenderer[] arrRender;
        private Animator[] arrAnimator;
        private GameObject m_obj;

        public ShaderRenderQ(UIPanel panel, ParticleSystem _partic)
        {
            partic = _partic;
            m_obj = partic.gameObject;
            FindAllMat(m_obj);

            // Panel starting queue plus depth plus one, e.g. 3000 and depth 5 give 3006. The
            // constructors without a panel leave nRenderQ at 0 until UpdateRenderQ sets it.
            nRenderQ = panel.startingRenderQueue + panel.depth + 1;
        }

        public ShaderRenderQ(UIPanel panel, MeshRenderer _render)
        {
            render = _render;
            m_obj = render.gameObject;
            FindAllRender(m_obj);

            nRenderQ = panel.startingRenderQueue + panel.depth + 1;
        }

        public ShaderRenderQ(GameObject obj)
        {
            m_obj = obj;
            FindAllEffect(m_obj);
        }

        public ShaderRenderQ(Transform tran)
        {
            m_obj = tran.gameObject;
            FindAllEffectByTransform(tran);
        }

        public ShaderRenderQ(ParticleSystem _partic)
        {
            partic = _partic;
            m_obj = partic.gameObject;
            FindAllMat(m_obj);
        }

        public void Stop()
        {
            if (partic != null) //启动已缓存的单个游戏对象。
            {
                partic.Stop();
            }

            if (arrPart != null)//启动已缓存的游戏对象数组。
            {
                for (int i = 0; i < arrPart.Length; i++)
                {
                    arrPart[i].Stop();
                }
            }
            // Halts all cached particle systems and then hides the object; m_obj must be non-null.
            if (m_obj.activeSelf) m_obj.SetActive(false);
        }

        public void Player(int depth = 0)
        {
            if (!m_obj.activeSelf) m_obj.SetActive(true);
            // depth is added to the stored queue, e.g. nRenderQ 3006 with depth 2 writes 3008.
            // Materials are updated before the particles restart.
            SetRenderQ(nRenderQ + depth);

            if (partic != null) //启动已缓存的单个游戏对象。
            {
                partic.Play();
            }

            if (arrPart != null)//启动已缓存的游戏对象数组。
            {
                for (int i = 0; i < arrPart.Length; i++)
                {
                    arrPart[i].Play();
                }
            }
        }

        public void TopPlayer(UISprite spr = null)
        {
            // The sprite's draw-call queue is passed as the depth offset, so it is added to
            // nRenderQ rather than replacing it: with nRenderQ 0 and a draw call at 3010, the
            // effect gets 3010.
            if (spr != null && spr.drawCall != null)
                Player(spr.drawCall.renderQueue);
            else
                Player();

            //处理动画超出遮挡问题，后续继续优化新手动画
            if (arrAnimator != null)
            {
                // Animators are cached only by the MeshRenderer constructor, and only active ones,
                // because FindAllRender requests them without including inactive objects.
                foreach(Animator animator in arrAnimator)
                {
                    animator.enabled = true;
                }
            }
        }

        /// <summary>
        /// 根据界面的深度更新
        /// </summary>
        /// <param name="panel"></param>
        public void UpdateRenderQ(UIPanel panel)
        {
            if (panel != null)
            {
                nRenderQ = panel.startingRenderQueue + panel.depth + 1;
                SetRenderQ(nRenderQ);
            }
        }

        /// <summary>
        /// 根据控件的深度更新
        /// </summary>
        /// <param name="widget"></param>
        public void UpdateRenderQ(UIWidget widget)
        {
            if (widget != null && widget.drawCall != null)
            {
                // One above the widget's draw call; nothing changes while the widget has no draw
                // call.
                nRenderQ = widget.drawCall.renderQueue + 1;
                SetRenderQ(nRenderQ);
            }
        }

        public void SetRenderQ(int nRenderQ)
        {
            if (listMat == null) return;

            //设置特效的材质球
            int nLength = listMat.Count;
            for (int i = 0; i < nLength; i++)
            {
                listMat[i].renderQueue = nRenderQ;
            }
        }

        public void SetTranRenderQ(int nRenderQ)
        {
            // Same write as SetRenderQ, but an empty list also returns early.
            if (listMat == null || listMat.Count==0) return;

            //设置特效的材质球
            for (int i = 0; i < listMat.Count; i++)
            {
                listMat[i].renderQueue = nRenderQ;
            }
        }

        public void UpdateTranRenderQ(UIWidget widget)
        {
            if (widget != null && widget.drawCall != null)
            {
                // Unlike UpdateRenderQ, this activates the object before writing the queue.
                if (!m_obj.activeSelf) m_obj.SetActive(true);
                nRenderQ = widget.drawCall.renderQueue + 1;
                SetTranRenderQ(nRenderQ);
            }
        }

        void FindAllEffectByTransform(Transform tran)
        {
            if (tran != null)
            {
                // A fresh list replaces any earlier one. The child search includes inactive
                // objects and also returns tran itself, so tran's material is added twice and both
                // entries get the same queue.
                listMat = new List<Material>();
                if (tran.GetComponent<Renderer>() != null)
                    if (tran.GetComponent<Renderer>().material)
                        listMat.Add(tran.GetComponent<Renderer>().material);
                Transform[] mtras = tran.GetComponentsInChildren<Transform>(true);
                for (int i = 0; i < mtras.Length; i++)
                {
                    if (mtras[i] != null && mtras[i].GetComponent<Renderer>() != null)
                    {
                        if (mtras[i].GetComponent<Renderer>().material)
                        {
                            listMat.Add(mtras[i].GetComponent<Renderer>().material);
                        }
                    }
                }
            }
        }

        void FindAllEffect(GameObject objEff)
        {
            if (objEff != null)
            {
                listMat = new List<Material>();
                ParticleSystem mPartic = null;
                // Collects particle materials first, then mesh materials. The child searches
                // include inactive objects and the root itself, so root components are listed
                // twice. arrPart is kept so that Player and Stop drive every particle system.
                mPartic = (ParticleSystem)objEff.GetComponent(typeof(ParticleSystem));
                if (mPartic != null) listMat.Add(mPartic.GetComponent<Renderer>().material);

                arrPart = objEff.GetComponentsInChildren<ParticleSystem>(true);
                int nLenght = arrPart.Length;
                for (int i = 0; i < nLenght; i++)
                {
                    listMat.Add(arrPart[i].GetComponent<Renderer>().material);
                }

                MeshRenderer mEffectRender = null;
                mEffectRender = (MeshRenderer)objEff.GetComponent(typeof(MeshRenderer));
                if (mEffectRender != null) listMat.Add(mEffectRender.GetComponent<Renderer>().material);

                arrRender = objEff.GetComponentsInChildren<MeshRenderer>(true);
                nLenght = arrRender.Length;
                for (int i = 0; i < nLenght; i++)
                {
                    listMat.Add(arrRender[i].GetComponent<Renderer>().material);
                }
            }
        }

        void FindAllMat(GameObject objEff)
        {
            if (objEff != null)
            {
                // Particle-only version of FindAllEffect, used by the ParticleSystem constructors.
                listMat = new List<Material>();
                ParticleSystem mPartic = null;
                mPartic = (ParticleSystem)objEff.GetComponent(typeof(ParticleSystem));
                if (mPartic != null) listMat.Add(mPartic.GetComponent<Renderer>().material);

                arrPart = objEff.GetComponentsInChildren<ParticleSystem>(true);
                int nLength = arrPart.Length;
                for (int i = 0; i < nLength; i++)
                {
                    listMat.Add(arrPart[i].GetComponent<Renderer>().material);
                }
            }
        }

        void FindAllRender(GameObject objEff)
        {
            if (objEff != null)
            {
                // Mesh-only version that also caches animators for TopPlayer.
                listMat = new List<Material>();
                MeshRenderer mEffectRender = null;
                mEffectRender = (MeshRenderer)objEff.GetComponent(typeof(MeshRenderer));
                if (mEffectRender != null) listMat.Add(mEffectRender.GetComponent<Renderer>().material);

                arrRender = objEff.GetComponentsInChildren<MeshRenderer>(true);
                arrAnimator = objEff.GetComponentsInChildren<Animator>();
                int nLength = arrRender.Length;
                for (int i = 0; i < nLength; i++)
                {
                    listMat.Add(arrRender[i].GetComponent<Renderer>().material);
                }
            }
        }
    }
}
