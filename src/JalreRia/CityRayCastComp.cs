/*
 * Turns mouse clicks and screen taps into click events for one entity by casting rays against that
 * entity's capsule collider. The collider is found or built when the model visual finishes, and
 * again after preload post-init. Update polls input only once a collider exists: the mouse in the
 * Windows and macOS editors and in WebGL, touches elsewhere. A press and a release that both hit
 * the collider within 0.3 s of real time count as a click, which OnClickEntity broadcasts globally
 * and sends to the entity.
 */
using GameData;
using UnityEngine;

namespace JalreRia
{
    //封装碰撞相关信息检测的组件。
    public class CityRayCastComp : CityEntityComponent
    {
        private GameObject jumpRoot = null;
        private CapsuleCollider collider = null;
        /// <summary>
        /// The longest press-to-release time, in seconds of Time.realtimeSinceStartup, that still
        /// counts as a click.
        /// </summary>
        private float clickTime = 0.3f;
        private float DownTime = 0;
        private float UpTime = 0;

        /// <summary>
        /// Set when a touch begins on the entity so that later Moved phases can cancel the click;
        /// cleared on Ended.
        /// </summary>
        private bool needCheck = false;
        private Vector2 lastPointPosition = Vector2.zero;

        public override void Init(object obj)
        {
            base.Init(obj);
            this.RegisterMsg(EntityMsgId.ModelVisualInit_Finished, CheckCollider);
        }

        public override void PreloadPostInit()
        {
            base.PreloadPostInit();
            CheckCollider();
        }

        //检测CapsuleCollider信息 
        private void CheckCollider()
        {
            // Jump points have no model collider, so a GameObject named Door_ plus the UId is
            // created once. It sits one unit above the entity position and has a capsule of height
            // 3 and radius 1. Later calls reuse it and only set the size again.
            if (Parent.IsJumpPoint)
            {
                if (jumpRoot == null)
                {
                    jumpRoot = new GameObject("Door_" + Parent.UId);
                    jumpRoot.transform.position = LSDataHelper.LSVector2U3DVector(Parent.Transform.Pos).ToVector3() + new Vector3(0, 1, 0);
                    jumpRoot.AddComponent<CapsuleCollider>();
                }
                collider = jumpRoot.GetComponent<CapsuleCollider>();
                collider.height = 3;
                collider.radius = 1;
            }
            else
            {
                // Other entities use the first CapsuleCollider under the model's hitroot child.
                // Without that child the collider stays as it was, and if it is still null Update
                // keeps skipping input.
                Transform hitRoot = Parent.Transform.MainTrans.transform.Find("hitroot");
                if (hitRoot != null)
                {
                    collider = hitRoot.GetComponentInChildren<CapsuleCollider>();
                }
            }
        }

        public override void Update()
        {
            base.Update();

            if (collider != null)
            {
                if (Application.platform == RuntimePlatform.OSXEditor
                    || Application.platform == RuntimePlatform.WindowsEditor
                    || Application.platform == RuntimePlatform.WebGLPlayer)
                {
                    MouseInScreen();
                }
                else
                {
                    TouchInScreen();
                }
            }
        }

