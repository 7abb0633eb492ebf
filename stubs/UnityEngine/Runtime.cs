// Stand-in for Unity's runtime statics: Time, Input, Application, Resources, Screen, Debug,
// LayerMask and the attributes the scripts carry. Input and Time are fed by EngineHost.Frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;

        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get { return scale; }
            set { scale = value; }
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        P = 112
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool simulateMouseWithTouches;

        // No touch screen here: the host's axis stands for the screen halves.
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }
    }

    public static class Application
    {
        static string levelName = string.Empty;

        public static string loadedLevelName
        {
            get { return levelName; }
            internal set { levelName = value; }
        }

        // The level is loaded at the end of the frame.
        public static void LoadLevel(string name)
        {
            if (!EngineHost.HasScene(name))
            {
                Debug.LogError(string.Format("Level '{0}' couldn't be loaded because it has not been added to the build settings.", name));
                return;
            }
            EngineHost.pendingLevel = name;
        }

        /// <summary>
        /// Only writes the address to standard output with a [url] prefix, where Unity would open
        /// it; tests look for that printed line.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("[url] opened " + url);
        }

        /// <summary>
        /// Logs and raises EngineHost.quitRequested but keeps running, unlike Unity's player, which
        /// exits.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[application] quit");
            EngineHost.quitRequested = true;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            GameObject prefab;
            return EngineHost.resources.TryGetValue(path, out prefab) ? prefab : null;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height are fixed at 1280 by 720 in this stub, whereas Unity reports the real
        /// size of the game window or device screen.
        /// </summary>
        public static int width
        {
            get { return 1280; }
        }

        public static int height
        {
            get { return 720; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine("Exception: " + exception);
        }
    }

    public struct LayerMask
    {
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Terrain" };

        public static int NameToLayer(string layerName)
        {
            return Array.IndexOf(names, layerName);
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        public Type m_Type0;

        public RequireComponentAttribute(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenuAttribute : Attribute
    {
        public AddComponentMenuAttribute(string menuName)
        {
        }
    }
}
