/*
 * Creates the lobby's root copy state with id 1 and no parent, connects it to this controller's
 * message pipe, then initialises it.
 */
using UnityEngine;

namespace JalreRia
{
    class LobbyCopyStateCtrl : CopyStateCtrl
    {
        public override void Init(object obj)
        {
            m_copyState = new LobbyCopyMainState(1, null, this);
            PlugInMsgPipe(m_copyState);
            m_copyState.Init();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
