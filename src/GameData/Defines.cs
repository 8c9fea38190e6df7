namespace GameData
{
    /// <summary>
    /// A grid cell (x, y).
    /// </summary>
    public struct Vector2_My
    {
        public int x;
        public int y;

        public Vector2_My(int _x, int _y)
        {
            x = _x;
            y = _y;
        }
    }

    public static class GlobleDefine
    {
        public const float EPSINON = 0.000001f;
        public const int SKL_INVALID = -1;
        public const int Invaild = -1;
        public const int InValid_Batch_Index = -1;
        public const long InValid_Net_ID = -1;
        public const long StoryHeroGuid = -2;
        public const int MSG_ID_NPC_BORN_ACTIVE = 1;
        public const string QuickMsg_PrefsID = "QuickMsg_{0}";
        public const string QuickMsg3v3_PrefsID = "QuickMsg3v3_{0}";
        public static readonly LVector3 InValid_BossDropPos = new LVector3(-1f, -1f, -1f);

        /// <summary>
        /// Grid offsets, around the boss, where its drops fall, nearest first.
        /// </summary>
        public static readonly Vector2_My[] bossDropPos =
        {
            new Vector2_My(0, 0), new Vector2_My(1, 0), new Vector2_My(-1, 0), new Vector2_My(0, 1), new Vector2_My(0, -1),
            new Vector2_My(1, 1), new Vector2_My(-1, 1), new Vector2_My(1, -1), new Vector2_My(-1, -1),
        };
    }

    public static class AttrName
    {
        public const string AssetID = "AssetID";
    }

    public static class ShaderName
    {
        public const string ModelColor = "Custom/ModelColor";
        public const string Ghosting = "Custom/Ghosting";
        public const string AerationGhosting = "Custom/AerationGhosting";
    }

    /// <summary>
    /// Rich text colour tags by item quality.
    /// </summary>
    public static class FWFontStyle
    {
        public static readonly string[] FontColors =
        {
            "[ffffff]", "[5ee05e]", "[46b4ff]", "[d35eff]", "[ffb400]", "[ff4040]",
        };
    }

    /// <summary>
    /// Bone names of the avatar parts, by avatar type and part (EM_PartID).
    /// </summary>
    public static class AvatarDefine
    {
        public static readonly string[,] partBoneNameList =
        {
            { "Bip001 Head", "Bip001 Spine1", "Bip001 R Hand" },
            { "Bip001 Head", "Bip001 Spine1", "Bip001 R Hand" },
        };

        /// <summary>
        /// Bone names of the avatar parts for the newer (86) skeleton.
        /// </summary>
        public static readonly string[,] partBoneNameList_86 =
        {
            { "Bip001 Head", "Bip001 Spine1", "Bip001 R Hand" },
            { "Bip001 Head", "Bip001 Spine1", "Bip001 R Hand" },
        };
    }

    /// <summary>
    /// Progress of one copy level.
    /// </summary>
    public struct sLevelInfo
    {
        public int copy;
        public int copyLevel;
        public int star;
        public int times;
        public int buy_times;
        public int battle_times;
        public long last_times_recover_time;
        public bool forbidden_copy;
        public bool b;
        public bool bActive;
    }
}
