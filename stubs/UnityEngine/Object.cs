// Stand-in for the Unity engine: Object, with Unity's null rule, Instantiate and Destroy.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName;
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // Unity's null rule: a destroyed object compares equal to null and tests false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !(o == null); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the name alone, where Unity's ToString adds the type in brackets after it.
        /// </summary>
        public override string ToString() { return name; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        /// Carried out at the end of the frame, or once the delay in seconds of Time has passed.
        public static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) Scene.pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }
        public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) Scene.DestroyNow(obj); }

        public static Object Instantiate(Object original)
        {
            GameObject go = original as GameObject ?? ((Component)original).gameObject;
            return Instantiate(original, go.transform.position, go.transform.rotation);
        }

        /// A copy of the GameObject with copies of its components and children; for a component, that copy's matching component.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneHierarchy(source, null, map);
            foreach (var pair in map)
                if (pair.Value is Component) RemapFields((Component)pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var pair in map)
                if (pair.Value is GameObject) Scene.AwakeAll((GameObject)pair.Value);
            return comp != null ? map[comp] : copy;
        }

        static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            // Every object in the copied hierarchy gets the "(Clone)" suffix here, while Unity
            // adds it only to the root of the copy and keeps the children's names.
            GameObject copy = new GameObject(source.name + "(Clone)", false);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelf = source.activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            if (parent != null) copy.transform.SetParentRaw(parent);
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component cc = c.CloneFor(copy);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToArray())
                CloneHierarchy(child.gameObject, copy.transform, map);
            return copy;
        }

        // References into the copied hierarchy point at the copies, as in Unity.
        static void RemapFields(Component c, Dictionary<Object, Object> map)
        {
            for (Type t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                              System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    // Only fields whose own type is an Object are remapped, so arrays and lists of
                    // references still point at the originals, unlike Unity, which remaps
                    // serialized references inside them too.
                    if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Object v = f.GetValue(c) as Object;
                    Object mapped;
                    if (!ReferenceEquals(v, null) && map.TryGetValue(v, out mapped)) f.SetValue(c, mapped);
                }
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Scene.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            // As in Unity, the array's own type is the one asked for, so `as T[]` works.
            Array typed = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++) typed.SetValue(found[i], i);
            return (Object[])typed;
        }
    }
}
