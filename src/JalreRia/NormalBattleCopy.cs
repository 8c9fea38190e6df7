/*
 * Battle stage for normal copies; after the base copy-over handling it marks the current scene's
 * copy as finished.
 */
using UnityEngine;
using GameData;
using sysaZo;

namespace JalreRia
{
    class NormalBattleCopy : BattleStage
    {
        public NormalBattleCopy(StageLayer layer)
            : base(layer)
        {}

        public override void Destroy()
        {
            base.Destroy();
        }

        //Copy结束的时候会触发OnCopyOver
        public override void OnCopyOver()
        {
            base.OnCopyOver();
            m_CurScene._bIsCopyOk = true;
        }
    }
}
