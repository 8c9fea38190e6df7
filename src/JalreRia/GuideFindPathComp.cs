/*
 * A component whose Init, Update and Destroy only defer to the base GameFramework.IComponent, with
 * no state or messages of its own.
 */
using UnityEngine;
using GameData;
using GameModel;

namespace JalreRia
{
    public class GuideFindPathComp : GameFramework.IComponent
    {
        public override void Init(object obj)
        {
            base.Init(obj);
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
