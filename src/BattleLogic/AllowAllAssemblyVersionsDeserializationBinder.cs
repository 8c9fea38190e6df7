/*
 * Resolves every serialized type name against the currently executing assembly and ignores the
 * assembly name recorded in the stream. A deserializer that uses this binder therefore finds types
 * by name in this assembly, and Type.GetType returns null when the name is not defined there.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using battlelogic;
using System.Reflection;
using GameData;
using JalreRia;
using protocol;
using protocol.battlecmd;
using GFramework;

namespace BattleLogic
{
    internal sealed class AllowAllAssemblyVersionsDeserializationBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type typeToDeserialize = null;

            string currentAssembly = Assembly.GetExecutingAssembly().FullName;
            assemblyName = currentAssembly;

            typeToDeserialize = Type.GetType(String.Format("{0}, {1}", typeName, assemblyName));

            return typeToDeserialize;
        }
    }
}
