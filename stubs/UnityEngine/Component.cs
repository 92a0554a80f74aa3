// Stand-in for Unity's Component and Behaviour: owner object, lookups forwarded to it, enabled.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        public string tag { get => go.tag; set => go.tag = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool en = true;

        // On an active object enabling runs OnEnable (and a pending Start), disabling OnDisable.
        public bool enabled
        {
            get => en;
            set
            {
                if (en == value) return;
                en = value;
                if (this is MonoBehaviour m && m.awoken && go.activeInHierarchy && !destroyed)
                    if (value) m.Enable(); else m.Disable();
            }
        }
        // A behaviour counts once its OnEnable has run, as in Unity.
        public bool isActiveAndEnabled => this is MonoBehaviour m ? m.on : en && !destroyed && go.activeInHierarchy;
    }
}
