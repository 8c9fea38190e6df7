/*
 * Asset kinds: EAT_None is 0, then nine kinds numbered 1 to 9 in declaration order.
 */
namespace GameData
{
    public enum EAssetType
    {
        EAT_None = 0,
        EAT_Prefab,
        EAT_Texture,
        EAT_Material,
        EAT_Text,
        EAT_Audio,
        EAT_BackgroundMusic,
        EAT_ScriptObject,
        EAT_ActorConfigs,
        EAT_Status,
    }
}
