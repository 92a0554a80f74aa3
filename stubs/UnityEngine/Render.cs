// Stand-in for Unity's render objects (renderers, materials, textures, sprites, fonts, projector, particles, animator): state only, nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}

namespace UnityEngine
{
    public class Texture : Object { }

    /// <summary>
    /// Unity's Sprite has no public constructor and is made through Sprite.Create; here a name is
    /// enough.
    /// </summary>
    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    public class Font : Object
    {
        public Material material;
        public Font(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        bool instanced;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

        // The first read gives this renderer its own copy of the shared material (a new one if none).
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material("Default-Material (Instance)");
                    instanced = true;
                }
                return m_Material;
            }
        }

        // A unit box at the object's position, scaled by lossyScale.
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Bounds(transform.position, new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Projector : Behaviour { }

    public class ParticleSystem : Component
    {
        bool playing;
        public float time;
        public bool isPlaying { get { return playing; } }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        /// <summary>
        /// Playing only sets a flag, and time never advances during playback, whereas Unity's time
        /// runs on each frame; only Simulate changes it here.
        /// </summary>
        public void Play(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = true; }
        public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.playing = false; }

        // Fast-forwards by t seconds and leaves the system paused.
        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
            foreach (ParticleSystem p in Systems(withChildren))
            {
                p.time = (restart ? 0 : p.time) + t;
                p.playing = false;
            }
        }
    }

    // Nothing plays, and nothing reads the parameters or the state back.
    public class Animator : Behaviour
    {
        public float speed = 1;

        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) { }
        public void CrossFade(string stateName, float normalizedTransitionDuration) { }
    }
}
