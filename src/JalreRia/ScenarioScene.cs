using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace JalreRia
{
    /// <summary>Assets of a scenario (story) scene: the scene and its timeline.</summary>
    public class ScenarioSceneData
    {
        public int nId;
        public string sceneAssetId = string.Empty;
        public string timelineAssetId = string.Empty;
    }

    /// <summary>
    /// Loads the assets of a scenario scene; PreloadOK once both are in (or have failed).
    /// </summary>
    public class ScenarioScenePreLoad
    {
        private readonly HashSet<string> m_setLoading = new HashSet<string>();

        public ScenarioScenePreLoad(ScenarioSceneData data)
        {
            if (data == null)
                return;
            Load(data.sceneAssetId);
            Load(data.timelineAssetId);
        }

        private void Load(string strAssetID)
        {
            AssetManager manager = AssetManager.globalAssetManager;
            if (string.IsNullOrEmpty(strAssetID) || manager == null || manager.IsAssetLoaded(strAssetID))
                return;
            if (m_setLoading.Add(strAssetID) && !manager.LoadAssetObject(strAssetID, OnLoaded))
                m_setLoading.Remove(strAssetID);
        }

        private void OnLoaded(string strAssetID, UnityEngine.Object obj)
        {
            m_setLoading.Remove(strAssetID);
        }

        public bool PreloadOK()
        {
            return m_setLoading.Count == 0;
        }
    }

    /// <summary>
    /// A scenario (story) scene being shown: its data, its preload, and once made its root
    /// object and timeline. The scenario states load it, play its timeline and leave it.
    /// </summary>
    public class ScenarioSceneUnit
    {
        public ScenarioSceneData sceneData;
        public ScenarioScenePreLoad preloadComponent;
        public GameObject root;
        public PlayableDirector timeline;

        public ScenarioSceneUnit(ScenarioSceneData data)
        {
            sceneData = data;
        }

        public void Destroy()
        {
            if (root != null)
                UnityEngine.Object.Destroy(root);
            root = null;
            timeline = null;
            preloadComponent = null;
        }
    }

    /// <summary>
    /// A plot dialog to open (dialog id, speaking NPC and menu), with the call made when the
    /// player closes it.
    /// </summary>
    public class PlotDialogParam
    {
        public int nNpcId;
        public int nMenuId;
        public int nDialogID;
        public Action<PlotDialogParam> endCallBack;
    }
}

namespace CustomTimeline
{
    /// <summary>Kinds of the game's custom timeline tracks.</summary>
    public enum TrackType
    {
        TrackOpenUI = 0,
        TrackAudio = 1,
        TrackTFMove = 2,
        TrackTFRotate = 3,
    }

    /// <summary>What an open-UI track opens.</summary>
    public enum TrackOpenUIType
    {
        Dialog = 0,
        Reward = 1,
    }

    /// <summary>What an audio track plays.</summary>
    public enum TrackAudioType
    {
        BGM = 0,
        Effect = 1,
    }

    /// <summary>A message a custom track sends when its clip starts.</summary>
    public class CustomTrackBaseMessage
    {
        public TrackType trackType;
    }

    public class TrackOpenUIMessage : CustomTrackBaseMessage
    {
        public TrackOpenUIType uiType;
        /// <summary>Dialog id, or the packed reward items.</summary>
        public string arg;

        public TrackOpenUIMessage()
        {
            trackType = TrackType.TrackOpenUI;
        }
    }

    public class TrackAudioMessage : CustomTrackBaseMessage
    {
        public TrackAudioType audioType;
        public string audioId;
        /// <summary>The music keeps playing after the scenario ends.</summary>
        public bool holdOn;

        public TrackAudioMessage()
        {
            trackType = TrackType.TrackAudio;
        }
    }

    public class TrackTFMoveMessage : CustomTrackBaseMessage
    {
        public Transform target;
        public Vector3 startPosition;
        public Vector3 endPosition;
        public float moveTime;

        public TrackTFMoveMessage()
        {
            trackType = TrackType.TrackTFMove;
        }
    }

    public class TrackTFRotateMessage : CustomTrackBaseMessage
    {
        public Transform target;
        public Vector3 startAngle;
        public Vector3 endAngle;
        public float rotateTime;

        public TrackTFRotateMessage()
        {
            trackType = TrackType.TrackTFRotate;
        }
    }

    /// <summary>
    /// Queue of the custom track messages: tracks post them as their clips start, the playing
    /// scenario takes one per frame.
    /// </summary>
    public class CustomTrackManager
    {
        private static CustomTrackManager s_Instance;
        private readonly Queue<CustomTrackBaseMessage> m_queue = new Queue<CustomTrackBaseMessage>();

        public static CustomTrackManager Instance
        {
            get
            {
                if (s_Instance == null)
                    s_Instance = new CustomTrackManager();
                return s_Instance;
            }
        }

        public void PostMessage(CustomTrackBaseMessage message)
        {
            if (message != null)
                m_queue.Enqueue(message);
        }

        /// <summary>The oldest waiting message, or null.</summary>
        public CustomTrackBaseMessage GetQueueMessage()
        {
            return m_queue.Count > 0 ? m_queue.Dequeue() : null;
        }

        public void Clear()
        {
            m_queue.Clear();
        }
    }
}
