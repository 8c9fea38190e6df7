using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Visual of a commander (summoned banner/object) entity.</summary>
    public class LSCommanderVisual : LSVisualComponent
    {
    }
}
