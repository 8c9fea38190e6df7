/*
 * Drives a scene's animated background from configuration. Active resolves configured child paths
 * under the scene object into looping and non-looping movers, and Update advances each of them
 * every frame. Loop objects take their unit height from a MeshRenderer, else a SpriteRenderer,
 * else a configured value; non-loop objects use only a MeshRenderer. Active also builds a fixed
 * camera-shake preset, and CameraShake forwards shake requests to the CameraManager singleton.
 */
using XplCommon = GameData.XplCommon;
using AbstractVisual;
using GameData;
using JalreRia;
using UnityEngine;
using XPathLevel;

namespace BattleVisual
{
    class CLSSceneDynamicBg : LSSceneDynamicBg
    {
        /// <summary>
        /// Stays null until Active sees at least one entry; Update skips a null array.
        /// </summary>
        public LoopObject[] LoopObjects;
        public NotLoopObject[] NotLoopObjects;
        public CameraShake Shake_StopToMove;
        private GameObject scene;

        public void Active(GameObject sceneObj,DyBg_Data data)
        {
            scene = sceneObj;
            int LoopLen = data.loopObject.Count;

            // With an empty list the array is not reassigned, so a later Active call keeps the
            // previous loop objects.
            if (LoopLen != 0)
            {
                LoopObjects = new LoopObject[LoopLen];

                for (int i = 0; i < LoopLen; i++)
                {
                    DyBgLoopObject degLop = data.loopObject[i];
                    LoopObjects[i] = new LoopObject();
                    LoopObjects[i].bIsInver = degLop.bIsInver;
                    LoopObjects[i].fDelayTime = degLop.fDelayTime;
                    LoopObjects[i].fMaxMoveDis = degLop.fMaxMoveDis;
                    LoopObjects[i].MoveSpeed = degLop.fSpeed;
                    LoopObjects[i].bIsMoveEndHide = degLop.bIsMoveEndHide;
                    LoopObjects[i].UnitHeightTime = degLop.fUnitHeightTimes;
                    LoopObjects[i].SetDirDis(degLop.strMoveDir, degLop.fMoveEndPos);

                    int objLen = degLop.listCommonRes.Count;
                    LoopObjects[i].Objects = new GameObject[objLen];
                    for (int nobj = 0; nobj < objLen; nobj++)
                    {
                        // Each path is looked up with Transform.Find relative to the scene root
                        // and must exist, since .gameObject is read from the result directly.
                        LoopObjects[i].Objects[nobj] = scene.transform.Find(degLop.listCommonRes[nobj]).gameObject;
                    }

                    // Height source order: a MeshRenderer first, then a SpriteRenderer on the same
                    // path, then the configured fUnitHeight.
                    MeshRenderer mesh = scene.transform.Find(degLop.strMesh).GetComponent<MeshRenderer>();
                    if (mesh != null)
                    {
                        LoopObjects[i].SetUnitHeiht(mesh, degLop.strMoveDir);
                    }
                    else
                    {
                        SpriteRenderer s2d = scene.transform.Find(degLop.strMesh).GetComponent<SpriteRenderer>();
                        if (s2d != null)
                        {
                            LoopObjects[i].SetUnitHeiht(s2d, degLop.strMoveDir);
                        }
                        else
                        {
                            LoopObjects[i].SetUnitHeiht(degLop.fUnitHeight);
                        }
                    }

                    // Init runs only after the objects, direction and unit height have been set.
                    LoopObjects[i].Init(null);
                }
            }

            int nNotLoopLen = data.notloopObject.Count;
            if (nNotLoopLen != 0)
            {
                NotLoopObjects = new NotLoopObject[nNotLoopLen];

                for (int i = 0; i < nNotLoopLen; i++)
                {
                    DyBgNotLoopObject degLop = data.notloopObject[i];
                    NotLoopObjects[i] = new NotLoopObject();
                    NotLoopObjects[i].fDelayTime = degLop.fDelayTime;
                    NotLoopObjects[i].bIsInver = degLop.bIsInver;
                    NotLoopObjects[i].MoveSpeed = degLop.fSpeed;
                    NotLoopObjects[i].SetDirDis(degLop.strMoveDir, degLop.fMoveEndPos);

                    int objLen = degLop.listCommonRes.Count;
                    NotLoopObjects[i].Objects = new GameObject[objLen];
                    for (int nobj = 0; nobj < objLen; nobj++)
                    {
                        NotLoopObjects[i].Objects[nobj] = scene.transform.Find(degLop.listCommonRes[nobj]).gameObject;
                    }
                    // Non-loop objects have no sprite or configured fallback, so without a
                    // MeshRenderer no unit height is set.
                    MeshRenderer mesh = scene.transform.Find(degLop.strMesh).GetComponent<MeshRenderer>();

                    if (mesh != null)
                    {
                        NotLoopObjects[i].SetUnitHeiht(mesh, degLop.strMoveDir);
                    }

                    NotLoopObjects[i].Init(null);
                }

            }

            // Preset values: duration 0.5, frequency 0.2, intensity 0.2 on X and Y and none on Z.
            Shake_StopToMove = new CameraShake();
            Shake_StopToMove.fDuration = 0.5f;
            Shake_StopToMove.fFrequency = 0.2f;
            Shake_StopToMove.bShake = true;
            Shake_StopToMove.fIntensityX = 0.2f;
            Shake_StopToMove.fIntensityY = 0.2f;
            Shake_StopToMove.fIntensityZ = 0.0f;
        }
        
        public void CameraShake(XplCommon.ActCameraShake shake)
        {
            // The shake parameters come from the caller; the Shake_StopToMove preset is not used
            // here.
            LSSingleton<CameraManager>.Instance.ShakeCamera(shake);
        }

        public override void Update()
        {
            // Every loop object is updated before any non-loop object in each frame.
            if (LoopObjects != null)
            {
                foreach (LoopObject o in LoopObjects)
                {
                    o.Update();
                }
            }

            if (NotLoopObjects != null)
            {
                foreach (NotLoopObject o in NotLoopObjects)
                {
                    o.Update();
                }
            }
        }

    }
}
