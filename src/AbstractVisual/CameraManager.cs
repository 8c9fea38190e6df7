using System;
using System.Collections.Generic;
using BattleLogic;
using GameData;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Video;

namespace JalreRia
{
    /// <summary>
    /// Camera work of town and battle: the scene's main camera follows a target keeping the
    /// recorded offset (eased by the follow speed), stays inside the horizontal bounds of the
    /// scene part (logic units, LSDataHelper.UNIT_RATE = 1 m) and the front/back bounds, and adds shakes, the
    /// swirl effect and the dark effect. CameraManager is the one instance:
    /// LSSingleton&lt;CameraManager&gt;.Instance and CameraManager.Instance are the same object.
    /// </summary>
    public class CCameraManager
    {
        #region 数据
        protected GameObject m_objCamera = null;
        protected Camera m_mainCamera = null;
        protected Transform m_target = null;
        protected Vector3 m_targetPos = Vector3.zero;
        protected bool m_bHasTargetPos = false;

        protected Vector3 m_offset = new Vector3(0f, 3f, -10f);
        protected Vector3 m_recordOffset = new Vector3(0f, 3f, -10f);
        protected Vector3 m_recordEuler = Vector3.zero;
        protected Vector3 m_maxSpeed = new Vector3(30f, 20f, 20f);
        protected float m_fFollowSpeed = 0f;
        protected float m_fSmoothTime = 0f;

        protected float m_fBoundLeft = float.MinValue;
        protected float m_fBoundRight = float.MaxValue;
        protected float m_fBoundFront = float.MaxValue;
        protected float m_fBoundBack = float.MinValue;
        protected float m_fOffsetLeft = 0f;
        protected float m_fOffsetRight = 0f;
        protected bool m_bPushMap = false;
        protected int m_nCameraParamID = 0;

        protected float m_fShakeLeft = 0f;
        protected float m_fShakeDuration = 0f;
        protected Vector3 m_shakeIntensity = Vector3.zero;
        protected float m_fShakeFrequency = 0.05f;
        protected float m_fShakeTick = 0f;
        protected Vector3 m_shakeOffset = Vector3.zero;

        protected bool m_bSwirl = false;
        protected Vector3 m_swirlCenter = Vector3.zero;
        protected float m_fSwirlLeft = 0f;
        protected float m_fSwirlTime = 0f;
        protected float m_fSwirlRadius = 0f;

        protected bool m_bDark = false;
        protected VideoPlayer m_videoPlayer = null;

        /// <summary>Distance (logic units) between the walk bound and the camera bound on the left.</summary>
        public float _nDeltaX_L = 0;
        /// <summary>Distance (logic units) between the walk bound and the camera bound on the right.</summary>
        public float _nDeltaX_R = 0;
        #endregion

        #region 生命周期
        public virtual void Initialization()
        {
            ResetCameraParam();
        }

        /// <summary>One frame: follow the target inside the bounds, then add shake and swirl.</summary>
        public virtual void Update()
        {
            if (m_objCamera == null)
            {
                return;
            }
            float delta = Time.deltaTime;
            Transform camTrans = m_objCamera.transform;
            Vector3 goal = camTrans.position;
            if (m_target != null)
            {
                goal = m_target.position + m_offset;
            }
            else if (m_bHasTargetPos)
            {
                goal = m_targetPos + m_offset;
            }
            goal = ClampToBounds(goal);
            Vector3 pos = camTrans.position - m_shakeOffset;
            if (m_fFollowSpeed > 0f && delta > 0f)
            {
                pos = Vector3.MoveTowards(pos, goal, m_fFollowSpeed * delta);
            }
            else if (m_fSmoothTime > 0f && delta > 0f)
            {
                float t = Mathf.Clamp01(delta / m_fSmoothTime);
                pos = Vector3.Lerp(pos, goal, t);
            }
            else
            {
                pos = goal;
            }
            UpdateShake(delta);
            UpdateSwirl(delta, ref pos);
            camTrans.position = pos + m_shakeOffset;
        }

        public virtual void Destroy()
        {
            ClearCamera();
            m_videoPlayer = null;
        }
        #endregion

