/*
 * Manages one model slot in a UI scene: it holds a CityEntity, places its model under the slot
 * transform, and turns or moves the slot. The owning UIScene builds one unit per slot, assigns
 * models with SetEntity, and calls OnUpdate every frame. After the entity's preload finishes, the
 * model is parented under root and any act the scene left pending is played. Global Messenger
 * events bring camera angle changes, which slide the slot along local x, plus drag input and act
 * requests, which each unit filters by its entity's TemplateID. Listeners are added in the
 * constructor and removed only in Destory.
 */
using System;
using UnityEngine;
using GameData;
using Global;
using LocalServices;
using DG.Tweening;
using Random = UnityEngine.Random;

namespace JalreRia
{
    public class UIEntityUnit
    {
        /// <summary>
        /// Owning scene; its actType is read when a deferred act is played after preload.
        /// </summary>
        private UIScene parent;
        /// <summary>
        /// Captured at construction; Hide restores rotation and local position from these, and both
        /// camera handlers offset from startLocalPosition.
        /// </summary>
        private Vector3 startLocalRotation;
        private Vector3 startLocalPosition;
        private Vector3 startPosition;
        /// <summary>
        /// Ground point with the slot's world x and the scene's ground z at height zero; its
        /// distance to startPosition is the lever arm for camera offsets.
        /// </summary>
        private Vector3 groundPos;

        public Transform root;
        public CityEntity entity;
        /// <summary>
        /// True once the current entity has preloaded and been parented under root; cleared by
        /// SetEntity and Hide, and counted by UIScene to decide when all models are ready.
        /// </summary>
        public bool preloadOk = false;
        /// <summary>
        /// Set by the scene on assignment so that the first OnUpdate after preload plays the
        /// scene's actType once.
        /// </summary>
        public bool checkAct = false;


        /// <summary>
        /// True between drag start and end for this unit's entity; while set, CheckRotation applies
        /// no momentum spin.
        /// </summary>
        private bool inDrag = false;
        /// <summary>
        /// Drag velocity along x, built up in OnDrag and spent as spin in CheckRotation after
        /// release.
        /// </summary>
        private Vector3 mMomentum = Vector3.zero;
        private float mScroll = 0f;

        public UIEntityUnit(UIScene scene, Transform tf, Vector3 _groundPos)
        {
            parent = scene;
            root = tf;
            startLocalRotation = root.localRotation.eulerAngles;
            startLocalPosition = root.localPosition;
            startPosition = root.position;
            // Example: startPosition (2, 1, 5) and ground z 0 give groundPos (2, 0, 0), so the
            // lever distance is about 5.1.
            groundPos = new Vector3(startPosition.x, 0, _groundPos.z);

            Messenger.AddListener<Transform, float>(DgMsgID.CameraRotationChange, CameraRotationChange);
            Messenger.AddListener<Transform, float>(DgMsgID.CameraRotationPosChange, CameraRotationPosChange);
            Messenger.AddListener<int, UIEntityActType>(DgMsgID.UIModelActChange, PlayActByID);
            Messenger.AddListener<int, Vector2>(DgMsgID.UIModelDrag, OnDrag);
            Messenger.AddListener<int>(DgMsgID.UIModelDragStart, OnDragStart);
            Messenger.AddListener<int>(DgMsgID.UIModelDragEnd, OnDragEnd);
        }


        /// <summary>
        /// Resets preloadOk so that OnUpdate re-checks preload and re-parents the new model. The
        /// previous entity is not released here; UIScene resets every unit before it assigns new
        /// ones.
        /// </summary>
        public void SetEntity(CityEntity en)
        {
            entity = en;
            preloadOk = false;
            root.Visible(true);
        }

        public void Reset()
        {
            Hide();
        }

        /// <summary>
        /// Returns the model through ResetEntityModel and clears entity, so later drag and act
        /// events no longer match this unit.
        /// </summary>
        public void Hide()
        {
            root.localRotation = Quaternion.Euler(startLocalRotation);
            root.localPosition = startLocalPosition;
            if (entity != null)
            {
                entity.ResetEntityModel(eSceneType.LOBBY_SCENE);
                entity = null;
            }

            preloadOk = false;
            root.Visible(false);
        }

