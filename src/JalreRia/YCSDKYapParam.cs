/*
 * Adds one more key, Product_orderId, to the base payment dictionary.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class YCSDKYapParam : SDKYapParam
    {
        public override Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = null;
            dictionary = base.GetDictionaryInfo();
            dictionary["Product_orderId"] = this.Product_orderId;
            return dictionary;
        }

        /// <summary>
        /// Starts empty, so the added key holds "" rather than null when it is not set.
        /// </summary>
        public string Product_orderId = "";
    }
}
