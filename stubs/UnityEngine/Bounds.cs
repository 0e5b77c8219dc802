// Stands in for the Unity engine (UnityEngine): Bounds, an axis-aligned box.
using System;

namespace UnityEngine
{
    public struct Bounds
    {
        Vector3 c, e;

        public Bounds(Vector3 center, Vector3 size) { c = center; e = size * 0.5f; }

        /// <summary>
        /// Unlike Unity's Bounds, this stub has no size, extents or Contains members. The size is
        /// max minus min, and e holds the half-size set by the constructor and SetMinMax.
        /// </summary>
        public Vector3 center { get { return c; } set { c = value; } }
        public Vector3 min { get { return c - e; } }
        public Vector3 max { get { return c + e; } }

        public void SetMinMax(Vector3 min, Vector3 max) { e = (max - min) * 0.5f; c = min + e; }

        public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

        /// <summary>Slab test; distance is where the ray enters the box (0 when it starts inside).</summary>
        public bool IntersectRay(Ray ray, out float distance)
        {
            Vector3 o = ray.origin, d = ray.direction, a = min, b = max;
            double tmin = 0, tmax = double.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                double oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                double lo = i == 0 ? a.x : i == 1 ? a.y : a.z, hi = i == 0 ? b.x : i == 1 ? b.y : b.z;
                if (Math.Abs(di) < 1e-12)
                {
                    if (oi < lo || oi > hi) { distance = 0f; return false; }
                    continue;
                }
                double t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { double t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1);
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) { distance = 0f; return false; }
            }
            distance = (float)tmin;
            return true;
        }

        /// <summary>The world box around this local box carried through t and its parents.</summary>
        internal Bounds ToWorld(Transform t)
        {
            Bounds w = new Bounds();
            for (int i = 0; i < 8; i++)
            {
                Vector3 p = c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                for (Transform k = t; k != null; k = k.parent)
                    p = k.localRotation * Vector3.Scale(k.localScale, p) + k.localPosition;
                if (i == 0) w = new Bounds(p, Vector3.zero); else w.Encapsulate(p);
            }
            return w;
        }

        public override string ToString() { return "Center: " + c + ", Extents: " + e; }
    }
}