        #region 相机与目标
        /// <summary>The scene's camera object; its Camera component becomes the main camera and
        /// hears the sound (the Wwise default listener).</summary>
        public void SetMainCamera(GameObject objCamera)
        {
            m_objCamera = objCamera;
            m_mainCamera = objCamera != null ? objCamera.GetComponent<Camera>() : null;
            if (m_mainCamera == null && objCamera != null)
            {
                m_mainCamera = objCamera.GetComponentInChildren<Camera>();
            }
            if (m_mainCamera != null)
            {
                WwiseAudioListener listener = m_mainCamera.GetComponent<WwiseAudioListener>();
                if (listener == null)
                {
                    listener = m_mainCamera.gameObject.AddComponent<WwiseAudioListener>();
                }
                listener.Init(m_mainCamera.gameObject);
            }
            m_videoPlayer = objCamera != null ? objCamera.GetComponent<VideoPlayer>() : null;
        }

        public bool IsValid
        {
            get { return m_mainCamera != null; }
        }

        public Camera MainCamera
        {
            get { return m_mainCamera; }
        }

        /// <summary>The video player on the camera (for skill videos), or null.</summary>
        public VideoPlayer VideoPlayer
        {
            get { return m_videoPlayer; }
        }

        /// <summary>Follows the object (GameObject or Transform; null stops following) at the given speed (0 = at once).</summary>
        public void SetCameraTarget(object target, float fSpeed = 0f)
        {
            GameObject go = target as GameObject;
            m_target = go != null ? go.transform : target as Transform;
            m_fFollowSpeed = fSpeed;
            m_bHasTargetPos = false;
        }

        public Transform GetCameraTarget()
        {
            return m_target;
        }

        /// <summary>
        /// The point (engine units) the camera looks at, as where the followed entity now stands;
        /// a target set before is still followed.
        /// </summary>
        public void SetTargetPos(LVector3 pos)
        {
            m_targetPos = pos.ToVector3();
            m_bHasTargetPos = true;
        }

        /// <summary>The next moves are eased over a short time instead of jumping.</summary>
        public void SetCameraSmoothStep()
        {
            m_fFollowSpeed = 0f;
            m_fSmoothTime = 0.15f;
        }

        public void SetCameraMaxSpeed(Vector3 maxSpeed)
        {
            m_maxSpeed = maxSpeed;
        }

        /// <summary>Turns the camera around the y axis (degrees) keeping its tilt.</summary>
        public void SetCameraAngleY(float angleY)
        {
            if (m_objCamera == null)
            {
                return;
            }
            Vector3 euler = m_objCamera.transform.eulerAngles;
            m_objCamera.transform.eulerAngles = new Vector3(euler.x, angleY, euler.z);
        }

        /// <summary>Uses the camera parameters with the config id (kept for the part's camera set-up).</summary>
        public void SetCameraParam(int configID)
        {
            m_nCameraParamID = configID;
        }

        public int CameraParamID
        {
            get { return m_nCameraParamID; }
        }

        /// <summary>Keeps the camera's current offset to its target and rotation as the ones to return to.</summary>
        public void RecordCameraParam()
        {
            if (m_objCamera == null)
            {
                return;
            }
            if (m_target != null)
            {
                m_offset = m_objCamera.transform.position - m_target.position;
            }
            else
            {
                // No target yet: the camera will stand behind and above what it follows, as it is turned.
                m_offset = m_objCamera.transform.rotation * new Vector3(0f, 3f, -10f);
            }
            m_recordOffset = m_offset;
            m_recordEuler = m_objCamera.transform.eulerAngles;
        }

        /// <summary>Back to the recorded offset and rotation, no shake, swirl or easing.</summary>
        public void ResetCameraParam()
        {
            m_offset = m_recordOffset;
            m_fFollowSpeed = 0f;
            m_fSmoothTime = 0f;
            m_fShakeLeft = 0f;
            m_shakeOffset = Vector3.zero;
            m_bSwirl = false;
            if (m_objCamera != null)
            {
                m_objCamera.transform.eulerAngles = m_recordEuler;
            }
        }

