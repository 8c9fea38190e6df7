using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Head-up display of a dropped item: its name and whether it can be picked up.</summary>
    public class LSHudDropItemComp : LSHudComp
    {
        public virtual void CheckCanPickShow(bool display)
        {
        }
    }
}