        public void MouseInScreen()
        {
            if (Input.GetMouseButtonDown(0))
            {
                bool bHasClickUI = CheckHasClick(Input.mousePosition);

                if (bHasClickUI)
                {
                    DownTime = Time.realtimeSinceStartup;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                bool bHasClickUI = CheckHasClick(Input.mousePosition);

                if (bHasClickUI)
                {
                    UpTime = Time.realtimeSinceStartup;
                    // Example: a press hit at 10.0 s and a release hit at 10.25 s are 0.25 s apart
                    // and fire a click; a release at 10.4 s does not.
                    if ((UpTime - DownTime) <= clickTime)
                    {
                        OnClickEntity();
                    }
                }
            }
        }

        /// <summary>
        /// Fires a click after a single hit test, with no press-to-release timing.
        /// </summary>
        public void OnLButtonDown(Vector3 pos)
        {
            bool bHasClickUI = CheckHasClick(pos);

            if (bHasClickUI)
            {
                OnClickEntity();
            }
        }

        public void OnTouchIn(Vector3 pos, Touch touch)
        {
            if (touch.phase == TouchPhase.Began)
            {
                bool bHasClickUI = CheckHasClick(pos);

                if (bHasClickUI)
                {
                    DownTime = Time.realtimeSinceStartup;
                    lastPointPosition = pos;
                    needCheck = true;
                }
            }

            // 手指一旦移动，取消点击角色
            if (needCheck)
            {
                if (touch.phase == TouchPhase.Moved)
                {
                    // lastPointPosition is the pixel position where the touch began. Moving more
                    // than 10 pixels from it sets DownTime to 0, so the elapsed time becomes
                    // UpTime itself. That fails the 0.3 s test once more than 0.3 s has passed
                    // since startup.
                    float distResult = Vector2.Distance(lastPointPosition, touch.position);
                    if (distResult > 10f)
                    {
                        DownTime = 0;
                    }
                }
            }

            if (touch.phase == TouchPhase.Ended)
            {
                bool bHasClickUI = CheckHasClick(pos);

                if (bHasClickUI)
                {
                    UpTime = Time.realtimeSinceStartup;
                    if ((UpTime - DownTime) <= clickTime)
                    {
                        OnClickEntity();
                    }
                }

                needCheck = false;
            }
        }

        public void TouchInScreen()
        {
            Touch touch;

            // Each active touch goes through OnTouchIn in turn, and all touches share the same
            // DownTime and needCheck state.
            for (int i = 0; i < Input.touchCount; i++)
            {
                touch = Input.GetTouch(i);
                OnTouchIn(touch.position, touch);
            }
        }

        /// <summary>
        /// Returns false when the pointer is over UI, when the UI camera is missing, or when a ray
        /// from the UI camera hits any physics collider. Otherwise it casts from the current UI
        /// scene camera for UI entities, or from Camera.main for world entities. It returns true
        /// only if the first collider hit is this component's capsule, and any exception is logged
        /// and gives false.
        /// </summary>
        public bool CheckHasClick(Vector3 pos)
        {
            try
            {
                if (UISystem.m_sys != null
                    && UISystem.m_sys.IsTouchUI())
                {
                    return false;
                }

                if (UISystem.m_sys != null && UISystem.m_sys.RootCanvas != null)
                {
                    Camera uiCamera = UISystem.m_sys.RootCanvas.worldCamera;
                    if (uiCamera == null)
                    {
                        LSLog.LogError("CheckHasClick uiCamera == null");
                        return false;
                    }

                    RaycastHit hit;

                    var ray = uiCamera.ScreenPointToRay(pos);

                    if (Physics.Raycast(ray, out hit)) return false;

                    Collider collider = null;

                    if (Parent != null && Parent.IsUIEntity)
                    {
                        var scene = WorldManager.Instance().uiSceneManager.GetCurUIScene();

                        if (scene != null)
                        {
                            if (scene.scene.camera != null)
                            {
                                ray = scene.scene.camera.ScreenPointToRay(pos);

                                if (Physics.Raycast(ray, out hit))
                                {
                                    collider = hit.collider;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (Camera.main != null)
                        {
                            ray = Camera.main.ScreenPointToRay(pos);

                            if (Physics.Raycast(ray, out hit))
                            {
                                collider = hit.collider;
                            }
                        }
                    }

                    if (collider == null) return false;

                    // The local collider holds the hit; this.collider is the component's own
                    // capsule.
                    if (collider is CapsuleCollider && collider as CapsuleCollider == this.collider)
                    {
                        return true;
                    }
                }

                return false;
            }
            catch (System.Exception e)
            {
                LSLog.LogException(e);
                LSLog.LogError(e.Message);
                LSLog.LogError(e.StackTrace);
                return false;
            }
        }

        public void OnClickEntity()
        {
            // Global listeners are told first, before the entity's own components receive OnClick.
            Global.Messenger.Broadcast(DgMsgID.CLICKENTITY, Parent);
            Parent.ProcessMsg(EntityMsgId.OnClick);
        }

        public override void Destroy()
        {
            // Only the generated jump point object is destroyed; a hitroot collider is part of the
            // model and is left alone.
            if (jumpRoot != null)
            {
                GameObject.DestroyImmediate(jumpRoot);
            }
        }
    }
}
