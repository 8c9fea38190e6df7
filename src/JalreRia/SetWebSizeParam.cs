/*
 * Holds x, y, w and h as strings and copies them into a four-key dictionary.
 */
using System.Collections.Generic;

namespace JalreRia
{
    public class SetWebSizeParam
    {
        public Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["x"] = this.x;
            dictionary["y"] = this.y;
            dictionary["w"] = this.w;
            dictionary["h"] = this.h;
            return dictionary;
        }

        /// <summary>
        /// Defaults to empty strings, so unset values go out as "" rather than null.
        /// </summary>
        public string x = "";

        public string y = "";

        public string w = "";

        public string h = "";
    }
}
