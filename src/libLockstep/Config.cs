namespace libLockstep
{
    /// <summary>Frame settings of the lockstep battle; the server may change the frame rate.</summary>
    public static class Config
    {
        /// <summary>Logic frames per second.</summary>
        public static byte FRAME_RATE = 30;

        /// <summary>Seconds per logic frame (1 / FRAME_RATE).</summary>
        public static double FRAME_TIME
        {
            get { return 1.0 / (FRAME_RATE > 0 ? FRAME_RATE : 30); }
        }
    }
}
