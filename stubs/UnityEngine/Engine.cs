// Stand-in for Unity's player: the frame loop, Awake/Start/Update, coroutines, destroys, prefabs and level loads, driven by a host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static string pendingLevel;
        internal static int frameCount;

        /// <summary>Called after a level has loaded, with its name: the host puts that level's objects in.</summary>
        public static Action<string> levelLoaded;

        /// <summary>Exceptions that scripts threw; Unity logs them and goes on.</summary>
        public static readonly List<Exception> exceptions = new List<Exception>();

        /// <summary>Makes an object held outside the level, as a prefab is.</summary>
        public static GameObject Prefab(string name)
        {
            GameObject go = new GameObject(name);
            go.held = true;
            return go;
        }

        /// <summary>One frame of the player loop.</summary>
        public static void Step(float deltaTime)
        {
            frameCount++;
            Input.NextFrame();
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            List<MonoBehaviour> behaviours = Running();
            foreach (MonoBehaviour b in behaviours) {
                if (!b.started && IsRunning(b)) {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            // No FixedUpdate or LateUpdate is ever called in this stub, unlike Unity.
            foreach (MonoBehaviour b in behaviours) {
                if (b.started && IsRunning(b)) {
                    Call(b, "Update", null);
                }
            }

            foreach (Coroutine co in coroutines.ToArray()) {
                if (co.done) {
                    continue;
                }
                // A coroutine goes on here while its owner's object is inactive, unlike Unity,
                // which stops a script's coroutines when its object is deactivated.
                if (co.owner == null) {
                    End(co);
                } else if (Ready(co)) {
                    Advance(co);
                }
            }

            foreach (GameObject go in LiveObjects()) {
                if (!go.activeInHierarchy) {
                    continue;
                }
                foreach (Component c in go.components.ToArray()) {
                    if (c is AudioSource source && source.enabled) {
                        source.Advance(deltaTime);
                    }
                }
            }

            // OnGUI runs once a frame in this stub, unlike Unity, which may call it several times
            // a frame for its layout and repaint events.
            foreach (MonoBehaviour b in Running()) {
                if (b.started) {
                    Call(b, "OnGUI", null);
                }
            }

            foreach (KeyValuePair<Object, float> d in destroys.ToArray()) {
                if (d.Value <= Time.time) {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }

            if (pendingLevel != null) {
                string level = pendingLevel;
                pendingLevel = null;
                foreach (GameObject go in LiveObjects()) {
                    if (go.transform.parent == null && !go.held && !go.kept) {
                        DestroyNow(go);
                    }
                }
                Application.loadedLevelName = level;
                // No script gets OnLevelWasLoaded in this stub, unlike Unity; only the host's
                // callback runs.
                if (levelLoaded != null) {
                    levelLoaded(level);
                }
            }
        }

        /// <summary>Destroys every object and forgets the time, the level, the input and the screen.</summary>
        public static void Reset()
        {
            foreach (GameObject go in LiveObjects()) {
                DestroyNow(go);
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            exceptions.Clear();
            pendingLevel = null;
            levelLoaded = null;
            frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Application.loadedLevelName = string.Empty;
            Input.Reset();
            Screen.width = 720;
            Screen.height = 1280;
        }

        internal static void LoadLevel(string name)
        {
            pendingLevel = name;
        }

        internal static GameObject[] LiveObjects()
        {
            objects.RemoveAll(go => go.destroyed);
            return objects.ToArray();
        }

        static List<MonoBehaviour> Running()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in LiveObjects()) {
                if (!go.activeInHierarchy) {
                    continue;
                }
                foreach (Component c in go.components) {
                    if (c is MonoBehaviour b && b.enabled) {
                        list.Add(b);
                    }
                }
            }
            return list;
        }

        static bool IsRunning(MonoBehaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static Component Create(Type type, GameObject go)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = go;
            go.components.Add(c);
            return c;
        }

        // Wakes what has not woken yet in an object that just became active, and enables the rest.
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) {
                if (!c.awoken) {
                    c.Awaken();
                } else {
                    c.OnActivated();
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) {
                if (c.awoken) {
                    c.OnDeactivated();
                }
            }
            foreach (Transform child in go.transform.children.ToArray()) {
                if (child.gameObject.activeSelf) {
                    Deactivate(child.gameObject);
                }
            }
        }

        /// <summary>Calls a method of a script by name, private ones too; what it throws is logged.</summary>
        internal static object Call(Component target, string methodName, object arg)
        {
            MethodInfo method = Find(target.GetType(), methodName);
            if (method == null) {
                return null;
            }
            try {
                object[] args = method.GetParameters().Length == 0 ? null : new object[] { arg };
                return method.Invoke(target, args);
            } catch (TargetInvocationException e) {
                Report(e.InnerException);
                return null;
            }
        }

        static MethodInfo Find(Type type, string methodName)
        {
            string key = type.FullName + "." + methodName;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (m.Name == methodName && m.GetParameters().Length <= 1) {
                        found = m;
                        break;
                    }
                }
            }
            methods[key] = found;
            return found;
        }

        static void Report(Exception e)
        {
            exceptions.Add(e);
            Console.WriteLine("Exception: " + e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) {
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static bool Ready(Coroutine co)
        {
            object wait = co.waitFor;
            if (wait is WaitForSeconds) {
                return Time.time >= co.resumeTime;
            }
            if (wait is Coroutine inner) {
                return inner.done;
            }
            if (wait is WWW www) {
                return www.isDone;
            }
            // Any other yield, WaitForEndOfFrame included, resumes on the next frame in this stub,
            // unlike Unity, which resumes WaitForEndOfFrame at the end of the same frame.
            return frameCount > co.yieldFrame;
        }

        // Runs the coroutine to its next yield.
        static void Advance(Coroutine co)
        {
            try {
                if (!co.routine.MoveNext()) {
                    End(co);
                    return;
                }
            } catch (Exception e) {
                Report(e);
                End(co);
                return;
            }
            co.waitFor = co.routine.Current;
            co.yieldFrame = frameCount;
            if (co.waitFor is WaitForSeconds wait) {
                co.resumeTime = Time.time + wait.seconds;
            }
        }

        static void End(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null) {
                destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy is called on the destroyed scripts in this stub, unlike Unity.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) {
                return;
            }
            if (obj is GameObject go) {
                foreach (Transform child in go.transform.children.ToArray()) {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components) {
                    c.destroyed = true;
                }
                go.transform.destroyed = true;
                Transform parent = go.transform.parent;
                if (parent != null) {
                    parent.children.Remove(go.transform);
                }
            } else if (obj is Component c && !(obj is Transform)) {
                c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        internal static void Keep(Object target)
        {
            if (target == null) {
                return;
            }
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) {
                // A child is kept here by marking its root, unlike Unity, which only keeps root
                // objects across a level load and warns for others.
                while (go.transform.parent != null) {
                    go = go.transform.parent.gameObject;
                }
                go.kept = true;
            }
        }

        // Copies an object with its children and its components' serialized fields into the level, active.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject;
            // Only a GameObject can be cloned in this stub; Unity also takes a component and gives
            // back its copy.
            if (source == null) {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            copy.transform.position = source.transform.position;
            foreach (KeyValuePair<Component, Component> pair in pairs) {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (copy.activeInHierarchy) {
                Activate(copy);
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name);
            copy.SetActiveQuietly(parent == null || source.activeSelf);
            if (parent != null) {
                copy.transform.parent = parent;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components) {
                Component cc = Create(c.GetType(), copy);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children) {
                CopyTree(child.gameObject, copy.transform, map, pairs);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) {
                ((Behaviour)to).isEnabled = b.isEnabled;
            }
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component) && t != null; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    bool serialized = (f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute), false)) || f.IsDefined(typeof(SerializeField), false);
                    if (serialized && !f.IsInitOnly) {
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                    }
                }
            }
        }

        // References into the copied tree point at the copies; arrays and lists are copied.
        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (value is Array array) {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) {
                    copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType) {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Other values, instances of serializable classes included, are shared with the source
            // here, unlike Unity, which copies serializable class fields into the clone.
            return value;
        }
    }
}
