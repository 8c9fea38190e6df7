/*
 * Declares an empty class with a do-nothing constructor and no state.
 */
using UnityEngine;

namespace JalreRia
{
    class ResourceLoad
    {
        public ResourceLoad()
        { 
        }
    }
}
