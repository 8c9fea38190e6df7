// Stand-in for UnityEngine (Unity engine): Input, KeyCode and Touch. Nothing is pressed unless a test sets it through InputState.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        Keypad0 = 256,
        Keypad1 = 257,
        Keypad2 = 258,
        Keypad3 = 259,
        Keypad4 = 260,
        Keypad5 = 261,
        Keypad6 = 262,
        Keypad7 = 263,
        Keypad8 = 264,
        Keypad9 = 265,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F1 = 282,
        F2 = 283,
        F3 = 284,
        F4 = 285,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289,
        F9 = 290,
        F10 = 291,
        F11 = 292,
        F12 = 293,
        RightShift = 303,
        LeftShift = 304,
        RightControl = 305,
        LeftControl = 306,
        RightAlt = 307,
        LeftAlt = 308,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 gravity { get; set; }
    }

    // The input a test (or the player) feeds in; Input reads it.
    public static class InputState
    {
        internal sealed class ButtonState
        {
            public bool Held;
            public int DownFrame = -1;
            public int UpFrame = -1;
        }

        internal static readonly Dictionary<KeyCode, ButtonState> s_Keys = new Dictionary<KeyCode, ButtonState>();
        internal static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        internal static Touch[] s_Touches = new Touch[0];
        internal static Vector3 s_MousePosition;

        // Presses or releases a key (or a mouse button as KeyCode.Mouse0..2); GetKeyDown/GetKeyUp report it in the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            ButtonState state;
            if (!s_Keys.TryGetValue(key, out state))
            {
                state = new ButtonState();
                s_Keys[key] = state;
            }
            if (state.Held == pressed)
            {
                return;
            }
            state.Held = pressed;
            if (pressed)
            {
                state.DownFrame = Time.frameCount + 1;
            }
            else
            {
                state.UpFrame = Time.frameCount + 1;
            }
        }

        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        public static Vector3 mousePosition
        {
            set { s_MousePosition = value; }
        }
    }

    public static class Input
    {
        private static readonly Gyroscope s_Gyro = new Gyroscope();

        public static bool multiTouchEnabled { get; set; } = true;

        public static Gyroscope gyro
        {
            get { return s_Gyro; }
        }

        public static Vector3 mousePosition
        {
            get { return InputState.s_MousePosition; }
        }

        public static int touchCount
        {
            get { return InputState.s_Touches.Length; }
        }

        public static Touch[] touches
        {
            get { return (Touch[])InputState.s_Touches.Clone(); }
        }

        public static Touch GetTouch(int index)
        {
            return InputState.s_Touches[index];
        }

        private static InputState.ButtonState State(KeyCode key)
        {
            InputState.ButtonState state;
            return InputState.s_Keys.TryGetValue(key, out state) ? state : null;
        }

        public static bool GetKey(KeyCode key)
        {
            InputState.ButtonState s = State(key);
            return s != null && s.Held;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            InputState.ButtonState s = State(key);
            return s != null && s.DownFrame == Time.frameCount;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            InputState.ButtonState s = State(key);
            return s != null && s.UpFrame == Time.frameCount;
        }

        public static bool GetMouseButton(int button)
        {
            return GetKey(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return GetKeyDown(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return GetKeyUp(KeyCode.Mouse0 + button);
        }

        public static float GetAxis(string axisName)
        {
            float v;
            // An axis name that was never set gives 0 in this stub, unlike Unity, which throws an
            // ArgumentException for an axis that is not set up in the Input Manager.
            return InputState.s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

    }
}
