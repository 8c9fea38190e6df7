/*
 * Serializable login result with uid, token, channel, an integer first-register flag and a nested
 * IxvovelExt.
 */
using System;
using Global;

namespace JalreRia
{
    [Serializable]
    public class SDKLoginSuccess
    {
        public string uid;

        public string token;

        public string channel;

        public int is_first_register;

        public IxvovelExt ext;
    }
}
