// Stand-in for the Unity player (the host): the user's input, read from an input file (format at the top of
// Program.cs) and delivered at its frames through the engine stand-in's Input, EventSystem and the SDK callback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Player
{
    /// <summary>
    /// Replays an input file as the user's actions. Load keeps each line that is not blank and does
    /// not start with # as a frame number and its words. BeforeFrame, called before every frame,
    /// hands every line due by the coming frame to InputState, the EventSystem or SDKCallBack; a
    /// bad line is logged and the rest still run. Touches live in m_touches keyed by finger, so
    /// Input lists them in ascending finger id, and AfterFrame must run after each frame to age
    /// them.
    /// </summary>
    public class InputFile
    {
        private class Line
        {
            public int frame;
            public string[] words;
            public int number;
        }

        private readonly List<Line> m_lines = new List<Line>();
        private int m_next;
        private readonly SortedDictionary<int, Touch> m_touches = new SortedDictionary<int, Touch>();

        public static InputFile Load(string path)
        {
            InputFile file = new InputFile();
            string[] lines = File.ReadAllLines(path);
            for (int i = 0; i < lines.Length; i++)
            {
                string text = lines[i].Trim();
                if (text.Length == 0 || text.StartsWith("#"))
                    continue;
                string[] words = text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                int frame;
                if (words.Length < 2 || !int.TryParse(words[0], out frame))
                    throw new InvalidDataException(path + ":" + (i + 1) + ": expected FRAME EVENT ...");
                Line line = new Line();
                line.frame = frame;
                line.words = words;
                line.number = i + 1;
                file.m_lines.Add(line);
            }
            // List.Sort is not stable, so lines with the same frame fall back to their line
            // number; this keeps same-frame events in file order, such as a pointer_down before
            // its pointer_up.
            file.m_lines.Sort((a, b) => a.frame != b.frame ? a.frame.CompareTo(b.frame) : a.number.CompareTo(b.number));
            return file;
        }

        /// <summary>Delivers the events of the frame about to run (Time.frameCount + 1).</summary>
        public void BeforeFrame()
        {
            int frame = Time.frameCount + 1;
            while (m_next < m_lines.Count && m_lines[m_next].frame <= frame)
            {
                Line line = m_lines[m_next++];
                try
                {
                    Deliver(line.words);
                    Debug.Log("[Player] frame " + frame + ": " + string.Join(" ", line.words, 1, line.words.Length - 1));
                }
                catch (Exception e)
                {
                    Debug.LogError("[Player] input line " + line.number + ": " + e.Message);
                }
            }
            PublishTouches();
        }

        /// <summary>Input shows the touches as they are now (a pointer's handlers read its touch at once).</summary>
        private void PublishTouches()
        {
            Touch[] touches = new Touch[m_touches.Count];
            m_touches.Values.CopyTo(touches, 0);
            InputState.SetTouches(touches);
        }

        /// <summary>After a frame a touch that began stays still, one that ended is gone, as Unity's touches do.</summary>
        public void AfterFrame()
        {
            foreach (int finger in new List<int>(m_touches.Keys))
            {
                Touch touch = m_touches[finger];
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    m_touches.Remove(finger);
                }
                else
                {
                    touch.phase = TouchPhase.Stationary;
                    m_touches[finger] = touch;
                }
            }
        }

        private void Deliver(string[] w)
        {
            switch (w[1])
            {
                case "key_down":
                    InputState.SetKey(Key(w[2]), true);
                    break;
                case "key_up":
                    InputState.SetKey(Key(w[2]), false);
                    break;
                case "axis":
                    InputState.SetAxis(w[2], Number(w[3]));
                    break;
                case "mouse":
                    InputState.mousePosition = new Vector3(Number(w[2]), Number(w[3]), 0f);
                    break;
                case "mouse_down":
                    InputState.SetKey(KeyCode.Mouse0 + int.Parse(w[2]), true);
                    break;
                case "mouse_up":
                    InputState.SetKey(KeyCode.Mouse0 + int.Parse(w[2]), false);
                    break;
                case "touch":
                    SetTouch(int.Parse(w[2]), (TouchPhase)Enum.Parse(typeof(TouchPhase), w[3], true), new Vector2(Number(w[4]), Number(w[5])));
                    break;
                case "pointer_down":
                    SetTouch(PointerFinger, TouchPhase.Began, Position(w, 3));
                    Events().PointerDown(Target(w[2]), Position(w, 3));
                    break;
                case "pointer_drag":
                    SetTouch(PointerFinger, TouchPhase.Moved, Position(w, 2));
                    Events().PointerDrag(Position(w, 2));
                    break;
                case "pointer_up":
                    SetTouch(PointerFinger, TouchPhase.Ended, Position(w, 2));
                    Events().PointerUp(Position(w, 2));
                    break;
                case "click":
                    Events().Click(Target(w[2]), Position(w, 3));
                    break;
                case "sdk":
                    SDKCallBack.Instance.Deliver(w[2]);
                    break;
                default:
                    throw new InvalidDataException("unknown event " + w[1]);
            }
        }

        /// <summary>The finger of the pointer events: as on a touch screen, the press on a UI object is a touch too.</summary>
        private const int PointerFinger = 0;

        private void SetTouch(int finger, TouchPhase phase, Vector2 position)
        {
            Touch touch = new Touch();
            touch.fingerId = finger;
            touch.phase = phase;
            touch.position = position;
            m_touches[finger] = touch;
            PublishTouches();
        }

        private static KeyCode Key(string name)
        {
            return (KeyCode)Enum.Parse(typeof(KeyCode), name, true);
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static Vector2 Position(string[] w, int at)
        {
            return w.Length > at + 1 ? new Vector2(Number(w[at]), Number(w[at + 1])) : Vector2.zero;
        }

        private static GameObject Target(string path)
        {
            GameObject target = EventSystem.FindTarget(path);
            if (target == null)
                throw new InvalidDataException("no active UI object " + path);
            return target;
        }

        private static EventSystem Events()
        {
            if (EventSystem.current == null)
                throw new InvalidOperationException("no EventSystem in the scene");
            return EventSystem.current;
        }
    }
}
