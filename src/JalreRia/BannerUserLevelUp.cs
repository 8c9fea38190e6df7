/*
 * Level-up record that GetDictionaryInfo turns into a four-key dictionary, with the level under
 * the key Level.
 */
using System.Collections.Generic;
using Global;

namespace JalreRia
{
    public class BannerUserLevelUp
    {
        public Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["User_Id"] = this.User_Id;
            dictionary["Role_Id"] = this.Role_Id;
            dictionary["Role_Name"] = this.Role_Name;
            dictionary["Level"] = this.Level;
            return dictionary;
        }

        /// <summary>
        /// Fields start as null and go into the dictionary as null if they are never set.
        /// </summary>
        public string User_Id;

        public string Role_Id;

        public string Role_Name;

        public string Level;
    }
}