        public void Destory()
        {
            if (entity != null)
            {
                entity.ResetEntityModel(eSceneType.LOBBY_SCENE);
                entity = null;
            }

            Messenger.RemoveListener<Transform, float>(DgMsgID.CameraRotationChange, CameraRotationChange);
            Messenger.RemoveListener<Transform, float>(DgMsgID.CameraRotationPosChange, CameraRotationPosChange);
            Messenger.RemoveListener<int, UIEntityActType>(DgMsgID.UIModelActChange, PlayActByID);
            Messenger.RemoveListener<int, Vector2>(DgMsgID.UIModelDrag, OnDrag);
            Messenger.RemoveListener<int>(DgMsgID.UIModelDragStart, OnDragStart);
            Messenger.RemoveListener<int>(DgMsgID.UIModelDragEnd, OnDragEnd);
        }

        /// <summary>
        /// preloadOk makes the parenting and the deferred act run once per assignment, and only
        /// after the model exists under root.
        /// </summary>
        public void OnUpdate()
        {
            if (entity != null)
            {
                if (!preloadOk && entity.Preload.PreLoadOK())
                {
                    preloadOk = true;
                    entity.SetEntityParent(root);
                    if (checkAct)
                    {
                        checkAct = false;
                        PlayAct(parent.actType);
                    }
                }

                entity.Update();
                CheckRotation();
            }
        }

        /// <summary>
        /// Attaches the shared select object to this slot at local origin with unit scale when the
        /// entity matches tempID. UIScene offers the same object to every unit, so if several match
        /// it ends under the last one in list order.
        /// </summary>
        public bool UpdateSelect(int tempID, Transform go)
        {
            if (entity != null && entity.TemplateID == tempID && go != null)
            {
                go.Visible(true);
                go.SetParent(root);
                go.localScale = Vector3.one;
                go.localPosition = Vector3.zero;
                go.localRotation = Quaternion.identity;

                return true;
            }

            return false;
        }
        /// <summary>
        /// Turns degrees into radians and shifts the slot along local x by distance times
        /// tan(angle). Example: distance 10 and angleY 45 give an offset of 10. The offset grows
        /// without bound as the angle nears ±90.
        /// </summary>
        private void CameraRotationChange(Transform camera, float angleY)
        {
            float distance = Vector3.Distance(startPosition, groundPos);
            float anglePi = (float)(angleY * Math.PI / 180);
            float offsetX = distance * + Mathf.Tan(anglePi);
            root.localPosition = startLocalPosition + new Vector3(offsetX, 0, 0);
        }

        /// <summary>
        /// Takes the angle from the camera's ground-plane position, not from angleY. Vector3.Angle
        /// returns an unsigned 0–180 degree value, so only the sign of angleY is used, to choose
        /// the side.
        /// </summary>
        public void CameraRotationPosChange(Transform camera, float angleY)
        {
            Vector3 v1 = startPosition - groundPos;
            Vector3 cameraPos = new Vector3(camera.transform.position.x, 0, camera.transform.position.z);
            Vector3 adjustPos = cameraPos - groundPos;
            float distance = Vector3.Distance(startPosition, groundPos);
            float anglePi = Vector3.Angle(adjustPos, v1);
            if (angleY < 0)
            {
                anglePi = -anglePi;
            }

            anglePi = (float)(anglePi * Math.PI / 180);
            float offsetX = distance * + Mathf.Tan(anglePi);
            root.localPosition = startLocalPosition + new Vector3(offsetX, 0, 0);
        }

        private void PlayActByID(int tempId, UIEntityActType ActType)
        {
            if (entity != null && entity.TemplateID == tempId)
            {
                PlayAct(ActType);
            }
        }
        
        /// <summary>
        /// Uses unscaled time, so spin ignores Time.timeScale. When no drag is active, spinning
        /// continues while momentum magnitude exceeds 1, and the x of the dampened vector divided
        /// by 8 is added as yaw degrees. During a drag, momentum still decays without being
        /// applied.
        /// </summary>
        private void CheckRotation()
        {
            if (!inDrag)
            {
                if (mMomentum.magnitude > 1 || Mathf.Abs(mScroll) > 0.0001f)
                {
                    mMomentum -= new Vector3(mScroll * 0.05f, 0f, 0f);
                    mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, Time.unscaledDeltaTime);
                    Vector3 v = NGUIMath.SpringDampen(ref mMomentum, 9f, Time.unscaledDeltaTime);
                    RotationEntity(v.x / 8);
                }
            }
            else
            {
                mScroll = 0;
                NGUIMath.SpringDampen(ref mMomentum, 9f, Time.unscaledDeltaTime);
            }
        }

