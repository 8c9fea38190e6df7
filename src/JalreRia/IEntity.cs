/*
 * An IBase subclass adding nothing beyond IBase's component handling.
 */
namespace JalreRia
{
    public class IEntity : IBase
    {
    }
}
