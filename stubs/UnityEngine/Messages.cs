// Stand-in for the Unity engine: message delivery by reflection, private methods included.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();

        static MethodInfo[] Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            MethodInfo[] found;
            if (!cache.TryGetValue(key, out found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(Flags | BindingFlags.DeclaredOnly).Where(m => m.Name == name && m.GetParameters().Length <= 1));
                cache[key] = found = list.ToArray();
            }
            return found;
        }

        /// Calls the method on one behaviour; false where it has none that fits.
        internal static bool Invoke(Component target, string name, object value)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            MethodInfo m = methods.FirstOrDefault(x => Fits(x, value)) ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0);
            if (m == null) return false;
            object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(value, m.GetParameters()[0].ParameterType) };
            try { m.Invoke(target, args); }
            // As Unity's console: the script's exception is written out and the other scripts go on.
            catch (TargetInvocationException e) { Console.Error.WriteLine(target.GetType().Name + ": " + e.InnerException); }
            return true;
        }

        static bool Fits(MethodInfo m, object value)
        {
            ParameterInfo[] p = m.GetParameters();
            if (p.Length != 1) return false;
            if (value == null) return !p[0].ParameterType.IsValueType;
            return p[0].ParameterType.IsInstanceOfType(value) || (value is IConvertible && p[0].ParameterType.IsPrimitive);
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value)) return value;
            return System.Convert.ChangeType(value, type);
        }

        /// To every behaviour of the object.
        internal static bool Send(GameObject go, string name, object value)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Invoke(c, name, value);
            return received;
        }

        /// To the object and all its children.
        internal static bool Broadcast(GameObject go, string name, object value, bool activeOnly)
        {
            if (activeOnly && !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) received |= Invoke(c, name, value);
            foreach (Transform child in go.transform.children.ToArray())
                received |= Broadcast(child.gameObject, name, value, activeOnly);
            return received;
        }

        internal static void Require(bool received, string name, SendMessageOptions options)
        {
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
