using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Registers the NPC service on the gate; this version of the client handles no NPC push.
    /// </summary>
    public class C2SNpcService : protocol.C2SNpcService
    {
    }
}
