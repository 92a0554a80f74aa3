// Stand-in for Unity's EventSystems: the current EventSystem; pointer queries find no UI under the pointer.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> enabledOnes = new List<EventSystem>();
        static EventSystem last;

        public EventSystem() { last = this; }

        void OnEnable() { enabledOnes.Add(this); }
        void OnDisable() { enabledOnes.Remove(this); }

        // The first enabled one, else the last created.
        public static EventSystem current
        {
            get
            {
                enabledOnes.RemoveAll(e => e == null);
                if (enabledOnes.Count > 0) return enabledOnes[0];
                return last != null ? last : null;
            }
        }

        /// <summary>
        /// Both queries find nothing, always false and an emptied list, whereas Unity's EventSystem
        /// tests the pointer against its raycasters.
        /// </summary>
        public bool IsPointerOverGameObject() { return false; }
        public void RaycastAll(PointerEventData eventDataPosition, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
        public Vector2 position { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
