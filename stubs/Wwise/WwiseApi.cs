// Stand-in for the Ak.Wwise.Api namespace of the Wwise integration. The game imports it; the calls
// it makes go to AkSoundEngine, so the namespace holds only this marker.
namespace Ak.Wwise.Api
{
    public static class WwiseApi
    {
    }
}
