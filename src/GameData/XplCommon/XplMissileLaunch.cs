namespace GameData
{
    /// <summary>Missile launch templates of the skill data.</summary>
    public class XplMissileLaunch
    {
        public class StructMissileLaunch
        {
            /// <summary>Launch values of one missile.</summary>
            public class MissileParamData
            {
            }
        }
    }
}
