/*
 * Describes one wing: id, sort order, quality, max level and asset, with base, star and improve
 * attribute lists, effect data and effect paths. All five lists start empty.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class WingTemplateData
    {
        public int nMaxLevel;
        public string strAssetID;
        public int nQuality;
        public int nSortID;
        public int nWingID;
        public List<DoubleIntClass> baseAttrList = new List<DoubleIntClass>();
        public List<WingEffectData> effectList = new List<WingEffectData>();
        public List<string> effectPathList = new List<string>();
        public List<DoubleIntClass> improveAttrList = new List<DoubleIntClass>();
        public List<DoubleIntClass> starAttrList = new List<DoubleIntClass>();
    }
}
