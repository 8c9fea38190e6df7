// Stand-in for UnityEngine.Rendering (Unity render pipeline core): pipeline settings and events, volumes.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public struct ScriptableRenderContext
    {
    }

    public abstract class RenderPipelineAsset : ScriptableObject
    {
    }

    public static class GraphicsSettings
    {
        private static RenderPipelineAsset s_Asset;

        /// <summary>
        /// The render pipeline asset of the project's graphics settings: the project draws with
        /// the Universal Render Pipeline.
        /// </summary>
        public static RenderPipelineAsset renderPipelineAsset
        {
            get
            {
                // Unlike Unity, where null means the built-in pipeline, this never returns null:
                // with none set, or after null is set, the next read makes a new Universal asset.
                if (s_Asset == null)
                {
                    s_Asset = ScriptableObject.CreateInstance<Universal.UniversalRenderPipelineAsset>();
                }
                return s_Asset;
            }
            set { s_Asset = value; }
        }
    }

    /// <summary>
    /// Raises beginFrameRendering once per frame of the Player with the enabled cameras, sorted
    /// by depth, as the pipeline does when it starts drawing a frame.
    /// </summary>
    public static class RenderPipelineManager
    {
        public static event Action<ScriptableRenderContext, Camera[]> beginFrameRendering;

        static RenderPipelineManager()
        {
            PlayerLoop.OnFrameTweens += BeginFrame;
        }

        private static void BeginFrame()
        {
            Action<ScriptableRenderContext, Camera[]> handler = beginFrameRendering;
            if (handler == null)
            {
                return;
            }
            List<Camera> cameras = new List<Camera>();
            foreach (Camera cam in Camera.allCameras)
            {
                cameras.Add(cam);
            }
            cameras.Sort((a, b) => a.depth.CompareTo(b.depth));
            handler(new ScriptableRenderContext(), cameras.ToArray());
        }
    }

    /// <summary>
    /// A value of a volume component and whether the component overrides it.
    /// </summary>
    [Serializable]
    public class VolumeParameter<T>
    {
        [SerializeField] protected T m_Value;
        public bool overrideState;

        public VolumeParameter(T value, bool overrideState = false)
        {
            m_Value = value;
            this.overrideState = overrideState;
        }

        public virtual T value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public void Override(T x)
        {
            overrideState = true;
            value = x;
        }
    }

    [Serializable]
    public class BoolParameter : VolumeParameter<bool>
    {
        public BoolParameter(bool value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class IntParameter : VolumeParameter<int>
    {
        public IntParameter(int value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class FloatParameter : VolumeParameter<float>
    {
        public FloatParameter(float value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    [Serializable]
    public class ClampedFloatParameter : FloatParameter
    {
        public float min;
        public float max;

        public ClampedFloatParameter(float value, float min, float max, bool overrideState = false) : base(value, overrideState)
        {
            this.min = min;
            this.max = max;
        }

        public override float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp(value, min, max); }
        }
    }

    [Serializable]
    public class ColorParameter : VolumeParameter<Color>
    {
        public ColorParameter(Color value, bool overrideState = false) : base(value, overrideState)
        {
        }
    }

    /// <summary>
    /// One effect of a volume profile; active switches it on and off.
    /// </summary>
    public class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public sealed class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool Has<T>() where T : VolumeComponent
        {
            return components.Exists(c => c is T);
        }

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            foreach (VolumeComponent c in components)
            {
                // Here, as in Has, is also matches subclasses of T, while Unity's TryGet matches
                // the exact type only and leaves subclasses to TryGetSubclassOf.
                if (c is T)
                {
                    component = (T)c;
                    return true;
                }
            }
            component = null;
            return false;
        }

        public T Add<T>(bool overrides = false) where T : VolumeComponent
        {
            if (Has<T>())
            {
                throw new InvalidOperationException("Component already exists in the volume");
            }
            // overrides is ignored here, while Unity sets the override flag of every parameter of
            // the new component to it.
            T component = ScriptableObject.CreateInstance<T>();
            component.name = typeof(T).Name;
            components.Add(component);
            return component;
        }
    }

    /// <summary>
    /// Applies a volume profile, everywhere when isGlobal. profile is this volume's own copy of
    /// sharedProfile, made on first use.
    /// </summary>
    public class Volume : MonoBehaviour
    {
        public bool isGlobal = true;
        public float weight = 1f;
        public float priority;
        public VolumeProfile sharedProfile;

        [NonSerialized] private VolumeProfile m_Profile;

        public VolumeProfile profile
        {
            get
            {
                if (m_Profile == null)
                {
                    m_Profile = ScriptableObject.CreateInstance<VolumeProfile>();
                    if (sharedProfile != null)
                    {
                        m_Profile.name = sharedProfile.name;
                        foreach (VolumeComponent c in sharedProfile.components)
                        {
                            m_Profile.components.Add(Object.Instantiate(c));
                        }
                    }
                }
                return m_Profile;
            }
            set { m_Profile = value; }
        }
    }
}
