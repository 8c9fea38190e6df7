/*
 * A component whose Init, Update and Destroy pass through to the base class. It also has a private
 * helper that reports whether any equipment entry in a dictionary has a given item ID.
 */
using System.Collections.Generic;
using GameData;
using GameModel;

namespace JalreRia
{
    public class EquipChangeTriggerComp : GameFramework.IComponent
    {
        public override void Init(object obj)
        {
            base.Init(obj);
        }

        public override void Update()
        {
            base.Update();
        }

        /// <summary>
        /// A linear scan over the values; an empty dictionary returns false.
        /// </summary>
        private bool CheckEquip(int id, Dictionary<int, EquipData> _dicEquip)
        {
            foreach (var v in _dicEquip)
            {
                if (v.Value.m_nItemID == id)
                    return true;
            }
            return false;
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
