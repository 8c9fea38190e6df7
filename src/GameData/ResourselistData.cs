/*
 * Turns the rows of the resource table into lookups keyed by asset id. Load must run before any
 * getter, since it fills the three dictionaries that the getters only read. Each row with an id
 * gives one asset info, a file entry when it names a file, and one entry per listed sprite
 * pointing back at that row's id. Load adds to the dictionaries without clearing them, so loading
 * twice merges the two tables, with later rows winning.
 */
using System.Collections.Generic;
using Tableload;

namespace GameData
{
    /// <summary>
    /// The resource list: every asset id the game loads, with its bundle file. Read from the
    /// shipped "resourcelist.txt" in the table text format (columns strID, strName, assetName,
    /// strFile, eType, bDeps, bAlwaysCache, orgStreamingAsset, childListAssetID, strAtlas).
    /// </summary>
    public class ResourselistData
    {
        public class ResRow
        {
            public string strID;
            public string strName;
            public string assetName;
            public string strFile;
            public EAssetType eType;
            public bool bDeps;
            public bool bAlwaysCache;
            public bool orgStreamingAsset;
            public List<string> childListAssetID;
            /// <summary>
            /// Sprite names held by this row; each goes into the sprite lookup with this row's
            /// strID, but the list is not copied into sAssetInfo.
            /// </summary>
            public List<string> strSprites;
            public string strAtlas;
        }

        private Dictionary<string, sAssetInfo> m_dictRes = new Dictionary<string, sAssetInfo>();
        private Dictionary<string, string> m_dictFileByName = new Dictionary<string, string>();
        /// <summary>
        /// Maps a sprite name to the id of the row listing it; a sprite listed by two rows keeps
        /// the later row's id.
        /// </summary>
        private Dictionary<string, string> m_dictAtlasBySprite = new Dictionary<string, string>();

        public void Load(byte[] data, string strDataPath)
        {
            List<ResRow> rows = TableReader.ReadRows<ResRow>(data);
            // A null result leaves every lookup as it was before the call.
            if (rows == null)
            {
                return;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                ResRow row = rows[i];
                // Rows without an id are dropped whole, so their file and sprite data are not kept
                // either.
                if (string.IsNullOrEmpty(row.strID))
                {
                    continue;
                }
                sAssetInfo info = new sAssetInfo();
                info.strID = row.strID;
                info.strName = row.strName;
                info.assetName = row.assetName;
                info.strFile = row.strFile;
                info.eType = row.eType;
                info.bDeps = row.bDeps;
                info.bAlwaysCache = row.bAlwaysCache;
                info.orgStreamingAsset = row.orgStreamingAsset;
                info.childListAssetID = row.childListAssetID;
                // A repeated id replaces the earlier info, while sprite entries from the earlier
                // row stay in place.
                m_dictRes[row.strID] = info;
                if (!string.IsNullOrEmpty(row.strFile))
                {
                    // Keyed by asset id, so GetFileByName must be given an id; a row without a
                    // file adds no entry, and GetFileByName returns null for it.
                    m_dictFileByName[row.strID] = row.strFile;
                }
                if (row.strSprites != null)
                {
                    for (int s = 0; s < row.strSprites.Count; s++)
                    {
                        m_dictAtlasBySprite[row.strSprites[s]] = row.strID;
                    }
                }
            }
        }

        public Dictionary<string, sAssetInfo> GetResourceList()
        {
            // Returns the live dictionary, so changes made by a caller show up in later lookups.
            return m_dictRes;
        }

        /// <summary>
        /// Fills info for an asset id; false (info unchanged) when the id is not listed.
        /// </summary>
        public bool GetAssetBundleInfo(string strAssetID, ref sAssetInfo info)
        {
            sAssetInfo found;
            if (strAssetID != null && m_dictRes.TryGetValue(strAssetID, out found))
            {
                info = found;
                return true;
            }
            return false;
        }

        public string GetFileByName(string strName)
        {
            string strFile;
            if (strName != null && m_dictFileByName.TryGetValue(strName, out strFile))
            {
                return strFile;
            }
            return null;
        }

        /// <summary>
        /// The atlas asset id that holds a sprite, or "" when no atlas lists it.
        /// </summary>
        public string GetAtlasIdBySprite(string strSprite)
        {
            string strAtlas;
            if (strSprite != null && m_dictAtlasBySprite.TryGetValue(strSprite, out strAtlas))
            {
                return strAtlas;
            }
            return "";
        }
    }
}
