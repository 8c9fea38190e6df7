using System.Collections.Generic;

namespace GameData
{
    public partial class ExtActing
    {
        public Dictionary<string, string> dictEffect = new Dictionary<string, string>();
        public Dictionary<string, string> dictSound = new Dictionary<string, string>();
        public FadeParam paramFade;
        public AbstractVisual.GhostingParam paramGhost;
        public string strAniName;
    }
}
