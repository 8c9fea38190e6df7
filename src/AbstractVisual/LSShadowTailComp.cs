using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Shadow tail (motion trail) of an entity for a given time.</summary>
    public class LSShadowTailComp : LSVisualComponent
    {
        public virtual void Start(System.Int32 totalTime)
        {
        }
    }
}
