/*
 * Places a shadow and a foot halo under a battle entity and keeps them on the ground as it moves.
 * InitLoad runs on Init and when the component leaves the pool. It spawns the template's shadow
 * from the pool and, for characters that are not watch entities, picks a halo asset by view mode
 * and camp, which AllLoadFinished instantiates. While the component is attached, OnVisualUpdate
 * follows the entity's main object, sets the shadow and halos to ground height and shrinks the
 * shadow while the entity is in the air. SetRender, SetHaleRender, SetAssistRender and
 * SetFootHaloActice switch visibility, and Destroy returns the shadow to the pool and destroys the
 * halo objects.
 */
using GameData;
using System;
using BattleLogic;
using UnityEngine;

namespace BattleVisual
{
    public class CLSShadowComp : AbstractVisual.LSShadowComp
    {
        private JalreRia.AssetManager assetManager;
        
        private Transform m_transShadow = null;
        private Transform m_transHale = null;
        private Renderer m_shadowRender = null;
        private Renderer m_haleRender = null;
        private float m_fCurScale = 1.0f;
        private float m_fParentScale = 1.0f;
        private float m_fTempScale = 1.0f;
        /// <summary>
        /// True while the shadow may still carry an in-air scale; the next grounded update restores
        /// m_vecScale once and clears it.
        /// </summary>
        private bool m_bNotDoScale = true;
        /// <summary>
        /// Base shadow scale. It is replaced by the template's vecShadowScale when a shadow is
        /// spawned, and OnVisualUpdate multiplies it by the air factor.
        /// </summary>
        Vector3 m_vecScale = Vector3.one * 1.2f;
        Vector3 m_vecPosition = Vector3.zero;
        Vector3 m_vecPos = Vector3.zero;
        /// <summary>
        /// Last main-object position seen; OnVisualUpdate returns early while the position equals
        /// it.
        /// </summary>
        Vector3 m_vecLastPos = Vector3.zero;
        Transform m_transAssistFootHalo = null;
        /// <summary>
        /// Scale for both the main halo and the assist halo, set together with the chosen halo
        /// asset in InitLoad.
        /// </summary>
        float footHaloScale = 1.0f;
        
        /// <summary>
        /// Halo asset held from InitLoad until AllLoadFinished, which clears it.
        /// </summary>
        private UnityEngine.Object m_bundle = null;
        private UnityEngine.Object m_assistbundle = null;
        private GameData.EntityTplData m_cTplData = null;

        /// <summary>
        /// Set by SetFootHaloActice(false) so that SetRender does not show the main halo again.
        /// </summary>
        private bool bHideHaloActice = false;

        private void Reset()
        {
            m_transShadow = null;
            m_transHale = null;
            m_shadowRender = null;
            m_haleRender = null;
            m_fCurScale = 1.0f;
            m_fParentScale = 1.0f;
            m_fTempScale = 1.0f;
            m_bNotDoScale = true;
            m_vecScale = Vector3.one * 1.2f;
            m_vecPos = Vector3.zero;
            m_vecLastPos = Vector3.zero;
            bHideHaloActice = false;
        }

        public override void Init(LSGame game, System.Object obj)
        {
            base.Init(game, obj);
            InitLoad();
        }

