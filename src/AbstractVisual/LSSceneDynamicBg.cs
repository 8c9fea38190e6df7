using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Scrolling (dynamic) background of a battle scene.</summary>
    public class LSSceneDynamicBg : LSVisualComponent
    {
    }
}
