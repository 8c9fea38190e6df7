/*
 * Pairs a reward string with the score range min_score to max_score.
 */
namespace GameModel
{
    public class GuildPkScoreReward
    {
        public int min_score;
        public int max_score;
        public string strReward;
    }
}