        private void InitLoad()
        {
            Reset();

            // A template id of 0 gives no template to read, so neither a shadow nor a halo is
            // made.
            if (Parent.TemplateID == 0)
                return;

            m_cTplData = GameData.DataLayer.Instance.entityTempData.GetEntityTempByID(Parent.TemplateID);
            assetManager = JalreRia.WorldManager.Instance().GetLayer<JalreRia.AssetLayer>().GetManager();
            // An empty name or "0" in strShadow means the template has no shadow.
            if (!string.IsNullOrEmpty(m_cTplData.strShadow) && m_cTplData.strShadow != "0")
            {
                m_fParentScale = Parent.Transform.ScaleRa;

                // Only an object already in the asset cache is used; when none is cached, no
                // shadow is made and m_transShadow stays null.
                var asset = JalreRia.AssetManager.globalAssetManager.UseCachedObj(m_cTplData.strShadow);
                if (asset != null)
                {
                    // Registering the asset against this component lets Destroy release it through
                    // UnloadAndRemoveUsedAsset.
                    JalreRia.AssetManager.AddToUsedAssets(this, m_cTplData.strShadow);

                    var go = JalreRia.PoolManager.Instance().Spawn(m_cTplData.strShadow, asset, Vector3.zero, JalreRia.PoolNames.lsVisual);
                    if (go != null)
                        m_transShadow = go.transform;
					if (m_transShadow != null)
					{
						m_transShadow.gameObject.name = "Shadow_" + m_cTplData.strName;
						m_vecScale = m_cTplData.vecShadowScale.ToVector3();
						m_vecPosition = m_cTplData.vecShadowPosition.ToVector3();
						m_shadowRender = m_transShadow.GetComponentInChildren<Renderer>();
						// The template offset is added to the entity position here, and again on
						// every move in OnVisualUpdate.
						m_transShadow.position = Parent.Transform.Pos.LSVector2U3DVector().ToVector3() + m_vecPosition;
						m_transShadow.localScale = m_vecScale;
						m_transShadow.localEulerAngles = new Vector3(-90, 0, 0);
                        
                        m_transShadow.SetParent(JalreRia.WorldManager.WorldFoot);
                        var animator = m_transShadow.GetComponentInChildren<Animator>();
                        if (animator != null)
                            UnityEngine.Object.Destroy(animator);
                        
						// For BrokenTplData, the template's vecRotat.y sets the shadow's yaw. The
						// shadow moves under WorldFoot_Yuan or WorldFoot_Fang when strShadow
						// contains "yuan" or "fang"; any other name stays under WorldFoot.
						if (m_cTplData is GameData.BrokenTplData)
						{
							var euler = m_transShadow.eulerAngles;
							euler.y = (m_cTplData as GameData.BrokenTplData).vecRotat.y;
							m_transShadow.eulerAngles = euler;
                            
							if (m_cTplData.strShadow.Contains("yuan"))
								m_transShadow.SetParent(JalreRia.WorldManager.WorldFoot_Yuan);
							else if (m_cTplData.strShadow.Contains("fang"))
								m_transShadow.SetParent(JalreRia.WorldManager.WorldFoot_Fang);
						}
					}
                }
            }

            // With selfView set, camp Ally2 gets the mate halo and every other camp gets the PK
            // halo. Otherwise the local player gets strFootHaloAss, allies get the mate halo and
            // the rest get the PK halo.
            if (!Parent.IsWatchEntity && Parent.IsCharacter)
            {
                string strFootHalo = string.Empty;
                if (game.BattleSeedData.selfView != 0)
                {
                    GameData.eCampKind tagCamp = (GameData.eCampKind)(Parent.Camp);
                    if (tagCamp == GameData.eCampKind.Campkind_Ally2)
                    {
                        m_bundle = JalreRia.AssetManager.globalAssetManager.UseCachedObj(m_cTplData.strFootHaloMate);
                        strFootHalo = m_cTplData.strFootHaloMate; 
                        footHaloScale = m_cTplData.fMateHaloScale;
                    }
                    else
                    {
                        m_bundle = JalreRia.AssetManager.globalAssetManager.UseCachedObj(m_cTplData.strFootHaloPk);
                        strFootHalo = m_cTplData.strFootHaloPk; 
                        footHaloScale = m_cTplData.fPkHaloScale;
                    }
                }
                else
                {
                    if (Parent.IsLocalPlayer)
                    {
                        m_bundle = JalreRia.AssetManager.globalAssetManager.UseCachedObj(m_cTplData.strFootHaloAss);
                        strFootHalo = m_cTplData.strFootHaloAss;
                        footHaloScale = m_cTplData.fHaloScale;
                    }
                    else if (Parent.IsAllyCamp)
                    {
                        m_bundle = JalreRia.AssetManager.globalAssetManager.UseCachedObj(m_cTplData.strFootHaloMate);
                        strFootHalo = m_cTplData.strFootHaloMate;
                        footHaloScale = m_cTplData.fMateHaloScale;
                    }
                    else
                    {
                        m_bundle = JalreRia.AssetManager.globalAssetManager.UseCachedObj(m_cTplData.strFootHaloPk);
                        strFootHalo = m_cTplData.strFootHaloPk;
                        footHaloScale = m_cTplData.fPkHaloScale;
                    }
                }
                
                // An uncached halo asset ends InitLoad without a halo, and the shadow, if any, is
                // kept.
                if (m_bundle == null)
                    return;
                JalreRia.AssetManager.AddToUsedAssets(this, strFootHalo);
                AllLoadFinished();
            }
        }

        // 从对象池出来调用
        public override void InitOnGetFromPool(object param)
        {
            // A pooled instance rebuilds its shadow and halo from scratch, because
            // ResetOnRecycleByPool destroyed them through Destroy.
            InitLoad();
        }

