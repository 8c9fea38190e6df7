/*
 * Three-pass anti-aliasing over the camera image, using area and search lookup textures loaded
 * from Resources. Like FXAA, it starts disabled and is enabled by ToggleAA or EnableAA.
 */
using UnityEngine;

namespace JalreRia
{
    public class SMAA : PostEffectBase
    {
        public Texture2D areaTexture;
        public Texture2D searchTexture;
        private Material m_material = null;

        void Awake()
        {
            m_shader = ShaderManager.Instance().SMAAShader;
            m_material = GenerateMaterial(m_shader);
            enabled = false;

            areaTexture = Resources.Load<Texture2D>("Shaders/GameUse/PostProcessing/AreaTex");
            searchTexture = Resources.Load<Texture2D>("Shaders/GameUse/PostProcessing/SearchTex");
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            // Falls back to a straight copy if the material or either lookup texture failed to
            // load.
            if (m_material != null && areaTexture != null && searchTexture != null)
            {
                // Two screen-sized temporaries are used: pass 0 writes the two-channel rt0 from
                // the source, pass 1 reads rt0 with the lookup textures into rt1, and pass 2
                // samples rt1 as _BlendTex while drawing the source to the destination.
                RenderTexture rt0 = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.RG16);
                RenderTexture rt1 = RenderTexture.GetTemporary(source.width, source.height, 0, RenderTextureFormat.BGRA32);

                Graphics.Blit(source, rt0, m_material, 0);
                m_material.SetTexture("_AreaTex", areaTexture);
                m_material.SetTexture("_SearchTex", searchTexture);
                Graphics.Blit(rt0, rt1, m_material, 1);
                m_material.SetTexture("_BlendTex", rt1);
                Graphics.Blit(source, destination, m_material, 2);

                // Both temporaries go back every frame; without this a pair would be held per
                // frame.
                RenderTexture.ReleaseTemporary(rt0);
                RenderTexture.ReleaseTemporary(rt1);
            }
            else
            {
                Graphics.Blit(source, destination);
            }
        }

        public void ToggleAA()
        {
            enabled = !enabled;
        }

        public void EnableAA( bool bEnable )
        {
            enabled = bEnable;
        }
    }
}
