namespace GameModel
{
    /// <summary>
    /// Sound settings the game changes at run time: whether the background music is muted (the
    /// voice SDK mutes it while voice is on).
    /// </summary>
    public class SoundSettingModel : ModelData
    {
        public bool BgmMute = false;
    }
}
