using System.Collections.Generic;
using GameData;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// What a part change replaces. The battle avatar names them CHANGE_*, the town avatar by the
    /// short names; both spellings stand for the same change.
    /// </summary>
    public enum PartChangeType
    {
        CHANGE_SKIN = 0,    //换模型(蒙皮)
        CHANGE_TEXTURE,     //换贴图
        CHANGE_COLOR,       //换颜色
        CHANGE_LINK,        //挂点挂接

        Model = CHANGE_SKIN,
        Texture = CHANGE_TEXTURE,
        Color = CHANGE_COLOR,
    }

    /// <summary>
    /// Column of AvatarDefine.partBoneNameList(_86) for the parts of a split (UI) model.
    /// </summary>
    public enum UISplitAvatarType
    {
        Base = 0,
        Face,
        Hair,
    }

    /// <summary>
    /// Columns of AvatarDefine.partBoneNameList; the ones from 2 up to count are dummy points.
    /// </summary>
    public enum PartBoneChangeType
    {
        Head = EM_PartID.HEAD,
        Chest = EM_PartID.CHEST,
        Weapon = EM_PartID.WEAPON,
        count,
    }

    /// <summary>
    /// Puts the cartoon textures of a town avatar (main, ILM, shadow, specular) on its renderers and
    /// hands out the shaders the avatar draws with: UI models use the UI model shader, the others
    /// the entity model shaders of the ShaderManager.
    /// </summary>
    public class AvatarShader
    {
        public const string TEX_MAIN = "_MainTex";
        public const string TEX_ILM = "_ILMTex";
        public const string TEX_SHADOW = "_ShadowTex";
        public const string TEX_SPECULAR = "_SpecularTex";

        private CityAvatarComp m_owner = null;
        private bool m_bUIEntity = false;

        public void Init(CityAvatarComp owner)
        {
            m_owner = owner;
            m_bUIEntity = owner != null && owner.Parent != null && owner.Parent.IsUIEntity;
        }

        public Shader ModelUseShader
        {
            get
            {
                ShaderManager mgr = ShaderManager.Instance();
                if (mgr == null)
                {
                    return null;
                }
                if (m_bUIEntity && mgr.ModelUIUseShader != null)
                {
                    return mgr.ModelUIUseShader;
                }
                return mgr.ModelUseShader;
            }
        }

        public Shader ModelUseShaderAlpha
        {
            get { return ShaderManager.Instance() != null ? ShaderManager.Instance().ModelUseShaderAlpha : null; }
        }

        public Shader ModelUseShaderAlphaAdd
        {
            get { return ShaderManager.Instance() != null ? ShaderManager.Instance().ModelUseShaderAlphaAdd : null; }
        }

        public Shader ModelUseShader_NoZhedang
        {
            get { return ShaderManager.Instance() != null ? ShaderManager.Instance().ModelUseShader_NoZhedang : null; }
        }

        /// <summary>
        /// Puts the main texture on every renderer under obj. With bSharedMaterial the shared
        /// material is changed (every user of it); otherwise each renderer gets a property block.
        /// </summary>
        public void ChangeTexture(Transform obj, string strTexture, bool bSharedMaterial)
        {
            Dictionary<string, string> textures = new Dictionary<string, string>();
            textures[TEX_MAIN] = strTexture;
            ApplyTextures(obj, textures, bSharedMaterial);
        }

        /// <summary>The body textures of the hero template (high, cartoon-shaded model).</summary>
        public void ChangeHighCartoonMaterialTextures(Transform obj, HeroTplData data, bool bSharedMaterial)
        {
            if (data == null)
            {
                return;
            }
            ApplyTextures(obj, MakeSet(data.strMainTexture, data.strILMTexture, data.strShadowTexture, data.strSpecularTexture), bSharedMaterial);
        }

        /// <summary>
        /// The face textures. UI models show the face's own texture set; in the world the face
        /// takes the body set of the template.
        /// </summary>
        public void ChangeFace(Transform face, HeroTplData data, bool bSharedMaterial, bool bUI)
        {
            if (data == null)
            {
                return;
            }
            if (bUI && IsSet(data.strFaceMainTexture))
            {
                ApplyTextures(face, MakeSet(data.strFaceMainTexture, data.strFaceILMTexture, data.strFaceShadowTexture, data.strFaceSpecularTexture), bSharedMaterial);
            }
            else
            {
                ApplyTextures(face, MakeSet(data.strMainTexture, data.strILMTexture, data.strShadowTexture, data.strSpecularTexture), bSharedMaterial);
            }
        }

        /// <summary>The textures of a fashion.</summary>
        public void ChangeCartoonMaterialTextures(Transform obj, AvatarTemplate avatar, bool bSharedMaterial)
        {
            if (avatar == null)
            {
                return;
            }
            ApplyTextures(obj, MakeSet(avatar.strMainTexture, avatar.strILMTexture, avatar.strShadowTexture, avatar.strSpecularTexture), bSharedMaterial);
        }

        private static bool IsSet(string strAsset)
        {
            return !string.IsNullOrEmpty(strAsset) && strAsset != "0" && strAsset != "n";
        }

        private static Dictionary<string, string> MakeSet(string main, string ilm, string shadow, string specular)
        {
            Dictionary<string, string> textures = new Dictionary<string, string>();
            textures[TEX_MAIN] = main;
            textures[TEX_ILM] = ilm;
            textures[TEX_SHADOW] = shadow;
            textures[TEX_SPECULAR] = specular;
            return textures;
        }

        private void ApplyTextures(Transform obj, Dictionary<string, string> textures, bool bSharedMaterial)
        {
            AssetManager manager = AssetManager.globalAssetManager;
            if (obj == null || manager == null)
            {
                return;
            }
            Dictionary<string, Texture> loaded = new Dictionary<string, Texture>();
            foreach (KeyValuePair<string, string> kvp in textures)
            {
                if (!IsSet(kvp.Value))
                {
                    continue;
                }
                Texture tex = manager.UseCachedObj(kvp.Value) as Texture;
                if (tex == null)
                {
                    LSLog.LogError(string.Format("AvatarShader: texture {0} is not loaded", kvp.Value));
                    continue;
                }
                AssetManager.AddToUsedAssets(m_owner, kvp.Value);
                loaded[kvp.Key] = tex;
            }
            if (loaded.Count == 0)
            {
                return;
            }
            Renderer[] renders = obj.GetComponentsInChildren<Renderer>(true);
            for (int i = 0; i < renders.Length; i++)
            {
                if (bSharedMaterial)
                {
                    Material mat = renders[i].sharedMaterial;
                    if (mat == null)
                    {
                        continue;
                    }
                    foreach (KeyValuePair<string, Texture> kvp in loaded)
                    {
                        mat.SetTexture(kvp.Key, kvp.Value);
                    }
                }
                else
                {
                    MaterialPropertyBlock block = new MaterialPropertyBlock();
                    renders[i].GetPropertyBlock(block);
                    foreach (KeyValuePair<string, Texture> kvp in loaded)
                    {
                        block.SetTexture(kvp.Key, kvp.Value);
                    }
                    renders[i].SetPropertyBlock(block);
                }
            }
        }
    }
}
