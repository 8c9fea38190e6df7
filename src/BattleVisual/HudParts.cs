using System;
using System.Collections.Generic;
using BattleLogic;
using JalreRia;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>One stage of a charging skill (how long it takes to reach it).</summary>
    public class SkillChargeStageData
    {
        public int nStage;
        public float fTime;
    }

    /// <summary>What breaks a charge and its parameter (hits or hp lost).</summary>
    public class SkillChargeBreakCondition
    {
        public SkillChargeBreakType ESkillChargeBreakType = SkillChargeBreakType.ESkillChargeBreak_None;
        public int breakParam;
    }

    /// <summary>Charge data of a skill the hud shows while the owner charges it.</summary>
    public class SkillChargeData
    {
        public int nSkillID;
        public List<SkillChargeStageData> SkillChargeStageDataList = new List<SkillChargeStageData>();
        public SkillChargeBreakCondition skillChargeBreakCondition = new SkillChargeBreakCondition();
    }

    /// <summary>Rules of battle copy items (magic) that depend on the owner's state.</summary>
    public static class PlayerBattleCopyItemDynaData
    {
        /// <summary>The magic wheel can be opened or turned only while standing or moving.</summary>
        public static bool CanControlMagicState(int stateID)
        {
            return stateID == (int)StateID.Idle || stateID == (int)StateID.Move;
        }
    }

    /// <summary>
    /// The number counter over an entity's head (an effect's remaining count); it shows the
    /// value in the first Text under its node.
    /// </summary>
    public class UIHudEffectNumberCounter
    {
        private readonly Transform m_transform;
        private readonly UnityEngine.UI.Text m_label;
        private int m_nValue;

        public UIHudEffectNumberCounter(Transform trans)
        {
            m_transform = trans;
            m_label = trans != null ? trans.GetComponentInChildren<UnityEngine.UI.Text>() : null;
        }

        public int Value
        {
            get { return m_nValue; }
        }

        public void Show(bool show)
        {
            if (m_transform != null)
            {
                m_transform.gameObject.SetActive(show);
            }
        }

        public void SetValue(int value)
        {
            m_nValue = value;
            if (m_label != null)
            {
                m_label.text = value.ToString();
            }
        }
    }

    /// <summary>
    /// One buff slot over an entity's head: shows the buff's icon object and its stack count, and
    /// hides itself when the buff's time is over.
    /// </summary>
    public class BuffBoxHeadItem
    {
        public GameObject go_item;
        public LSBuffInstanceData curBuff;
        private UnityEngine.UI.Text m_labCount;

        public void Init(GameObject go)
        {
            go_item = go;
            m_labCount = go != null ? go.GetComponentInChildren<UnityEngine.UI.Text>() : null;
        }

        public void Show(LSBuffInstanceData buff)
        {
            curBuff = buff;
            if (go_item != null)
            {
                go_item.SetActive(true);
            }
            if (m_labCount != null && buff != null)
            {
                m_labCount.text = buff.overlayCount > 1 ? buff.overlayCount.ToString() : string.Empty;
            }
        }

        public void Hide()
        {
            curBuff = null;
            if (go_item != null)
            {
                go_item.SetActive(false);
            }
        }

        /// <summary>Counts the buff's time down one frame; hides the slot when it runs out.</summary>
        public void Update()
        {
            if (curBuff == null)
            {
                return;
            }
            if (curBuff.totalFrame > 0)
            {
                curBuff.leftFrame--;
                if (curBuff.leftFrame <= 0)
                {
                    Hide();
                }
            }
        }
    }

    /// <summary>
    /// The magic wheel over the local hero: idle, opened (OnShowMagic), turned to the next
    /// magic (OnTurnMagic) and closed again (OnHideMagic). The magics are the children of its
    /// "magics" node; the selected one is active.
    /// </summary>
    public class BattleSelectMagicHud
    {
        public Transform m_transform;
        private readonly LSEntity m_owner;
        private readonly LSGame m_game;
        private readonly UGUIBase m_uguiBase;
        private readonly Transform m_magics;
        private bool m_bOpen;
        private int m_nSelect;

        public BattleSelectMagicHud(Transform trans, LSEntity owner, LSGame game, UGUIBase uguiBase)
        {
            m_transform = trans;
            m_owner = owner;
            m_game = game;
            m_uguiBase = uguiBase;
            m_magics = trans != null ? trans.Find("magics") : null;
            Refresh();
        }

        public bool IsOpen
        {
            get { return m_bOpen; }
        }

        public int SelectIndex
        {
            get { return m_nSelect; }
        }

        public void OnShowMagic()
        {
            m_bOpen = true;
            if (m_transform != null)
            {
                m_transform.gameObject.SetActive(true);
            }
            Refresh();
        }

        /// <summary>Selects the next magic (wrapping to the first).</summary>
        public void OnTurnMagic()
        {
            int count = m_magics != null ? m_magics.childCount : 0;
            if (count > 0)
            {
                m_nSelect = (m_nSelect + 1) % count;
            }
            Refresh();
        }

        /// <summary>Back to the idle wheel (the selection is kept).</summary>
        public void OnHideMagic()
        {
            m_bOpen = false;
            Refresh();
        }

        public void Hide()
        {
            m_bOpen = false;
            if (m_transform != null)
            {
                m_transform.gameObject.SetActive(false);
            }
        }

        /// <summary>Activates only the selected magic while the wheel is open.</summary>
        public void Refresh()
        {
            if (m_magics == null)
            {
                return;
            }
            for (int i = 0; i < m_magics.childCount; i++)
            {
                m_magics.GetChild(i).gameObject.SetActive(m_bOpen ? i == m_nSelect : i == 0);
            }
        }

        /// <summary>Closes the wheel when its owner dies.</summary>
        public void Update()
        {
            if (m_bOpen && m_owner != null && !m_owner.Attribute.IsAlive)
            {
                OnHideMagic();
            }
        }
    }
}
