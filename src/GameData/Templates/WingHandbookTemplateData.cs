/*
 * One wing's handbook entry: wing id and name, an activate value, and an attribute list that
 * starts null.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class WingHandbookTemplateData
    {
        public List<IntDoubleClass> attrList;
        public int nWingID;
        public string strWingName;
        public int nActivate;
    }
}
