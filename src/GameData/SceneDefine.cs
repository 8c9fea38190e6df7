/*
 * Three scene kinds valued 0 to 2, with City as zero.
 */
namespace GameData
{
    public enum SceneDefine
    {
        City = 0,
        ROOM_SCENE,
        SceneDemeType_PLAYER,
    }
}
