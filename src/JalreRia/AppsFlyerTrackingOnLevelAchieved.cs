/*
 * Records a level-achieved tracking event: the constructor fixes the event id, stores the level as
 * text and passes the field dictionary to PrintTrackingEvent.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class AppsFlyerTrackingOnLevelAchieved : BannerEventBase
    {
        public AppsFlyerTrackingOnLevelAchieved(int lv) : base()
        {
            this.eventID = "af_level_achieved";
            this.af_level = lv.ToString();
            this.PrintTrackingEvent(this.GetDictionaryInfo());
        }

        /// <summary>
        /// Builds a new dictionary from the fields, so values given through the base Add are left
        /// out.
        /// </summary>
        public override Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["eventID"] = this.eventID;
            dictionary["af_level"] = this.af_level;
            return dictionary;
        }

        public string af_level;
    }
}
