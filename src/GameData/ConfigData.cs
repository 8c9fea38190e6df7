namespace GameData
{
    /// <summary>
    /// Run settings of the data side: the data folder (always ends with '/') and whether the
    /// game waits at login.
    /// </summary>
    public class ConfigData
    {
        private static ConfigData s_instance = null;

        public static ConfigData Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = new ConfigData();
                }
                return s_instance;
            }
        }

        /// <summary>
        /// Diamonds a card currency unit buys, for shown prices.
        /// </summary>
        public static int myCardRate = 1;

        /// <summary>
        /// Set while the newbie copy is being entered.
        /// </summary>
        public static bool bEnterNewbieCopy = false;

        public string m_strDataDir = "";
        public bool bWaitForLogin = false;
    }
}
