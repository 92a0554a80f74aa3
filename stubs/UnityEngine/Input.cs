// Stand-in for Unity's Input: one touch, the mouse simulated from it (as on a phone) and keys, fed frame by frame by the host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // One frame's input.
        class Slot { public bool touched; public Touch touch; public readonly List<KeyCode> keys = new List<KeyCode>(); }

        static readonly List<Slot> queue = new List<Slot>();
        static Slot cur = new Slot();
        static Vector3 mouse;

        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount { get { return cur.touched ? 1 : 0; } }
        public static Vector3 mousePosition { get { return mouse; } }

        public static Touch GetTouch(int index)
        {
            if (index != 0 || !cur.touched) throw new ArgumentException("Index out of bounds.");
            return cur.touch;
        }

        // Mouse button 0 follows touch 0: down on the frame it begins, held until it ends.
        public static bool GetMouseButtonDown(int button) { return button == 0 && cur.touched && cur.touch.phase == TouchPhase.Began; }
        public static bool GetKeyDown(KeyCode key) { return cur.keys.Contains(key); }

        static Slot At(int i)
        {
            while (queue.Count <= i) queue.Add(new Slot());
            return queue[i];
        }

        // A touch goes to the frame after the last queued touch; a key to the next frame.
        internal static void QueueTouch(TouchPhase phase, Vector2 pos)
        {
            int i = queue.FindLastIndex(s => s.touched) + 1;
            Slot s = At(i);
            s.touched = true;
            s.touch = new Touch { phase = phase, position = pos };
        }

        internal static void QueueKey(KeyCode key) { At(0).keys.Add(key); }

        internal static void BeginFrame()
        {
            cur = new Slot();
            if (queue.Count > 0) { cur = queue[0]; queue.RemoveAt(0); }
            if (cur.touched) mouse = cur.touch.position;
        }

        internal static void EndFrame() { cur = new Slot(); }

        // Also puts the device back to unpaid answers.
        internal static void ResetAll()
        {
            queue.Clear();
            cur = new Slot();
            mouse = Vector3.zero;
            multiTouchEnabled = true;
            AndroidJavaObject.answerPaid = false;
        }
    }
}
