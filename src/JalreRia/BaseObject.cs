/*
 * UnityEngine.Object base offering empty virtual hooks for binary serialization.
 */
using System;
using System.IO;

namespace JalreRia
{
    public class BaseObject : UnityEngine.Object
    {
        protected virtual void OnSerialize(BinaryWriter writer) { }
        protected virtual void OnDeSerialize(BinaryReader reader) { }
    }
}
