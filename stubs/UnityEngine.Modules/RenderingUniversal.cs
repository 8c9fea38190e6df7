// Stand-in for UnityEngine.Rendering.Universal (Universal Render Pipeline): camera data, renderer features, Bloom.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering.Universal
{
    public enum CameraRenderType
    {
        Base = 0,
        Overlay = 1
    }

    public enum AntialiasingMode
    {
        None = 0,
        FastApproximateAntialiasing = 1,
        SubpixelMorphologicalAntiAliasing = 2
    }

    public enum RenderPassEvent
    {
        BeforeRenderingDeferredLights = 230,
        AfterRenderingTransparents = 500
    }

    public sealed class Bloom : VolumeComponent
    {
    }

    /// <summary>
    /// The URP settings of a camera.
    /// </summary>
    public class UniversalAdditionalCameraData : MonoBehaviour
    {
        public CameraRenderType renderType = CameraRenderType.Base;
        public AntialiasingMode antialiasing = AntialiasingMode.None;
        public bool renderPostProcessing;
        public List<Camera> cameraStack = new List<Camera>();
    }

    public static class CameraExtensions
    {
        /// <summary>
        /// The camera's URP settings, added with defaults when the camera has none yet.
        /// </summary>
        public static UniversalAdditionalCameraData GetUniversalAdditionalCameraData(this Camera camera)
        {
            UniversalAdditionalCameraData data = camera.GetComponent<UniversalAdditionalCameraData>();
            if (data == null)
            {
                data = camera.gameObject.AddComponent<UniversalAdditionalCameraData>();
            }
            return data;
        }
    }

    public struct RenderingData
    {
    }

    public abstract class ScriptableRenderPass
    {
        public RenderPassEvent renderPassEvent { get; set; }
    }

    /// <summary>
    /// Draws a frame with its renderer features; the features are kept in the non-public
    /// rendererFeatures list, made from the renderer data of the game's pipeline asset.
    /// </summary>
    public class ScriptableRenderer
    {
        // The renderer data: each feature's name and the game's class of it (both ghosting passes).
        private static readonly string[][] s_FeatureData =
        {
            new[] { "DrawGhostingFeature", "JalreRia.DrawGhostingFeature" },
            new[] { "DrawAerationGhostingFeature", "JalreRia.DrawGhostingFeature" },
        };

        private readonly List<ScriptableRendererFeature> m_RendererFeatures = new List<ScriptableRendererFeature>();
        private readonly List<ScriptableRenderPass> m_ActivePasses = new List<ScriptableRenderPass>();

        public ScriptableRenderer()
        {
            foreach (string[] data in s_FeatureData)
            {
                Type type = null;
                foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = type ?? assembly.GetType(data[1]);
                }
                if (type == null)
                {
                    continue;
                }
                ScriptableRendererFeature feature = (ScriptableRendererFeature)ScriptableObject.CreateInstance(type);
                feature.name = data[0];
                feature.Create();
                m_RendererFeatures.Add(feature);
            }
        }

        protected List<ScriptableRendererFeature> rendererFeatures
        {
            get { return m_RendererFeatures; }
        }

        public void EnqueuePass(ScriptableRenderPass pass)
        {
            m_ActivePasses.Add(pass);
        }
    }

    /// <summary>
    /// An extra step of the renderer; only active features add their passes.
    /// </summary>
    public abstract class ScriptableRendererFeature : ScriptableObject
    {
        [SerializeField] private bool m_Active = true;

        public bool isActive
        {
            get { return m_Active; }
        }

        public void SetActive(bool active)
        {
            m_Active = active;
        }

        /// <summary>
        /// Sets the feature up; a feature with passes makes them here.
        /// </summary>
        public virtual void Create()
        {
        }

        /// <summary>
        /// Hands the feature's passes to the renderer for the frame being drawn.
        /// </summary>
        public virtual void AddRenderPasses(ScriptableRenderer renderer, ref RenderingData renderingData)
        {
        }
    }

    public class UniversalRenderPipelineAsset : RenderPipelineAsset
    {
        [NonSerialized] private ScriptableRenderer m_Renderer;
        [SerializeField] private int m_MSAA = 1;

        /// <summary>
        /// Samples per pixel for multisample anti-aliasing: 1, 2, 4 or 8 (other values are
        /// rounded to the nearest of those).
        /// </summary>
        public int msaaSampleCount
        {
            get { return m_MSAA; }
            set
            {
                int v = value <= 1 ? 1 : value <= 2 ? 2 : value <= 4 ? 4 : 8;
                m_MSAA = v;
            }
        }

        public ScriptableRenderer scriptableRenderer
        {
            get
            {
                if (m_Renderer == null)
                {
                    m_Renderer = new ScriptableRenderer();
                }
                return m_Renderer;
            }
        }
    }
}
