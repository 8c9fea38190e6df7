using System;
using UnityEngine;

namespace BattleVisual
{
    /// <summary>
    /// A group of background objects that scroll in one direction (x, -x, y, -y, z, -z) at a
    /// speed after a start delay. Each object is one unit long; an object that has moved past
    /// the last one wraps to the back, so the group scrolls endlessly.
    /// </summary>
    public class LoopObject
    {
        public GameObject[] Objects;
        public bool bIsInver;
        public bool bIsMoveEndHide;
        public float fDelayTime;
        public float fMaxMoveDis;
        public float MoveSpeed;
        /// <summary>How many unit lengths one object spans (1 when not set).</summary>
        public float UnitHeightTime = 1f;

        protected Vector3 m_vecDir = Vector3.left;
        protected float m_fEndPos;
        protected float m_fUnitHeight = 1f;
        protected float m_fElapsed;
        protected float m_fMovedDis;
        protected bool m_bRunning;

        /// <summary>Direction ("x", "-x", "y", "-y", "z", "-z") and the end position of the movement.</summary>
        public void SetDirDis(string strDir, float fEndPos)
        {
            m_vecDir = ParseDir(strDir);
            if (bIsInver)
            {
                m_vecDir = -m_vecDir;
            }
            m_fEndPos = fEndPos;
        }

        /// <summary>Unit length from the mesh's bounds along the move axis.</summary>
        public void SetUnitHeiht(MeshRenderer mesh, string strDir)
        {
            if (mesh != null)
            {
                SetUnitHeiht(AxisSize(mesh.bounds.size, strDir));
            }
        }

        /// <summary>Unit length from the sprite's bounds along the move axis.</summary>
        public void SetUnitHeiht(SpriteRenderer sprite, string strDir)
        {
            if (sprite != null)
            {
                SetUnitHeiht(AxisSize(sprite.bounds.size, strDir));
            }
        }

        public void SetUnitHeiht(float fHeight)
        {
            m_fUnitHeight = fHeight > 0 ? fHeight : 1f;
        }

        public virtual void Init(object param)
        {
            m_fElapsed = 0;
            m_fMovedDis = 0;
            m_bRunning = true;
        }

        public void Stop()
        {
            m_bRunning = false;
        }

        public virtual void Update()
        {
            if (!m_bRunning || Objects == null)
            {
                return;
            }
            float delta = Time.deltaTime;
            m_fElapsed += delta;
            if (m_fElapsed < fDelayTime)
            {
                return;
            }
            float step = MoveSpeed * delta;
            m_fMovedDis += step;
            float span = m_fUnitHeight * (UnitHeightTime > 0 ? UnitHeightTime : 1f);
            float total = span * Objects.Length;
            for (int i = 0; i < Objects.Length; i++)
            {
                if (Objects[i] == null)
                {
                    continue;
                }
                Transform trans = Objects[i].transform;
                trans.localPosition += m_vecDir * step;
                // An object that went past one unit beyond the start goes to the back of the row.
                if (total > 0 && Vector3.Dot(trans.localPosition, m_vecDir) > span)
                {
                    trans.localPosition -= m_vecDir * total;
                }
            }
            if (fMaxMoveDis > 0 && m_fMovedDis >= fMaxMoveDis)
            {
                m_bRunning = false;
                if (bIsMoveEndHide)
                {
                    SetObjectsActive(false);
                }
            }
        }

        protected void SetObjectsActive(bool active)
        {
            for (int i = 0; i < Objects.Length; i++)
            {
                if (Objects[i] != null)
                {
                    Objects[i].SetActive(active);
                }
            }
        }

        protected static Vector3 ParseDir(string strDir)
        {
            switch (string.IsNullOrEmpty(strDir) ? "-x" : strDir.Trim().ToLower())
            {
                case "x": return Vector3.right;
                case "y": return Vector3.up;
                case "-y": return Vector3.down;
                case "z": return Vector3.forward;
                case "-z": return Vector3.back;
                default: return Vector3.left;
            }
        }

        protected static float AxisSize(Vector3 size, string strDir)
        {
            string dir = string.IsNullOrEmpty(strDir) ? "x" : strDir.Trim().ToLower().TrimStart('-');
            if (dir == "y") return size.y;
            if (dir == "z") return size.z;
            return size.x;
        }
    }

    /// <summary>
    /// Background objects that move once in a direction after a delay and stop at the end
    /// position (measured along the move axis).
    /// </summary>
    public class NotLoopObject : LoopObject
    {
        public override void Update()
        {
            if (!m_bRunning || Objects == null)
            {
                return;
            }
            float delta = Time.deltaTime;
            m_fElapsed += delta;
            if (m_fElapsed < fDelayTime)
            {
                return;
            }
            float step = MoveSpeed * delta;
            bool reached = false;
            for (int i = 0; i < Objects.Length; i++)
            {
                if (Objects[i] == null)
                {
                    continue;
                }
                Transform trans = Objects[i].transform;
                trans.localPosition += m_vecDir * step;
                if (Vector3.Dot(trans.localPosition, m_vecDir) >= Mathf.Abs(m_fEndPos))
                {
                    reached = true;
                }
            }
            if (reached)
            {
                m_bRunning = false;
                if (bIsMoveEndHide)
                {
                    SetObjectsActive(false);
                }
            }
        }
    }

    /// <summary>A camera shake: how long, how often and how strong on each axis.</summary>
    public class CameraShake
    {
        public bool bShake;
        public float fDuration;
        public float fFrequency;
        public float fIntensityX;
        public float fIntensityY;
        public float fIntensityZ;
    }
}
