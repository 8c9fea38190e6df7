using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Moves an entity visual smoothly between positions.</summary>
    public class LSTweenPosition : LSVisualComponent
    {
        /// <summary>Whether the tween is running (set by OnEnable).</summary>
        public bool Enable
        {
            get { return IsEnable; }
        }
    }
}
