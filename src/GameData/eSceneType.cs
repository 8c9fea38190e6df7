/*
 * Scene types numbered by declared order from LOBBY_SCENE at 0, so a default value is the lobby
 * scene.
 */
namespace GameData
{
    public enum eSceneType
    {
        LOBBY_SCENE = 0,
        BATTLE_SCENE,
        HEROESWAR_OFFLINE,
        QUICKRUNGAME_SCENE,
        NEWBIE_SCENE,
        ACTIVE_SCENE,
        OFFLINEPK_SCENE,
        KOF_SCENE,
        PRELIM_SCENE,
        PROMOTION_SCENE,
        MOBA,
        TSPORTS,
        FREEFIGHT_1V1,
        FREEFIGHT_2V2,
        PVP_SCENE,
        GUILD_SCENE,
        CREATEROLE_SCENE,
        TEAM_VIDEO_SCENE,
        TSPORTS_VIDEO_SCENE,
        /// <summary>
        /// NEWBIE_SCENE_OLD is 19 while NEWBIE_SCENE is 4; MOBA_VIDEO_SCENE ends the list at 23.
        /// </summary>
        NEWBIE_SCENE_OLD,
        PVR_SCENE,
        Elimit_SCENE,
        PVP_VIDEO_SCENE,
        MOBA_VIDEO_SCENE,
    }
}
