namespace JalreRia
{
    /// <summary>
    /// AI script "pangzibing_tuiche" (胖子兵推车, the fat soldier pushing a cart), named by the
    /// strAIScript column of the buddy table. It runs the common main intention; AIPlayer creates it
    /// by reflection with (state id, parent, AI system).
    /// </summary>
    public class pangzibing_tuiche : AIIntention_MainState
    {
        public pangzibing_tuiche() : base((int)AI_State.E_AI_MAIN_STATE, null)
        {
        }

        public pangzibing_tuiche(int stateid, State parent, AI_System baseAISystem) : base(stateid, parent, baseAISystem)
        {
        }
    }
}
