/*
 * Payment record whose public string fields GetDictionaryInfo copies one for one into a new
 * dictionary. It has no base class and keeps no other state.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class BannerPayUserInfo
    {
        /// <summary>
        /// Every key is written even when its field is null, and all fields start as null, so
        /// consumers may see null values. CostType and CostTime go out under the keys Cost_Type and
        /// Cost_Time.
        /// </summary>
        public Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["User_Id"] = this.User_Id;
            dictionary["Order_Id"] = this.Order_Id;
            dictionary["Currency_Amount"] = this.Currency_Amount;
            dictionary["Cost_Type"] = this.CostType;
            dictionary["Cost_Time"] = this.CostTime;
            dictionary["Product_Type"] = this.Product_Type;
            dictionary["Product_Name"] = this.Product_Name;
            dictionary["Product_Id"] = this.Product_Id;
            dictionary["Product_Count"] = this.Product_Count;
            dictionary["Currency_Type"] = this.Currency_Type;
            dictionary["Product_Price"] = this.Product_Price;
            dictionary["Cost_Result"] = this.Cost_Result;
            return dictionary;
        }

        public string User_Id;

        public string Order_Id;

        public string Currency_Amount;

        public string Currency_Type;

        public string CostType;

        public string CostTime;

        public string Product_Type;

        public string Product_Name;

        public string Product_Id;

        public string Product_Count;

        public string Product_Price;

        public string Cost_Result;
    }
}
