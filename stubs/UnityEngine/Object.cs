// Stand-in for UnityEngine.Object, GameObject and Component: the object model the scripts use
// (names, destroyed objects that compare to null, components found by type, Instantiate of a
// whole tree with its inner references pointed at the clone's own parts, SendMessage).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Instantiate copies the instance fields declared by component classes, private and
    /// non-serialized ones too, skipping only delegates; references to engine objects inside the
    /// tree, including arrays and lists of them, are pointed at the clone's parts, while other
    /// reference fields stay shared with the original, unlike Unity, which copies only serialized
    /// fields and deep-copies their data. The root clone is always set active, where Unity keeps
    /// the original's active state. Objects marked destroyed by a level load get no OnDisable or
    /// OnDestroy call, and tag takes any string, where Unity rejects tags that are not defined.
    /// </summary>
    public class Object
    {
        string objectName = string.Empty;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in EngineHost.sceneObjects.ToArray())
            {
                if (go.activeInHierarchy)
                {
                    found.AddRange(go.GetComponents<T>());
                }
            }
            return found.ToArray();
        }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            EngineHost.deferred++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, map);
                foreach (KeyValuePair<Object, Object> pair in map)
                {
                    if (pair.Key is Component)
                    {
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                    }
                }
                clone.name = source.name + "(Clone)";
                clone.SetActive(true);
                if (place)
                {
                    clone.transform.position = position;
                    clone.transform.rotation = rotation;
                }
            }
            finally
            {
                EngineHost.deferred--;
            }
            EngineHost.Sync();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActive(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            foreach (Component c in source.components)
            {
                map[c] = c is Transform ? clone.AddComponent(c.GetType()) : clone.AddRaw(c.GetType());
            }
            Transform t = clone.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            foreach (Transform child in source.transform.children)
            {
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            }
            return clone;
        }

        static void CopyFields(Component source, Component target, Dictionary<Object, Object> map)
        {
            if (source is Behaviour)
            {
                ((Behaviour)target).enabled = ((Behaviour)source).enabled;
            }
            for (Type type = source.GetType(); !IsEngineBase(type); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Delegate).IsAssignableFrom(field.FieldType))
                    {
                        field.SetValue(target, Remap(field.GetValue(source), map));
                    }
                }
            }
        }

        static bool IsEngineBase(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) || typeof(Transform).IsAssignableFrom(type);
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object obj = value as Object;
            if (!ReferenceEquals(obj, null))
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            Array array = value as Array;
            if (array != null && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = value as IList;
            if (list != null && !(value is Array) && value.GetType().IsGenericType && typeof(Object).IsAssignableFrom(value.GetType().GetGenericArguments()[0]))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        bool active = true;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") {}

        public GameObject(string name)
        {
            this.name = name;
            Transform t = new Transform();
            t.gameObject = this;
            components.Add(t);
            transform = t;
            EngineHost.sceneObjects.Add(this);
        }

        public Transform transform { get; internal set; }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool inScene { get { return !isPrefab && !destroyed; } }

        public void SetActive(bool value)
        {
            if (active != value)
            {
                active = value;
                EngineHost.Sync();
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (c is T)
                {
                    found.Add((T)c);
                }
            }
            return found.ToArray();
        }

        // Searches this object and its active children, as Unity 4 does.
        public T GetComponentInChildren<T>() where T : Component
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
            {
                if (found != null)
                {
                    break;
                }
                if (child.gameObject.activeInHierarchy)
                {
                    found = child.gameObject.GetComponentInChildren<T>();
                }
            }
            return found;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponentAttribute require in type.GetCustomAttributes(typeof(RequireComponentAttribute), true))
            {
                if (GetComponent(require.m_Type0) == null)
                {
                    AddComponent(require.m_Type0);
                }
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return ReplaceTransform(type);
            }
            return AddRaw(type);
        }

        internal Component AddRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                EngineHost.behaviours.Add(mb);
                EngineHost.Sync();
            }
            return c;
        }

        // A UI object's Transform becomes a RectTransform, keeping its place in the hierarchy.
        Component ReplaceTransform(Type type)
        {
            Transform old = transform;
            if (old.GetType() == type)
            {
                return old;
            }
            Transform t = (Transform)Activator.CreateInstance(type);
            t.gameObject = this;
            t.localPosition = old.localPosition;
            t.localRotation = old.localRotation;
            t.localScale = old.localScale;
            t.parentTransform = old.parentTransform;
            if (old.parentTransform != null)
            {
                List<Transform> siblings = old.parentTransform.children;
                siblings[siblings.IndexOf(old)] = t;
            }
            t.children.AddRange(old.children);
            foreach (Transform child in t.children)
            {
                child.parentTransform = t;
            }
            components[components.IndexOf(old)] = t;
            transform = t;
            return t;
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null);
        }

        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                MethodInfo method = mb != null ? EngineHost.FindMethod(mb.GetType(), methodName) : null;
                if (method != null)
                {
                    received = true;
                    EngineHost.Invoke(mb, method, value);
                }
            }
            if (!received)
            {
                Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
            }
        }

        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineHost.sceneObjects)
            {
                if (go.name == name && go.inScene && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.MarkDestroyed();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (this is MonoBehaviour)
                    {
                        EngineHost.Sync();
                    }
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool live;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = EngineHost.FindMethod(GetType(), methodName);
            ParameterInfo[] parameters = method.GetParameters();
            IEnumerator routine = (IEnumerator)method.Invoke(this, parameters.Length == 0 ? null : new object[] { value });
            return EngineHost.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName)
        {
            EngineHost.StopCoroutines(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
            EngineHost.Sync();
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 scale = lossyScale;
            Vector3 p = Quaternion.Inverse(rotation) * (point - position);
            return new Vector3(scale.x != 0 ? p.x / scale.x : 0, scale.y != 0 ? p.y / scale.y : 0, scale.z != 0 ? p.z / scale.z : 0);
        }

        public int childCount { get { return children.Count; } }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
    }
}
