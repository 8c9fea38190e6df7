using System.Collections.Generic;

namespace GameData
{
    /// <summary>
    /// One entry of the resource list: an asset id and the bundle file that holds it.
    /// </summary>
    public struct sAssetInfo
    {
        public static readonly sAssetInfo zero = new sAssetInfo();

        public string strID;
        public string strName;
        public string assetName;
        public string strFile;
        public EAssetType eType;
        public bool bDeps;
        public bool bAlwaysCache;
        public bool orgStreamingAsset;
        public List<string> childListAssetID;
    }
}
