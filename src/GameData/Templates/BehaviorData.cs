/*
 * Holds one behavior's action sets: prime, opportunity, combo, special and timed skill actions. It
 * also keeps matching skill id lists, a TplNumber cycle time and parry parameters.
 */
using System.Collections.Generic;

namespace GameData
{
    public partial class BehaviorData
    {
        public List<int> allActionsSkillID;
        public string behavior;
        public List<BehaviorComboData> ComboActions;
        public TplNumber fTimeActionCycle;
        public List<BehaviorActionData> OpportunityActions;
        public List<int> OpportunityActionsSkillID;
        public BehaviorParryParam ParryParam;
        public List<BehaviorActionData> PrimeActions;
        public List<int> PrimeActionsSkillID;
        public List<SpecialBehaviorData> SpecialActions;
        /// <summary>
        /// Only TimeSkilActions has an initializer, so every other list here stays null until it is
        /// assigned.
        /// </summary>
        public List<BehaviorTimeSkillData> TimeSkilActions = new List<BehaviorTimeSkillData>();
    }
}
