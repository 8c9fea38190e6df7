/*
 * Scene animation types; PlayEffect is 0 and the default, None is 2.
 */
namespace GameData
{
    public enum eSceneAnimType
    {
        PlayEffect = 0,
        CloseAnim,
        None,
    }
}
