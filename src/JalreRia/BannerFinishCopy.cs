/*
 * Tracking event carrying a copy id: the constructor sets the id from onFinishCopy, stores the
 * number as text and passes the field dictionary to PrintTrackingEvent.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class BannerFinishCopy : BannerEventBase
    {
        public BannerFinishCopy(int _copyId) : base()
        {
            base.SetEventId(AdTrackingEventId.onFinishCopy);
            this.copyId = _copyId.ToString();
            this.PrintTrackingEvent(this.GetDictionaryInfo());
        }

        /// <summary>
        /// Holds only the event id and copyId, so entries from Add are not included.
        /// </summary>
        public override Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["eventID"] = this.eventID;
            dictionary["copyId"] = this.copyId;
            return dictionary;
        }

        public string copyId;
    }
}
