/*
 * Drives a timed full-screen blur through a URP volume component instead of blitting itself.
 * StartEffect turns the volume's blur on with the attack's blur level, and Update turns it off
 * again once the effect's duration has passed. The component stays disabled between effects.
 */
using XplCommon = GameData.XplCommon;
using UnityEngine;
using UnityEngine.Rendering;
using GameData;
using UnityEngine.Rendering.Universal;

// 参考URP 官方后处理模糊代码实现
namespace JalreRia  //做UrpVolume的版本
{

    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class GaussianBlur : MonoBehaviour
    {
        const string _BlurSize = "_BlurSize";
        public Shader shader;
        private Material material;
        private CustomGaussianBlur customGaussianBlur;
        private int iterations = 4;

        [Range(0,3)]
        public float blurLevel = 0f;

        private int downSample = 2;

        private float duration = 0f;
        private UniversalAdditionalCameraData cameraData;
        private  bool prePostSetting;
        private bool bEffectStart = false;
        private float fStartTime = 0f;

        void Awake()
        {
            enabled = false;
        }

        void OnEnable()
        {
            // Runs when StartEffect sets enabled, caching the blur override from the global volume
            // profile and remembering the camera's post-processing flag.
            URP_VolumeManager.instance.GlobalVolume.profile.TryGet(out customGaussianBlur);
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
            // An effect starts only when the data asks for one and full-screen battle effects are
            // set to High; otherwise nothing changes.
            if (data != null && data.m_bHasEffect == true && GraphicsQualityConfig.battleFullScreenEffect == BattleFullScreenEffect.High)
            {
                enabled = true;
                bEffectStart = true;
                fStartTime = Time.time;
                duration = data.m_fDuration;
                blurLevel = data.m_fBlurLevel;
                // Replaces the component cached in OnEnable with the one looked up by name.
                customGaussianBlur = URP_VolumeManager.instance.GetVolumeComp<CustomGaussianBlur>("CustomGaussianBlur");
                customGaussianBlur.active = true;
                customGaussianBlur.blurLevel.value = data.m_fBlurLevel;
            }
        }

        private void StopEffect()
        {
            enabled = false;
            bEffectStart = false;
            fStartTime = 0f;
            blurLevel = 0f;
            duration = 0f;
            customGaussianBlur.active = false;
        }

        void Update()
        {
            if (bEffectStart)
            {
                // A duration of 0 stops the effect on the first Update after it starts; a start at
                // time 10.0 with duration 0.5 stops on the first frame at or after 10.5.
                if (Time.time - fStartTime >= duration)
                {
                    StopEffect();
                }
            }
        }

    }
}
