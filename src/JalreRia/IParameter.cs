/*
 * A string-keyed property bag with a MethodName, built on BaseObject, with the same members as
 * ICommand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JalreRia
{
    public class IParameter:BaseObject
    {
        private System.Collections.Generic.Dictionary<String, object> ObjectDict;
        public String MethodName { get; set; }

        public IParameter()
        {
            ObjectDict = new System.Collections.Generic.Dictionary<String, object>();
        }

        public void AddProperty(String name, object obj)
        {
            // Throws ArgumentException on a duplicate name; GetProperty gives false and null for
            // an absent one.
            ObjectDict.Add(name, obj);
        }

        public bool GetProperty(String name, out object obj)
        {
            if (ObjectDict.TryGetValue(name, out obj))
            {
                return true;
            }
            return false;
        }
    }
}
