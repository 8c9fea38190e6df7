using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// Show without an argument, as the hud code calls it: the same as JalreRia.Extension's
    /// Visible(true) (activates the object if it is inactive).
    /// </summary>
    public static class HudExtension
    {
        public static void Visible(this GameObject go)
        {
            JalreRia.Extension.Visible(go, true);
        }

        public static void Visible(this Component component)
        {
            JalreRia.Extension.Visible(component, true);
        }
    }
}
