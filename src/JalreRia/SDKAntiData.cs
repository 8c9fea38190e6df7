/*
 * Serializable record whose six fields are all strings, including age and birthday.
 */
using System;
using Global;

namespace JalreRia
{
    [Serializable]
    public class SDKAntiData
    {
        public string getState;

        public string result;

        public string adult;

        public string age;

        public string guest;

        public string birthday;
    }
}
