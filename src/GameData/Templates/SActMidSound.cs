namespace GameData
{
    /// <summary>A sound an action plays in its middle (AET_ActMidSound).</summary>
    public class SActMidSound
    {
        public string soundId;
    }
}
