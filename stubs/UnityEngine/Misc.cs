// Stand-in for Unity (not the engine): time, input set by the start, logging, paths and the Inspector's attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get; internal set; }
        internal static void Reset()
        {
            timeScale = 1;
            deltaTime = time = timeSinceLevelLoad = 0;
        }
        internal static void Advance(float frame)
        {
            deltaTime = frame * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }
    }

    public enum KeyCode { A, S, X, Z, Escape }

    public struct Touch
    {
        public int fingerId;
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity;
    }

    // the pointer, the left button and keys, as the start sets them; each change is seen on the next frame
    public static class Input
    {
        static bool button, buttonWas, nextButton;
        static readonly HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition { get; private set; }
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static int touchCount { get { return 0; } }
        public static Touch GetTouch(int index) { throw new ArgumentException("no touches: the start has a mouse only"); }

        public static void SetMouse(Vector3 screenPosition) { mousePosition = screenPosition; }
        public static void SetButton(bool down) { nextButton = down; }
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }
        internal static void Reset()
        {
            button = buttonWas = nextButton = false;
            keys.Clear();
            nextKeys.Clear();
            mousePosition = Vector3.zero;
        }
        internal static void NextFrame()
        {
            buttonWas = button;
            button = nextButton;
            keys.Clear();
            keys.UnionWith(nextKeys);
            nextKeys.Clear();
        }

        /// <summary>
        /// Only button 0 ever reports pressed in this stub. Unity also answers for buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButton(int b) { return b == 0 && button; }
        public static bool GetMouseButtonDown(int b) { return b == 0 && button && !buttonWas; }
        public static bool GetMouseButtonUp(int b) { return b == 0 && !button && buttonWas; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { Console.Error.WriteLine("warning: " + message); }
        public static void LogError(object message) { Console.Error.WriteLine("error: " + message); }
    }

    public static class Application
    {
        /// <summary>
        /// Unity gives a writable folder for each application here; this stub uses the working
        /// directory.
        /// </summary>
        public static string persistentDataPath = ".";
    }

    // nothing is stored: every key answers its default
    public static class PlayerPrefs
    {
        public static string GetString(string key, string defaultValue = "") { return defaultValue; }
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// The three draw calls have empty bodies in this stub, whereas Unity draws the shapes in
        /// the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }
    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height = 8) { }
    }
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}
