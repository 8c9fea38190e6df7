using UnityEngine;

namespace JalreRia
{
    /// <summary>
    /// Depth-of-field settings of a UI model camera (the model in focus, the background
    /// blurred): focus distance and range, blur spread and the blur passes.
    /// </summary>
    public class CameraCustomDOF : MonoBehaviour
    {
        public float FocusDistance = 0.05f;
        public float FocusRange = 0.5f;
        public float BlurSpread = 0.5f;
        public int BlurIterations = 1;
        public int BlurDownSample = 2;
    }
}
