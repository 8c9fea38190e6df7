namespace GameModel
{
    /// <summary>
    /// Breakthrough (sj) level granted to heroes at a peak level, with the ratio applied to the
    /// breakthrough table values.
    /// </summary>
    public class PeakHeroSJ
    {
        public int level;
        public float ratio;
    }

    /// <summary>
    /// Extra attributes granted at one peak level.
    /// </summary>
    public class PeakAttr
    {
        public int addNormalAttack;
        public int addSkillAttack;
        public int addNormalDefence;
        public int addSkillDefence;
        public int addLife;
        public PeakHeroSJ heroSJ = new PeakHeroSJ();
    }
}
