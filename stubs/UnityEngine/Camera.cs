// Stand-in for Unity's Camera and Screen: a perspective camera on a 1080 x 1920 portrait screen, for screen/world conversions.
using System;

namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        static Camera cached;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                if (cached != null && cached.enabled && cached.gameObject.activeInHierarchy && cached.gameObject.tag == "MainCamera") return cached;
                cached = null;
                foreach (GameObject go in GameObject.AllLive)
                {
                    if (!go.activeInHierarchy || go.tag != "MainCamera") continue;
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return cached = c;
                }
                return null;
            }
        }

        // Camera-space point (x right, y up, z forward) at depth z under a screen pixel.
        Vector3 View(Vector3 p, float z)
        {
            float th = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((2f * p.x / Screen.width - 1f) * th * aspect * z, (2f * p.y / Screen.height - 1f) * th * z, z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 d = transform.rotation * View(position, 1f);
            return new Ray(transform.position + d * nearClipPlane, d);
        }

        // position.z is the distance along the camera's forward axis.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + transform.rotation * View(position, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float th = MathF.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            return new Vector3((v.x / (v.z * th * aspect) + 1f) * 0.5f * Screen.width, (v.y / (v.z * th) + 1f) * 0.5f * Screen.height, v.z);
        }
    }
}
