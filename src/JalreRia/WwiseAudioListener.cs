/*
 * Makes the given GameObject Wwise's default listener, reusing its AkAudioListener or adding one,
 * and keeps a reference for later lookup.
 */
using UnityEngine;

namespace JalreRia
{
    public class WwiseAudioListener : MonoBehaviour
    {
        private AkAudioListener audioListener;

        public void Init(GameObject obj)
        {
            audioListener = obj.GetComponent<AkAudioListener>();
            if (audioListener == null)
            {
                audioListener = obj.AddComponent<AkAudioListener>();
            }
            audioListener.SetIsDefaultListener(true);
        }

        public AkAudioListener GetDefaultListListener()
        {
            return audioListener;
        }

        void Update()
        {
        }
    }
}
