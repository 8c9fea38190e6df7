/*
 * Holds two link strings for an invite request and turns them into a string dictionary keyed by
 * field name.
 */
using System.Collections.Generic;

namespace JalreRia
{
    //facebook游戏邀请的参数
    public class SDKFacebookInviteParam 
    { 
        public string appLinkURL = "";
        public string imageURL = "";
        public Dictionary<string,string> GetDictionaryInfo()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict["appLinkURL"] = appLinkURL;
            dict["imageURL"] = imageURL;
            return dict;
        }
    }
}
