// Stand-in for the Unity player's loop. Host-facing members (used by the host program only):
//   RegisterScene(name, build)  the builder Application.LoadLevel(name) runs; objects it makes wake up after it returns
//   Prefab(go[, path])          takes an object tree out of the scene (nothing runs on it); with a path, Resources.Load finds it
//   Frame(step)                 runs one frame: Start, Update, coroutines, LateUpdate, end of frame, then a pending level load
//   PressKey(key), HoldAxis(axis, value)   the user's input (Input.GetKeyDown for the next frame, Input.GetAxis from now)
//   quitRequested               set by Application.Quit (the host may clear it)
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Frame scales the step by timeScale and runs Start, Update, due coroutines, LateUpdate and
    /// end-of-frame coroutines over the behaviours in creation order; it sends no FixedUpdate,
    /// OnGUI or physics message, unlike Unity's player loop. Script state changes pass through
    /// Sync, which returns at once while deferred is above zero, so a scene builder or Instantiate
    /// holds back Awake and OnEnable until it finishes. A pending level marks every scene object
    /// destroyed and drops all coroutines before its builder runs. Prefab objects leave
    /// sceneObjects and behaviours, so Frame and Sync skip them.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
        internal static int deferred;
        internal static string pendingLevel;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        public static bool quitRequested;

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        internal static bool HasScene(string name)
        {
            return scenes.ContainsKey(name);
        }

        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            sceneObjects.Remove(go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour)
                {
                    behaviours.Remove((MonoBehaviour)c);
                }
            }
            foreach (Transform child in go.transform.children)
            {
                Prefab(child.gameObject);
            }
            return go;
        }

        public static GameObject Prefab(GameObject go, string path)
        {
            resources[path] = Prefab(go);
            return go;
        }

        public static void PressKey(KeyCode key)
        {
            Input.pressed.Add(key);
        }

        public static void HoldAxis(string axis, float value)
        {
            Input.axes[axis] = value;
        }

        public static void Frame(float step)
        {
            Time.frameCount++;
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.down.Clear();
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();

            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.live && !mb.started && !mb.destroyed)
                {
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
            CallAll("Update");
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            Input.down.Clear();

            if (pendingLevel != null)
            {
                LoadPendingLevel();
            }
            behaviours.RemoveAll(IsDestroyed);
            sceneObjects.RemoveAll(IsDestroyed);
        }

        static bool IsDestroyed(Object o)
        {
            return o.destroyed;
        }

        static void LoadPendingLevel()
        {
            string name = pendingLevel;
            pendingLevel = null;
            foreach (GameObject go in sceneObjects.ToArray())
            {
                go.MarkDestroyed();
            }
            coroutines.Clear();
            Application.loadedLevelName = name;
            deferred++;
            try
            {
                scenes[name]();
            }
            finally
            {
                deferred--;
            }
            Sync();
        }

        // Brings every script in line with its object's state, in creation order:
        // Awake when its object is first active, OnEnable/OnDisable as it becomes live or not,
        // and its coroutines stopped when its object is deactivated.
        internal static void Sync()
        {
            if (deferred > 0)
            {
                return;
            }
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.destroyed || !mb.gameObject.inScene)
                {
                    continue;
                }
                if (!mb.awakened && mb.gameObject.activeInHierarchy)
                {
                    mb.awakened = true;
                    Call(mb, "Awake");
                }
                bool active = mb.gameObject.activeInHierarchy;
                bool live = active && mb.awakened && mb.enabled && !mb.destroyed;
                if (live && !mb.live)
                {
                    mb.live = true;
                    Call(mb, "OnEnable");
                }
                else if (!live && mb.live)
                {
                    mb.live = false;
                    Call(mb, "OnDisable");
                }
                if (!active)
                {
                    StopCoroutines(mb, null);
                }
            }
        }

        static void CallAll(string message)
        {
            for (int i = 0, count = behaviours.Count; i < count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.live && mb.started && !mb.destroyed)
                {
                    Call(mb, message);
                }
            }
        }

        static void Call(MonoBehaviour mb, string message)
        {
            MethodInfo method = FindMethod(mb.GetType(), message);
            if (method != null)
            {
                Invoke(mb, method, null);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            Dictionary<string, MethodInfo> known;
            if (!methods.TryGetValue(type, out known))
            {
                known = new Dictionary<string, MethodInfo>();
                methods[type] = known;
            }
            MethodInfo method;
            if (!known.TryGetValue(name, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1)
                        {
                            method = m;
                            break;
                        }
                    }
                }
                known[name] = method;
            }
            return method;
        }

        // Calls a message method as Unity does: a value is passed on when the method takes one,
        // an IEnumerator result runs as a coroutine, and an exception is logged, not thrown.
        internal static void Invoke(MonoBehaviour mb, MethodInfo method, object value)
        {
            ParameterInfo[] parameters = method.GetParameters();
            object[] args = parameters.Length == 0 ? null : new object[] { Convert(value, parameters[0].ParameterType) };
            try
            {
                IEnumerator routine = method.Invoke(mb, args) as IEnumerator;
                if (routine != null)
                {
                    StartCoroutine(mb, routine, method.Name);
                }
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value == null && type.IsValueType ? Activator.CreateInstance(type) : value;
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value.ToString());
            }
            return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.name = name;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", owner.name));
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner && (name == null || c.name == name))
                {
                    c.done = true;
                }
            }
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    c.done = true;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                c.done = true;
            }
            if (!c.done)
            {
                c.waitingFor = c.routine.Current;
                c.yieldFrame = Time.frameCount;
                WaitForSeconds wait = c.waitingFor as WaitForSeconds;
                c.resumeTime = wait != null ? Time.time + wait.seconds : Time.time;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done || c.owner.destroyed)
                {
                    continue;
                }
                bool atEndOfFrame = c.waitingFor is WaitForEndOfFrame;
                if (endOfFrame ? atEndOfFrame : (!atEndOfFrame && IsReady(c)))
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(IsDone);
        }

        static bool IsReady(Coroutine c)
        {
            if (Time.frameCount <= c.yieldFrame)
            {
                return false;
            }
            Coroutine other = c.waitingFor as Coroutine;
            if (other != null)
            {
                return other.done;
            }
            return Time.time >= c.resumeTime;
        }

        static bool IsDone(Coroutine c)
        {
            return c.done;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }
}
