/*
 * Gives the commander a placeholder cube in the scene. Init and InitOnGetFromPool both go through
 * InitData, which converts the ObjInfo position and scale from logic vectors to Unity vectors and
 * puts the cube on the "Hide" layer. The cube is destroyed on pool recycle and on Destroy, but
 * DetachFromWorld only deactivates it, so a detached commander still owns the cube until one of
 * those two runs.
 */
using GameData;
using AbstractVisual;
using BattleLogic;
using LSCore;
using UnityEngine;
using JalreRia;

namespace BattleVisual
{
    public class CLSCommanderVisual : LSCommanderVisual
    {
        public GameObject mainObj;
        public Transform mainTrans;

        public override void Init(LSGame game, object obj)
        {
            base.Init(game, obj);

            InitData(obj);
        }

        private void InitData(object obj)
        {
            // A null argument leaves mainObj and mainTrans as they were, so a caller that passes
            // nothing gets no cube.
            if (obj == null)
            {
                return;
            }

            // Any non-null argument that is not an ObjInfo throws InvalidCastException here.
            ObjInfo info = (ObjInfo)obj;

            mainObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
            mainObj.name = "Commander_" + Parent.BuddyID.ToString();
            mainTrans = mainObj.transform;
            mainTrans.position = LSDataHelper.LSVector2U3DVector(info.vecPos).ToVector3();
            mainTrans.localScale = LSDataHelper.LSVector2U3DVector(info.vecScale).ToVector3();

            LSVisualhelper.Instance.SetLayer("Hide", mainObj);
        }

        public override void InitOnGetFromPool(object param)
        {
            InitData(param);
        }

        public override void ResetOnRecycleByPool()
        {
            if (mainObj != null)
                GameObject.Destroy(mainObj);

            mainObj = null;
            mainTrans = null;
        }

        public override void PostInit()
        {
            base.PostInit();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void Destroy()
        {
            base.Destroy();

            if (mainObj != null)
                GameObject.Destroy(mainObj);
        }

        public override void AttachToWorld()
        {
            base.AttachToWorld();
        }

        public override void DetachFromWorld()
        {
            base.DetachFromWorld();

            if (mainObj != null)
                mainObj.SetCustomActive(false);
        }
    }
}
