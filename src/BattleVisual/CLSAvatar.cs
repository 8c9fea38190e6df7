/*
 * Keeps the renderers of the entity's model, taken from the visual's ModelObj or else its MainObj,
 * together with each one's original shader, and applies visibility, shader swaps and rim light to
 * all of them. OnAvatarLoadOK and the two shape-shift calls rebuild that cache; GetRenderList
 * rebuilds it lazily whenever it is empty. Shader and rim calls both set the colour-change flag,
 * so whichever runs last decides it. Pool recycling and Destroy drop the cache so the next model
 * is collected from scratch.
 */
using System;
using System.Collections.Generic;
using AbstractVisual;
using BattleLogic;
using GameData;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// Engine side of an entity's model: the renderers under the visual's model object, their
    /// shaders, rim colour and the model swap of a shape shift.
    /// </summary>
    public class CLSAvatar : LSAvatar
    {
        private readonly List<Renderer> m_listRender = new List<Renderer>();
        /// <summary>
        /// Shader of each renderer's shared material at collection time;
        /// SetRendererMaterialShader(null) restores from it, so renderers that had no shared
        /// material are skipped on restore.
        /// </summary>
        private readonly Dictionary<Renderer, Shader> m_dictOrgShader = new Dictionary<Renderer, Shader>();
        private EntityTplData m_shapeShiftTpl = null;
        private bool m_bLoadOK = false;

        /// <summary>
        /// Property ids are computed once and shared by every avatar, which avoids string lookups
        /// on each call.
        /// </summary>
        private static readonly int s_rimColorID = Shader.PropertyToID("_RimColor");
        private static readonly int s_rimPowerID = Shader.PropertyToID("_RimPower");

        public bool IsLoadOK
        {
            get { return m_bLoadOK; }
        }

        public EntityTplData ShapeShiftTpl
        {
            get { return m_shapeShiftTpl; }
        }

        /// <summary>The model and fashion assets are loaded: collect the renderers.</summary>
        public void OnAvatarLoadOK()
        {
            m_bLoadOK = true;
            // The cache is filled before SetRender so that the current render flag reaches the
            // newly loaded renderers.
            CollectRenderers();
            SetRender(m_bRender);
        }

        /// <summary>Renderers of the model (refreshed after a load or a shape shift).</summary>
        public List<Renderer> GetRenderList()
        {
            // An empty list counts as not yet collected; a model without renderers is therefore
            // searched again on every call.
            if (m_listRender.Count == 0)
            {
                CollectRenderers();
            }
            return m_listRender;
        }

        private void CollectRenderers()
        {
            m_listRender.Clear();
            // Both caches are cleared before any early return, so a missing visual or model leaves
            // them empty rather than holding the previous model's renderers.
            m_dictOrgShader.Clear();
            if (Parent == null || Parent.Visual == null)
            {
                return;
            }
            GameObject model = (Parent.Visual.ModelObj ?? Parent.Visual.MainObj) as GameObject;
            if (model == null)
            {
                return;
            }
            // Passing true includes inactive children, so parts that are hidden now still get
            // toggled and reshaded later.
            Renderer[] renders = model.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renders.Length; i++)
            {
                if (renders[i] == null)
                {
                    continue;
                }
                m_listRender.Add(renders[i]);
                if (renders[i].sharedMaterial != null)
                {
                    m_dictOrgShader[renders[i]] = renders[i].sharedMaterial.shader;
                }
            }
        }

        public override void SetRender(bool bRender)
        {
            base.SetRender(bRender);
            List<Renderer> renders = GetRenderList();
            for (int i = 0; i < renders.Count; i++)
            {
                if (renders[i] != null)
                {
                    renders[i].enabled = bRender;
                }
            }
        }

        /// <summary>Puts the shader on every renderer's material; null restores the original shaders.</summary>
        public void SetRendererMaterialShader(Shader shader)
        {
            List<Renderer> renders = GetRenderList();
            for (int i = 0; i < renders.Count; i++)
            {
                Renderer render = renders[i];
                if (render == null || render.material == null)
                {
                    continue;
                }
                Shader org;
                if (shader != null)
                {
                    // Reading material gives the renderer its own material instance in Unity, so
                    // the shader change does not touch the shared asset.
                    render.material.shader = shader;
                }
                else if (m_dictOrgShader.TryGetValue(render, out org))
                {
                    render.material.shader = org;
                }
            }
            // The flag stays true while a replacement shader is on; passing null clears it.
            m_bColorChange = shader != null;
        }

        /// <summary>Sets the rim light colour and strength of every renderer (0 power = no rim).</summary>
        public void SetRimColorAndPower(Color color, float fPower)
        {
            List<Renderer> renders = GetRenderList();
            for (int i = 0; i < renders.Count; i++)
            {
                Renderer render = renders[i];
                if (render == null || render.material == null)
                {
                    continue;
                }
                render.material.SetColor(s_rimColorID, color);
                render.material.SetFloat(s_rimPowerID, fPower);
            }
            // This overwrites the flag left by SetRendererMaterialShader: for example, setting a
            // shader and then a rim power of 0 leaves it false.
            m_bColorChange = fPower > 0f;
        }

        /// <summary>The visual swapped its model for the template: renderers are collected anew.</summary>
        public void ShapeShifting(EntityTplData tplData)
        {
            m_shapeShiftTpl = tplData;
            // Call this only after the visual has swapped its model, or the old model's renderers
            // are collected again.
            CollectRenderers();
        }

        /// <summary>The visual went back to its own model.</summary>
        public void ResumeShapeShifting(EntityTplData tplData)
        {
            // The template argument is not read; only the stored template is cleared.
            m_shapeShiftTpl = null;
            CollectRenderers();
        }

        /// <summary>Chest point: the model's "Bip001 Spine" bone when present, else the entity position.</summary>
        public override LVector3 GetChestPos()
        {
            if (Parent != null && Parent.Visual != null)
            {
                GameObject model = (Parent.Visual.ModelObj ?? Parent.Visual.MainObj) as GameObject;
                if (model != null)
                {
                    // The bone path is fixed from the model root, so a rig with different names
                    // falls back to the base chest position.
                    Transform chest = model.transform.Find("Dummy_01/Bip001/Bip001 Pelvis/Bip001 Spine");
                    if (chest != null)
                    {
                        return chest.position.ToLVector3();
                    }
                }
            }
            return base.GetChestPos();
        }

        public override void ResetOnRecycleByPool()
        {
            m_listRender.Clear();
            m_dictOrgShader.Clear();
            m_shapeShiftTpl = null;
            // A pooled avatar counts as unloaded again until OnAvatarLoadOK runs for its next
            // model.
            m_bLoadOK = false;
            base.ResetOnRecycleByPool();
        }

        public override void Destroy()
        {
            m_listRender.Clear();
            m_dictOrgShader.Clear();
            base.Destroy();
        }
    }
}
