/*
 * Holds a user id and a status string, both as text.
 */
using Global;

namespace JalreRia
{
    public class SDKAntiAddictionQuery
    {
        public string Uid;

        public string status;
    }
}
