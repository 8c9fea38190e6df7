using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Warning flashes on an entity (steady shield, attack warning, invulnerability).</summary>
    public class LSWarnEffComp : LSVisualComponent
    {
        public virtual void OnSteadyEff(bool obj,object color)
        {
        }

        public virtual void OnAttackWarnEff()
        {
        }

        public virtual void DoGodEff(object obj,object color)
        {
        }
    }
}
