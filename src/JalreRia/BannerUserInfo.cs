/*
 * User and role record that GetDictionaryInfo turns into a four-key dictionary.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class BannerUserInfo
    {
        public Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["User_Id"] = this.User_Id;
            dictionary["Role_Id"] = this.Role_Id;
            dictionary["Role_Name"] = this.Role_Name;
            dictionary["Role_Level"] = this.Role_Level;
            return dictionary;
        }

        /// <summary>
        /// Fields start as empty strings, so an unset value is sent as "" rather than null.
        /// </summary>
        public string User_Id = "";

        public string Role_Id = "";

        public string Role_Name = "";

        public string Role_Level = "";
    }
}
