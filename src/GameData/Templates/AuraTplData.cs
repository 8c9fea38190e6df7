/*
 * Extends EntityTplData with the asset id string of a main effect.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class AuraTplData : EntityTplData
    {
        public string strMainEffID;
    }
}
