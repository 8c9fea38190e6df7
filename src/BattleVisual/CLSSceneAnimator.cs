/*
 * Plays named animations on child objects of the active scene's visual root and steps them on each
 * lockstep tick until they flag themselves deleted. A message handler registered in the
 * constructor unpacks a five-element payload, finds the child by name, activates it and wraps its
 * Animator in a SceneAnimationUnit added to the active list. UpdateLockstep updates live units and
 * queues flagged ones in a side list. UpdateRemoveList then drains that list, so the active list
 * is never changed while it is being enumerated.
 */
using System.Collections.Generic;
using AbstractVisual;
using BattleLogic;
using UnityEngine;
using JalreRia;
using GameData;

namespace BattleVisual
{
    class CLSSceneAnimator : LSSceneAnimator
    {

        /// <summary>
        /// Units still animating, updated once per lockstep tick.
        /// </summary>
        private List<SceneAnimationUnit> lstSceneUnit;
        /// <summary>
        /// Units found flagged during a tick, held here until enumeration of lstSceneUnit has
        /// finished.
        /// </summary>
        private List<SceneAnimationUnit> lstDelete;
        private LSScene activeScene;
        public CLSSceneAnimator() {
        }
        public CLSSceneAnimator(object scene) : base(scene)
        {
            activeScene = scene as LSScene;

            lstSceneUnit = new List<SceneAnimationUnit>();
            lstDelete = new List<SceneAnimationUnit>();

            RegisterMsg<object[]>(224, OnAddSceneAnimation);
        }

        public void OnAddSceneAnimation(object[] objArry)
        {
            // Payload order is resource name, animation name, bind-current-hero flag,
            // camera-not-follow flag and delete flag; a wrong element type throws
            // InvalidCastException.
            string resName = (string)objArry[0];
            string aniName = (string)objArry[1];
            bool isNeedChangeMove = (bool)objArry[2];
            bool isNeedCameraNotFollow = (bool)objArry[3];
            bool isNeedDestory = (bool)objArry[4];
            // Transform.Find matches a name or slash path under the scene root; if no child
            // matches, nothing is played.
            Transform templateTrans = (activeScene.SceneVisual as CLSSceneVisual).ObjScene.transform.Find(resName);
            GameObject templateObj = templateTrans != null ? templateTrans.gameObject : null;
            if (templateObj != null) {
                // The object is activated before its Animator is used, because Unity does not
                // evaluate Animators on inactive GameObjects.
                if (!templateObj.activeSelf)
                    templateObj.SetActive(true);
                Animator ani = templateObj.GetComponent<Animator>();
                if (ani != null)
                {
                    SceneAnimationUnit oneUnit = new SceneAnimationUnit();
                    lstSceneUnit.Add(oneUnit);
                    oneUnit.m_ani = ani;
                    oneUnit.m_trans = ani.transform;
                    oneUnit.bIsNeedCameraNotFollow = isNeedCameraNotFollow;
                    oneUnit.bIsNeedDelete = isNeedDestory;
                    // The current hero is stored only when the payload asks for it; otherwise the
                    // unit holds null.
                    oneUnit.curHero = isNeedChangeMove ?WorldManager.Instance().GetCurHero():null;
                    oneUnit.strResName = resName;
                    oneUnit.PlayAnimate(aniName, 1f);
                }
            }
            
        }

        public override void UpdateLockstep()
        {
            // The parameterless constructor leaves this list null, hence the guard.
            if (lstSceneUnit != null)
            {
                foreach (var one in lstSceneUnit)
                {
                    // Flagged units are only queued here, because removing from a List inside its
                    // foreach would throw.
                    if (one.bIsDelete)
                    {
                        lstDelete.Add(one);
                    }
                    else
                    {
                        one.Update();
                    }
                }
            }
            UpdateRemoveList();
        }

        private void UpdateRemoveList()
        {
            int nCount = lstDelete.Count;
            if (nCount == 0)
                return;
            foreach (var one in lstDelete)
            {
                lstSceneUnit.Remove(one);
            }
            lstDelete.Clear();
        }
    }
}
