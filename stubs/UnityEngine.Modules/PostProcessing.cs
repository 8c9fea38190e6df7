// Stand-in for UnityEngine.Rendering.PostProcessing (Post Processing Stack v2): PostProcessLayer.
namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// Runs the post-processing volumes for the camera it sits on while enabled.
    /// </summary>
    public sealed class PostProcessLayer : MonoBehaviour
    {
    }
}
