/*
 * Turns player commands into hero actions in lockstep. InputCommand copies each command, stamps it
 * with the seat and the frame after the world's current one, and files it under that frame in a
 * sorted queue. ExecuteFrame applies every queued frame up to the one given, in frame order and in
 * arrival order within a frame, then drops them. Key commands go through LSCommandHandler to find
 * the key a skill is bound to, and record that skill with its frame so the hero's skill hit fires
 * on that frame.
 */
using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>Maps command action ids to the key definitions skills are bound to.</summary>
    public static class LSCommandHandler
    {
        public static InputKeyDefine GetInputKeyDefine(ushort input)
        {
            // Several input ids share one key: the start, storage and end ids of a skill all map
            // to the same key, so each finds the same bound skill.
            switch ((Input_id)input)
            {
                case Input_id.normal: return InputKeyDefine.Key_Normal;
                case Input_id.skillA:
                case Input_id.skillAEnd: return InputKeyDefine.Key_SkillA;
                case Input_id.skillB:
                case Input_id.skillStorageB:
                case Input_id.skillStorageBEnd: return InputKeyDefine.Key_SkillB;
                case Input_id.skillC:
                case Input_id.skillStorageC:
                case Input_id.skillStorageCEnd: return InputKeyDefine.Key_SkillC;
                case Input_id.skillD:
                case Input_id.skillStorageD:
                case Input_id.skillStorageDEnd: return InputKeyDefine.Key_SkillD;
                case Input_id.skillMagic: return InputKeyDefine.Key_MagicSkill;
                case Input_id.dash: return InputKeyDefine.Key_Dash;
                case Input_id.evade: return InputKeyDefine.Key_Evade;
                case Input_id.skipfight: return InputKeyDefine.Key_SkipFight;
                case Input_id.returncity: return InputKeyDefine.Key_ReturnCity;
                case Input_id.show_view: return InputKeyDefine.Key_ShowView;
                case Input_id.assist_call: return InputKeyDefine.Key_Summon_AssistCall;
                case Input_id.assist_call_end: return InputKeyDefine.Key_Summon_AssistCall_End;
            }
            // Any id not listed, 0 included, gives None.
            return InputKeyDefine.None;
        }
    }

    /// <summary>
    /// Queues commands by the frame they apply to and applies them to the seat's hero when that
    /// frame runs.
    /// </summary>
    public class LSCommandManager
    {
        private readonly LSEntityWorld m_world;
        /// <summary>
        /// Keyed and sorted by frame, so ExecuteFrame can stop at the first frame later than the
        /// one it runs.
        /// </summary>
        private readonly SortedDictionary<int, List<Command>> m_dictFrameCommands = new SortedDictionary<int, List<Command>>();

        public LSCommandManager(LSEntityWorld world)
        {
            m_world = world;
        }

        /// <summary>
        /// Queues a command of the given seat for the next frame to run (a copy is kept, so the
        /// caller may reuse its command object).
        /// </summary>
        public void InputCommand(Command cmd, int seatIndex)
        {
            if (cmd == null)
            {
                return;
            }
            Command copy = cmd.Clone();
            copy.seatIndex = seatIndex;
            // At world frame 40 the command is filed under 41 and runs when ExecuteFrame is called
            // with 41 or later.
            copy.frameIndex = m_world.GetFrameIndex() + 1;
            List<Command> list;
            if (!m_dictFrameCommands.TryGetValue(copy.frameIndex, out list))
            {
                list = new List<Command>();
                m_dictFrameCommands[copy.frameIndex] = list;
            }
            list.Add(copy);
        }

        /// <summary>Applies and drops every command queued for this frame or earlier.</summary>
        public void ExecuteFrame(int frameIndex)
        {
            // Keys are removed after the loop, because a SortedDictionary cannot be changed while
            // it is being enumerated.
            List<int> done = new List<int>();
            foreach (KeyValuePair<int, List<Command>> pair in m_dictFrameCommands)
            {
                // Later frames stay queued; an earlier frame that was never run is still applied
                // here.
                if (pair.Key > frameIndex)
                {
                    break;
                }
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    Apply(pair.Value[i]);
                }
                done.Add(pair.Key);
            }
            for (int i = 0; i < done.Count; i++)
            {
                m_dictFrameCommands.Remove(done[i]);
            }
        }

        public int PendingCount
        {
            get
            {
                int count = 0;
                // Counts the commands of every frame still queued, not the number of frames.
                foreach (List<Command> list in m_dictFrameCommands.Values)
                {
                    count += list.Count;
                }
                return count;
            }
        }

        public void Clear()
        {
            m_dictFrameCommands.Clear();
        }

        /// <summary>
        /// Stick commands set the hero's velocity from the angle (released stick stops it), key
        /// commands record the skill the key is bound to, swap commands switch the team's hero.
        /// </summary>
        private void Apply(Command cmd)
        {
            // A command whose seat has no team is dropped.
            LSPlayerTeam team = m_world.PlayerTeamManager.GetTeamBySeatIndex(cmd.seatIndex);
            if (team == null)
            {
                return;
            }
            // Team-level commands are handled before the hero check, so they apply even when the
            // current hero is dead or missing.
            if ((Command_Type)cmd.type == Command_Type.PreloadSceneFinish)
            {
                team.bPreloadFinished = true;
                return;
            }
            if ((Command_Type)cmd.type == Command_Type.SummonSwithTeam)
            {
                team.SwitchToTemplate(cmd.brotherTemplateID);
                m_world.MatchFightRecord.ChangeBuddyCount++;
                return;
            }
            LSEntity hero = team.CurEntity;
            if (hero == null || !hero.Attribute.IsAlive)
            {
                return;
            }
            // Input 0 marks a stick command; a negative angle means the stick was released.
            if (cmd.input == 0)
            {
                if (cmd.moveAngle < 0)
                {
                    hero.Transform.Vel = LSVector.Zero;
                }
                else
                {
                    // The angle is in degrees on the ground plane: 0 gives velocity (2000, 0, 0)
                    // and 90 gives (0, 0, 2000) after rounding.
                    double rad = cmd.moveAngle * Math.PI / 180.0;
                    long speed = 2000;
                    hero.Transform.Vel = new LSVector((long)Math.Round(Math.Cos(rad) * speed), 0, (long)Math.Round(Math.Sin(rad) * speed));
                }
            }
            else if (hero.OperationLimitComp != null && !hero.OperationLimitComp.CanUseKey(cmd.input))
            {
                // The tutorial allows only some keys; others are dropped.
                return;
            }
            else if (cmd.isKeyPress)
            {
                // The skill id is 0 when no skill is bound to the key. StartFrame is the command's
                // frame, which UpdateSkillHit compares with the world frame so the hit lands only
                // on that frame. Key releases (isKeyPress false) change nothing here.
                hero.LsSkill.UsingSkillID = hero.LsSkill.GetSkillIDByKeyDown(LSCommandHandler.GetInputKeyDefine(cmd.input));
                hero.SetEntityComponentData(ComponentDataType.SkillLogic, new LSSkillLogicComponent { SkillId = hero.LsSkill.UsingSkillID, StartFrame = cmd.frameIndex });
            }
        }
    }
}
