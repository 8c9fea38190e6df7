using System.IO;
using UnityEngine;

namespace GameModel
{
    /// <summary>
    /// Where recordings are kept and the video platform requests. The platform is reached through
    /// the game's platform api address (GameConfig.platformUrlData.gapiURL, scheme from
    /// GameConfig.bUseHttps). {0} is the player id, {1} the upload index.
    /// </summary>
    public static class VideoConfig
    {
        public static string LocalVideoPersistentDataPath
        {
            get { return Path.Combine(Application.persistentDataPath, "Video"); }
        }

        public static string URL_UpdaloadRecord
        {
            get { return ApiUrl("video.upload"); }
        }

        public static string URL_UpdaloadRecord2Platform
        {
            get { return ApiUrl("video.publish") + "&player_id={0}&index={1}"; }
        }

        public static string URL_RemoveRecord
        {
            get { return ApiUrl("video.remove") + "&player_id={0}&index={1}"; }
        }

        public static string URL_CanUpload
        {
            get { return ApiUrl("video.canupload") + "&player_id={0}"; }
        }

        private static string ApiUrl(string method)
        {
            string scheme = GameConfig.bUseHttps ? "https://" : "http://";
            return scheme + GameConfig.platformUrlData.gapiURL + "/?method=game.api." + method;
        }
    }
}
