/*
 * Scene state that registers no messages and does nothing when it begins.
 */
using UnityEngine;
using GameData;

namespace JalreRia
{
    internal class SceneState_None : SceneState
    {
        public SceneState_None(int stateid, State parent)
            : base(stateid, parent, null)
        {
        }

        protected override void OnStateBegin(object[] data)
        {

        }
    }
}