        /// <summary>Forgets the scene's camera and target (the scene is unloaded).</summary>
        public void ClearCamera()
        {
            m_objCamera = null;
            m_mainCamera = null;
            m_target = null;
            m_bHasTargetPos = false;
            m_shakeOffset = Vector3.zero;
        }
        #endregion

        #region 边界
        /// <summary>Camera stays between left and right (logic units); pushMap lets it scroll with the hero.</summary>
        public void SetBoundMode(int nBoundLeft, int nBoundRight, bool bPushMap)
        {
            m_fBoundLeft = nBoundLeft / LSDataHelper.UNIT_RATE + m_fOffsetLeft;
            m_fBoundRight = nBoundRight / LSDataHelper.UNIT_RATE + m_fOffsetRight;
            m_bPushMap = bPushMap;
        }

        /// <summary>Extra shift of the left and right bounds (logic units).</summary>
        public void SetCameraBoundOffset(int nLeftOffset, int nRightOffset)
        {
            m_fOffsetLeft = nLeftOffset / LSDataHelper.UNIT_RATE;
            m_fOffsetRight = nRightOffset / LSDataHelper.UNIT_RATE;
        }

        /// <summary>Front and back limits of the camera's z (engine units).</summary>
        public void SetCameraBoundV(float fFront, float fBack)
        {
            m_fBoundFront = Mathf.Max(fFront, fBack);
            m_fBoundBack = Mathf.Min(fFront, fBack);
        }

        /// <summary>
        /// Bounds of a battle scene part: the part's camera bounds, widened to the walk bounds so
        /// the camera can reach every walkable point; arena kinds keep the camera bounds as given.
        /// </summary>
        public void CalculateCameraBound(PartInfo partInfo, CopyAndSceneType seedType)
        {
            if (partInfo == null)
            {
                return;
            }
            int left = partInfo.nCameraBoundLeft;
            int right = partInfo.nCameraBoundRight;
            bool bArena = seedType == CopyAndSceneType.Arena || seedType == CopyAndSceneType.OmegaArena
                || seedType == CopyAndSceneType.Battle1v1 || seedType == CopyAndSceneType.Battle2v2 || seedType == CopyAndSceneType.Battle3v3;
            if (!bArena)
            {
                left = Math.Min(left, (int)partInfo.nWalkBoundLeft);
                right = Math.Max(right, (int)partInfo.nWalkBoundRight);
            }
            SetBoundMode(left, right, m_bPushMap);
        }

        protected Vector3 ClampToBounds(Vector3 pos)
        {
            if (m_fBoundLeft <= m_fBoundRight)
            {
                pos.x = Mathf.Clamp(pos.x, m_fBoundLeft, m_fBoundRight);
            }
            if (m_fBoundBack <= m_fBoundFront)
            {
                pos.z = Mathf.Clamp(pos.z, m_fBoundBack, m_fBoundFront);
            }
            return pos;
        }
        #endregion

        #region 效果
        /// <summary>
        /// Shakes the camera for the acting's shake: m_nShakeTime in ms, m_nShakeDis in logic
        /// units, m_nShakeFreq in ms per change.
        /// </summary>
        public void ShakeCamera(GameData.XplCommon.ActCameraShake shake)
        {
            if (shake == null)
            {
                return;
            }
            float dis = shake.m_nShakeDis / LSDataHelper.UNIT_RATE;
            ShakeCamera(shake.m_nShakeTime / 1000f, new Vector3(dis, dis, 0f), shake.m_nShakeFreq / 1000f);
        }

        /// <summary>Shakes for duration seconds, up to intensity on each axis, changing every frequency seconds.</summary>
        public void ShakeCamera(float duration, Vector3 intensity, float frequency)
        {
            m_fShakeDuration = duration;
            m_fShakeLeft = duration;
            m_shakeIntensity = intensity;
            m_fShakeFrequency = frequency > 0f ? frequency : 0.05f;
            m_fShakeTick = 0f;
        }

