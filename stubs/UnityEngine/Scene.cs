// Stand-in for the Unity engine: the scene registry and the frame loop that a host program calls.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Scene
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();

        public static int frameCount { get; private set; }

        /// The live objects, for a host or a test to read.
        public static GameObject[] Objects { get { return objects.Where(g => !g.destroyed).ToArray(); } }

        /// A prefab for the host to build, as a level's assets are: outside the scene until Instantiate copies it.
        public static GameObject Prefab(string name) { return new GameObject(name, true); }

        /// Empties the scene and resets time, for a fresh start.
        public static void Clear()
        {
            foreach (GameObject go in objects.ToArray()) go.destroyed = true;
            objects.Clear();
            pendingDestroys.Clear();
            Physics.ignored.Clear();
            Time.time = Time.timeSinceLevelLoad = 0f;
            frameCount = 0;
        }

        internal static void Awake(Component c)
        {
            if (c.awoken || c.destroyed) return;
            c.awoken = true;
            // Only Awake is sent; Unity also sends OnEnable after Awake to an enabled behaviour on
            // an active object, which this stub never sends.
            if (c is MonoBehaviour) Messages.Invoke(c, "Awake", null);
        }

        internal static void AwakeAll(GameObject go)
        {
            if (!go.activeInHierarchy || go.isAsset) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.transform.children.ToArray()) AwakeAll(child.gameObject);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour b = c as MonoBehaviour;
                    if (b != null && b.enabled && !b.destroyed && !go.destroyed && go.activeInHierarchy) yield return b;
                }
            }
        }

        static void Call(string message)
        {
            // No FixedUpdate, Update, LateUpdate or OnGUI before the behaviour's own Start.
            foreach (MonoBehaviour b in Running()) if (b.started) Messages.Invoke(b, message, null);
        }

        /// One frame: Awake, Start, FixedUpdate and physics, Update, LateUpdate, mouse messages, OnGUI, then the due Destroys.
        public static void Step()
        {
            frameCount++;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            foreach (GameObject go in objects.ToArray()) if (!go.destroyed) AwakeAll(go);
            foreach (MonoBehaviour b in Running())
                if (!b.started) { b.started = true; Messages.Invoke(b, "Start", null); }
            // FixedUpdate and the physics step run once per Step, with fixedDeltaTime, whereas
            // Unity runs as many fixed steps as the elapsed time calls for, possibly none.
            Call("FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
            Call("Update");
            NavMeshAgent.MoveAll(Time.deltaTime);
            Call("LateUpdate");
            Physics.MouseMessages();
            foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera))) Messages.Send(cam.gameObject, "OnPreCull", null);
            Call("OnGUI");
            foreach (var due in pendingDestroys.Where(p => p.Value <= Time.time).ToArray())
            {
                pendingDestroys.Remove(due);
                DestroyNow(due.Key);
            }
            Input.EndFrame();
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                if (c is MonoBehaviour && c.gameObject.activeInHierarchy) Messages.Invoke(c, "OnDisable", null);
                if (c is MonoBehaviour) Messages.Invoke(c, "OnDestroy", null);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour && go.activeInHierarchy) Messages.Invoke(c, "OnDisable", null);
                if (c is MonoBehaviour) Messages.Invoke(c, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
            go.transform.SetParentRaw(null);
            objects.Remove(go);
        }
    }
}
