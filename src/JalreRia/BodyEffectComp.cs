/*
 * Component for an entity whose Init, Destroy, Update and LateUpdate overrides all have empty
 * bodies.
 */
using UnityEngine;

namespace JalreRia
{
    internal class BodyEffectComp : GameComponent
    {
        public override void Init(object obj)
        {
        }

        public override void Destroy()
        {
        }

        public override void Update()
        {
        }

        public override void LateUpdate()
        {
        }
    }
}
