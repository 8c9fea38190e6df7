// Stand-in for SDKPluginManager (the platform SDK plugin bridge): device and location components.
namespace SDKPluginManager
{
    /// <summary>
    /// Device information from the platform plugin; a desktop run has no platform plugin to ask.
    /// </summary>
    public class DeviceSystemComponent : UnityEngine.MonoBehaviour
    {
    }

    /// <summary>
    /// The player's location: the GPS reading from the platform plugin and the regions the game
    /// fills in from its location services.
    /// </summary>
    public class GEOLocation : UnityEngine.MonoBehaviour
    {
        public class LocationData
        {
            public double Longitude;
            public double Latitude;
            public string Geo_Country = string.Empty;
            public string Geo_Province = string.Empty;
            public string IP_Country = string.Empty;
            public string IP_Province = string.Empty;
        }

        public LocationData location = new LocationData();
    }
}
