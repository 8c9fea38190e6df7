/*
 * A SceneAnimDataPartBase part with effect and sound ids, an LVector3 position and an EffectPlayer
 * instance.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class SADP_PlayEffect : SceneAnimDataPartBase
    {
        public LVector3 pos;
        public AbstractVisual.EffectPlayer effectInstance;
        public string effID;
        public string soundID;
    }
}
