using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Start-up steps reported by SendStartPost (the loading milestones of a first start).
    /// </summary>
    public enum EPointStep
    {
        EPointStep_None = 0,
        EPointStep_CloseLoadingUI,
    }

    /// <summary>
    /// Tracking points ("bury points") of the player's way through start, login and the first
    /// copy. Each step is logged with the device description (TDID, GPU, quality rating) and
    /// handed to the analytics channel (GMsgID.Audio "BuryPoint_Step", where the SDK glue
    /// listens). A step already reported for a start-up milestone is not sent again.
    /// </summary>
    public class BuryPointManager
    {
        private static BuryPointManager m_tSingleton = null;

        public string strTDID = "";
        public string strGPUModel = "";
        public string strDeviceLevel = "";
        public string strQualityPlane = "";
        public string strQualityScore = "";
        public string strQualityLevel = "";

        private readonly HashSet<EPointStep> m_setStartPost = new HashSet<EPointStep>();
        private readonly DateTime m_startTime = DateTime.UtcNow;

        public static BuryPointManager Instance()
        {
            if (m_tSingleton == null)
                m_tSingleton = new BuryPointManager();
            return m_tSingleton;
        }

        /// <summary>
        /// Reports one step; args are extra key/value pairs (may be null).
        /// </summary>
        public void Step(string step, Dictionary<string, string> args)
        {
            if (string.IsNullOrEmpty(step))
                return;

            Dictionary<string, string> data = new Dictionary<string, string>();
            data["step"] = step;
            data["tdid"] = strTDID;
            data["gpu"] = strGPUModel;
            data["device_level"] = strDeviceLevel;
            data["quality_plane"] = strQualityPlane;
            data["quality_score"] = strQualityScore;
            data["quality_level"] = strQualityLevel;
            data["elapsed"] = ((int)(DateTime.UtcNow - m_startTime).TotalSeconds).ToString();
            if (args != null)
            {
                foreach (KeyValuePair<string, string> kv in args)
                    data[kv.Key] = kv.Value;
            }

            LSLog.Log(LSLogTag.TAG_DEBUG, "BuryPoint " + Describe(data));
            Global.Messenger.Broadcast<string, object>(GMsgID.Audio, "BuryPoint_Step", data);
        }

        /// <summary>
        /// Reports a start-up milestone once per run.
        /// </summary>
        public void SendStartPost(EPointStep step)
        {
            if (!m_setStartPost.Add(step))
                return;
            Step(step.ToString(), null);
        }

        private static string Describe(Dictionary<string, string> data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in data)
            {
                if (sb.Length > 0)
                    sb.Append(' ');
                sb.Append(kv.Key).Append('=').Append(kv.Value);
            }
            return sb.ToString();
        }
    }
}
