// Stand-in for the Unity engine: Camera, with a plain perspective or orthographic projection over the Screen.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public bool orthographic;
        public float orthographicSize = 5f;

        /// The first enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera c in FindObjectsOfType(typeof(Camera)))
                    if (c.enabled && c.tag == "MainCamera") return c;
                return null;
            }
        }
        public static Camera mainCamera { get { return main; } }

        /// <summary>
        /// The whole screen size in this stub, unlike Unity, where pixelWidth and pixelHeight
        /// follow the camera's viewport rect.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }

        float halfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad); } }

        public Ray ScreenPointToRay(Vector3 screen)
        {
            float u = (screen.x - Screen.width * 0.5f) / (Screen.height * 0.5f) * halfHeight;
            float v = (screen.y - Screen.height * 0.5f) / (Screen.height * 0.5f) * halfHeight;
            Quaternion r = transform.rotation;
            if (orthographic) return new Ray(transform.position + r * new Vector3(u, v, 0f), r * Vector3.forward);
            return new Ray(transform.position, r * new Vector3(u, v, 1f));
        }

        /// Pixels from the bottom left, and z the distance in front of the camera.
        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Quaternion r = transform.rotation;
            Vector3 l = new Quaternion(-r.x, -r.y, -r.z, r.w) * (world - transform.position);
            float depth = orthographic || l.z == 0f ? 1f : l.z;
            float scale = Screen.height * 0.5f / halfHeight / depth;
            return new Vector3(Screen.width * 0.5f + l.x * scale, Screen.height * 0.5f + l.y * scale, l.z);
        }
    }
}
