// Stands in for the Unity engine (UnityEngine): Object, the base of every engine object (null-on-destroy, Destroy, Instantiate).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        // Unity's == : a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object exists) { return !(exists == null); }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        /// <summary>Destroyed at the end of the current frame.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if ((object)obj != null) Host.QueueDestroy(obj, t); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Host.AllObjects())
                if (go.activeInHierarchy)
                {
                    Component c = go.GetComponent(type);
                    if (c != null) return c;
                }
            return null;
        }

        /// <summary>Copies a GameObject hierarchy (or the one a component sits on); references into it point into the copy.</summary>
        public static Object Instantiate(Object original)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)srcGo == null)
            {
                // Any other object, such as a Mesh or Material, gets a shallow field copy here, so
                // reference fields like a mesh's submesh list stay shared with the original; Unity
                // makes an independent copy.
                Object o = (Object)original.MemberwiseClone();
                o.destroyed = false;
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<object, object>();
            var pairs = new List<Component>();
            GameObject copy = CloneTree(srcGo, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2)
                CopyFields(pairs[i], pairs[i + 1], pairs[i].GetType(), map, 0);
            copy.name = srcGo.name + "(Clone)";
            copy.tr.lp = srcGo.tr.position; copy.tr.lr = srcGo.tr.rotation;
            Host.MakeLive(copy);
            if (copy.activeInHierarchy) Host.RefreshTree(copy);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<Component> pairs)
        {
            var dst = new GameObject(src.name, false);
            dst.self = src.self; dst.tag = src.tag; dst.layer = src.layer;
            map[src] = dst; map[src.tr] = dst.tr;
            dst.tr.lp = src.tr.lp; dst.tr.lr = src.tr.lr; dst.tr.ls = src.tr.ls;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = dst;
                if (c is Behaviour b) ((Behaviour)n).isEnabled = b.isEnabled;
                dst.components.Add(n);
                map[c] = n;
                pairs.Add(c); pairs.Add(n);
            }
            foreach (Transform child in src.tr.children)
            {
                GameObject cc = CloneTree(child.go, map, pairs);
                cc.tr.par = dst.tr;
                dst.tr.children.Add(cc.tr);
            }
            return dst;
        }

        internal static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(object);
        }

        // Every instance field from the runtime type up to the engine's base classes, private ones too.
        static void CopyFields(object src, object dst, Type t, Dictionary<object, object> map, int depth)
        {
            // Every instance field is copied, including private and non-serialized ones, whereas
            // Unity's Instantiate copies only serialized fields and leaves the rest at the values
            // the constructor gives them.
            for (; t != null && !IsCoreType(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map, depth));
        }

        static object Remap(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object) { object m; return map.TryGetValue(v, out m) ? m : v; }
            Type t = v.GetType();
            if (v is Array arr)
            {
                var copy = (Array)arr.Clone();
                if (arr.Rank == 1 && !t.GetElementType().IsValueType)
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map, depth), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(Remap(e, map, depth));
                return list;
            }
            // [Serializable] classes of the game are copied as Unity's serializer does.
            if (depth < 5 && t.IsClass && Attribute.IsDefined(t, typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
                && t.Namespace != "System" && (t.Namespace == null || !t.Namespace.StartsWith("System.")) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object o = Activator.CreateInstance(t, true);
                CopyFields(v, o, t, map, depth + 1);
                return o;
            }
            // Anything else, such as a dictionary or a [Serializable] object nested more than five
            // levels deep, is shared with the clone; Unity does not serialize dictionaries and
            // goes ten levels deep.
            return v;
        }
    }
}
