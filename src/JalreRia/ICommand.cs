/*
 * A command carrying a MethodName and string-keyed properties stored with AddProperty and read
 * with GetProperty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace JalreRia
{
    public class ICommand : BaseObject
    {
        public String MethodName { get; set; }

        private Dictionary<string, object> ObjectDict;

        public ICommand()
        {
            ObjectDict = new Dictionary<String, object>();
        }

        public void AddProperty(String name, object obj)
        {
            // Dictionary.Add throws ArgumentException if the name is already present.
            ObjectDict.Add(name, obj);
        }

        public bool GetProperty(String name, out object obj)
        {
            // When the name is absent, obj is null and the result is false.
            if (ObjectDict.TryGetValue(name, out obj))
            {
                return true;
            }
            return false;
        }
    }
}
