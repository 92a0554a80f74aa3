// Stand-in for Unity's UI (UnityEngine.UI, CanvasGroup, CanvasRenderer): widget state, button and toggle events, a swipe-driven ScrollRect; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class CanvasRenderer : Component
    {
        float alpha = 1;
        public void SetAlpha(float alpha) { this.alpha = alpha; }
        public float GetAlpha() { return alpha; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        CanvasRenderer cr;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        public virtual Material material { get { return m_Material; } set { m_Material = value; } }
        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (cr == null) cr = GetComponent<CanvasRenderer>();
                if (cr == null) cr = gameObject.AddComponent<CanvasRenderer>();
                return cr;
            }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public Font font;
        public int fontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        [SerializeField] float m_FillAmount = 1;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        // Its own flag and no enabled CanvasGroup above it that forbids interaction.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (CanvasGroup g in t.gameObject.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        [SerializeField] ToggleGroup m_Group;
        [SerializeField] bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.toggles.Remove(this);
                m_Group = value;
                if (value != null && IsActive()) Join();
            }
        }

        void Join() { if (!m_Group.toggles.Contains(this)) m_Group.toggles.Add(this); }
        void OnEnable() { if (m_Group != null) Join(); }
        void OnDisable() { if (m_Group != null) m_Group.toggles.Remove(this); }

        // As Unity: a change fires onValueChanged; on in an active group turns the others off,
        // and the group's last one stays on unless allowSwitchOff.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                if (m_Group != null && m_Group.IsActive() && IsActive() && (m_IsOn || !m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
        public bool AnyTogglesOn() { return toggles.Exists(t => t.isOn); }
        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (Toggle t in toggles.ToArray())
                if (t != toggle) t.isOn = false;
        }
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        [SerializeField] string m_Text = "";
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        public string text { get { return m_Text; } set { m_Text = value ?? ""; } }
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
    }

    // Horizontal only, Elastic, inertia with decelerationRate 0.135, elasticity 0.1, in unscaled
    // time. A touch while it is shown drags it (any touch: there is no hit test). The content
    // scrolls 1080 px (a screen width) per child of content after the first, so
    // horizontalNormalizedPosition 0..1 spans (children - 1) screens (one screen if no content).
    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        const float View = 1080, Deceleration = 0.135f, Elasticity = 0.1f;
        float pos, prev, startPos, startPointer; // pos: content x offset in px (0 at the start, -Span at the end)
        bool dragging;
        Vector2 vel;

        float Span { get { return View * Mathf.Max(1, content != null ? content.childCount - 1 : 1); } }
        public Vector2 velocity { get { return vel; } set { vel = value; } }
        // Setting it stops the motion, as Unity (a change under 0.01 px is ignored).
        public float horizontalNormalizedPosition
        {
            get { return -pos / Span; }
            set { float p = -value * Span; if (Math.Abs(p - pos) > 0.01f) { pos = p; vel.x = 0; } }
        }

        // The move that brings p back inside [-Span, 0].
        float Offset(float p) { return p > 0 ? -p : p < -Span ? -Span - p : 0; }

        void LateUpdate()
        {
            float dt = Time.unscaledDeltaTime;
            if (Input.touchCount > 0)
            {
                Touch t = Input.GetTouch(0);
                if (t.phase == TouchPhase.Began) { dragging = true; vel = Vector2.zero; startPointer = t.position.x; startPos = pos; }
                else if (dragging && (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled)) dragging = false;
                else if (dragging)
                {
                    float p = startPos + t.position.x - startPointer, off = Offset(p);
                    if (off != 0) p += off - (1 - 1 / (Mathf.Abs(off) * 0.55f / View + 1)) * View * Math.Sign(off);
                    pos = p;
                }
            }
            else dragging = false; // no touch this frame: the finger is up
            float o = Offset(pos);
            if (!dragging && o != 0)
            {
                float s = vel.x;
                pos = SmoothDamp(pos, pos + o, ref s, Elasticity, dt);
                vel.x = Mathf.Abs(s) < 1 ? 0 : s;
            }
            else if (!dragging && vel.x != 0)
            {
                vel.x *= MathF.Pow(Deceleration, dt);
                if (Mathf.Abs(vel.x) < 1) vel.x = 0;
                pos += vel.x * dt;
            }
            if (dragging) vel.x = Mathf.Lerp(vel.x, (pos - prev) / dt, dt * 10);
            prev = pos;
        }

        // Unity's Mathf.SmoothDamp without a speed limit.
        static float SmoothDamp(float cur, float target, ref float v, float smoothTime, float dt)
        {
            float omega = 2f / smoothTime, x = omega * dt, exp = 1f / (1f + x + 0.48f * x * x + 0.235f * x * x * x);
            float change = cur - target, temp = (v + omega * change) * dt;
            v = (v - omega * temp) * exp;
            float output = target + (change + temp) * exp;
            if (target - cur > 0 == output > target) { output = target; v = 0; }
            return output;
        }
    }
}
