/*
 * A component whose Init, Update and Destroy only defer to the base class, with no state of its
 * own.
 */
using UnityEngine;
using GameData;


namespace JalreRia
{
    public class TaskTriggerCom : GameFramework.IComponent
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
