/*
 * Runs a timed radial blur through a URP volume override. StartEffect enables the component,
 * switches the volume's radial blur on with the attack's level and buffer radius, and forces
 * camera post-processing on. Update calls StopEffect when the duration ends, which resets the
 * defaults, turns the override off and restores the camera's earlier post-processing flag.
 */
using XplCommon = GameData.XplCommon;
using UnityEngine;
using UnityEngine.Rendering;
using GameData;
using UnityEngine.Rendering.Universal;

// 参考URP 官方后处理模糊代码实现
namespace JalreRia
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class RadiaBlur : MonoBehaviour
    {
        public Shader RadiaBlurShader;
        private Material RadiaBlurMaterial;

        [Range(1, 10)]
        public float blurLevel = 1f;
        [Range(0, 1)]
        public float bufferRadius = 0f;
        private float fCenterX = 0.5f;
        private float fCenterY = 0.5f;
        private float duration = 0f;
        private CustomRadialBlur customRadialBlur;
        private UniversalAdditionalCameraData cameraData;
        private bool prePostSetting;
        private bool bEffectStart = false;
        private float fStartTime = 0f;
        void Awake()
        {
            enabled = false;
        }

        void OnEnable()
        {
            // Setting enabled to true in StartEffect runs this before StartEffect's later lines,
            // so the camera's original post-processing flag is captured before StartEffect
            // overwrites it.
            URP_VolumeManager.instance.GlobalVolume.profile.TryGet(out customRadialBlur);
            Camera cam = GetComponent<Camera>();
            if (cam != null)
            {
                cameraData = cam.GetUniversalAdditionalCameraData();

                if (cameraData != null)
                    prePostSetting = cameraData.renderPostProcessing;


            }
        }

        public void StartEffect(Vector2 pos, XplCommon.AttackBlurEffect data)
        {
            // Starts only for data with an effect and with High full-screen battle effects; a
            // restart while running keeps the first captured flag, because OnEnable does not run
            // again.
            if (data != null && data.m_bHasEffect == true && GraphicsQualityConfig.battleFullScreenEffect == BattleFullScreenEffect.High)
            {
                enabled = true;
                bEffectStart = true;
                fStartTime = Time.time;
                blurLevel = data.m_fBlurLevel;
                bufferRadius = data.m_fBufferRadius;
                duration = data.m_fDuration;
                if (cameraData != null)
                    cameraData.renderPostProcessing = true;
                if (customRadialBlur != null)
                {
                    customRadialBlur.active = true;
                    customRadialBlur.blurLevel.value = blurLevel;
                    customRadialBlur.bufferRadius.value = bufferRadius;
                }

            }

        }

        private void StopEffect()
        {
            enabled = false;
            bEffectStart = false;
            fStartTime = 0f;
            // These values match the field initializers, so the next start begins from the same
            // state.
            blurLevel = 1f;
            bufferRadius = 0f;
            fCenterX = 0.5f;
            fCenterY = 0.5f;
            duration = 0f;
            if (cameraData != null)
                cameraData.renderPostProcessing = prePostSetting;

            if (customRadialBlur != null)
            {
                customRadialBlur.active = false;
            }

        }

        void Update()
        {
         
            if (bEffectStart)
            {
                // Elapsed time is measured from the last StartEffect; a zero duration stops the
                // effect on the next Update.
                if (Time.time - fStartTime >= duration)
                {
                    StopEffect();
                }
            }
        }

    }
}
