/*
 * Runs a town scene for the local player. After the scene loads, it creates the player, the town
 * heroes, the jump points and the NPCs, and each frame it waits for two readiness flags before
 * sending a single broadcast. bUIPresserOK is raised by a messenger event that the constructor
 * registers and Destroy unregisters, so those two calls must be paired. bSceneEntityOK belongs to
 * the base class and is cleared here before entity loading starts. Position reports are also
 * forwarded to the server as a moving request.
 */
using GameData;
using net;
using protocol;
using UnityEngine;
namespace JalreRia
{
    public class CityNormal : City
    {
        /// <summary>
        /// Minimum distance, in the units LSVector.Distance returns, that the player must move from
        /// the last recorded point before it is recorded again.
        /// </summary>
        private const long GetNearDis = 15000;
        private LSVector lastGetNearVector = LSVector.Zero;
        /// <summary>
        /// Call counter that limits the distance check to every eleventh call.
        /// </summary>
        private int checkGetNearDistance = 0;
        private bool bUIPresserOK = false;

        public CityNormal(CityGame game)
            : base(game)
        {
            entityManager = new CityNormalEntityManager(this);
            Global.Messenger.AddListener<bool>(DgMsgID.LOAD_PRESSER_MONO_OK, OnLoadPresserOK);
        }

        public override void OnSceneLoadFinish()
        {
            CurScene.Active();
            CurScene.LoadScenePlayerHero();
            CurScene.LoadTownPlayerHero();
            CurScene.LoadJumpPointEntity();
            CurScene.LoadNpcEntity();
            CurScene.LoadSceneFinished();
            // Cleared before the entity manager starts watching for load completion, so
            // CheckAllLoadedOk cannot fire on a value left over from an earlier load.
            bSceneEntityOK = false;
            entityManager.CheckEntityLoadFinish = true;
            GetNearPlayerList();
        }

        public override void Update()
        {
            base.Update();
            CheckAllLoadedOk();
        }

        private void CheckGetNearPlayer()
        {
            ++checkGetNearDistance;
            // The counter reaches 11 on the eleventh call and is reset to 0, and only then is the
            // distance measured.
            if (checkGetNearDistance > 10)
            {
                checkGetNearDistance = 0;
                long distance = LSVector.Distance(entityManager.curEntity.Transform.Pos, lastGetNearVector);
                if (distance < GetNearDis)
                    return;
                GetNearPlayerList();
            }
        }

        private void GetNearPlayerList()
        {
            if (CurScene.SceneType != GameData.SceneDefine.SceneDemeType_PLAYER)
                return;
            // Only player scenes record the reference point that CheckGetNearPlayer measures
            // against.
            lastGetNearVector = entityManager.curEntity.Transform.Pos;
        }

        protected override void ReportPosition()
        {
            //汇报
            base.ReportPosition();
            C2TMovingRequest tServerReq = new C2TMovingRequest();
            // Ground x and z are divided by POSRATIO and truncated to int, and the z axis is sent
            // as the request's y.
            tServerReq.x = (int)(lastReportVector.x / POSRATIO);
            tServerReq.y = (int)(lastReportVector.z / POSRATIO);

            C2TService tService = (C2TService)RpcNet.stubTService;
            tService.MovingReq(RpcNet.Instance.SetCallBack(null, ServerType.Master), tServerReq, null);
        }

        /// <summary>
        ///销毁城镇
        /// </summary>
        public override void Destroy()
        {
            base.Destroy();
            Global.Messenger.RemoveListener<bool>(DgMsgID.LOAD_PRESSER_MONO_OK, OnLoadPresserOK);
        }

        private void OnLoadPresserOK(bool LoadOk)
        {
            bUIPresserOK = true;
        }

        private void CheckAllLoadedOk()
        {
            // Both flags are cleared once both are set, so one pair of signals gives one
            // broadcast, whichever signal arrives first.
            if (bUIPresserOK && bSceneEntityOK)
            {
                bUIPresserOK = false;
                bSceneEntityOK = false;
                Global.Messenger.Broadcast<int>(DgMsgID.AVOID_TOWN_BOSS_MARK, 45);
            }
        }
    }
}
