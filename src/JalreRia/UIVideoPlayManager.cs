/*
 * Plays videos on a VideoPlayer and AudioSource handed in through SetVideoPlayer, either as
 * one-shot playback with end and fail callbacks or as a looping background video. Play looks the
 * asset up in the resource list: streaming assets play from a file path by URL, and others are
 * loaded as a VideoClip through the asset manager and played from StartPlayWithAssetBundle.
 * One-shot playback reports its end through OnLoopPointReached and VideoEnd, and every outcome
 * funnels into StartCallback. Stop resets the player and releases assets registered while playing.
 */
using UnityEngine;
using UnityEngine.Video;
using DG.Tweening;
using GameData;

namespace JalreRia
{
    public class UIVideoPlayManager : MonoBehaviour
    {
        public static UIVideoPlayManager instance = null;

        private VideoRenderMode renderMode = VideoRenderMode.CameraNearPlane;
        VideoPlayer curVideoPlay = null;
        AudioSource audioSource = null;
        Callback videoEndCallBack = null;
        Callback videoFailCallBack = null;
        private float m_nVideoDuration = 0f;
        private bool countDown = false;
        /// <summary>
        /// Sets the static instance when Unity constructs the component; a later instance replaces
        /// it.
        /// </summary>
        public UIVideoPlayManager()
        {
            instance = this;
        }

        /// <summary>
        /// Must be called before Play or PlayLoop, which fail through StartCallback when no player
        /// is set.
        /// </summary>
        public void SetVideoPlayer(VideoPlayer play, AudioSource _audioSource) {
            curVideoPlay = play;
            audioSource = _audioSource;
        }
        public bool isPlaying() {
            if (curVideoPlay != null)
                return curVideoPlay.isPlaying;
            return false;
        }

        public void Play(string strVideoAsset,Callback endCallback, Callback failCallBack, VideoRenderMode mode)
        {
            renderMode = mode;
            videoEndCallBack = endCallback;
            videoFailCallBack = failCallBack;
            // Callbacks are stored before validation so that the failure paths below can still
            // invoke them.
            if (string.IsNullOrEmpty(strVideoAsset))
            {
                StartCallback(false);
                LSLog.LogError("Error strVideoAsset is Empty !");
                return;
            }
            if (curVideoPlay == null)
            {
                StartCallback(false);
                LSLog.LogError("Error VideoPlayer is Null !");
                return;
            }
            GameData.ResourselistData data = FileSystem.Instance().GetResData();
            sAssetInfo assetInfo = sAssetInfo.zero;
            data.GetAssetBundleInfo(strVideoAsset, ref assetInfo);

            if (assetInfo.orgStreamingAsset)
            {
                StartPlay(strVideoAsset);
            }
            else
            {
                assetManager.LoadAssetObject(strVideoAsset, StartPlayWithAssetBundle );
            }
            
        }

        /// <summary>
        /// Clears any end callback left from an earlier Play, so a failure here cannot fire it.
        /// </summary>
        public void PlayLoop(string strVideoAsset, Callback failCallback) {
            videoEndCallBack = null;
            videoFailCallBack = failCallback;
            if (string.IsNullOrEmpty(strVideoAsset)) {
                StartCallback(false);
                LSLog.LogError("Error strVideoAsset is Empty !");
                return;
            }
            if (curVideoPlay == null) {
                StartCallback(false);
                LSLog.LogError("Error VideoPlayer is Null !");
                return;
            }

            StartPlayLoop(strVideoAsset);
        }

        void StartPlay(string strAssetID)
        {
            GameData.ResourselistData data = FileSystem.Instance().GetResData();
            sAssetInfo assetInfo = sAssetInfo.zero;
            data.GetAssetBundleInfo(strAssetID, ref assetInfo);
            string filepath = GameUtil.GetDataPath(assetInfo.strFile);
            // On mobile platforms the file check is skipped and the path goes straight to the
            // player; elsewhere a missing file fails through StartCallback.
            if (Application.isMobilePlatform || System.IO.File.Exists(filepath))
            {
                curVideoPlay.source = VideoSource.Url;
                curVideoPlay.url = filepath;
                curVideoPlay.isLooping = false;
                curVideoPlay.renderMode = renderMode;
                curVideoPlay.audioOutputMode = VideoAudioOutputMode.AudioSource;
                // Here audio goes to track 0 of the given AudioSource, while clip playback uses
                // direct output.
                curVideoPlay.SetTargetAudioSource(0, audioSource);
                // countDown arms OnLoopPointReached so the end is reported once and the handler is
                // then removed.
                curVideoPlay.loopPointReached += OnLoopPointReached;
                curVideoPlay.Play();
                countDown = true;
            }
            else
            {
                LSLog.Log(LSLogTag.NONE, "Unity : Start Play Video Error !");
                StartCallback(false);
            }
        }

