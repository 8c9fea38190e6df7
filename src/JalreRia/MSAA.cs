/*
 * Holds an MSAA mode and reports anti-aliasing status. Start reads the sample count from the URP
 * asset, and within this class the mode set by SetMSAAMode is only read by GetStatus.
 */
using UnityEngine;

namespace JalreRia
{
    public class MSAA : MonoBehaviour
    {
        public enum MSAAMode
        {
            MSAA_2x = 2,
            MSAA_4x = 4,
            MSAA_8x = 8,
        }

        public MSAAMode mode = MSAAMode.MSAA_2x;

        private int antiAliasing;
        private Camera camera;
        // Use this for initialization
        void Start()
        {
            camera = GetComponent<Camera>();
            antiAliasing = WorldManager.URP_asset.msaaSampleCount;
        }

        private void Check()
        {
            antiAliasing = WorldManager.Instance().Aliasing;
            if (antiAliasing > 0)
            {
                WorldManager.URP_asset.msaaSampleCount = antiAliasing;
            }
            else
            {
                WorldManager.URP_asset.msaaSampleCount = 1;
            }

        }

        public void ToggleAA()
        {
            enabled = !enabled;
        }

        /// <summary>
        /// 4 and 8 select those modes; any other number, 2 included, falls back to 2x.
        /// </summary>
        public void SetMSAAMode(int num)
        {
            if (num == 4)
            {
                mode = MSAAMode.MSAA_4x;
            }
            else if (num == 8)
            {
                mode = MSAAMode.MSAA_8x;
            }
            else
            {
                mode = MSAAMode.MSAA_2x;
            }
        }

        public string GetStatus()
        {
            // Looks the camera up again instead of using the cached one, so it works before Start
            // has run; without a Camera, allowMSAA is reported as false. The reported antiAliasing
            // comes from QualitySettings, not from the URP asset read in Start.
            Camera camera = GetComponent<Camera>();
            bool allowMSAA = false;
            if (camera)
            {
                allowMSAA = camera.allowMSAA;
            }

            string ret = string.Format("MSAA, enable={0}, mode={1}, QualitySettings.antiAliasing={2}, camera.allowMSAA={3}", enabled, mode, QualitySettings.antiAliasing, allowMSAA);
            return ret;
        }
    }

}
