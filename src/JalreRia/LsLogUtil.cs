using System.Collections.Generic;

namespace JalreRia
{
    /// <summary>
    /// Timing reports of the matching flow, sent as bury points.
    /// </summary>
    public static class LsLogUtil
    {
        /// <summary>
        /// Second matching stage: the room information reached the client.
        /// </summary>
        public static void UploadMatchingTimeT2(string strDesc)
        {
            Dictionary<string, string> args = new Dictionary<string, string>();
            args["desc"] = strDesc;
            BuryPointManager.Instance().Step("MatchingTimeT2", args);
        }
    }
}
