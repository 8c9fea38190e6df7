using System;
using protocol;

namespace JalreRia
{
    /// <summary>
    /// Registers the collection task service on the gate; this version of the client handles no collection push.
    /// </summary>
    public class CollectionTaskServiceImp : protocol.C2SCollectionTaskService
    {
    }
}
