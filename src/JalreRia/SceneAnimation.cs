/*
 * Plays animator clips on named scene objects when DmiAddSceneAni messages request them and, when
 * asked, carries the current hero and player teams along with the object's movement.
 * SceneAnimation builds one SceneAnimationUnit per request and updates each one every frame. A
 * unit marks itself finished when its clip completes, after snapping the hero to the ground and
 * walk bounds and broadcasting DmiAniFinished with the resource name. Finished units are removed
 * in a second pass after the update loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameData;

namespace JalreRia
{
    /// <summary>
    /// One playing clip on one scene object; curHero and PlayerTeamList are set only when the
    /// request asks for hero movement.
    /// </summary>
    public class SceneAnimationUnit
    {
        protected float m_fSpeed = 1.0f;
        public Transform m_trans;
        public Animator m_ani;
        public string m_strAniName;
        protected float m_fDuration;
        protected Vector3 m_vecOldPos;
        protected Vector3 m_vecNextPos;
        public string strResName;
        public EntityBase curHero = null;
        public ICollection<PlayerTeam> PlayerTeamList = null;
        
        public bool bIsDelete = false;
        public bool bIsNeedCameraNotFollow = false;
        public bool bIsNeedDelete = false;

        /// <summary>
        /// Returns false for an empty name or when Animator.Play throws. Otherwise it records the
        /// object's position as the baseline for the first movement delta.
        /// </summary>
        public bool PlayAnimate(string strAni, float fSpeed = 1.0f)
        {
            if (string.IsNullOrEmpty(strAni))
                return false;
            m_strAniName = strAni;
            m_fSpeed = fSpeed;
            m_fDuration = 0;

            try
            {
                m_ani.Play(strAni, 0, 0);
            }
            catch (System.Exception e)
            {
                LSLog.LogError(e.Message);
                return false;
            }

            m_vecOldPos = m_trans.position;
            return true;
        }

        private void PauseHeroActive()
        {
            if (curHero != null)
            {
                curHero.action.SetEnable(false);
            }
        }

        private void ResumeHeroActive()
        {
            if (curHero != null)
            {
                curHero.action.SetEnable(true);
            }
        }

        public void Update()
        {
            // The end check runs first: on the finishing frame ReviseHeroPos clears curHero, so
            // UpdatePos no longer moves the hero.
            CheckAnimateEnd();
            UpdatePos();
        }

        void UpdatePos()
        {
            // This is the movement since the previous frame; for example, the object going from z
            // 0 to z 0.5 moves the hero 0.5 along z.
            Vector3 vecOffsetPos = m_trans.position - m_vecOldPos;
            //控制人物的偏移量
            if (curHero != null && vecOffsetPos != Vector3.zero)
            {
                curHero.SetPos(curHero.GetPos() + vecOffsetPos);
                if (bIsNeedCameraNotFollow)
                {
                    CameraManager.Instance.SetCameraTarget(null);
                }
                else
                {
                    CameraManager.Instance.SetCameraTarget(curHero.objMain);
                }
                if (PlayerTeamList != null)
                {
                    foreach (PlayerTeam PlayerInfo in this.PlayerTeamList)
                    {
                        PlayerInfo.NtfSetPos(curHero.GetPos() + vecOffsetPos);
                    }
                }
            }
            // The baseline is updated even without a hero, so deltas never accumulate across
            // frames.
            m_vecOldPos = m_trans.position;
        }

        private void ReviseHeroPos()
        {
            if (curHero != null)
            {
                Vector3 vecPointPos = curHero.GetPos();
                // Height is fixed first, then the point is clamped to the walk bounds; clearing
                // curHero stops this unit from moving the hero again.
                WorldManager.Instance().pickManager.CalculatePointHeigh(ref vecPointPos);
                vecPointPos = WorldManager.Instance().pickManager.FormatWalkBoundVec(vecPointPos);
                curHero.SetPos(vecPointPos);
                curHero = null;
            }
        }

        void CheckAnimateEnd()
        {
            AnimatorStateInfo info = m_ani.GetCurrentAnimatorStateInfo(0);
            if (!string.IsNullOrEmpty(m_strAniName))
            {
                // Time counts only while layer 0 is in the named state, scaled by the animator
                // speed. If another state is playing, the clip is restarted without resetting the
                // elapsed time.
                if (info.IsName(m_strAniName))
                {
                    m_fDuration += Time.deltaTime * m_ani.speed;
                    if (m_fDuration >= info.length)
                    {
                        m_fDuration = 0;
                        // Marks the unit for removal by SceneAnimation.Update on a later frame.
                        bIsDelete = true;
                        ReviseHeroPos();
                        Global.Messenger.Broadcast<string>((System.Enum)DgMsgID.DmiAniFinished, strResName);
                        if (bIsNeedDelete && m_trans.gameObject.activeSelf)
                        {
                            m_trans.gameObject.SetActive(false);
                        }
                    }
                }
                else
                {
                    m_ani.Play(m_strAniName, 0, 0);
                }
            }
        }
    }

    class SceneAnimation : GameComponent
    {
        private Scene scene;
        private List<SceneAnimationUnit> m_listSceneUnit;
        private List<SceneAnimationUnit> m_listDelete;

        public override void Init(object obj)
        {
            base.Init(obj);
            m_listSceneUnit = new List<SceneAnimationUnit>();
            m_listDelete = new List<SceneAnimationUnit>();
            scene = m_Parent as Scene;
            RegisterMsg<object[]>((int)DgMsgID.DmiAddSceneAni, OnAddSceneAnimation);
        }

        // 0:资源名。 1：动画名称。  2:是否播放并控制人物移动，如果不需要则为false
        public void OnAddSceneAnimation(object[] objArry)
        {
            // Indices 3 and 4 carry the camera-not-follow and deactivate-on-finish flags. The
            // array needs all five entries with these types, or a cast or index fails.
            string strResName = (string)objArry[0];
            string strAniName = (string)objArry[1];
            bool bAdjustHeroPos = (bool)objArry[2];
            bool bIsNeedCameraNotFollow = (bool)objArry[3];
            bool bNeedDeleteSelfSea = (bool)objArry[4];

            // strResName is a path below the scene root; a missing object, or one without an
            // Animator, adds nothing.
            Transform findTrans = scene.GetObjectScene().transform.Find(strResName);
            GameObject findObject = findTrans != null ? findTrans.gameObject : null;
            if (findObject != null)
            {
                if (!findObject.activeSelf)
                    findObject.SetActive(true);
				
                Animator ani = findObject.GetComponent<Animator>();
                if (ani != null)
                {
                    SceneAnimationUnit unit = new SceneAnimationUnit();
                    m_listSceneUnit.Add(unit);
                    unit.m_ani = ani;
                    unit.m_trans = ani.transform;
                    unit.bIsNeedCameraNotFollow = bIsNeedCameraNotFollow;
                    unit.bIsNeedDelete = bNeedDeleteSelfSea;
                    unit.curHero = bAdjustHeroPos ? WorldManager.Instance().GetCurHero() : null;
                    TeamCollection teamCollect=scene.GetCopy().GetComponent<TeamCollection>();
                    // Without a TeamCollection the unit moves only the hero.
                    if (teamCollect!=null)
                        unit.PlayerTeamList = bAdjustHeroPos ? teamCollect.GetPlayerTeamList() : null;
                    unit.strResName = strResName;
                    unit.PlayAnimate(strAniName);
                }
            }
        }

        public override void Update()
        {
            base.Update();
            if (m_listSceneUnit != null)
            {
                foreach (SceneAnimationUnit unit in m_listSceneUnit)
                {
                    // Finished units are collected here instead of removed, because changing
                    // m_listSceneUnit inside its foreach would throw.
                    if (unit.bIsDelete)
                    {
                        m_listDelete.Add(unit);
                    }
                    else
                    {
                        unit.Update();
                    }
                }
            }
            UpdateRemoveList();
        }

        void UpdateRemoveList()
        {
            int nCount = m_listDelete.Count;
            if (nCount == 0)
                return;
            foreach (SceneAnimationUnit unit in m_listDelete)
            {
                m_listSceneUnit.Remove(unit);
            }
            m_listDelete.Clear();
        }

        public override void Destroy()
        {
            base.Destroy();
        }
    }
}
