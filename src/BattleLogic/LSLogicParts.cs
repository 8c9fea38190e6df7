using System;
using System.Collections.Generic;
using GameData;

namespace BattleLogic
{
    /// <summary>
    /// Base of the scene guide (tutorial) controller of a battle: the game activates it when the
    /// fight starts, runs it every lockstep frame and deactivates it at the end; the subclass
    /// keeps its own steps.
    /// </summary>
    public class LSSceneGuideCtrlComp : IMsgPipe
    {
        protected LSGame game;
        protected bool m_bActive;

        public LSSceneGuideCtrlComp(LSGame _game)
        {
            game = _game;
        }

        public bool IsActive
        {
            get { return m_bActive; }
        }

        public virtual void Active()
        {
            m_bActive = true;
        }

        public virtual void Deactive()
        {
            m_bActive = false;
        }

        public virtual void UpdateLockstep()
        {
        }
    }

    /// <summary>
    /// Limits which keys the local player may use (the tutorial allows only the keys of its
    /// current step); null or no limit allows every key.
    /// </summary>
    public class LSPlayerOperationLimitComp
    {
        private List<int> m_listUseKey = null;

        public void SetUseKey(List<int> keys)
        {
            m_listUseKey = keys != null ? new List<int>(keys) : null;
        }

        public bool IsLimited
        {
            get { return m_listUseKey != null; }
        }

        public bool CanUseKey(int key)
        {
            return m_listUseKey == null || m_listUseKey.Contains(key);
        }
    }

    /// <summary>Kinds of collision boxes.</summary>
    public enum LSCollideBoxType
    {
        Body = 0,
        Attack = 1,
        Block = 2,
        Trigger = 3,
    }

    /// <summary>A collision box of an entity in logic units (centre and half size).</summary>
    public class LSBox
    {
        public LSEntity Owner;
        /// <summary>Name of the owner shown on the debug cube.</summary>
        public string ownerName = string.Empty;
        public LSCollideBoxType BoxType;
        public LSVector Center = LSVector.Zero;
        public LSVector HalfSize = LSVector.Zero;
        public int Layer;
        public bool Show;

        public bool Contains(LSVector pos)
        {
            return Math.Abs(pos.x - Center.x) <= HalfSize.x && Math.Abs(pos.y - Center.y) <= HalfSize.y && Math.Abs(pos.z - Center.z) <= HalfSize.z;
        }

        public bool Intersects(LSBox other)
        {
            return Math.Abs(Center.x - other.Center.x) <= HalfSize.x + other.HalfSize.x
                && Math.Abs(Center.y - other.Center.y) <= HalfSize.y + other.HalfSize.y
                && Math.Abs(Center.z - other.Center.z) <= HalfSize.z + other.HalfSize.z;
        }
    }

    /// <summary>A pooled ground warning that lasts a number of lockstep frames.</summary>
    public class LSWarningEffect
    {
        public string EffectID;
        public LSVector Pos = LSVector.Zero;
        public int LeftFrames;

        /// <summary>Counts one frame down; false once the warning is over.</summary>
        public bool UpdateLockstep()
        {
            if (LeftFrames > 0)
            {
                LeftFrames--;
            }
            return LeftFrames > 0;
        }
    }
}
