// Stand-in for the Unity engine: GameObject, registered in the scene, holding its components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        /// <summary>
        /// A plain string here: any tag can be set, compared or searched for, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            AddComponentRaw(new Transform());
            if (!asset) Scene.objects.Add(this);
        }

        /// A prefab: kept out of the scene and never awoken, only copied by Instantiate.
        internal readonly bool isAsset;

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was && !activeInHierarchy) Messages.Broadcast(this, "OnDisable", null, false);
            if (!was && activeInHierarchy) Scene.AwakeAll(this);
        }
        public bool CompareTag(string t) { return tag == t; }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }

        /// Adds the components that the type's RequireComponent attributes name first, as Unity does.
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = AddComponentRaw((Component)Activator.CreateInstance(type));
            if (activeInHierarchy && !isAsset) Scene.Awake(c);
            return c;
        }

        internal T AddComponentRaw<T>(T c) where T : Component
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Require(Messages.Send(this, methodName, value), methodName, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            for (Transform t = transform; t != null; t = t.parent) received |= Messages.Send(t.gameObject, methodName, value);
            Messages.Require(received, methodName, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Require(Messages.Broadcast(this, methodName, value, true), methodName, options);
        }

        public static GameObject FindGameObjectWithTag(string t) { return FindGameObjectsWithTag(t).FirstOrDefault(); }
        public static GameObject[] FindGameObjectsWithTag(string t)
        {
            return Scene.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == t).ToArray();
        }
    }
}
