/*
 * Drives an on-screen virtual joystick: a touch (or the mouse) moves a knob image (m_SprForward)
 * relative to a background image (m_SprBack), and GetAxis turns their offset into a ground-plane
 * direction and an angle that also lights the arrow highlights. A pointer-down on the "bottomleft"
 * trigger sets m_bPress, which makes OnUpdate call TouchInScreen every frame. Pointer-up clears
 * the flag and runs one last pass. One Unity fingerId is claimed by CheckJoyHold or
 * CheckOtherTouch and released by Restor, which also snaps the knob back. Positions are kept in
 * screen pixels (startingPosition) and converted to UGUI local positions only when the images are
 * placed. The mode chooses between a fixed base, a base re-centred where the touch begins, and a
 * base also dragged along past the radius.
 */
using System;
using GameData;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace JalreRia
{
    public class UGUIJoystick_City : UGUIBase
    {
        /// <summary>
        /// OnChangeJoyStickType cycles One -&gt; Two -&gt; FlowMove -&gt; One. One keeps the base
        /// at startingPosition. Two moves the base to where the touch begins. FlowMove does the
        /// same and also drags the base when the finger goes past the radius. FlowMove takes the
        /// implicit value 3.
        /// </summary>
        public enum JoyStickType
        {
            JoyStick_One = 1,   //固定模式
            JoyStick_Two = 2,   //浮动模式
            JoyStick_FlowMove, //跟随模式
        }
        /// <summary>
        /// Compared against the knob-to-base offset in UGUI local units. Below it, movement does
        /// not start; once movement has started, offsets below it return the previous axis instead
        /// of zero.
        /// </summary>
        public float deadZoneRadius = 5f;
        private readonly float m_fAlpha = 0.2f;
        /// <summary>
        /// Set in GetUIObject. ContainsPosition widens its half width to 960 * (0.5 + this) *
        /// scaleX; with 0 and scale 1 that is 480.
        /// </summary>
        private float m_fMaskOffset = 0.0f;

        //大背景图
        private UnityEngine.Vector3 m_vecColliderCenter;
        private UnityEngine.Vector3 m_vecColliderSize;
        //小圆圈
        private UnityEngine.UI.Image m_SprForward = null;
        private UnityEngine.UI.Image m_SprBack = null;
        //半径
        private float backRadius;
        private float backRunRadius;
        private float backDefault;               //默认偏移量
        private float fBackScale = 1.37f;                 //背景图缩放
        private bool bMouseDown = false;
        private Vector3 m_OldAxis;
        /// <summary>
        /// Centre of the base in screen pixels. Every touch offset is measured from it. In modes
        /// Two and FlowMove it is overwritten by the touch position.
        /// </summary>
        private UnityEngine.Vector2 startingPosition;       //摇杆中心原点
        /// <summary>
        /// Maps the angle's distance from the dominant axis (up to 45 degrees) onto 0..1 for the
        /// minor component in GetAxis. For example, 30 degrees gives 30/45 ≈ 0.667.
        /// </summary>
        const float m_fMoveRatio = 1 / 45f;          //角度比率
        /// <summary>
        /// fingerId of the touch driving the stick, or -1 when none is claimed. Restor sets -1, and
        /// OnCreate reaches Restor through OnChangeJoyStickType.
        /// </summary>
        private int m_nFingerID = 0;
        /// <summary>
        /// Raised and lowered by OnPress; Restor zeroes it.
        /// </summary>
        private int m_nPressCount = 0;

        //持续按下时长
        private float m_lastClickTime;
        /// <summary>
        /// Grows by Time.deltaTime on each frame a touch or mouse press keeps driving the stick.
        /// </summary>
        private float m_curPressTime;
        /// <summary>
        /// Raw screen-pixel offset of the touch from startingPosition. It is cleared at the start
        /// of each TouchInScreen or MouseInScreen call.
        /// </summary>
        private Vector2 input_difference;

        const float m_cCommandSendZone = 20f;     //发送移动指令的摇杆距离（相对于任意摇杆的起始偏移）
        const float m_cCommandSendRunZone = 20f;  //发送奔跑指令时的死区
        //小圆半径
        private float fowardRadius = 30.0f;

        /// <summary>
        /// ContainsHalfWindown splits the screen at half of this width.
        /// </summary>
        private float m_realWidth = 0f;     //屏幕实际宽
        private float m_realHeigh = 0f;     //屏幕实际高

        private float m_nguiWidth = 0f;     //NGUI宽
        private float m_nguiHeigh = 0f;

        /// <summary>
        /// While true, OnUpdate polls touches every frame.
        /// </summary>
        private bool m_bPress = false;
        /// <summary>
        /// Moved or stationary touches closer than this many pixels to startingPosition return
        /// early and leave the knob where it was.
        /// </summary>
        private float m_fFadeZone = 5f;

        //背景半径(剪掉十字箭头)
        private float m_backRadius_large = 0f;

        private readonly float pressMaxTime = 0.2f;
        private readonly float doubleClickMinIntervalTime = 0.2f;

        /// <summary>
        /// Starts at FlowMove, but OnCreate calls OnChangeJoyStickType once, which advances it, so
        /// the first active mode is JoyStick_One.
        /// </summary>
        private JoyStickType JoyType = JoyStickType.JoyStick_FlowMove;
        private InputKeyDefine m_oldDir = (InputKeyDefine)(-1);
        /// <summary>
        /// KeyIsPress reports a key as pressed only when it equals this value; the cast -1 stands
        /// for no direction.
        /// </summary>
        private InputKeyDefine m_curDir = (InputKeyDefine)(-1);

        //方向指示对象
        protected GameObject highLightRoot;
        /// <summary>
        /// Shown or hidden by SetHighLightView according to the angle.
        /// </summary>
        protected GameObject m_leftObj = null;
        protected GameObject m_rightObj = null;
        protected GameObject m_upObj = null;
        protected GameObject m_downObj = null;

        /// <summary>
        /// Each SetFowardPos call writes this. It is true when the knob was clamped to the rim and
        /// false when the knob sits under the finger. GetAxis hands it out through its isRun
        /// parameter.
        /// </summary>
        private bool IsRun = true;
        /// <summary>
        /// Set once GetAxis passes the dead zone. From then on, small offsets keep returning
        /// m_OldAxis until the offset is exactly zero or until Restor, mouse-up or CheckStopMove
        /// clears it.
        /// </summary>
        private bool isActiveMove = false;

        /// <summary>
        /// Only raises the flag; the finger itself is chosen on the next TouchInScreen through
        /// CheckJoyHold.
        /// </summary>
        private void OnPointerDownDelegate(BaseEventData data)
        {
            m_bPress = true;
        }

        private void OnPointerUpDelegate(BaseEventData data)
        {
            m_bPress = false;
            // Runs after the flag is cleared so the ended touch is still processed once and Restor
            // can run.
            TouchInScreen();
        }

        private void AddEventTrigger(
            EventTrigger trigger,
            EventTriggerType eventType,
            Action<BaseEventData> action)
        {
            var entry = new EventTrigger.Entry();
            entry.eventID = eventType;
            // Every call adds a new entry, so calling it twice for the same event type registers
            // the handler twice.
            entry.callback.AddListener((data) => { action(data); });
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// GetUIObject must run before OnChangeJoyStickType. That call reaches Restor and
        /// SetFowardPos, which use the images and startingPosition that GetUIObject sets.
        /// </summary>
        protected override bool OnCreate()
        {
            var b = GetUIObject();
            if (!b)
            {
                return false;
            }
            // Hide also switches multi-touch off until Show.
            Hide();
            Global.Messenger.AddListener<bool>(DgMsgID.OnHideUIForPaddling, OnPaddleUseForUI);
            Global.Messenger.AddListener<string>(DgMsgID.HideUIGroup, CheckStopMove);
            // Registered under the same message id as CheckStopMove but with no parameter, so a
            // hidden UI group both resets the stick and recomputes its resting centre.
            Global.Messenger.AddListener(DgMsgID.HideUIGroup, RefreshStartingPosition);
            // Announces this instance to listeners; OnDestroy broadcasts null on the same id.
            Global.Messenger.Broadcast<UGUIJoystick_City>(DgMsgID.NotifyJoystickUIAdded, this);
            // Advances JoyType from FlowMove to JoyStick_One and puts the images at
            // startingPosition.
            OnChangeJoyStickType();

            var leftbottom = m_uiTrans.Find("bottomleft").GetComponent<EventTrigger>();
            AddEventTrigger(leftbottom, EventTriggerType.PointerDown, OnPointerDownDelegate);
            AddEventTrigger(leftbottom, EventTriggerType.PointerUp, OnPointerUpDelegate);
            return true;
        }

        /// <summary>
        /// Removes the same three listeners added in OnCreate and broadcasts null so holders of the
        /// reference can drop it.
        /// </summary>
        public override void OnDestroy()
        {
            base.OnDestroy();
            Global.Messenger.RemoveListener<bool>(DgMsgID.OnHideUIForPaddling, OnPaddleUseForUI);
            Global.Messenger.RemoveListener<string>(DgMsgID.HideUIGroup, CheckStopMove);
            Global.Messenger.RemoveListener(DgMsgID.HideUIGroup, RefreshStartingPosition);
            Global.Messenger.Broadcast<UGUIJoystick_City>(DgMsgID.NotifyJoystickUIAdded, null);
        }

        /// <summary>
        /// 获取目标对象
        /// </summary>
        public bool GetUIObject()
        {
            // The method returns true in both branches; when m_objUI is null, none of the fields
            // below are set.
            if (null != m_objUI)
            {
                m_realWidth = ScreenUnit.width;
                m_realHeigh = ScreenUnit.height;

                m_nguiWidth = WorldManager.Instance().screenUnit.GetFullWidth();
                m_nguiHeigh = WorldManager.Instance().screenUnit.GetFullHeigh();
                m_vecColliderCenter = Vector3.zero;
                m_vecColliderSize = new Vector3(960f, 550f, 0f);

                //最小mask偏移量, offt：[0,1]的一个值， -1， 1 有效值
                int deviceWidth = WorldManager.Instance().screenUnit.GetDeviceFullWidth();
                //这里必须要用整形
                int offt = (int)(deviceWidth - m_nguiWidth) / 2;
                m_fMaskOffset = offt / 960;
                //有mask offset 导致的偏移方量
                float dragBgHeight = 275.0f * WorldManager.Instance().screenUnit.GetScaleY();
                //需要非常小心的与 mask 设计进行同步
                float dragBgWidth = 960.0f * (0.5f + m_fMaskOffset) * WorldManager.Instance().screenUnit.GetScaleX();

                // Both images are looked up by path under "bottomleft"; every later positioning
                // call depends on them.
                m_SprForward = ((Transform)(m_uiTrans.Find("bottomleft/Forward"))).GetComponent<UnityEngine.UI.Image>();
                m_SprBack = ((Transform)(m_uiTrans.Find("bottomleft/Background"))).GetComponent<UnityEngine.UI.Image>();

                highLightRoot = GetChild("bottomleft/fangxiangliang");

                m_upObj = GetChild("bottomleft/fangxiangliang/arrow_up");
                m_downObj = GetChild("bottomleft/fangxiangliang/arrow_down");
                m_leftObj = GetChild("bottomleft/fangxiangliang/arrow_left");
                m_rightObj = GetChild("bottomleft/fangxiangliang/arrow_right");

                // Sizes are fixed here. backRadius 172 is the clamp radius (scaled in
                // GetDistance), and GetAxis divides offsets by m_backRadius_large - fowardRadius =
                // 240 - 83 = 157.
                fowardRadius = 83.0F;
                backRadius = 172.0f;
                backDefault = 344.0f;
                m_backRadius_large = 240f;
                Vector3 vec = Vector3.zero;
                vec.x = backRadius * fBackScale + 2;


                // Needs m_SprBack from the lookup above.
                RefreshStartingPosition();
            }
            return true;
        }

        public void RefreshStartingPosition()
        {
            // The background's anchored position, converted to screen pixels, becomes the resting
            // centre that the fixed mode and every Restor return to.
            var defaultPos = new Vector3(m_SprBack.rectTransform.anchoredPosition.x, m_SprBack.rectTransform.anchoredPosition.y, 0);
            defaultPos = UguiPosToScreenPos(defaultPos);
            startingPosition = defaultPos;

        }

        /// <summary>
        /// degree is the GetAxis angle in degrees, from -180 to 180 (0 = right, 90 = up). Exactly 0
        /// hides every arrow; GetAxis leaves 0 whenever it returns early, so a centred knob shows
        /// none. The ranges are inclusive at both ends, so 45 lights both right and up, and 135
        /// lights both up and left.
        /// </summary>
        void SetHighLightView(float degree)
        {
            if (degree == 0)
            {
                m_leftObj.Visible(false);
                m_rightObj.Visible(false);
                m_upObj.Visible(false);
                m_downObj.Visible(false);
                return;
            }

            m_rightObj.Visible(degree >= -45 && degree <= 45);
            m_leftObj.Visible(degree >= 135 || degree <= -135);
            m_upObj.Visible(degree >= 45 && degree <= 135);
            m_downObj.Visible(degree >= -135 && degree <= -45);
        }

        public override void Show(object arg = null)
        {
            base.Show(null);
            // Show turns multi-touch on; Hide turns it back off.
            if (!Input.multiTouchEnabled)
                Input.multiTouchEnabled = true;
        }

        public override void Hide()
        {
            if (Input.multiTouchEnabled)
                Input.multiTouchEnabled = false;
            base.Hide();
        }

        /// <summary>
        /// After advancing the mode, both branches end in Restor. The fixed mode first calls
        /// ResetJoyPostion itself, because Restor does that only for the two moving modes.
        /// </summary>
        public void OnChangeJoyStickType()
        {
            if (this.JoyType == JoyStickType.JoyStick_One)
            {
                this.JoyType = JoyStickType.JoyStick_Two;
            }
            else if (this.JoyType == JoyStickType.JoyStick_Two)
            {
                this.JoyType = JoyStickType.JoyStick_FlowMove;
            }
            else
            {
                this.JoyType = JoyStickType.JoyStick_One;
            }

            float dragBgWidth;
            float dragBgHeight;
            switch (this.JoyType)
            {
                case JoyStickType.JoyStick_One:
                    {
                        //固定模式
                        dragBgHeight = 275.0f * WorldManager.Instance().screenUnit.GetScaleY();
                        dragBgWidth = 960.0f * (0.5f + m_fMaskOffset) * WorldManager.Instance().screenUnit.GetScaleX();
                        {
                            ResetJoyPostion();
                            Restor();
                            break;
                        }

                    }
                case JoyStickType.JoyStick_Two:
                case JoyStickType.JoyStick_FlowMove:
                    {
                        //移动模式
                        Vector3 mSize = m_vecColliderSize;
                        mSize.x *= 0.5f;
                        mSize.y *= 0.5f;
                        mSize = m_vecColliderCenter;
                        mSize.x *= 0.5f * WorldManager.Instance().screenUnit.GetScaleX();
                        //边界原始锚点在中心，此时为左右移动模式。需要会改为移动的有效范围（相当于改了有效操作方式）

                        Restor();
                        break;
                    }
            }
        }

        /// <summary>
        /// 还原
        /// </summary>
        private void OnRestor()
        {
            Restor();
        }

        /// <summary>
        /// 失换摇杆消息
        /// </summary>
        private void OnFailureJoyStick()
        {
            m_bPress = false;
            ResetJoyPostion();
        }

        /// <summary>
        /// 界面隐藏逻辑
        /// </summary>
        /// <param name="bHide"></param>
        private void OnPaddleUseForUI(bool bHide)
        {
            if (GameSetManager.Instance().IsCurModeInNormal() && null != m_objUI)
            {
                m_objUI.SetActive(bHide);
            }
        }
        /// <summary>
        /// 重置位置
        /// </summary>
        private void ResetJoyPostion()
        {
            SetBackPos(startingPosition);
            SetFowardPos(startingPosition);
        }

        /// <summary>
        /// 设置默认摇杆位置
        /// </summary>
        /// <param name="fX"></param>
        /// <param name="fY"></param>
        private void SetStartPostion(float fX, float fY)
        {
            startingPosition.x = fX;
            startingPosition.y = fY;
        }

        /// <summary>
        /// 设置默认摇杆位置
        /// </summary>
        /// <param name="vec"></param>
        private void SetStartPostion(Vector2 vec)
        {
            SetStartPostion(vec.x, vec.y);
        }

        protected override void OnUpdate()
        {
            if (m_bPress)
                TouchInScreen();
        }

        /// <summary>
        /// Sets m_bPress to true even for a release; the counter tracks down and up events
        /// separately.
        /// </summary>
        private void OnPress(GameObject obj, bool bPress)
        {
            m_bPress = true;
            if (bPress)
                m_nPressCount++;
            else
                m_nPressCount--;
            TouchInScreen();
        }

        /// <summary>
        /// 感应触摸屏
        /// </summary>
        private void TouchInScreen()
        {
            input_difference = Vector2.zero;
            if (CheckJoyHold() == true)
            {
                // Touch indices can change between frames, so the stored fingerId is mapped to
                // this frame's index.
                int index = GetIndexByFigerID();
                if (index == -1)
                {
                    CheckOtherTouch();
                    return;
                }
                Touch touch = Input.GetTouch(index);
                if (touch.phase == TouchPhase.Began)
                {
                    if (this.JoyType == JoyStickType.JoyStick_One)
                    {
                        m_curPressTime += Time.deltaTime;

                        // In fixed mode the centre stays put and the first contact is treated like
                        // a drag.
                        Vector2 vec = touch.position - startingPosition;      //这里是关键  stk

                        input_difference = vec;
                        float fRadius = GetDistance();
                        // Clamp example: centre (200,200), radius 172, touch (400,200). vec is
                        // (200,0) with magnitude 200 > 172 and angle 0, so the knob goes to
                        // (372,200) with IsRun true.
                        if (vec.magnitude > fRadius)
                        {
                            float fValue = Mathf.Atan2(vec.y, vec.x);
                            SetFowardPos(startingPosition.x + fRadius * Mathf.Cos(fValue), startingPosition.y + fRadius * Mathf.Sin(fValue), true);
                        }
                        else
                        {
                            SetFowardPos(touch.position.x, touch.position.y, false);
                        }
                    }
                    else
                    {
                        Vector2 vec = touch.position;
                        Vector3 vSet = Vector3.zero;
                        // The moving modes re-centre on the touch. ResetJoyPostion then stacks
                        // both images there, so the first axis is zero.
                        SetStartPostion(vec);   //这里是关键  stk
                        ResetJoyPostion();
                    }
                }
                else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    m_curPressTime += Time.deltaTime;
                    Vector2 vec = touch.position - startingPosition;
                    input_difference = vec;

                    if (vec.magnitude < m_fFadeZone)
                        return;

                    float fRadius = GetDistance();
                    if (this.JoyType == JoyStickType.JoyStick_FlowMove)
                    {
                        // Drag example: centre (200,200), radius 172, touch (450,200). The
                        // magnitude is 250, so offsetRadius is 78 and the centre moves to
                        // (278,200). The knob then lands at (450,200), under the finger, with the
                        // base following.
                        if (vec.magnitude > fRadius)
                        {
                            float fValue = Mathf.Atan2(vec.y, vec.x);         //获取发对反三角(返回值为弧度)
                            float offsetRadius = vec.magnitude - fRadius;
                            float cosVal = Mathf.Cos(fValue);
                            float sigVal = Mathf.Sin(fValue);
                            // The centre must be updated first, because the knob and base
                            // placements below read the new startingPosition.
                            SetStartPostion(startingPosition.x + offsetRadius * cosVal, startingPosition.y + offsetRadius * sigVal);
                            SetFowardPos(startingPosition.x + fRadius * cosVal, startingPosition.y + fRadius * sigVal, true);
                            SetBackPos(startingPosition);
                        }
                        else
                        {
                            SetFowardPos(touch.position.x, touch.position.y, false);
                        }
                    }
                    else
                    {
                        if (vec.magnitude > fRadius)
                        {
                            float fValue = Mathf.Atan2(vec.y, vec.x);         //获取发对反三角(返回值为弧度)
                            SetFowardPos(startingPosition.x + fRadius * Mathf.Cos(fValue), startingPosition.y + fRadius * Mathf.Sin(fValue), true);

                        }
                        else
                        {
                            SetFowardPos(touch.position.x, touch.position.y, false);
                        }
                    }


                }
                else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    // m_nFingerID is still set, so CheckOtherTouch breaks before marking anything
                    // found and always ends in Restor.
                    CheckOtherTouch();
                }
            }
            else
            {
                // CheckJoyHold found nothing to claim. CheckOtherTouch may still claim a touch
                // inside the ContainsPosition rectangle, or restores if there are no touches.
                CheckOtherTouch();
            }
        }


        /// <summary>
        /// pc测试使用，有鼠标，摇杆也会动
        /// </summary>
        private void MouseInScreen()
        {
            input_difference = Vector2.zero;
            if (Input.GetMouseButtonDown(0))
            {
                if (!bMouseDown)
                {
                    Vector2 vMouse = Input.mousePosition;
                    if (this.JoyType == JoyStickType.JoyStick_One)
                    {
                        // The fixed mode accepts a press only inside the ContainsPosition
                        // rectangle; the moving modes accept one anywhere in the left half.
                        if (!ContainsPosition(vMouse))
                            return;

                        Vector2 vec = vMouse - startingPosition;
                        input_difference = vec;
                        float fRadius = GetDistance();
                        if (vec.magnitude > fRadius)
                        {
                            float fValue = Mathf.Atan2(vec.y, vec.x);
                            SetFowardPos(startingPosition.x + fRadius * Mathf.Cos(fValue), startingPosition.y + fRadius * Mathf.Sin(fValue), true);
                        }
                        else
                        {
                            SetFowardPos(vMouse.x, vMouse.y, false);
                        }

                    }
                    else
                    {
                        if (!ContainsHalfWindown(vMouse))
                            return;
                        Vector3 vSet = Vector3.zero;
                        SetStartPostion(vMouse);
                        ResetJoyPostion();
                    }
                    bMouseDown = true;
                    m_curPressTime += Time.deltaTime;
                }

            }
            else if (Input.GetMouseButtonUp(0))
            {
                Restor();
                bMouseDown = false;
                isActiveMove = false;
            }
            else if (bMouseDown)
            {
                m_curPressTime += Time.deltaTime;
                Vector2 vMouse = Input.mousePosition;
                Vector2 vec = vMouse - startingPosition;
                input_difference = vec;
                float fRadius = GetDistance();
                if (this.JoyType == JoyStickType.JoyStick_FlowMove)
                {
                    if (vec.magnitude > fRadius)
                    {
                        float fValue = Mathf.Atan2(vec.y, vec.x);         //获取发对反三角(返回值为弧度)
                        float offsetRadius = vec.magnitude - fRadius;
                        float cosVal = Mathf.Cos(fValue);
                        float sigVal = Mathf.Sin(fValue);

                        SetStartPostion(startingPosition.x + offsetRadius * cosVal, startingPosition.y + offsetRadius * sigVal);
                        SetFowardPos(startingPosition.x + fRadius * cosVal, startingPosition.y + fRadius * sigVal, false);
                        SetBackPos(startingPosition);
                    }
                    else
                    {
                        SetFowardPos(vMouse.x, vMouse.y, false);
                    }
                }
                else
                {
                    if (vec.magnitude > fRadius)
                    {
                        float fValue = Mathf.Atan2(vec.y, vec.x);         //获取发对反三角(返回值为弧度)
                        SetFowardPos(startingPosition.x + fRadius * Mathf.Cos(fValue), startingPosition.y + fRadius * Mathf.Sin(fValue), true);
                    }
                    else
                    {
                        SetFowardPos(vMouse.x, vMouse.y, false);
                    }

                }
            }
        }
        /// <summary>
        /// Returns the first index whose fingerId matches, or -1 when that finger is no longer
        /// touching.
        /// </summary>
        private int GetIndexByFigerID()
        {
            int index = -1;
            for (int idx = 0; idx < Input.touchCount; ++idx)
            {
                Touch touch = Input.GetTouch(idx);
                if (touch.fingerId == m_nFingerID)
                {
                    index = idx;
                    return index;
                }
            }
            return index;
        }
        /// <summary>
        /// 判断是否摇杆按下也就是判断当前的FignerID
        /// </summary>
        /// <returns></returns>
        private bool CheckJoyHold()
        {
            if (m_nFingerID == -1)
            {
                for (int index = 0; index < Input.touchCount; ++index)
                {
                    Touch touch = Input.GetTouch(index);
                    if (this.JoyType == JoyStickType.JoyStick_Two || this.JoyType == JoyStickType.JoyStick_FlowMove)
                    {
                        if (!ContainsHalfWindown(touch.position))
                            return false;

                        m_nFingerID = touch.fingerId;
                        return true;

                    }
                    else
                    {
                        if (ContainsPosition(touch.position))
                        {
                            m_nFingerID = touch.fingerId;
                            return true;
                        }
                    }
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检测摇杆范围为变化前的卡顿.
        /// </summary>
        private void CheckOtherTouch()
        {
            bool findOne = false;
            for (int idx = 0; idx < Input.touchCount; ++idx)
            {
                if (m_nFingerID != -1)
                {
                    break;
                }
                findOne = true;
                Touch touch = Input.GetTouch(idx);
                if (ContainsPosition(touch.position))
                {
                    m_nFingerID = touch.fingerId;
                    break;
                }
            }

            if (!findOne)
            {
                Restor();
            }

        }

        /// <summary>
        /// The moving modes recentre on startingPosition, which is wherever the last touch left it.
        /// Every mode clears the finger, press and movement state. The final SetFowardPos places
        /// the knob on the base, so GetAxis sees a zero offset, returns zero with degree 0, and all
        /// arrows hide.
        /// </summary>
        private void Restor()
        {
            if (this.JoyType == JoyStickType.JoyStick_Two || this.JoyType == JoyStickType.JoyStick_FlowMove)
            {
                ResetJoyPostion();
            }

            m_nPressCount = 0;
            m_nFingerID = -1;
            m_bPress = false;
            isActiveMove = false;
            SetFowardPos(startingPosition);
        }

        /// <summary>
        /// 是否点击摇杆位置
        /// </summary>
        /// <param name="touchPosition"></param> 
        /// <returns></returns>
        private bool ContainsHalfWindown(Vector2 touchPosition, UISprite sprite = null)
        {
            float fX = touchPosition.x;
            float fY = touchPosition.y;

            float fMidX = m_realWidth * 0.5f;

            if (fX < fMidX)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 是否点击摇杆位置
        /// </summary>
        /// <param name="touchPosition"></param>
        /// <param name="sprite"></param>
        /// <returns></returns>
        private bool ContainsPosition(Vector2 touchPosition, UISprite sprite = null)
        {
            float fX = touchPosition.x;
            float fY = touchPosition.y;

            //因为使用了mask mask 比背景要更宽
            float maskWidthHalf = 960.0f * (0.5f + m_fMaskOffset) * WorldManager.Instance().screenUnit.GetScaleX();
            //背景图高度等价
            float backgroundHeight = 275.0f * WorldManager.Instance().screenUnit.GetScaleY();

            if (fX >= startingPosition.x - maskWidthHalf && fX <= startingPosition.x + maskWidthHalf
                && fY >= startingPosition.y - backgroundHeight && fY <= startingPosition.y + backgroundHeight)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取距离半径
        /// </summary>
        /// <returns></returns>
        private float GetDistance()
        {
            return backRadius * WorldManager.Instance().screenUnit.GetScaleX();
        }
        /// <summary>
        /// Stores the run flag, converts the screen point to a UGUI local position for the knob,
        /// then calls GetAxis only to refresh the arrows from its angle; the returned vector is
        /// discarded.
        /// </summary>
        private void SetFowardPos(float x, float y, bool isRun = false)
        {
            this.IsRun = isRun;
            Vector3 vec = Vector3.zero;
            vec.x = x;
            vec.y = y;
            vec = ScreenPosToUGUIPos(vec);
            m_SprForward.transform.localPosition = vec;
            //转换为标准的Fowrad
            float degree;
            GetAxis(out degree,out isRun);
            SetHighLightView(degree);
        }
        /// <summary>
        /// Uses the default run flag, false.
        /// </summary>
        private void SetFowardPos(Vector2 vec2)
        {
            SetFowardPos(vec2.x, vec2.y);
        }
        /// <summary>
        /// Moves the background and the arrow root together so the arrows stay centred on the base.
        /// </summary>
        private void SetBackPos(float x, float y)
        {
            Vector3 vec = Vector3.zero;
            vec.x = x;
            vec.y = y;
            vec = ScreenPosToUGUIPos(vec);
            m_SprBack.transform.localPosition = vec;
            highLightRoot.transform.localPosition = vec;
        }
        private void SetBackPos(Vector2 vec2)
        {
            SetBackPos(vec2.x, vec2.y);
        }
        /// <summary>
        /// Delegates to SetBackPos, so the background moves together with the arrow root.
        /// </summary>
        private void SetArrowPos(Vector2 vec2)
        {
            SetBackPos(vec2.x, vec2.y);
        }


        //客户端逻辑ngui坐标转设备坐标
        private Vector2 ScreenPosToUGUIPos(Vector2 vecScreen)
        {
            return ScreenPosToUGUIPos(vecScreen.x, vecScreen.y);
        }
        /// <summary>
        /// Screen pixels to UGUI local position, through ScreenUnit.
        /// </summary>
        private Vector2 ScreenPosToUGUIPos(float x, float y)
        {
            return ScreenUnit.ScreenPosToUGUIPos(x, y);
        }

        //设备-》客户端逻辑ngui坐标系
        private Vector2 UguiPosToScreenPos(Vector3 vecNgui)
        {
            return ScreenUnit.UGUIPosToScreenPos(vecNgui.x, vecNgui.y);
        }

        /// <summary>
        /// 获取方向向量
        /// </summary>
        /// <returns></returns>
        public Vector3 GetAxis(out float degree, out bool isRun)
        {
            isRun = this.IsRun;
            degree = 0f;

            Vector3 v = Vector3.zero;
            if (null == m_objUI)
                return v;
            if (!IsShow)
                return v;
            if (null == m_SprForward)
                return v;

            //向量减后模
            v.x = m_SprForward.transform.localPosition.x - m_SprBack.transform.localPosition.x;
            v.z = m_SprForward.transform.localPosition.y - m_SprBack.transform.localPosition.y;

            // Before movement starts, the dead zone returns zero. After it starts, only an offset
            // of exactly zero does.
            if ((!isActiveMove && v.magnitude < deadZoneRadius) || (isActiveMove && v.magnitude == 0))
            {
                return Vector3.zero;
            }
            else if (v.magnitude < deadZoneRadius)
            {
                // Keeps the previous direction during small jitters, but degree stays 0, so the
                // arrows hide.
                return m_OldAxis;
            }

            // Stays true until Restor, mouse-up or CheckStopMove clears it.
            isActiveMove = true;

            //归一化
            //切除十字形
            v /= m_backRadius_large - fowardRadius;

            //方向
            float fValue = Mathf.Atan2(v.z, v.x) * Mathf.Rad2Deg;
            float Value = fValue;
            //按正方向偏移
            if (fValue <= 45 && fValue >= -45)
            {

                v.x = 1;
                v.z = fValue * m_fMoveRatio;
            }

            else if (fValue > 45 && fValue < 135)
            {
                v.x = (90 - fValue) * m_fMoveRatio;
                v.z = 1;
            }
            else if (fValue >= 135 || fValue <= -135)
            {
                v.x = -1;
                if (fValue > 0)
                    v.z = (180 - fValue) * m_fMoveRatio;
                else
                    v.z = -(180 + fValue) * m_fMoveRatio;
            }
            else if (fValue < -45 && fValue > -135)
            {
                v.x = (90 + fValue) * m_fMoveRatio;
                v.z = -1;
            }

            m_OldAxis = v;
            degree = Value;
            return v;
        }



        /// <summary>
        /// Handles HideUIGroup messages. The listed controller names leave the stick alone; any
        /// other name, while the stick is shown, releases the finger and clears the mouse and
        /// movement state.
        /// </summary>
        private void CheckStopMove(string uictrl)
        {
            if (!IsShow) return;
            if (uictrl == "UIMainInterfaceCtr") return;
            if (uictrl == "UIJoystick_DiffCtr") return;
            if (uictrl == "UIChatSimpleViewOldCtr") return;
            if (uictrl == "UIGameResourcesCtr") return;
            if (uictrl == "UGUI_Prompt_TipsCtrl") return;
            Restor();
            bMouseDown = false;
            isActiveMove = false;
        }
        private bool GetKey(InputKeyDefine eInput)
        {
            if (m_curDir == eInput)
                return true;
            return false;
        }


        /// <summary>
        /// 方向键是否按下
        /// </summary>
        /// <param name="eInput"></param>
        /// <returns></returns>
        public bool KeyIsPress(InputKeyDefine eInput)
        {
            if (eInput < InputKeyDefine.KEY_01_NORMAL_SKILL && eInput > InputKeyDefine.KEY_10_NORMAL_SKILL)
            {
                return false;
            }

            bool bKeyPress = false;
            if (GetKey(eInput))
            {
                bKeyPress = true;
            }

            return bKeyPress;
        }
    }
}
