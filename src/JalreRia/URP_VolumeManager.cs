using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

namespace JalreRia
{
    /// <summary>
    /// The global post-processing volume of the game (bloom and the game's own screen effects).
    /// GetVolumeComp returns the profile's effect of a type, adding it switched off when the
    /// profile has none, so every effect always has its one instance.
    /// </summary>
    public class URP_VolumeManager : MonoBehaviour
    {
        private static URP_VolumeManager s_Instance;
        private Volume m_globalVolume;

        public static URP_VolumeManager instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject obj = new GameObject("URP_VolumeManager");
                    DontDestroyOnLoad(obj);
                    s_Instance = obj.AddComponent<URP_VolumeManager>();
                }
                return s_Instance;
            }
        }

        public Volume GlobalVolume
        {
            get
            {
                if (m_globalVolume == null)
                {
                    m_globalVolume = gameObject.GetComponent<Volume>();
                    if (m_globalVolume == null)
                    {
                        m_globalVolume = gameObject.AddComponent<Volume>();
                        m_globalVolume.isGlobal = true;
                    }
                }
                return m_globalVolume;
            }
        }

        public T GetVolumeComp<T>(string strName) where T : VolumeComponent
        {
            VolumeProfile profile = GlobalVolume.profile;
            T comp;
            if (profile.TryGet(out comp))
                return comp;
            comp = profile.Add<T>(false);
            comp.name = strName;
            comp.active = false;
            return comp;
        }

        protected virtual void OnDestroy()
        {
            if (s_Instance == this)
                s_Instance = null;
        }
    }

    /// <summary>Black-and-white flash of a heavy hit.</summary>
    public class CustomBlackWhiteFlash : VolumeComponent
    {
        public BoolParameter isEnable = new BoolParameter(true);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    /// <summary>Ghost images (afterimages) over the screen.</summary>
    public class CustomGhostImage : VolumeComponent
    {
        public BoolParameter isEnable = new BoolParameter(true);
        public ClampedFloatParameter intensity = new ClampedFloatParameter(0f, 0f, 1f);
    }

    /// <summary>Colour channel shift of the screen.</summary>
    public class CustomColorShift : VolumeComponent
    {
        public BoolParameter isEnable = new BoolParameter(true);
        public FloatParameter shift = new FloatParameter(0f);
    }

    /// <summary>Gaussian blur of the screen (blurLevel: strength).</summary>
    public class CustomGaussianBlur : VolumeComponent
    {
        public BoolParameter isEnable = new BoolParameter(true);
        public ClampedFloatParameter blurLevel = new ClampedFloatParameter(0f, 0f, 10f);
    }

    /// <summary>Radial blur around a point (blurLevel: strength, bufferRadius: clear centre).</summary>
    public class CustomRadialBlur : VolumeComponent
    {
        public BoolParameter isEnable = new BoolParameter(true);
        public ClampedFloatParameter blurLevel = new ClampedFloatParameter(0f, 0f, 10f);
        public ClampedFloatParameter bufferRadius = new ClampedFloatParameter(0f, 0f, 1f);
    }
}
