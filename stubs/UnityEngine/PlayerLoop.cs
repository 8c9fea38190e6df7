// Stand-in for UnityEngine (Unity engine): the player loop that Unity's player runs each frame (part of the stand-in).
using System;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        private static bool s_QuitRequested;

        // Set by Application.Quit.
        public static bool QuitRequested
        {
            get { return s_QuitRequested; }
        }

        // Tweens (the DOTween stand-in) run here: after coroutines, before LateUpdate.
        public static event Action OnFrameTweens;

        internal static void RequestQuit()
        {
            s_QuitRequested = true;
        }

        /// <summary>
        /// Runs only Start, Update, invokes, coroutines, tweens and LateUpdate; unlike Unity's
        /// frame, no FixedUpdate or physics step runs and nothing is rendered.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            Time.Advance(deltaTime);

            foreach (MonoBehaviour mb in MonoBehaviour.BehaviourSnapshot())
            {
                if (!mb.m_Started && mb.m_Awoken && !mb.m_Destroyed && mb.isActiveAndEnabled)
                {
                    mb.CallStart();
                }
            }

            MonoBehaviour[] behaviours = MonoBehaviour.BehaviourSnapshot();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.Messages.Update != null && mb.isActiveAndEnabled)
                {
                    mb.CallMessage(mb.Messages.Update);
                }
            }

            MonoBehaviour.RunInvokes();
            MonoBehaviour.RunCoroutines(false);

            Action tweens = OnFrameTweens;
            if (tweens != null)
            {
                try
                {
                    tweens();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.m_Started && !mb.m_Destroyed && mb.Messages.LateUpdate != null && mb.isActiveAndEnabled)
                {
                    mb.CallMessage(mb.Messages.LateUpdate);
                }
            }

            MonoBehaviour.RunCoroutines(true);
            Object.FlushDestroyQueue();
        }

        public static void Shutdown()
        {
            MonoBehaviour[] behaviours = MonoBehaviour.BehaviourSnapshot();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.m_Destroyed && mb.m_Awoken && mb.Messages.OnApplicationQuit != null)
                {
                    mb.CallMessage(mb.Messages.OnApplicationQuit);
                }
            }
            Application.RaiseQuitting();
            PlayerPrefs.Save();
            foreach (GameObject go in GameObject.LiveSnapshot())
            {
                if (!go.m_Destroyed && go.transform.parent == null)
                {
                    go.DestroyNow();
                }
            }
            Object.ClearDestroyQueues();
            MonoBehaviour.ClearCoroutines();
            MonoBehaviour.ClearInvokes();
            MonoBehaviour.ClearBehaviours();
            GameObject.ClearLive();
            s_QuitRequested = false;
        }
    }
}
