/*
 * Records a purchase tracking event: the amount, given in hundredths, becomes a decimal revenue
 * string, which is sent with the currency through PrintTrackingEvent on construction.
 */
using System.Collections.Generic;
using System.Globalization;
using Global;

namespace JalreRia
{
    public class AppsFlyerTrackingOnPurchase : BannerEventBase
    {
        public AppsFlyerTrackingOnPurchase(string currency_amount, string currency_type) : base()
        {
            this.eventID = "af_purchase";
            int num = 0;
            // The amount is whole hundredths, so "1999" becomes 19.99 and revenue "19.99". Null or
            // non-integer text such as "19.99" fails TryParse, which leaves num at 0 and revenue
            // "0".
            int.TryParse(currency_amount, out num);
            // The float is turned into text with the invariant culture, so the decimal separator is
            // the same on every device locale.
            string af_revenue = ((float)num / 100f).ToString(CultureInfo.InvariantCulture);
            this.af_revenue = af_revenue;
            this.af_currency = currency_type;
            this.PrintTrackingEvent(this.GetDictionaryInfo());
        }

        public override Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["eventID"] = this.eventID;
            dictionary["af_revenue"] = this.af_revenue;
            dictionary["af_currency"] = this.af_currency;
            return dictionary;
        }

        public string af_revenue;

        public string af_currency;
    }
}
