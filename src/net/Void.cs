using ProtoBuf;

namespace JalreRia
{
    /// <summary>
    /// Empty message: the type of the done callback of a pushed notice (Action&lt;Void&gt;), which
    /// sends nothing back. It stands in JalreRia, the namespace of the *Imp classes, so their
    /// Action&lt;Void&gt; names this type rather than System.Void.
    /// </summary>
    [ProtoContract]
    public class Void
    {
    }
}
