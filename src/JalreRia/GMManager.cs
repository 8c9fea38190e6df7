/*
 * Restores health, energy, rage and life for team members of the current battle in response to
 * Messenger messages, and revives single entities. Initialization subscribes four handlers and
 * Destroy unsubscribes the same four, so the two calls must be paired. Every handler reaches the
 * battle through WorldManager.Instance().CurLSGame.Main_EntityWorld. In FairyTrial battles, HP is
 * restored to a stored per-buddy percentage instead of to the maximum. After a refill, all team
 * members except the first one (or except the target entity) are disabled and hidden.
 * RevivalEntity undoes that hiding for one entity and decides whether the camera should follow it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameData;
using BattleLogic;
using Global;
using DG;


namespace JalreRia
{
    public class GMManager
    {
        // 私有变量
        // 获取单例
        static GMManager m_tSingleton = null;
        /// <summary>
        /// Replaces any previous instance without calling Destroy on it, so the old instance's
        /// Messenger listeners stay registered unless Destroy was called first.
        /// </summary>
        public static GMManager CreateInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }

            m_tSingleton = new GMManager();

            return m_tSingleton;
        }

        // 获取私有成员
        public static GMManager Instance()
        {
            return m_tSingleton;
        }

        // 删除GMManager
        public static void ReleaseInstance()
        {
            if (m_tSingleton != null)
            {
                m_tSingleton = null;
            }
        }

        /// <summary>
        /// Registers the handlers. Destroy must later remove exactly these delegate and message
        /// pairs.
        /// </summary>
        public bool Initialization()
        {
            Global.Messenger.AddListener(DgMsgID.FullMyHPandMP, OnFullMyHPAndMP);
            Global.Messenger.AddListener(DgMsgID.FullMyHP, OnFullMyHP);
            Global.Messenger.AddListener(DgMsgID.FullMyMP, OnFullMyMP);
            Global.Messenger.AddListener(DgMsgID.FullMyTeamRage, OnFullMyTeamRage);

            return true;
        }

        public void Update()
        {

        }

        public void Destroy()
        {
            Global.Messenger.RemoveListener(DgMsgID.FullMyHPandMP, OnFullMyHPAndMP);
            Global.Messenger.RemoveListener(DgMsgID.FullMyHP, OnFullMyHP);
            Global.Messenger.RemoveListener(DgMsgID.FullMyMP, OnFullMyMP);
            Global.Messenger.RemoveListener(DgMsgID.FullMyTeamRage, OnFullMyTeamRage);
        }

        /// <summary>
        /// Skips the refill in the lobby, where there is no battle world. Otherwise it routes
        /// EntitySelf through FullHPAndMP, which chooses between the own-team and other-team
        /// refill, and then tops up team rage.
        /// </summary>
        private void OnFullMyHPAndMP()
        {
            if (WorldManager.Instance().IsInLobby())
                return;

            FullHPAndMP(WorldManager.Instance().CurLSGame.Main_EntityWorld.EntitySelf);

            OnFullMyTeamRage();
        }

        /// <summary>
        /// Restores HP and revives every non-null member of the player's own team. Team energy is
        /// left unchanged. Unlike OnFullMyHPAndMP, this method has no lobby check.
        /// </summary>
        public void OnFullMyHP()
        {
            List<LSEntity> list = WorldManager.Instance().CurLSGame.Main_EntityWorld.PlayerTeamManager.GetMyTeamMembers();
            if (list == null)
                return;

            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    LSEntity entity = list[i];
                    // In FairyTrial, cur is a stored fraction in units of 1/10000. For example,
                    // maxHP 8000 with cur 2500 gives 8000 * 2500 / 10000 = 2000 HP. The cast to
                    // long keeps the multiplication in long arithmetic.
                    if (WorldManager.Instance().CurLSGame.BattleSeedData.type == (int)GameData.eBattleType.FairyTrial)
                    {
                        int cur = GameModel.ModelLayer.Instance.runningHeroModel.GetBuddyHpCurPercent(entity.TemplateID);
                        entity.Attribute.SetCurHp(entity.Attribute.GetAttr(AttrID.maxHP) * (long)cur / 10000);
                    }
                    else
                    {
                        entity.Attribute.SetCurHp(entity.Attribute.GetAttr(AttrID.maxHP));
                    }
                    // Marks the member alive and clears its forced god state, so it can take
                    // damage again.
                    entity.Attribute.DeathORAliveFlag = eDeathORAlive.Alive;
                    entity.GodComp.ForceSetGod(false);

                    // Members after the first are disabled and hidden, so only index 0 stays
                    // active. Index 0 is not explicitly enabled here.
                    if (i != 0)
                    {
                        entity.Enable = false;
                        entity.SetRender(false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets team energy to its maximum on every member. HP and the alive flag are not changed,
        /// but god state is still cleared and every member after the first is hidden.
        /// </summary>
        public void OnFullMyMP()
        {
            List<LSEntity> list = WorldManager.Instance().CurLSGame.Main_EntityWorld.PlayerTeamManager.GetMyTeamMembers();
            if (list == null)
                return;

            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    LSEntity entity = list[i];
                    entity.Attribute.teamAttr.TeamCurEnergy = entity.Attribute.teamAttr.teamMaxEnergy;
                    entity.GodComp.ForceSetGod(false);

                    if (i != 0)
                    {
                        entity.Enable = false;
                        entity.SetRender(false);
                    }
                }
            }
        }

        /// <summary>
        /// Combines OnFullMyHP and OnFullMyMP in one pass, using the same FairyTrial HP rule and
        /// the same hiding of members after index 0.
        /// </summary>
        public void FullMyHPAndMP()
        {
            List<LSEntity> list = WorldManager.Instance().CurLSGame.Main_EntityWorld.PlayerTeamManager.GetMyTeamMembers();
            if (list == null)
                return;

            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    LSEntity entity = list[i];
                    if (WorldManager.Instance().CurLSGame.BattleSeedData.type == (int)GameData.eBattleType.FairyTrial)
                    {
                        int cur = GameModel.ModelLayer.Instance.runningHeroModel.GetBuddyHpCurPercent(entity.TemplateID);
                        entity.Attribute.SetCurHp(entity.Attribute.GetAttr(AttrID.maxHP) * (long)cur / 10000);
                    }
                    else
                    {
                        entity.Attribute.SetCurHp(entity.Attribute.GetAttr(AttrID.maxHP));
                    }

                    entity.Attribute.teamAttr.TeamCurEnergy = entity.Attribute.teamAttr.teamMaxEnergy;
                    entity.Attribute.DeathORAliveFlag = eDeathORAlive.Alive;
                    entity.GodComp.ForceSetGod(false);

                        if (i != 0)
                    {
                        entity.Enable = false;
                        entity.SetRender(false);
                    }
                }
            }
        }

        /// <summary>
        /// Refills the whole team that targetEntity belongs to. There is no FairyTrial branch, so
        /// HP always goes to maxHP. It returns quietly if the team or its member list is null.
        /// </summary>
        public void FullOtherPlayerHpAndMp(LSEntity targetEntity)
        {
            LSPlayerTeam team = WorldManager.Instance().CurLSGame.Main_EntityWorld.PlayerTeamManager.GetPlayerTeam(targetEntity);
            if (team == null)
                return;

            List<LSEntity> list = team.GetTeamMembers();
            if (list == null)
                return;

            for (int i = 0; i < list.Count; ++i)
            {
                LSEntity entity = list[i];
                if (entity != null)
                {
                    entity.Attribute.SetCurHp(entity.Attribute.GetAttr(AttrID.maxHP));
                    entity.Attribute.DeathORAliveFlag = eDeathORAlive.Alive;
                    entity.GodComp.ForceSetGod(false);

                    entity.Attribute.teamAttr.TeamCurEnergy = entity.Attribute.teamAttr.teamMaxEnergy;

                    // Here the member kept active is the target entity, not index 0 as in the
                    // own-team methods.
                    if (entity != targetEntity)
                    {
                        entity.Enable = false;
                        entity.SetRender(false);
                    }
                }
            }
        }

        /// <summary>
        /// Null is ignored. Own-team entities get FullMyHPAndMP, which refills the whole own team
        /// regardless of which member was passed. Any other entity gets its own team refilled via
        /// FullOtherPlayerHpAndMp.
        /// </summary>
        public void FullHPAndMP(LSEntity entity)
        {
            if (entity == null)
                return;

            if (WorldManager.Instance().CurLSGame.Main_EntityWorld.PlayerTeamManager.IsInMyTeam(entity))
                FullMyHPAndMP();
            else
                FullOtherPlayerHpAndMp(entity);
        }

        /// <summary>
        /// Passes the configured maximum rage from gameConfigData to ModifyTeamCurRage on the
        /// player's own entity.
        /// </summary>
        private void OnFullMyTeamRage()
        {
            WorldManager.Instance().CurLSGame.Main_EntityWorld.EntitySelf.Attribute.ModifyTeamCurRage(DataLayer.Instance.gameConfigData.m_nMaxRage);
        }

        /// <summary>
        /// Brings an entity back to life. It sets it alive, puts it into the common Idle sub-state,
        /// gives it nRevivalProtectTime of protection and clears forced god state. It then
        /// re-enables and shows it.
        /// </summary>
        public void RevivalEntity(LSEntity entity,int nRevivalProtectTime)
        {
            if (entity == null) return;

            var camera = (CameraManager.Instance as CCameraManager).GetCameraTarget();
            entity.Attribute.DeathORAliveFlag = eDeathORAlive.Alive;
            entity.Behavior.StateMain.GotoSubState((int)LSStateSubCommon.Idle);
            entity.CountProtectComp.SetProtectTime(nRevivalProtectTime);
            entity.GodComp.ForceSetGod(false);

            // The camera follows the revived entity if it is the player's own entity. For any
            // other entity, the camera follows only when the player's whole team is dead.
            if (entity == WorldManager.Instance().CurLSGame.Main_EntityWorld.EntitySelf)
            {
                CameraManager.Instance.SetCameraTarget(entity.Visual.MainObj);
            }
            else
            {
                if (WorldManager.Instance().CurLSGame.Main_EntityWorld.PlayerTeamManager.IsAllMyTeamMemberDead())
                {
                    CameraManager.Instance.SetCameraTarget(entity.Visual.MainObj);
                }
            }

            // Reverses the disable and hide applied to non-leading members by the refill methods.
            entity.Enable = true;
            entity.SetRender(true);

        }



        /// <summary>
        /// Shortcut to the running-hero data held by DataLayer.
        /// </summary>
        public RunningHeroModuleData runningheroData { get { return DataLayer.Instance.runningHeroData; } }
    }

}
