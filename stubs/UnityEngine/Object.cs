// Stand-in for Unity's object model (Object, GameObject, Component, Behaviour, MonoBehaviour, Transform): nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceID;

        readonly int instanceID = ++nextInstanceID;
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceID;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other != null && !(other is Object)) {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceID;
        }

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.Destroy(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.Keep(target);
        }

        public static Object Instantiate(Object original)
        {
            return Engine.Clone(original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Engine.Clone(original);
            Transform t = ((GameObject)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.LiveObjects()) {
                if (!go.activeInHierarchy) {
                    continue;
                }
                foreach (Component c in go.components) {
                    if (type.IsInstanceOfType(c)) {
                        return c;
                    }
                }
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool held;
        internal bool kept;
        bool active = true;
        readonly Transform ownTransform;

        public GameObject(string name)
        {
            this.name = name;
            ownTransform = new Transform();
            ownTransform.gameObject = this;
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        // Held objects (prefabs) are outside the level and never active in it.
        public bool activeInHierarchy
        {
            get {
                Transform parent = ownTransform.parent;
                if (parent == null) {
                    return active && !held;
                }
                return active && parent.gameObject.activeInHierarchy;
            }
        }

        internal void SetActiveQuietly(bool value)
        {
            active = value;
        }

        public void SetActive(bool value)
        {
            if (active == value) {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) {
                Engine.Activate(this);
            } else if (was && !activeInHierarchy) {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component c = Engine.Create(type, this);
            if (activeInHierarchy) {
                c.Awaken();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) {
                if (c is T found) {
                    return found;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in components) {
                if (c is T t) {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        /// <summary>Calls the method on each script of the object that has it, private ones too; an inactive object gets nothing.</summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) {
                return;
            }
            foreach (Component c in components.ToArray()) {
                if (c is MonoBehaviour && !c.destroyed) {
                    Engine.Call(c, methodName, value);
                }
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.LiveObjects()) {
                if (go.name == name && go.activeInHierarchy) {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Awaken()
        {
            awoken = true;
        }

        internal virtual void OnActivated()
        {
        }

        internal virtual void OnDeactivated()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set {
                if (isEnabled == value) {
                    return;
                }
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy) {
                    if (value) {
                        WhenEnabled();
                    } else {
                        WhenDisabled();
                    }
                }
            }
        }

        internal override void Awaken()
        {
            awoken = true;
            if (isEnabled) {
                WhenEnabled();
            }
        }

        internal override void OnActivated()
        {
            if (isEnabled) {
                WhenEnabled();
            }
        }

        internal override void OnDeactivated()
        {
            if (isEnabled) {
                WhenDisabled();
            }
        }

        internal virtual void WhenEnabled()
        {
        }

        internal virtual void WhenDisabled()
        {
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Awaken()
        {
            awoken = true;
            Engine.Call(this, "Awake", null);
            if (isEnabled && !destroyed) {
                WhenEnabled();
            }
        }

        internal override void WhenEnabled()
        {
            Engine.Call(this, "OnEnable", null);
        }

        internal override void WhenDisabled()
        {
            Engine.Call(this, "OnDisable", null);
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine);
        }

        // Finds the method by name, private ones too, as Unity does.
        public Coroutine StartCoroutine(string methodName)
        {
            return Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, null));
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; } = Quaternion.identity;

        // The parent's position plus the local position; scale and rotation of parents are not applied.
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        // Setting the parent keeps the world position.
        public Transform parent
        {
            get { return parentTransform; }
            set {
                Vector3 world = position;
                bool was = gameObject.activeInHierarchy;
                if (parentTransform != null) {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null) {
                    value.children.Add(this);
                }
                // Only the world position is restored after reparenting, and localRotation is left
                // as it was. Under a rotated parent the world rotation therefore changes, unlike
                // Unity, whose parent setter keeps world rotation and scale as well.
                position = world;
                if (!was && gameObject.activeInHierarchy) {
                    Engine.Activate(gameObject);
                } else if (was && !gameObject.activeInHierarchy) {
                    Engine.Deactivate(gameObject);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        // Direct children only, active or not.
        public Transform FindChild(string name)
        {
            // A name containing '/' is matched literally against one direct child, unlike Unity,
            // whose Find walks such a name as a path through descendants.
            foreach (Transform child in children) {
                if (child.name == name) {
                    return child;
                }
            }
            return null;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            // Only the world position is subtracted, so this transform's rotation and scale are
            // ignored, unlike Unity, which applies the full inverse transform.
            return point - position;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get {
                Matrix4x4 m = Matrix4x4.identity;
                // The matrix is built from world position and world rotation but only this
                // transform's localScale, so parents' scale is left out, unlike Unity, where it is
                // included.
                m.SetTRS(position, rotation, localScale);
                return m;
            }
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute
    {
        /// <summary>
        /// The menu name is dropped, unlike Unity, which keeps it in the attribute's componentMenu
        /// property.
        /// </summary>
        public AddComponentMenu(string menuName)
        {
        }
    }
}
