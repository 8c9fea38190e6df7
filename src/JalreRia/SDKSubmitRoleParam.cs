/*
 * Role details sent as text: GetDictionaryInfo copies all twelve string fields into a new
 * dictionary under matching keys.
 */
using System.Collections.Generic;

namespace JalreRia
{
    public class SDKSubmitRoleParam
    {
        /// <summary>
        /// Unlike SDKShareParam, nothing is filtered here. Unset fields stay as null values under
        /// their keys, so the dictionary always has twelve entries.
        /// </summary>
        public Dictionary<string, string> GetDictionaryInfo()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary["roleId"] = this.roleId;
            dictionary["roleName"] = this.roleName;
            dictionary["roleLevel"] = this.roleLevel;
            dictionary["zoneId"] = this.zoneId;
            dictionary["zoneName"] = this.zoneName;
            dictionary["dataType"] = this.dataType;
            dictionary["roleCTime"] = this.roleCTime;
            dictionary["roleLevelMTime"] = this.roleLevelMTime;
            dictionary["balance"] = this.balance;
            dictionary["partyName"] = this.partyName;
            dictionary["vipLevel"] = this.vipLevel;
            dictionary["ext"] = this.ext;
            return dictionary;
        }

        /// <summary>
        /// Numbers and times such as roleLevel and roleCTime are held as strings, so callers
        /// convert them before assigning.
        /// </summary>
        public string roleId;

        public string roleName;

        public string roleLevel;

        public string zoneId;

        public string zoneName;

        public string dataType;

        public string roleCTime;

        public string roleLevelMTime;

        public string balance;

        public string partyName;

        public string vipLevel;

        public string ext;
    }
}
