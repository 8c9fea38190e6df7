using UnityEngine;

namespace UEGUI
{
    /// <summary>
    /// Scroll list that reuses its item cells. bLogEnable switches on the log of its scroll
    /// checks (set with the game's debug logs).
    /// </summary>
    public class LoopScrollRect : MonoBehaviour
    {
        public static bool bLogEnable = false;
    }
}