        // 放到对象池前的清理工作
        public override void ResetOnRecycleByPool()
        {
            Destroy();
        }

        private void AllLoadFinished()
        {
            if (m_bundle == null)
                return;

            // These six scene types count as PvP for the halo decision.
            bool isPvp = game.seedType == CopyAndSceneType.Arena || game.seedType == CopyAndSceneType.RaidPvp
                || game.seedType == CopyAndSceneType.ZergRush || game.seedType == CopyAndSceneType.PeakTopLast
                || game.seedType == CopyAndSceneType.GrowthFund || game.seedType == CopyAndSceneType.OmegaArena;
                
            // Outside PvP every entity that reaches here gets a halo, and in PvP only the local
            // player does. Example: an allied character in Arena gets no halo object, but m_bundle
            // is still cleared below.
            bool isSelf = isPvp == false || (isPvp && Parent.IsLocalPlayer);
                
            if (isSelf)
            {
                m_transHale = ((GameObject)(GameObject.Instantiate(m_bundle))).transform;

                m_transHale.gameObject.name = "FootHalo_" + m_cTplData.strName;

    			m_transHale.localScale = Vector3.one * footHaloScale;
                m_haleRender = m_transHale.GetComponentInChildren<Renderer>();
                
                m_transHale.SetParent(JalreRia.WorldManager.WorldFoot);
                m_transHale.position = Parent.Transform.Pos.LSVector2U3DVector().ToVector3();
            }
            
            m_bundle = null;
			// Starts hidden: the shadow renderer is disabled and the halo deactivated until a
			// later SetRender(true).
			SetRender(false);
        }

        public override void SetZRenderQ(int renderQueue)
        {
            if (m_transHale == null)
                return;

            // Includes inactive children. Setting through .material gives each renderer its own
            // material instance, and every one gets queue 3000.
            var renders = m_transHale.GetComponentsInChildren<Renderer>(true);
            if (renders == null)
                return;

            for (int i = 0; i < renders.Length; i++)
            {
                renders[i].material.renderQueue = 3000;
            }
        }

        public override void Update()
        {

        }

        public override void LateUpdate()
        {

        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();
            // Subscribed only while attached; DetachFromWorld removes the handler, so positions
            // stop updating for a detached entity.
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;
        }

        public override void DetachFromWorld()
        {
            base.DetachFromWorld();
            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;
        }

        public void OnVisualUpdate(double elapseTimeLeft)
        {
            if (Parent.Visual.MainObj != null)
            {
                m_vecPos = (Parent.Visual.MainObj as GameObject).transform.position;
                float oldPosY = m_vecPos.y;
                // Nothing is moved or rescaled while the main object stays still.
                if (m_vecLastPos == m_vecPos)
                {
                    return;
                }

                m_vecLastPos = m_vecPos;

                LSVector pos =  m_vecPos.ToLVector3().U3DVector2LSVector();

                // Ground height under the main object; it is used only for the in-air shadow
                // scale.
                var posHeight = game.GroundPickManager.CalculatePointHeight(ref pos);
                if (m_transShadow != null)
                {
                    if (Parent.Transform.InAir)
                    {
                        // The shadow shrinks by 0.2 per unit above the ground, down to a floor of
                        // 0.4. Example: 2 units up gives 1 - 0.4 = 0.6 of m_vecScale, and 4 units
                        // up gives 0.2, which is raised to 0.4.
                        m_fTempScale = (1f - (m_vecPos.y - posHeight) * 0.2f);
                        
                        if (!m_fTempScale.Equals(m_fCurScale))
                        {
                            m_fCurScale = m_fTempScale;
                            m_fCurScale = m_fCurScale < 0.4f ? 0.4f : m_fCurScale;
                            m_transShadow.localScale = m_vecScale * m_fCurScale;
                        }
                        m_bNotDoScale = true;
                    }
                    else
                    {
                        // After landing, the base scale is restored once rather than on every
                        // grounded frame.
                        if (m_bNotDoScale)
                        {
                            m_transShadow.localScale = m_vecScale;
                            m_bNotDoScale = false;
                        }
                    }
                }

                LSVector lPos = (Parent.Visual.MainObj as GameObject).transform.position.ToLVector3().U3DVector2LSVector();

                var height = game.GroundPickManager.CalculatePointHeight(ref lPos);

                // Watch entities keep their own height. All others are set to the sampled ground
                // height, so the shadow and halos stay on the terrain even while the entity is
                // airborne.
                if (Parent.IsWatchEntity)
                {
                    m_vecPos.y = oldPosY;
                }
                else
                {
                    m_vecPos.y = height;
                }
                
                if (m_transShadow != null)
                {
                    // Only the shadow carries the template offset; both halos sit directly at the
                    // entity's ground point.
                    m_transShadow.position = m_vecPos + m_vecPosition;
                }

                if (m_transHale != null)
                {
                    m_transHale.position = m_vecPos;
                }

                if (m_transAssistFootHalo != null)
                {
                    m_transAssistFootHalo.position = m_vecPos;
                }
            }
        }

