/*
 * Element types: None and ELEMENT_NONE share 0, the named elements run 1 to 6, and
 * ELEMENT_TYPE_INVALID is 7.
 */
namespace GameData
{
    public enum ElementType
    {
        None = 0,
        Element_Fire,
        Element_Ice,
        Element_Thunder,
        Element_Dark,
        Element_Light,
        Element_Fmin,
        ELEMENT_TYPE_INVALID,
        ELEMENT_NONE = None,
    }
}
