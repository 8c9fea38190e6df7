using System.Collections.Generic;

namespace JalreRia
{
    /// <summary>
    /// Free key/value parameters handed to an SDK query (e.g. antiAddictionQuery with option=1).
    /// </summary>
    public class SDKExtParam
    {
        public Dictionary<string, string> paramDict = new Dictionary<string, string>();

        /// <summary>
        /// Sets a parameter; a key given twice keeps the last value.
        /// </summary>
        public void Add(string key, string value)
        {
            paramDict[key] = value;
        }
    }
}
