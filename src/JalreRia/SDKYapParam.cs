/*
 * Payment request fields kept as strings. The virtual GetDictionaryInfo copies them into a new
 * dictionary, which subclasses such as YCSDKYapParam extend with more keys.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class SDKYapParam
    {
        /// <summary>
        /// All fields start as null and go in as null values when unset.
        /// </summary>
        public string Product_Id;

        public string Product_Name;

        public string Product_Desc;

        public string Product_Price;

        public string Currency_Code;

        public string Return_Url;

        public string Product_Count;

        public string Coin_Name;

        public string Coin_Rate;

        public string Role_Id;

        public string Role_Name;

        public string Role_Grade;

        public string Role_Balance;

        public string Vip_level;

        public string Party_Name;

        public string Server_Id;

        public string Server_Name;

        public string EXT;

        public string yapplugid;

        /// <summary>
        /// Held as a string, not a bool, and passed through as text.
        /// </summary>
        public string isOversea;

        /// <summary>
        /// Nineteen of the twenty fields are written. yapplugid is not, and Vip_level goes out
        /// under the key Vip_Level with a capital L.
        /// </summary>
        public virtual Dictionary<string, string> GetDictionaryInfo()
        {
            // A fresh dictionary is made on each call, so a subclass can add keys to the result
            // without affecting later calls.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["Product_Id"] = this.Product_Id;
            dictionary["Product_Name"] = this.Product_Name;
            dictionary["Product_Desc"] = this.Product_Desc;
            dictionary["Product_Price"] = this.Product_Price;
            dictionary["Currency_Code"] = this.Currency_Code;
            dictionary["Return_Url"] = this.Return_Url;
            dictionary["Product_Count"] = this.Product_Count;
            dictionary["Coin_Name"] = this.Coin_Name;
            dictionary["Coin_Rate"] = this.Coin_Rate;
            dictionary["Role_Id"] = this.Role_Id;
            dictionary["Role_Name"] = this.Role_Name;
            dictionary["Role_Grade"] = this.Role_Grade;
            dictionary["Role_Balance"] = this.Role_Balance;
            dictionary["Vip_Level"] = this.Vip_level;
            dictionary["Party_Name"] = this.Party_Name;
            dictionary["Server_Id"] = this.Server_Id;
            dictionary["Server_Name"] = this.Server_Name;
            dictionary["EXT"] = this.EXT;
            dictionary["isOversea"] = this.isOversea;
            return dictionary;
        }
    }
}