        /// <summary>
        /// Clears momentum so a new drag does not carry spin left from the last release.
        /// </summary>
        private void OnDragStart(int tempId)
        {
            if (entity != null)
            {
                if (entity.TemplateID == tempId)
                {
                    inDrag = true;
                    mMomentum = Vector3.zero;
                }
            }
        }
        
        /// <summary>
        /// Negates the x delta, so the model yaws against the drag direction. The Lerp adds 0.201
        /// of the delta to momentum. Example: delta.x 30 adds -6.03 to momentum and turns the model
        /// by -10 degrees at once.
        /// </summary>
        private void OnDrag(int tempId, Vector2 delta)
        {
            if (entity != null)
            {
                if (entity.TemplateID == tempId)
                {
                    Vector3 v1 = new Vector3(-delta.x, 0, 0);
                    mMomentum = Vector3.Lerp(mMomentum, mMomentum + v1 * (0.3f * 1f), 0.67f);
                    RotationEntity(v1.x / 3);
                }
            }
        }
        private void OnDragEnd(int tempId)
        {
            if (entity != null)
            {
                if (entity.TemplateID == tempId)
                {
                    inDrag = false;
                }
            }
        }
        
        private void RotationEntity(float range)
        {
            // Works on world euler angles, so the yaw is relative to world up, not the parent's.
            var v = root.eulerAngles;
            v.y += range;
            root.eulerAngles = v;
        }

        /// <summary>
        /// Idle always switches to the idle pose. Other acts are dropped while the pose-acting
        /// state is current, so a running act is never cut off.
        /// </summary>
        public void PlayAct(UIEntityActType ActType)
        {
            if (entity == null || entity.Behavior == null || entity.Behavior.StateMain == null)
            {
                return;
            }

            if (ActType == UIEntityActType.AT_Idle)
            {
                entity.Behavior.StateMain.GotoSubState((int)EntityStateType.EST_PoseIdle);
            }
            else
            {
                var child = entity.Behavior.StateMain.GetCurrentChildStateID();
                if(child == EntityStateType.EST_PoseActing)
                    return;
                
                PoseAct(ActType);
            }
        }

        private void PoseAct(UIEntityActType ActType)
        {
            var actAction = GetModelAct(ActType);
            entity.Behavior.StateMain.GotoSubState((int)EntityStateType.EST_PoseActing, actAction);
            PlayActAudio(ActType);
        }

        /// <summary>
        /// Returns an empty string when the template has no BuddyAct, when the act type is neither
        /// Swop nor Random, or when the random list is empty.
        /// </summary>
        private string GetModelAct(UIEntityActType ActType)
        {
            var strAction = "";
            EntityTempData dataManager = DataLayer.Instance.entityTempData;
            BuddyAct act = dataManager.GetBuddyAct(entity.TemplateID);
            if (act == null)
                return strAction;
            switch (ActType)
            {
                case UIEntityActType.AT_Swop:
                    strAction = act.strSwopAct;
                    break;
                case UIEntityActType.AT_Random:
                    int count = act.list_randomAct.Count;
                    if (count > 0)
                    {
                        int index = Random.Range(0, count);
                        strAction = act.list_randomAct[index];
                    }
                    break;
            }
            return strAction;
        }

        /// <summary>
        /// Does nothing while action audio is already playing. The random clip is chosen apart from
        /// the random animation, so the two indices can differ.
        /// </summary>
        private void PlayActAudio(UIEntityActType ActType)
        {
            if (entity.Audio.GetActionAudioIsPlaying())
                return;
            EntityTempData dataManager = DataLayer.Instance.entityTempData;
            BuddyAct act = dataManager.GetBuddyAct(entity.TemplateID);
            if (act == null)
                return;
            switch (ActType)
            {
                case UIEntityActType.AT_Swop:
                    entity.Audio.PlayActionAudio(act.strSwopAudio, true);
                    break;
                case UIEntityActType.AT_Random:
                    int count = act.list_randomAudio.Count;
                    if (count > 0)
                    {
                        int index = Random.Range(0, count);
                        entity.Audio.PlayActionAudio(act.list_randomAudio[index], true);
                    }
                    break;
            }

        }
    }
}
