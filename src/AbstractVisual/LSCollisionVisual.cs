using System;
using System.Collections.Generic;
using GameData;
using BattleLogic;
using JalreRia;

namespace AbstractVisual
{
    /// <summary>Shows the collision boxes of the battle for debugging; the boxes report registration and visibility here.</summary>
    public class LSCollisionVisual : LSVisualComponent
    {
        public virtual void OnBoxRegisted(LSBox box, LSCollideBoxType type)
        {
        }

        public virtual void OnBoxUnregisterd(LSBox box)
        {
        }

        public virtual void SetBoxShowOrHideByLayer(LSBox box, bool show)
        {
        }

        public virtual void SetBoxShowOrHide(bool show)
        {
        }

        public virtual void OnShowOrHideBox(LSBox box, bool show)
        {
        }
    }
}
