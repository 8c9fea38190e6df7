/*
 * Holds an animation name with effects and sounds keyed by int, both dictionaries starting empty,
 * plus fade and ghosting parameters.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class ExtActing
    {
        public Dictionary<int, SEffectPlay> dictEffect = new Dictionary<int, SEffectPlay>();
        public Dictionary<int, SActMidSound> dictSound = new Dictionary<int, SActMidSound>();
        public FadeParam paramFade;
        public AbstractVisual.GhostingParam paramGhost;
        public string strAniName;
    }
}
