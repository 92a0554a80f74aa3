// Stand-in for the phone's touch screen and keys: the host's calls that feed Input, and a click on a named UI control.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine
{
    public static partial class Host
    {
        // One touch state for one frame, after those already queued.
        public static void Touch(TouchPhase phase, Vector2 pos) { Input.QueueTouch(phase, pos); }

        // Began, Moved half way, Moved, Ended: four frames.
        public static void Swipe(Vector2 from, Vector2 to)
        {
            Touch(TouchPhase.Began, from);
            Touch(TouchPhase.Moved, (from + to) * 0.5f);
            Touch(TouchPhase.Moved, to);
            Touch(TouchPhase.Ended, to);
        }

        // Touch (and so mouse button 0) down at pos for one frame, then up.
        public static void Tap(Vector2 pos)
        {
            Touch(TouchPhase.Began, pos);
            Touch(TouchPhase.Ended, pos);
        }

        public static void KeyDown(KeyCode key) { Input.QueueKey(key); }

        // The first active object named `name` (roots in order, depth first) with an interactable
        // Button (clicked) or Toggle (switched); false if none.
        public static bool Click(string name, IEnumerable<Transform> roots)
        {
            foreach (Transform r in roots)
                if (r != null && ClickIn(r, name)) return true;
            return false;
        }

        static bool ClickIn(Transform t, string name)
        {
            if (!t.gameObject.activeInHierarchy) return false;
            if (t.gameObject.name == name)
            {
                Button b = t.gameObject.GetComponent<Button>();
                if (b != null && b.IsActive() && b.IsInteractable()) { b.onClick.Invoke(); return true; }
                Toggle g = t.gameObject.GetComponent<Toggle>();
                if (g != null && g.IsActive() && g.IsInteractable()) { g.isOn = !g.isOn; return true; }
            }
            for (int i = 0; i < t.childCount; i++)
                if (ClickIn(t.GetChild(i), name)) return true;
            return false;
        }
    }
}
