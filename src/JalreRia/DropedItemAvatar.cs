/*
 * Avatar subclass whose Init, Update and Destroy overrides only call the AvatarBase versions and
 * add nothing.
 */
using UnityEngine;

namespace JalreRia
{
    internal class DropedItemAvatar : AvatarBase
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