        private void OnLoopPointReached(VideoPlayer source)
        {
            // Guards against a second report: the first end clears the flag and unsubscribes
            // before VideoEnd runs the callbacks.
            if (countDown)
            {
                countDown = false;
                curVideoPlay.loopPointReached -= OnLoopPointReached;
                VideoEnd();
            }
        }

        void StartPlayWithAssetBundle(string strAssetID, UnityEngine.Object obj)
        {
            VideoClip clip = obj as VideoClip;
            if (clip != null)
            {
                // Registers the clip under this manager so Stop can release it through
                // UnloadAndRemoveUsedAsset.
                AssetManager.AddToUsedAssets(this, strAssetID);
                curVideoPlay.source = VideoSource.VideoClip;
                curVideoPlay.clip = clip;
                curVideoPlay.isLooping = false;
                curVideoPlay.renderMode = renderMode;
                curVideoPlay.audioOutputMode = VideoAudioOutputMode.Direct;
                curVideoPlay.loopPointReached += OnLoopPointReached;
                curVideoPlay.Play();
                countDown = true;
            }
            else
            {
                LSLog.Log(LSLogTag.NONE, "Unity : Start Play Vide Error !");
                StartCallback(false);
            }

        }

        /// <summary>
        /// Looping playback never subscribes to the end event, so no end callback fires and it runs
        /// until Stop; it always renders to a render texture.
        /// </summary>
        void StartPlayLoop(string strAssetID) {
            GameData.ResourselistData data = FileSystem.Instance().GetResData();
            sAssetInfo assetInfo = sAssetInfo.zero;
            data.GetAssetBundleInfo(strAssetID, ref assetInfo);
            string filepath = GameUtil.GetDataPath(assetInfo.strFile);
            if (Application.isMobilePlatform || System.IO.File.Exists(filepath))
            {
                curVideoPlay.source = VideoSource.Url;
                curVideoPlay.url = filepath;
                curVideoPlay.isLooping = true;
                curVideoPlay.renderMode = VideoRenderMode.RenderTexture;
                curVideoPlay.audioOutputMode = VideoAudioOutputMode.Direct;
                curVideoPlay.playOnAwake = true;
                curVideoPlay.Play();
            }
            else {
                LSLog.Log(LSLogTag.NONE, "unity :  Start Play Loop  false");
                StartCallback(false);
            }
        }

        public void Update()
        {
        }

        void VideoEnd() {
            curVideoPlay.Stop();
            StartCallback(true);
        }

        /// <summary>
        /// The end callback runs on success and failure alike, and it is cleared before being
        /// called, so a callback that starts another video keeps its new end callback; the fail
        /// callback runs only on failure.
        /// </summary>
        void StartCallback(bool success) {
            if (videoEndCallBack != null)
            {
                Callback endCallBack = videoEndCallBack;
                videoEndCallBack = null;
                endCallBack();
            }
            if (!success)
            {
                if (videoFailCallBack != null)
                {
                    videoFailCallBack();
                    videoFailCallBack = null;
                }
            }
        }

        public void Stop()
        {
            if (curVideoPlay != null) {
                curVideoPlay.Stop();

                // Puts the player back to one-shot, camera-near-plane and fit-vertically settings
                // and drops the end callback; the fail callback is kept.
                curVideoPlay.isLooping = false;
                curVideoPlay.playOnAwake = false;
                curVideoPlay.renderMode = VideoRenderMode.CameraNearPlane;
                curVideoPlay.aspectRatio = VideoAspectRatio.FitVertically;
                videoEndCallBack = null;
            }
            
            if (audioSource != null) {
                audioSource.playOnAwake = false;
            }
            AssetManager.UnloadAndRemoveUsedAsset(this);
        }

        AssetManager assetManager
        {
            get
            {
                return WorldManager.Instance().GetLayer<AssetLayer>().GetManager();
            }
        }
    }
}
