using System;
using System.Collections.Generic;

namespace AbstractVisual
{
    /// <summary>
    /// Makes the engine-side class for each abstract visual type. The battle logic only knows the
    /// LS* bases; WorldManager.InitBattleLayer installs the factory (BattleVisual.CLSClassFactory)
    /// that maps each base to its engine subclass.
    /// </summary>
    public abstract class LSClassFactory
    {
        public static LSClassFactory Instance = null;

        private readonly Dictionary<Type, Type> m_dictClass = new Dictionary<Type, Type>();

        /// <summary>Registers the class to create for the base type.</summary>
        protected void Register<TBase, TImpl>() where TImpl : TBase
        {
            m_dictClass[typeof(TBase)] = typeof(TImpl);
        }

        public bool HasClass(Type baseType)
        {
            return m_dictClass.ContainsKey(baseType);
        }

        public Type GetClassType(Type baseType)
        {
            Type type;
            return m_dictClass.TryGetValue(baseType, out type) ? type : null;
        }

        /// <summary>
        /// New instance of the class registered for T, made with the constructor that takes args
        /// (none for the default constructor); null when nothing is registered for T.
        /// </summary>
        public T CreateClass<T>(params object[] args) where T : class
        {
            Type type = GetClassType(typeof(T));
            if (type == null)
            {
                LSLog.LogError("LSClassFactory: no class registered for " + typeof(T).Name);
                return null;
            }
            if (args == null)
            {
                args = new object[0];
            }
            Type[] argTypes = new Type[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                argTypes[i] = args[i] != null ? args[i].GetType() : typeof(object);
            }
            if (args.Length == 0 || type.GetConstructor(argTypes) != null)
            {
                return Activator.CreateInstance(type, args) as T;
            }
            // A visual part without a matching constructor is made with its default constructor
            // and gets the game (first argument) and its parameter (second) through Init.
            object instance = Activator.CreateInstance(type);
            LSVisualComponent comp = instance as LSVisualComponent;
            BattleLogic.LSGame game = args[0] as BattleLogic.LSGame;
            if (comp != null && game != null)
            {
                comp.Init(game, args.Length > 1 ? args[1] : null);
            }
            return instance as T;
        }
    }
}
