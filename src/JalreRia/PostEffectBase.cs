/*
 * Base for the camera post effects here, whose Awake sets m_shader and then calls
 * GenerateMaterial.
 */
using UnityEngine;

namespace JalreRia
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class PostEffectBase : MonoBehaviour
    {
        protected Material GenerateMaterial(Shader shader)
        {
            // Logs and returns null when the shader is missing or unsupported, which makes the
            // subclasses fall back to a plain copy.
            if (shader == null || !shader.isSupported)
            {
                LSLog.LogError("[GenerateMaterial] shader == null || shader not supported");
                return null;
            }

            Material mat = new Material(shader);
            mat.hideFlags = HideFlags.DontSave;
            return mat ? mat : null;
        }

        protected Shader m_shader = null;
    }
}
