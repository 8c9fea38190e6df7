/*
 * Full-screen anti-aliasing pass that blits the camera image through a material built from the
 * FXAA shader, picking the shader pass from the mode. It starts disabled and is switched on by
 * ToggleAA or EnableAA.
 */
using UnityEngine;

namespace JalreRia
{
    public class FXAA : PostEffectBase
    {
        public enum FXAAMode
        {
            Quality,
            Console,
        }

        public FXAAMode mode = FXAAMode.Quality;
        private Material m_material = null;

        void Awake()
        {
            m_shader = ShaderManager.Instance().FXAAShader;
            m_material = GenerateMaterial(m_shader);
            // Disabling here keeps OnRenderImage from running until a caller enables the
            // component.
            enabled = false;
        }

        void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (m_material != null)
            {
                // The enum value is the pass index: Quality runs pass 0 and Console runs pass 1.
                Graphics.Blit(source, destination, m_material, (int)mode);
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

        public void EnableAA(bool bEnable)
        {
            enabled = bEnable;
        }

        /// <summary>
        /// Only 1 selects Console; any other number selects Quality.
        /// </summary>
        public void SetFXAAMode(int num)
        {
            if (num == 1)
            {
                mode = FXAAMode.Console;
            }
            else
            {
                mode = FXAAMode.Quality;
            }
        }

        public string GetStatus()
        {
            string ret = string.Format("FXAA, enable={0}, mode={1}", enabled, mode);
            return ret;
        }
    }
}
