/*
 * A component that, on Init, subscribes to the entity attribute-change message before the base
 * initialization runs. Update and Destroy pass straight through to the base class.
 */
using System.Collections.Generic;
using GameData;
using GameModel;

namespace JalreRia
{
    public class AttrTriggerComp : GameFramework.IComponent
    {
        bool m_bInitTriggerInfo = false;
        List<bool> m_isTrigger = new List<bool>();

        public AttrTriggerComp()
            : base()
        {

        }

        public override void Init(object obj)
        {
            // The message carries an attribute ID and its new value as a double.
            RegisterMsg<AttrID, double>((int)GameFrameworkMsg.EntityAttrAlter, OnSetAttribute);
            base.Init(obj);
        }

        private void OnSetAttribute(AttrID _id, double _value)
        {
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
