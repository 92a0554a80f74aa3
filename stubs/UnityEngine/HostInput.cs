// Stand-in for the phone's touch screen and keys: the host's calls that feed Input, and a click on a named UI control.
using System.Collections.Generic;
using System.Linq;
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
        // Button (clicked) or Toggle (switched), or with n the n-th such object whether it can be
        // clicked or not, handled in the next frame's Update as the event system does; false if none
        // can be.
        public static bool Click(string name, IEnumerable<Transform> roots, int n = 0)
        {
            var found = new List<Selectable>();
            foreach (Transform r in roots)
                if (r != null) Find(r, name, found);
            Selectable s = n > 0 ? found.ElementAtOrDefault(n - 1) : found.FirstOrDefault(c => c.IsActive() && c.IsInteractable());
            if (s == null || !s.IsActive() || !s.IsInteractable()) return false;
            if (s is Button b) ui.Add(b.onClick.Invoke);
            else if (s is Toggle g) ui.Add(() => g.isOn = !g.isOn);
            return true;
        }

        static void Find(Transform t, string name, List<Selectable> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            if (t.gameObject.name == name && ((Selectable)t.gameObject.GetComponent<Button>() ?? t.gameObject.GetComponent<Toggle>()) is Selectable s) found.Add(s);
            for (int i = 0; i < t.childCount; i++)
                Find(t.GetChild(i), name, found);
        }
    }
}
