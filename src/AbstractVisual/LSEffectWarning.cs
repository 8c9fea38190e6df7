using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Warning effects an entity shows on the ground before its skills hit.</summary>
    public class LSEffectWarning : LSVisualComponent
    {
        public virtual void AddLocalEffectWarning(List<effectWarningItem> lstItems)
        {
        }

        public virtual void AddSkillEffectWarning(List<effectWarningItem> lstItems)
        {
        }
    }
}
