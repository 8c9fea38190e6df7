using UnityEngine;

namespace UEGUI
{
    /// <summary>
    /// Sound settings of a panel, on its root object: the sound played when it opens, the
    /// scenario music played while it is open, and the mix states posted on open and close.
    /// </summary>
    public class UEPage : MonoBehaviour
    {
        public string soundKey = string.Empty;
        public string bgm = string.Empty;
        public string enterState = string.Empty;
        public string exitState = string.Empty;
    }
}