        public override void SetRender(bool bRender)
        {
            if (m_shadowRender != null)
            {
                m_shadowRender.enabled = bRender;
            }

            // A halo hidden through SetFootHaloActice(false) stays hidden here, while
            // SetHaleRender ignores that flag.
            if (m_transHale != null && !bHideHaloActice)
            {
                if (m_transHale.gameObject.activeSelf != bRender)m_transHale.gameObject.SetActive(bRender);
            }
        }
        
        /// <summary>
        /// Pairs the shadow renderer with the assist halo instead of the main halo.
        /// </summary>
        public void SetAssistRender(bool bRender)
        {
            if (m_shadowRender != null)
            {
                m_shadowRender.enabled = bRender;
            }

            if (m_transAssistFootHalo != null)
            {
                if(m_transAssistFootHalo.gameObject.activeSelf != bRender)m_transAssistFootHalo.gameObject.SetActive(bRender);
            }
        }

        public void SetHaleRender(bool bRender)
        {
            if (m_transHale != null)
            {
                if (m_transHale.gameObject.activeSelf != bRender)m_transHale.gameObject.SetActive(bRender);
            }
        }

        public override void Destroy()
        {
            JalreRia.AssetManager.UnloadAndRemoveUsedAsset(this);
            // The shadow goes back to the pool under its strShadow key, matching how InitLoad
            // spawned it. The halos were instantiated directly, so they are destroyed at once.
            if (m_transShadow != null)
            {
                JalreRia.PoolManager.Instance().Despawn(m_cTplData.strShadow, m_transShadow.gameObject, JalreRia.PoolNames.lsVisual);
            }

            if (m_transHale != null)
                GameObject.DestroyImmediate(m_transHale.gameObject);

            if (m_transAssistFootHalo != null)
                GameObject.DestroyImmediate(m_transAssistFootHalo.gameObject);
        }

        public void DestroyAssistFootBoat()
        {
            if (m_transAssistFootHalo != null) GameObject.DestroyImmediate(m_transAssistFootHalo.gameObject);
            m_transAssistFootHalo = null;
        }

        public void OnReplaceFootHalo(string strFootHalo)
        {
            ReplaceFootHalo(strFootHalo);
        }

        public void ReplaceFootHalo(string strFootHalo)
        {
            // Nothing is done while an assist halo exists; DestroyAssistFootBoat has to clear it
            // first for a replacement.
            if (m_transAssistFootHalo != null) return;

            AllAssistLoadFinished();
        }

        private void AllAssistLoadFinished()
        {
            
            // Without a held assist asset, nothing is created.
            if (m_assistbundle == null)
                return;
            m_transAssistFootHalo = ((GameObject)(GameObject.Instantiate(m_assistbundle))).transform;

            m_transAssistFootHalo.gameObject.name = "AssistFootHalo_" + m_cTplData.strName;

            m_transAssistFootHalo.localScale = Vector3.one * footHaloScale;
            
            m_transAssistFootHalo.SetParent(JalreRia.WorldManager.WorldFoot);

            m_transAssistFootHalo.position = Parent.Transform.Pos.LSVector2U3DVector().ToVector3();
            m_assistbundle = null;
            // SetRender(false) hides the shadow and the main halo. SetAssistRender(true) then
            // enables the shadow renderer again and shows the assist halo, so the assist halo
            // takes the main halo's place.
            SetRender(false);
            SetAssistRender(true);
        }
        
        /// <summary>
        /// 设置脚下光圈激活状态
        /// </summary>
        public override void SetFootHaloActice(bool isActice)
        {
            if (m_transHale == null)
                return;
            // Remembered so that SetRender leaves the halo hidden after it is turned off here.
            bHideHaloActice = !isActice;
            m_transHale.gameObject.SetActive(isActice);
        }
    }
}