        protected void UpdateShake(float delta)
        {
            if (m_fShakeLeft <= 0f)
            {
                m_shakeOffset = Vector3.zero;
                return;
            }
            m_fShakeLeft -= delta;
            m_fShakeTick -= delta;
            if (m_fShakeTick <= 0f)
            {
                m_fShakeTick = m_fShakeFrequency;
                // The shake fades out linearly over its duration.
                float fade = m_fShakeDuration > 0f ? Mathf.Clamp01(m_fShakeLeft / m_fShakeDuration) : 0f;
                m_shakeOffset = new Vector3(
                    UnityEngine.Random.Range(-1f, 1f) * m_shakeIntensity.x,
                    UnityEngine.Random.Range(-1f, 1f) * m_shakeIntensity.y,
                    UnityEngine.Random.Range(-1f, 1f) * m_shakeIntensity.z) * fade;
            }
        }

        /// <summary>Circles the camera around a point (engine units) for time seconds at the radius.</summary>
        public void DoCameraSwirlEffect(LVector3 center, float fTime, float fRadius)
        {
            m_bSwirl = fTime > 0f;
            m_swirlCenter = center.ToVector3();
            m_fSwirlTime = fTime;
            m_fSwirlLeft = fTime;
            m_fSwirlRadius = fRadius;
        }

        protected void UpdateSwirl(float delta, ref Vector3 pos)
        {
            if (!m_bSwirl)
            {
                return;
            }
            m_fSwirlLeft -= delta;
            if (m_fSwirlLeft <= 0f)
            {
                m_bSwirl = false;
                return;
            }
            float angle = (1f - m_fSwirlLeft / m_fSwirlTime) * Mathf.PI * 2f;
            pos = new Vector3(m_swirlCenter.x + Mathf.Cos(angle) * m_fSwirlRadius, pos.y, m_swirlCenter.z + Mathf.Sin(angle) * m_fSwirlRadius);
        }

        /// <summary>Darkens the scene behind the battle (black background).</summary>
        public void SetDarkEffect()
        {
            m_bDark = true;
            SetMainCameraClearFlag(CameraClearFlags.SolidColor);
            SetMainCameraBackGroundColor(Color.black);
        }

        public bool IsDark
        {
            get { return m_bDark; }
        }

        public void SetMainCameraClearFlag(CameraClearFlags flags)
        {
            if (m_mainCamera != null)
            {
                m_mainCamera.clearFlags = flags;
            }
        }

        public void SetMainCameraBackGroundColor(Color color)
        {
            if (m_mainCamera != null)
            {
                m_mainCamera.backgroundColor = color;
            }
        }
        #endregion

        #region 坐标
        /// <summary>
        /// Screen point of a world position; with bClamp the point is kept on the screen. Without
        /// a camera the position's own x and y are returned.
        /// </summary>
        public Vector2 WorldToScreenPoint(ref Vector3 worldPos, bool bClamp = false)
        {
            if (m_mainCamera == null)
            {
                return new Vector2(worldPos.x, worldPos.y);
            }
            Vector3 screen = m_mainCamera.WorldToScreenPoint(worldPos);
            if (bClamp)
            {
                screen.x = Mathf.Clamp(screen.x, 0f, Screen.width);
                screen.y = Mathf.Clamp(screen.y, 0f, Screen.height);
            }
            return new Vector2(screen.x, screen.y);
        }

        public Ray MakeScreenPointToRay(Vector3 screenPos)
        {
            if (m_mainCamera == null)
            {
                return new Ray(screenPos, Vector3.forward);
            }
            return m_mainCamera.ScreenPointToRay(screenPos);
        }
        #endregion

        /// <summary>
        /// Render pipeline hook: cameras of a frame render in ascending depth order.
        /// </summary>
        public static void SortCameraStack(ScriptableRenderContext context, Camera[] cameras)
        {
            if (cameras == null || cameras.Length < 2)
            {
                return;
            }
            Array.Sort(cameras, (a, b) => a.depth.CompareTo(b.depth));
        }
    }

    /// <summary>
    /// The camera manager instance: LSSingleton&lt;CameraManager&gt;.Instance, also reached as
    /// CameraManager.Instance.
    /// </summary>
    public class CameraManager : CCameraManager
    {
        public static CameraManager Instance
        {
            get { return LSSingleton<CameraManager>.Instance; }
        }
    }
}
