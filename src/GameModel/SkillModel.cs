/*
 * Defines skill nodes holding id, level and train level, with a guild variant and a guild exercise
 * variant that AddData builds from an ExerciseSkillInfo message.
 */
using GameData;
using protocol;

namespace GameModel
{
    public class SkillNode
    {
        public int nId;				// 技能索引号，如果技能是被动，Id代表技能的作用号，主动代表技能的配置id
        public int nLevel;			// 技能等级
        public int nTrainLevel;		// 培养等级
    }

    public class GuildSkillNode : SkillNode
    {

    }

    public class GuildExerciseSkillNode : SkillNode
    {
        public GuildTemplateData m_tpData;
        /// <summary>
        /// Copies id and level only, leaving nTrainLevel at 0, and attaches DataLayer's guild
        /// template data.
        /// </summary>
        static public void AddData(ExerciseSkillInfo arg, out GuildExerciseSkillNode outData)//arg 包含等级
        {
            GuildExerciseSkillNode temp = new GuildExerciseSkillNode();
            temp.nId = arg.id;
            temp.nLevel = arg.level;

            temp.m_tpData = DataLayer.Instance.guildTplData;

            outData = temp;
        }
    }

}
