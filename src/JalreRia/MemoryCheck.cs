/*
 * Static construction helpers: one creates a new T, the other copies an array into a new List.
 */
using System.Collections.Generic;

namespace JalreRia
{
    public class MemoryCheck
    {
        public static T SelfNew<T>() where T : new()
        {
            T t = new T();
            return t;
        }

        public static System.Collections.Generic.List<T1> SelfNew<T1>(T1[] arg1) where T1 : new()
        {
            // The List constructor throws ArgumentNullException when arg1 is null.
            System.Collections.Generic.List<T1> t = new System.Collections.Generic.List<T1>(arg1);
            return t;
        }

    }
}
