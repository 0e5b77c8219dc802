// Stands in for the Unity engine (UnityEngine): Camera, mapping points with one plain orthographic projection.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        /// <summary>Half the view's height in world units; the width follows the screen's aspect.</summary>
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                List<GameObject> all = Host.AllObjects();
                for (int i = 0; i < all.Count; i++)
                {
                    if (!all[i].activeInHierarchy || !all[i].CompareTag("MainCamera")) continue;
                    Camera c = all[i].GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        float Aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

        // Viewport (0..1, 0..1, z = distance along the view) <-> world.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = orthographicSize * 2f;
            return new Vector3(0.5f + l.x / (h * Aspect), 0.5f + l.y / h, l.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = orthographicSize * 2f;
            Vector3 l = new Vector3((position.x - 0.5f) * h * Aspect, (position.y - 0.5f) * h, position.z);
            return transform.position + transform.rotation * l;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = Screen.width > 0 ? Screen.width : 1, h = Screen.height > 0 ? Screen.height : 1;
            return ViewportToWorldPoint(new Vector3(position.x / w, position.y / h, position.z));
        }
    }
}
