/*
 * Turns keyboard state, polled from Unity's Input each frame, into battle Commands for the LSGame
 * it wraps. UpdateJoyStickCommand keeps four direction flags that the caller owns through ref
 * parameters and folds them into a move angle. UpdateKeyBoardCommand handles at most one action
 * key per call: it fills the command's action fields, or sends switch commands and messages
 * straight to the framework. Both leave the command untouched while the game refuses input. The
 * Record_ and Reset methods turn Time.time into milliseconds and measure input-to-effect delays in
 * fields held by the base class.
 */
using GameData;
using BattleLogic;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// Key bindings are fixed: W, S, A and D are tested directly, and every other action key goes
    /// through Convert.
    /// </summary>
    public class CLSGameInputHelper : AbstractVisual.LSGameInputHelper
    {
        /// <summary>
        /// Set after every call made while input is allowed, and cleared once the zero angle is
        /// sent, so a long stretch of blocked input produces a single OnjoyStickChange(0, true)
        /// rather than one per frame.
        /// </summary>
        bool needClearAngle = true;

        public CLSGameInputHelper(LSGame game)
            : base(game)
        {

        }

        /// <summary>
        /// The four bools persist between calls through the caller, so a key counts as held from
        /// its GetKeyDown frame until its GetKeyUp frame, without polling GetKey. Returns true only
        /// on frames where W, S, A or D went down or up.
        /// </summary>
        public override bool UpdateJoyStickCommand(ref Command LSCommand_Joystick, ref bool keyUp, ref bool keyDown,
            ref bool keyLeft, ref bool keyRight)
        {
            if (!game.IsCanInputCommand)
            {
                // While input is blocked, the game's key-up state is reset every frame and the
                // direction flags passed in keep their values.
                game.ResetKeyBoardKeyUp();
                if (needClearAngle)
                {
                    game.lsFramework.GameInput.OnjoyStickChange(0, true);
                    needClearAngle = false;
                }
                return false;
            }
            bool keyHaveChange = false;

            if (Input.GetKeyDown(KeyCode.W))
            {
                // Every direction edge writes the same Command_Type value; press and release
                // differ only in the flag they set. If a key goes down and up in one frame, the up
                // test runs second and the flag ends false.
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyUp = true;
                keyHaveChange = true;
            }
            if (Input.GetKeyUp(KeyCode.W))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyUp = false;
                keyHaveChange = true;
            }
            if (Input.GetKeyDown(KeyCode.S))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyDown = true;
                keyHaveChange = true;
            }
            if (Input.GetKeyUp(KeyCode.S))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyDown = false;
                keyHaveChange = true;
            }
            if (Input.GetKeyDown(KeyCode.A))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyLeft = true;
                keyHaveChange = true;
            }
            if (Input.GetKeyUp(KeyCode.A))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyLeft = false;
                keyHaveChange = true;
            }
            if (Input.GetKeyDown(KeyCode.D))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyRight = true;
                keyHaveChange = true;
            }
            if (Input.GetKeyUp(KeyCode.D))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                keyRight = false;
                keyHaveChange = true;
            }

            // Angles are in degrees, with right as 0 and up as 90. Up beats down and left beats
            // right when opposite keys are both held, so W+S+A gives 135, not 180. Right alone
            // yields 360 rather than 0.
            if (keyUp)
            {
                if (keyLeft)
                {
                    LSCommand_Joystick.moveAngle = 135;
                }
                else if (keyRight)
                {
                    LSCommand_Joystick.moveAngle = 45;
                }
                else
                {
                    LSCommand_Joystick.moveAngle = 90;
                }
            }
            else if (keyDown)
            {
                if (keyLeft)
                {
                    LSCommand_Joystick.moveAngle = 225;
                }
                else if (keyRight)
                {
                    LSCommand_Joystick.moveAngle = 315;
                }
                else
                {
                    LSCommand_Joystick.moveAngle = 270;
                }
            }
            else if (keyLeft)
            {
                LSCommand_Joystick.moveAngle = 180;
            }
            else if (keyRight)
            {
                LSCommand_Joystick.moveAngle = 360;
            }
            else
            {
                // With no direction held, -1 is written only on the frame the last key was
                // released; on idle frames moveAngle keeps whatever the command already held.
                if (keyHaveChange)
                    LSCommand_Joystick.moveAngle = -1;
            }
            // Re-arms the one-time angle clear for the next period of blocked input.
            needClearAngle = true;
            return keyHaveChange;
        }

        /// <summary>
        /// Any value not listed returns KeyCode.None. Key_Summon_AssistCall and its _End share C
        /// because one is read on press and the other on release.
        /// </summary>
        KeyCode Convert(InputKeyDefine eInput)
        {
            switch(eInput)
            {
                case InputKeyDefine.keyUp:
                    return KeyCode.W;
                case InputKeyDefine.keyDown:
                    return KeyCode.S;
                case InputKeyDefine.KeyLeft:
                    return KeyCode.A;
                case InputKeyDefine.keyRight:
                    return KeyCode.D;
                case InputKeyDefine.Key_Normal:
                    return KeyCode.J;
                case InputKeyDefine.Key_SkillA:
                    return KeyCode.U;
                case InputKeyDefine.Key_SkillB:
                    return KeyCode.I;
                case InputKeyDefine.Key_SkillC:
                    return KeyCode.O;
                case InputKeyDefine.Key_SkillD:
                    return KeyCode.Y;
                case InputKeyDefine.Key_MagicSkill:
                    return KeyCode.P;
                case InputKeyDefine.Key_Dash:
                    return KeyCode.Q;
                case InputKeyDefine.Key_Evade:
                    return KeyCode.E;
                case InputKeyDefine.Key_ReturnCity:
                    return KeyCode.H;
                case InputKeyDefine.Key_Esc:
                    return KeyCode.Escape;
                case InputKeyDefine.Key_SkipFight:
                    return KeyCode.K;
                case InputKeyDefine.Key_Pet:
                    return KeyCode.N;
                case InputKeyDefine.Key_Summon:
                    return KeyCode.M;
                case InputKeyDefine.Key_Summon_AssistCall:
                    return KeyCode.C;
                case InputKeyDefine.Key_Summon_AssistCall_End:
                    return KeyCode.C;
                case InputKeyDefine.Key_Move:
                    return KeyCode.L;
                case InputKeyDefine.Key_ShowView:
                    return KeyCode.T;
                case InputKeyDefine.Key_Link:
                    return KeyCode.E;
                default:
                    return KeyCode.None;
            }
        }
        /// <summary>
        /// Because this is an else-if chain, only the first matching branch in the order below is
        /// handled per call. A key whose GetKeyDown loses to an earlier branch is not seen on a
        /// later frame, since GetKeyDown is true only in the frame the key went down. Every handled
        /// branch sets highPriority, and nothing here sets it false, so the caller's value is kept
        /// when nothing matches.
        /// </summary>
        public override void UpdateKeyBoardCommand(ref Command LSCommand_Joystick, ref bool highPriority)
        {
            if (!game.IsCanInputCommand)
                return;

            // isKeyPress is true after every call that gets past the input check, including calls
            // where no key matches; only the release branches set it back to false.
            LSCommand_Joystick.isKeyPress = true;

            if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Normal)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.normal;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_SkillA)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skillA;
                highPriority = true;
            }
            else if (Input.GetKeyUp(Convert(InputKeyDefine.Key_SkillA)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skillAEnd;
                highPriority = true;
                LSCommand_Joystick.isKeyPress = false;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_SkillB)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                // The press chooses between the stored and the plain id with the same check the
                // release branch uses. When the check gives the same answer at both times, a
                // skillStorageB press pairs with a skillStorageBEnd release.
                LSCommand_Joystick.input = CheckStorageKeyCommand(Input_id.skillB) ? (ushort)Input_id.skillStorageB : (ushort)Input_id.skillB;
                highPriority = true;
            }
            else if (CheckStorageKeyCommand(Input_id.skillB) && Input.GetKeyUp(Convert(InputKeyDefine.Key_SkillB)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skillStorageBEnd;
                LSCommand_Joystick.isKeyPress = false;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_SkillC)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = CheckStorageKeyCommand(Input_id.skillC) ? (ushort)Input_id.skillStorageC : (ushort)Input_id.skillC;
                highPriority = true;
            }
            else if (CheckStorageKeyCommand(Input_id.skillC) && Input.GetKeyUp(Convert(InputKeyDefine.Key_SkillC)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skillStorageCEnd;
                LSCommand_Joystick.isKeyPress = false;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_SkillD)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = CheckStorageKeyCommand(Input_id.skillD) ? (ushort)Input_id.skillStorageD : (ushort)Input_id.skillD;
                highPriority = true;
            }
            else if (CheckStorageKeyCommand(Input_id.skillD) && Input.GetKeyUp(Convert(InputKeyDefine.Key_SkillD)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skillStorageDEnd;
                LSCommand_Joystick.isKeyPress = false;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_SkipFight)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skipfight;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_MagicSkill)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.skillMagic;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_ReturnCity)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.returncity;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Pet)))
            {
                // Pet and Summon switch to the ally at team index 1 and 2 respectively. If the
                // lookup returns null, type is still set to SummonSwithTeam, but brotherTemplateID
                // keeps its previous value.
                LSCommand_Joystick.type = (byte)Command_Type.SummonSwithTeam;
                LSEntity brother = game.Main_EntityWorld.PlayerTeamManager.GetCurAllyMemberByIndex(1);
                if (brother != null)
                    LSCommand_Joystick.brotherTemplateID = brother.TemplateID;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Summon)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.SummonSwithTeam;
                LSEntity brother = game.Main_EntityWorld.PlayerTeamManager.GetCurAllyMemberByIndex(2);
                if (brother != null)
                    LSCommand_Joystick.brotherTemplateID = brother.TemplateID;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Dash)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.dash;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Evade)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.evade;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Summon_AssistCall)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.assist_call;
                highPriority = true;
            }
            else if (Input.GetKeyUp(Convert(InputKeyDefine.Key_Summon_AssistCall_End)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.assist_call_end;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Move)))
            {
                // Key_Move builds no command; it broadcasts ShowBattleRadarView with the key's own
                // enum value so the listener can tell which key fired. The release branch below
                // sends the other enum value the same way.
                Global.Messenger.Broadcast(DgMsgID.ShowBattleRadarView, (int)InputKeyDefine.Key_Move);
                highPriority = true;
            }
            else if (Input.GetKeyUp(Convert(InputKeyDefine.Key_ShowHideBattleRadarView)))
            {
                Global.Messenger.Broadcast(DgMsgID.ShowBattleRadarView, (int)InputKeyDefine.Key_ShowHideBattleRadarView);
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_ShowView)))
            {
                LSCommand_Joystick.type = (byte)Command_Type.Keyboard_KeyUp;
                LSCommand_Joystick.input = (ushort)Input_id.show_view;
                highPriority = true;
            }
            else if (Input.GetKeyDown(Convert(InputKeyDefine.Key_Link)))
            {
                // The Link key goes to the framework's UI skill path instead of being written into
                // the command.
                game.lsFramework.GameInput.OnUIKeySkill(11, true);
                highPriority = true;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha1))
            {
                // Alpha1 sends a SummonSwithTeam command straight to the framework for every team
                // member other than the player's own entity, broadcasting
                // Left_SwitchHeroTemplateID after each. inputSwitchHeroTemplate ends up holding
                // the last such member. The broadcast still happens when lsFramework is null.
                System.Collections.Generic.List<LSEntity> members = game.Main_EntityWorld.PlayerTeamManager.GetMyPlayerTeam().GetTeamMembers();
                for (int i = 0; i < members.Count; i++)
                {
                    if(members[i] != game.Main_EntityWorld.EntitySelf)
                    {
                        Command command = new Command();
                        command.type = (byte)Command_Type.SummonSwithTeam;
                        command.brotherTemplateID = members[i].TemplateID;
                        inputSwitchHeroTemplate = members[i].TemplateID;
                        if (game.lsFramework != null)
                        {
                            game.lsFramework.InputCommand(command, true, false, false);
                        }
                        Global.Messenger.Broadcast(DgMsgID.Left_SwitchHeroTemplateID, 0);
                    }   
                }
                highPriority = true;
            }
            else if (Input.GetKeyDown(KeyCode.Alpha2))
            {
                // select_num makes Alpha2 skip the first non-self member and act on each one after
                // it. Example: with members [self, X, Y], X only raises select_num to 1, and Y
                // gets the switch command.
                int select_num = 0;
                System.Collections.Generic.List<LSEntity> members = game.Main_EntityWorld.PlayerTeamManager.GetMyPlayerTeam().GetTeamMembers();
                for (int i = 0; i < members.Count; i++)
                {
                    if (members[i] != game.Main_EntityWorld.EntitySelf)
                    {
                        if (select_num > 0)
                        {
                            Command command = new Command();
                            command.type = (byte)Command_Type.SummonSwithTeam;
                            command.brotherTemplateID = members[i].TemplateID;
                            inputSwitchHeroTemplate = members[i].TemplateID;
                            if (game.lsFramework != null)
                            {
                                game.lsFramework.InputCommand(command, true, false, false);
                            }
                            Global.Messenger.Broadcast(DgMsgID.Left_SwitchHeroTemplateID, 0);
                        }
                        else
                        {
                            select_num++;
                            continue;
                        }
                    }
                }
                highPriority = true;
            }
        }
        bool CheckStorageKeyCommand(Input_id id)
        {
            if(game.Main_EntityWorld.EntitySelf != null && game.Main_EntityWorld.EntitySelf.LsSkill != null)
            {
            }
            return false;
        }

        /// <summary>
        /// A moveInputTime of -1 means no move is waiting to be measured. Otherwise the delay is
        /// now minus that stamp in milliseconds: a stamp of 1000 and Time.time of 1.25 give 1250 -
        /// 1000 = 250. The stamp is then reset, so each input is measured once.
        /// </summary>
        public override void Record_MoveDelay()
        {
            if (moveInputTime > -1)
            {
                RealMoveDelay = (long)(Time.time * 1000) - moveInputTime;
                moveInputTime = -1;
            }
        }

        /// <summary>
        /// Measures click-to-execution delay only when the skill running on the entity is the one
        /// bound to the last clicked key. lastClickSkillInputId is mapped back to its
        /// InputKeyDefine, and the entity's skill for that key must equal a positive SkillId. On a
        /// match, exeSkillDelay becomes now in milliseconds minus ClickSkillInputTime; otherwise it
        /// keeps its previous value.
        /// </summary>
        public override void Record_SkillDelay(LSEntity entity)
        {
            if (null == entity)
            {
                return;
            }
            InputKeyDefine inputKeyDefine = LSCommandHandler.GetInputKeyDefine((ushort)lastClickSkillInputId);

            LSSkillLogicComponent logicData = entity.GetEntityComponentData<LSSkillLogicComponent>(ComponentDataType.SkillLogic);
            if (null == logicData || null == entity.LsSkill)
            {
                return;
            }
            if (logicData.SkillId > 0 && entity.LsSkill.GetSkillIDByKeyDown(inputKeyDefine) == logicData.SkillId)
            {
                exeSkillDelay = (long)(Time.time * 1000) - ClickSkillInputTime;
            }
        }

        /// <summary>
        /// Clears both delay figures and restarts the click clock at the current time, so
        /// Record_SkillDelay measures from here until ClickSkillInputTime is set again. The int
        /// cast holds milliseconds up to about 24.8 days of Time.time.
        /// </summary>
        public override void ResetInputStatistics()
        {
            recvSkillSortMessageTimeDelayTime = 0;
            exeSkillDelay = 0;
            ClickSkillInputTime = (int)(Time.time * 1000);
        }

    }
}
