/*
 * Holds a wing effect name with its LColor and a level.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class WingEffectData
    {
        public LColor cWingEffectColor;
        public int nLevel;
        public string strWingEffect;
    }
}
