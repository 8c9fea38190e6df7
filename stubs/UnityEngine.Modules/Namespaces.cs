// Stand-in for the UnityEngine sub-namespaces the game imports without using their types
// (UnityEngine.Animations, UnityEngine.ParticleSystemJobs, UnityEngine.Networking,
// UnityEngine.SocialPlatforms), and for Standard Assets' UnityStandardAssets.ImageEffects.
// Each holds one small type of its namespace so that the imports resolve.

namespace UnityEngine.Animations
{
    [System.Flags]
    public enum Axis
    {
        None = 0,
        X = 1,
        Y = 2,
        Z = 4
    }
}

namespace UnityEngine.ParticleSystemJobs
{
    public struct ParticleSystemJobData
    {
        public int count;
    }
}

namespace UnityEngine.Networking
{
    public abstract class DownloadHandler
    {
    }
}

namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }
}

namespace UnityStandardAssets.ImageEffects
{
    public enum BlurType
    {
        StandardGauss = 0,
        SgxGauss = 1
    }
}
