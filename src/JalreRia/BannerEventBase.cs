/*
 * Base for tracking events. It holds an event id and an optional map of extra key/value pairs, and
 * can flatten any such map into a query-style string. Subclasses set the id in their constructor
 * and mostly override GetDictionaryInfo with their own fields.
 */
using System.Collections.Generic;
using System.Text;
using Global;
using UnityEngine;

namespace JalreRia
{
    public class BannerEventBase
    {
        public BannerEventBase()
        {
        }

        public BannerEventBase(string _eventID)
        {
            this.SetEventId(_eventID);
        }

        public void SetEventId(string _eventID)
        {
            this.eventID = _eventID;
        }

        /// <summary>
        /// The enum member's name becomes the id text.
        /// </summary>
        public void SetEventId(AdTrackingEventId eventId)
        {
            this.SetEventId(eventId.ToString());
        }

        /// <summary>
        /// The map is created on first use, and a repeated key keeps its first value.
        /// </summary>
        public void Add(string id, string value)
        {
            if (this.map == null)
            {
                this.map = new Dictionary<string, string>();
            }
            if (!this.map.ContainsKey(id))
            {
                this.map.Add(id, value);
            }
        }

        /// <summary>
        /// Returns null if Add was never called.
        /// </summary>
        public virtual Dictionary<string, string> GetDictionaryInfo()
        {
            this.PrintTrackingEvent(this.map);
            return this.map;
        }

        public void PrintTrackingEvent(Dictionary<string, string> map)
        {
        }

        /// <summary>
        /// Joins pairs as key=value with &amp; between them, in enumeration order and without
        /// escaping. {a:1, b:2} gives "a=1&amp;b=2", and null or empty input gives an empty string.
        /// </summary>
        public static string dictionaryToString(Dictionary<string, string> maps)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (maps != null)
            {
                foreach (KeyValuePair<string, string> keyValuePair in maps)
                {
                    if (stringBuilder.Length == 0)
                    {
                        stringBuilder.AppendFormat("{0}={1}", keyValuePair.Key, keyValuePair.Value);
                    }
                    else
                    {
                        stringBuilder.AppendFormat("&{0}={1}", keyValuePair.Key, keyValuePair.Value);
                    }
                }
            }
            return stringBuilder.ToString();
        }

        public string eventID;

        private Dictionary<string, string> map;
    }
}
