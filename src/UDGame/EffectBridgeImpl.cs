using System.Collections.Generic;
using GameData;

namespace UDGame
{
    /// <summary>
    /// Client side of the effect bridge (the battle logic reaches it as
    /// LSSingleton&lt;BattleBridgeLogic.Effectbridge&gt;). It checks the effects a preload asks for
    /// against the resource list of the package, once per effect, and warns of effects the
    /// package does not hold.
    /// </summary>
    public class EffectBridgeImpl
    {
        private readonly HashSet<string> m_setChecked = new HashSet<string>();

        public void CheckCustomPackageEffect(string strAssetID)
        {
            if (string.IsNullOrEmpty(strAssetID) || !m_setChecked.Add(strAssetID))
            {
                return;
            }
            FileSystem fs = FileSystem.Instance();
            ResourselistData resList = fs != null ? fs.GetResData() : null;
            if (resList == null)
            {
                return;
            }
            sAssetInfo info = sAssetInfo.zero;
            if (!resList.GetAssetBundleInfo(strAssetID, ref info))
            {
                LSLog.LogWarning("EffectBridge: effect " + strAssetID + " is not in the package resource list");
            }
        }
    }
}
