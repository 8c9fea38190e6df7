namespace GameModel
{
    /// <summary>
    /// Heroes war: the city the player's side is fighting for.
    /// </summary>
    public class HeroesWarModel : ModelData
    {
        public int _City = 0;

        public override void Clear()
        {
            _City = 0;
        }
    }
}
