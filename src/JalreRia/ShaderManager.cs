/*
 * Looks up, by name, the shaders the game switches materials to, and caches the property ids it
 * sets on materials. CreateInstance makes the one shared ShaderManager. Instance hands it out, and
 * Destroy drops it. Initialized must run before any shader property is read, because the
 * properties stay null until then. SetEntityModelUseShaderLevle then only swaps ModelUseShader
 * between the two model shaders that Initialized found. ShaderIDs is separate and fills its ids
 * when the class is first used.
 */
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Finds once the shaders the game switches materials to (entity models, cartoon and portrait
    /// shaders, death effect, anti-aliasing post effects) and hands them out. The entity model
    /// shader follows the role rendering level: the high level uses the outlined model shader,
    /// the low one its simple variant.
    /// </summary>
    public class ShaderManager
    {
        /// <summary>
        /// Shared instance. It is null before the first CreateInstance and again after Destroy.
        /// </summary>
        private static ShaderManager m_tSingleton = null;

        /// <summary>
        /// These names go to Shader.Find and must match the shader names exactly. A mismatch leaves
        /// the matching property null, and Find logs a warning.
        /// </summary>
        public const string SHADER_MODEL = "JalreRia/Character/Model";
        public const string SHADER_MODEL_LOW = "JalreRia/Character/ModelSimple";
        public const string SHADER_MODEL_ALPHA = "JalreRia/Character/ModelAlpha";
        public const string SHADER_MODEL_ALPHA_ADD = "JalreRia/Character/ModelAlphaAdd";
        public const string SHADER_MODEL_NO_ZHEDANG = "JalreRia/Character/ModelNoOcclusion";
        public const string SHADER_MODEL_UI = "JalreRia/Character/ModelUI";
        public const string SHADER_CARTOON_LIHUI = "JalreRia/CarToonRender/NewLiHui";
        public const string SHADER_CARTOON_SUBUV = "JalreRia/CarToonRender/SubUV";
        public const string SHADER_DEATH_EFFECT = "JalreRia/Effect/DeathDissolve";
        public const string SHADER_FXAA = "Hidden/FXAA";
        public const string SHADER_SMAA = "Hidden/SMAA";

        /// <summary>
        /// Both model variants are kept so that switching level later needs no new lookup.
        /// </summary>
        private Shader m_modelHigh;
        private Shader m_modelLow;

        /// <summary>
        /// Set to the high model shader by Initialized, and changed afterwards only by
        /// SetEntityModelUseShaderLevle.
        /// </summary>
        public Shader ModelUseShader { get; private set; }
        public Shader ModelUseShaderAlpha { get; private set; }
        public Shader ModelUseShaderAlphaAdd { get; private set; }
        public Shader ModelUseShader_NoZhedang { get; private set; }
        public Shader ModelUIUseShader { get; private set; }
        public Shader CarToonRenderNewLiHuiShader { get; private set; }
        public Shader CarToonRenderSubUV { get; private set; }
        public Shader DeathEffectShader { get; private set; }
        public Shader FXAAShader { get; private set; }
        public Shader SMAAShader { get; private set; }

        /// <summary>Property id of the battle-charge (juqi) glow switch of the model shader.</summary>
        public int JuqiShader_ID { get; private set; }

        /// <summary>
        /// Calling this more than once returns the same object. It does not call Initialized, so
        /// the caller still has to.
        /// </summary>
        public static ShaderManager CreateInstance()
        {
            if (m_tSingleton == null)
                m_tSingleton = new ShaderManager();
            return m_tSingleton;
        }

        /// <summary>
        /// Does not create an instance. It returns null before CreateInstance or after Destroy, so
        /// callers must allow for null.
        /// </summary>
        public static ShaderManager Instance()
        {
            return m_tSingleton;
        }

        /// <summary>
        /// Returns true even when some shaders were not found. Those properties are left null and
        /// only a warning is logged. Calling it again repeats every lookup and resets
        /// ModelUseShader to the high shader, whatever level was set before.
        /// </summary>
        public bool Initialized()
        {
            m_modelHigh = Find(SHADER_MODEL);
            m_modelLow = Find(SHADER_MODEL_LOW);
            ModelUseShader = m_modelHigh;
            ModelUseShaderAlpha = Find(SHADER_MODEL_ALPHA);
            ModelUseShaderAlphaAdd = Find(SHADER_MODEL_ALPHA_ADD);
            ModelUseShader_NoZhedang = Find(SHADER_MODEL_NO_ZHEDANG);
            ModelUIUseShader = Find(SHADER_MODEL_UI);
            CarToonRenderNewLiHuiShader = Find(SHADER_CARTOON_LIHUI);
            CarToonRenderSubUV = Find(SHADER_CARTOON_SUBUV);
            DeathEffectShader = Find(SHADER_DEATH_EFFECT);
            FXAAShader = Find(SHADER_FXAA);
            SMAAShader = Find(SHADER_SMAA);
            // The id comes from the property name alone. It is the same id the material calls use
            // for "_EnableJuqi".
            JuqiShader_ID = Shader.PropertyToID("_EnableJuqi");
            return true;
        }

        /// <summary>
        /// High: entities use the full model shader; low: the simple one (when it is present).
        /// </summary>
        public void SetEntityModelUseShaderLevle(bool bHigh)
        {
            // Falls back to the high shader when the simple one was not found. For example, with
            // bHigh false and m_modelLow null, ModelUseShader becomes m_modelHigh. Before
            // Initialized, both fields are null and so is the result.
            if (bHigh || m_modelLow == null)
                ModelUseShader = m_modelHigh;
            else
                ModelUseShader = m_modelLow;
        }

        public void Destroy()
        {
            // Only clears the static reference, so Instance returns null afterwards. The shaders
            // stay loaded, and anyone still holding this object keeps its cached values.
            m_tSingleton = null;
        }

        /// <summary>
        /// Wrapper that turns a missing shader into a logged warning and a null return, so one
        /// absent shader does not stop the rest from loading.
        /// </summary>
        private static Shader Find(string name)
        {
            Shader shader = Shader.Find(name);
            if (shader == null)
                Debug.LogWarning("ShaderManager: shader not found " + name);
            return shader;
        }
    }

    /// <summary>
    /// Property ids of the shader properties the game sets on materials, taken once.
    /// </summary>
    public static class ShaderIDs
    {
        /// <summary>
        /// Each id is computed once, when ShaderIDs is first touched. Passing these ints to the
        /// material setters avoids hashing the name string on every call.
        /// </summary>
        public static readonly int _Color = Shader.PropertyToID("_Color");
        public static readonly int _MainTex = Shader.PropertyToID("_MainTex");
        public static readonly int _CullMode = Shader.PropertyToID("_CullMode");
        public static readonly int _SrcBlend = Shader.PropertyToID("_SrcBlend");
        public static readonly int _DstBlend = Shader.PropertyToID("_DstBlend");
        public static readonly int _OutlineColor = Shader.PropertyToID("_OutlineColor");
        public static readonly int _OutlineThickness = Shader.PropertyToID("_OutlineThickness");
        public static readonly int _FakeLightDir = Shader.PropertyToID("_FakeLightDir");
        public static readonly int _SelfLight = Shader.PropertyToID("_SelfLight");
        public static readonly int _TwinkleColor = Shader.PropertyToID("_TwinkleColor");
        public static readonly int _EnableBlink = Shader.PropertyToID("_EnableBlink");
        public static readonly int _EnableRedYellowBlink = Shader.PropertyToID("_EnableRedYellowBlink");
        public static readonly int _EnableBeHitColor = Shader.PropertyToID("_EnableBeHitColor");
        public static readonly int _BeHitEffectRim = Shader.PropertyToID("_BeHitEffectRim");
        public static readonly int _BeHitEffectRimPower = Shader.PropertyToID("_BeHitEffectRimPower");
        public static readonly int _BeHitEffectRimColor = Shader.PropertyToID("_BeHitEffectRimColor");
        public static readonly int _ColorChangeMaskTex = Shader.PropertyToID("_ColorChangeMaskTex");
        public static readonly int _Resolution = Shader.PropertyToID("_Resolution");
        public static readonly int _TurbuleSpeed = Shader.PropertyToID("_TurbuleSpeed");
        public static readonly int _NoiseWaveSpeed = Shader.PropertyToID("_NoiseWaveSpeed");
        public static readonly int _Strength = Shader.PropertyToID("_Strength");
        public static readonly int _Hue1 = Shader.PropertyToID("_Hue1");
        public static readonly int _Hue2 = Shader.PropertyToID("_Hue2");
        public static readonly int _Hue3 = Shader.PropertyToID("_Hue3");
        public static readonly int _Hue4 = Shader.PropertyToID("_Hue4");
        public static readonly int _Hue5 = Shader.PropertyToID("_Hue5");
        public static readonly int _Saturation1 = Shader.PropertyToID("_Saturation1");
        public static readonly int _Saturation2 = Shader.PropertyToID("_Saturation2");
        public static readonly int _Saturation3 = Shader.PropertyToID("_Saturation3");
        public static readonly int _Saturation4 = Shader.PropertyToID("_Saturation4");
        public static readonly int _Saturation5 = Shader.PropertyToID("_Saturation5");
        public static readonly int _Value1 = Shader.PropertyToID("_Value1");
        public static readonly int _Value2 = Shader.PropertyToID("_Value2");
        public static readonly int _Value3 = Shader.PropertyToID("_Value3");
        public static readonly int _Value4 = Shader.PropertyToID("_Value4");
        public static readonly int _Value5 = Shader.PropertyToID("_Value5");
        public static readonly int _HSV1 = Shader.PropertyToID("_HSV1");
        public static readonly int _HSV2 = Shader.PropertyToID("_HSV2");
        public static readonly int _HSV3 = Shader.PropertyToID("_HSV3");
        public static readonly int _HSV4 = Shader.PropertyToID("_HSV4");
        public static readonly int _HSV5 = Shader.PropertyToID("_HSV5");
    }
}
