/*
 * Shows attack warnings for an entity in two ways. While attached to the world it listens to state
 * changes and to the framework's visual update. On entering Attack it plays each stored warning
 * effect at the entity's position plus that item's offset, and it uses the local list only when
 * the AI target is the local player. On each visual update it adds a red half-transparent
 * LineRenderer to the main object once that object exists, then draws it chest to chest toward a
 * living target that is close enough.
 */
using GameData;
using AbstractVisual;
using BattleLogic;
using LSCore;
using System;
using System.Collections.Generic;
using UnityEngine;
using ZLSkill;

namespace BattleVisual
{
    class CLSEffectWarning : LSEffectWarning
    {
        #region 变量

        /// <summary>
        /// The Add methods replace these lists instead of appending to them, and they keep the
        /// caller's list object, so the Clear on recycle empties that same list.
        /// </summary>
        private List<effectWarningItem> lstLocalEffectWarningItems;
        private List<effectWarningItem> lstSkillEffectWarningItems;

        private LineRenderer line;

        #endregion 变量

        #region 生命周期

        public override void InitOnGetFromPool(object obj)
        {

        }

        public override void ResetOnRecycleByPool()
        {
            // Only the reference is dropped; after reuse, OnVisualUpdate creates the line again as
            // soon as MainObj exists.
            line = null;
            lstLocalEffectWarningItems?.Clear();
            lstSkillEffectWarningItems?.Clear();
        }

        #endregion 生命周期

        #region 事件

        public override void AttachToWorld()
        {
            base.AttachToWorld();

            // Handlers are removed in DetachFromWorld using the same method groups; attaching
            // twice without a detach in between would run each handler twice.
            Parent.Behavior.StateMain.OnStateChange += OnStateChange;
            game.lsFramework.OnVisualUpdate += OnVisualUpdate;
        }

        public override void DetachFromWorld()
        {
            base.DetachFromWorld();

            Parent.Behavior.StateMain.OnStateChange -= OnStateChange;
            game.lsFramework.OnVisualUpdate -= OnVisualUpdate;
        }

        public override void AddLocalEffectWarning(List<effectWarningItem> lstItems)
        {
            this.lstLocalEffectWarningItems = lstItems;
        }

        public override void AddSkillEffectWarning(List<effectWarningItem> lstItems)
        {
            this.lstSkillEffectWarningItems = lstItems;
        }

        #endregion 事件

        #region 技能警告表现
        private void SetLineEnable(bool enable)
        {
            // Does nothing while the line is not yet created, and writes enabled only when the
            // value differs.
            if (line != null)
            {
                if (line.enabled != enable)
                {
                    line.enabled = enable;
                }
            }

        }

        public void OnVisualUpdate(double elapseTimeLeft)
        {
            if (line == null)
            {
                if (this.Parent.Visual.MainObj != null)
                {
                    // Until MainObj exists, line stays null; SetLineEnable ignores calls and the
                    // position update below is skipped.
                    line = (this.Parent.Visual.MainObj as GameObject).AddComponent<LineRenderer>();
                    line.positionCount = 2;
                    line.material = new Material(Shader.Find("UI/Default"));//拖线的材质
                    line.startColor = new Color(1, 0, 0, 0.5f);
                    line.endColor = new Color(1, 0, 0, 0.5f);
                    line.useWorldSpace = true;
                    line.startWidth = 0.04f;
                    line.endWidth = 0.04f;
                }
            }

            //死了的话不画线
            if (!this.Parent.Attribute.IsAlive)
            {
                SetLineEnable(false);
                return;
            }

            LSEntity enemy = this.Parent.AISystem.GetTarget();
            if (enemy == null || !enemy.Attribute.IsAlive)
            {
                SetLineEnable(false);
                return;
            }

            //如果超出警戒范围不在画线
            long dis = LSVector.Distance(enemy.Transform.Pos, this.Parent.Transform.Pos);
            // The distance is compared with the MainSkillID attribute value cast to int: for
            // example, a distance of 500 against a value of 600 draws the line, while 600 or more
            // hides it.
            int mainSkillID = (int)Parent.Attribute.GetAttr(AttrID.MainSkillID);

            if (dis >= mainSkillID)
            {
                SetLineEnable(false);
                return;
            }

            SetLineEnable(true);

            if (line == null)
            {
                return;
            }

            // Both points are world positions because useWorldSpace was set, so the chest
            // positions are used directly after conversion to Unity vectors.
            line.SetPosition(0,
                Parent.Avatar.GetChestPos().ToVector3());

            line.SetPosition(1,
                this.Parent.AISystem.GetTarget().Avatar.GetChestPos().ToVector3());
        }

        #endregion

        #region 销毁 virtual

        public override void Destroy()
        {
            base.Destroy();
        }


        #endregion 销毁

        #region 处理事件

        private void OnStateChange(int stateid, object[] parameter, int last_stateid)
        {
            // Only entering Attack fires warnings; all other states and last_stateid are ignored.
            if (stateid == (int)StateID.Attack)
            {
                // The local list plays only when the current AI target is the local player, while
                // the skill list below plays for any target.
                if (Parent.AISystem != null &&
                    Parent.AISystem.GetTarget() != null &&
                    Parent.AISystem.GetTarget().IsLocalPlayer)
                {
                    if (lstLocalEffectWarningItems != null &&
                        lstLocalEffectWarningItems.Count > 0)
                    {
                        for (int i = 0; i < lstLocalEffectWarningItems.Count; i++)
                        {
                            LSEffect effect = LSEffectVisual.PlaySceneEffect(
                                lstLocalEffectWarningItems[i].effectid,
                                Parent,
                                Parent.Transform.Pos + lstLocalEffectWarningItems[i].deltaPos.U3DVector2LSVector(),
                                false, true);

                            // Each effect's lifetime is set from the item's time after the effect
                            // has started.
                            effect.SetKeepTime(lstLocalEffectWarningItems[i].time);
                        }
                    }
                }

                if (lstSkillEffectWarningItems != null &&
                    lstSkillEffectWarningItems.Count > 0)
                {
                    for (int i = 0; i < lstSkillEffectWarningItems.Count; i++)
                    {
                        LSEffect effect = LSEffectVisual.PlaySceneEffect(
                                lstSkillEffectWarningItems[i].effectid,
                                Parent,
                                Parent.Transform.Pos + lstSkillEffectWarningItems[i].deltaPos.U3DVector2LSVector(),
                                false, true);

                        effect.SetKeepTime(lstSkillEffectWarningItems[i].time);
                    }
                }

            }
        }

        #endregion 处理事件
    }
}
