// Stand-in for the Unity player (the host): a console program that plays Unity's part and no more.
// It makes the scene's start objects ("Main" with JalreRia.BRIRATORGameAppComp, and "UILayer/Canvas"),
// lets the engine stand-in call Awake/Start, then runs frames until a frame count is reached or the game quits.
//
//   dotnet run --project stubs/Player -- [--frames N] [--fps F] [--input FILE]
//
// The input file (InputFile.cs) is what the user does through Unity, one event a line: the frame (Time.frameCount,
// from 1) in which the game first sees it, the event, its arguments. Blank lines and lines starting with # are
// skipped. X Y are screen pixels; PATH names an active object by the end of its path in the hierarchy
// ("bottomleft", "UIJoystickCity_/bottomleft").
//   40 key_down W                 a key goes down (KeyCode name; Input.GetKey/GetKeyDown); key_up W releases it
//   40 axis Horizontal 1          Input.GetAxis value
//   40 mouse X Y                  the mouse position; mouse_down 0 / mouse_up 0 press and release a button
//   40 touch FINGER PHASE X Y     a touch (phase began, moved, stationary, ended, canceled); after its frame a
//                                 began/moved touch stays as stationary, an ended one is gone
//   40 pointer_down PATH X Y      the EventSystem presses PATH (IPointerDownHandler, e.g. an EventTrigger)
//   45 pointer_drag X Y           the pressed pointer moves (IBeginDragHandler once, IDragHandler)
//   50 pointer_up X Y             it is released (IPointerUpHandler; IEndDragHandler, or IPointerClickHandler);
//                                 as on a touch screen, the pointer is also touch 0 (began, moved, ended)
//   60 click PATH                 a tap on PATH: down, up and click (a Button runs onClick)
//   70 sdk DM_PLATFORM_LOGIN_OUT  a platform SDK callback through SDKCallBack (DM_PLATFORM_ACCOUNT_SWITCH_SUCCESS...)
using System;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public const string StartComponent = "JalreRia.BRIRATORGameAppComp";

        public static int Main(string[] args)
        {
            int frames = 600;
            float fps = 30f;
            InputFile input = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--frames") frames = int.Parse(args[i + 1]);
                if (args[i] == "--fps") fps = float.Parse(args[i + 1], System.Globalization.CultureInfo.InvariantCulture);
                if (args[i] == "--input") input = InputFile.Load(args[i + 1]);
            }
            GameObject main = CreateScene();
            Debug.Log(main.GetComponent(StartComponent) != null
                ? "[Player] start object made: Main with " + StartComponent
                : "[Player] " + StartComponent + " is not in the build yet: running frames only");
            int ran = Run(frames, 1f / fps, input);
            Debug.Log("[Player] stopped after " + ran + " frames" + (PlayerLoop.QuitRequested ? " (quit)" : ""));
            PlayerLoop.Shutdown();
            return 0;
        }

        /// <summary>
        /// Builds what the game's scene holds and its code looks up by name: the UI root
        /// (UILayer/Canvas with the UI camera, UILayer/ModuleRoot/Camera), the base camera
        /// (ModelCamera), the download panel (ui_download), and the Main object with the start
        /// component; and the EventSystem that dispatches pointer input to the UI.
        /// </summary>
        public static GameObject CreateScene()
        {
            GameObject uiLayer = new GameObject("UILayer");
            // Far below the world, as a scene keeps its UI apart, so rays from the UI camera meet no world collider.
            uiLayer.transform.position = new Vector3(0f, -10000f, 0f);
            GameObject uiCamera = Child(uiLayer, "UICamera");
            uiCamera.AddComponent<Camera>();
            Canvas canvas = Child(uiLayer, "Canvas").AddComponent<Canvas>();
            canvas.worldCamera = uiCamera.GetComponent<Camera>();
            // A camera-space canvas stands in front of its camera, at its plane distance (100).
            canvas.transform.localPosition = new Vector3(0f, 0f, 100f);
            Child(Child(uiLayer, "ModuleRoot"), "Camera").AddComponent<Camera>();
            new GameObject("ModelCamera").AddComponent<Camera>();
            new GameObject("ui_download");
            new GameObject("EventSystem").AddComponent<UnityEngine.EventSystems.EventSystem>();
            GameObject main = new GameObject("Main");
            Type start = FindType(StartComponent);
            if (start != null)
                main.AddComponent(start);
            return main;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        /// <summary>
        /// Runs frames until the count is reached or Application.Quit was called; returns the frames
        /// run. Like Unity's player, each frame takes its time in real time, so replies from the
        /// network arrive between frames. The input, if any, is delivered before each frame.
        /// </summary>
        public static int Run(int frames, float deltaTime, InputFile input = null)
        {
            System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
            int i = 0;
            for (; i < frames && !PlayerLoop.QuitRequested; i++)
            {
                if (input != null)
                    input.BeforeFrame();
                PlayerLoop.RunFrame(deltaTime);
                if (input != null)
                    input.AfterFrame();
                int wait = (int)((i + 1) * deltaTime * 1000f - clock.ElapsedMilliseconds);
                if (wait > 0)
                    System.Threading.Thread.Sleep(wait);
            }
            return i;
        }

        private static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                    return type;
            }
            return Assembly.Load("Assembly-CSharp").GetType(fullName);
        }
    }
}
