/*
 * Reports the network as reachable whenever Unity's internetReachability is anything except
 * NotReachable.
 */
using protocol;
using UnityEngine;

namespace JalreRia
{
    public class CAbstractUtils : AbstractUtils
    {
        public override bool IsNetworkReachable()
        {
            return UnityEngine.Application.internetReachability != NetworkReachability.NotReachable;
        }
    }
}
