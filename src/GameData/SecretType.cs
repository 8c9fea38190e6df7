/*
 * Declares SecretType, an enumeration whose only member, All, is zero.
 */
namespace GameData
{
    public enum SecretType
    {
        All = 0,
    }
}
