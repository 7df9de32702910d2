// Stand-in for the Unity engine's services: Time, Input, Application, QualitySettings, Debug,
// Gizmos, GUILayout, PlayerPrefs, ScriptableObject, Resources and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }

        static float scale = 1;

        public static float timeScale
        {
            get { return scale; }
            set { scale = Math.Max(0, value); }
        }
    }

    public enum KeyCode { None, Escape }

    /// <summary>Input as the host sets it (EngineHost): axes, the mouse button and position, keys.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static bool mouseHeld, mouseWasHeld;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0; }

        /// <summary>
        /// Only button 0 is read, so any other button gives false here, unlike Unity, which also
        /// reports the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }

        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseWasHeld; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseWasHeld; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Draws nothing: there is no editor view.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    /// <summary>Immediate-mode GUI: text typed and buttons clicked come from the host (EngineHost).</summary>
    public static class GUILayout
    {
        internal static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        internal static readonly HashSet<string> clicked = new HashSet<string>();

        public static void Space(float pixels) { }

        public static void Label(string text) { }

        /// <summary>
        /// Takes a label first and returns, once, text the host queued under that label, otherwise
        /// the text passed in. Unity's GUILayout.TextField takes no label and returns the user's
        /// edit.
        /// </summary>
        public static string TextField(string label, string text)
        {
            if (typed.TryGetValue(label, out var value)) { typed.Remove(label); return value; }
            return text;
        }

        public static bool Button(string text) { return clicked.Remove(text); }
    }

    /// <summary>Kept in memory for the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }

        public static void SetInt(string key, int value) { values[key] = value; }

        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

        public static void SetString(string key, string value) { values[key] = value; }
    }

    public class ScriptableObject : Object { }

    public static class Resources
    {
        /// <summary>A ScriptableObject from Resources/&lt;path&gt;.json beside the program, its serialized fields
        /// filled from the JSON; null where no file exists.</summary>
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            // Only ScriptableObject types are read, from JSON, and any other type gives null;
            // Unity loads prefabs, textures and other assets from Resources as well.
            if (!File.Exists(file) || !typeof(ScriptableObject).IsAssignableFrom(typeof(T))) return null;
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                var asset = (T)Activator.CreateInstance(typeof(T), true);
                Fill(asset, doc.RootElement);
                asset.name = Path.GetFileName(path);
                return asset;
            }
        }

        static Object Placeholder(Type type, string path)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = Path.GetFileName(path);
            return o;
        }

        static void Fill(object target, JsonElement json)
        {
            for (var t = target.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (Cloner.Serialized(f) && json.TryGetProperty(f.Name, out var value)) f.SetValue(target, Read(value, f.FieldType));
        }

        static object Read(JsonElement json, Type type)
        {
            if (json.ValueKind == JsonValueKind.Null) return null;
            if (type == typeof(string)) return json.GetString();
            if (type == typeof(bool)) return json.GetBoolean();
            if (type.IsEnum) return json.ValueKind == JsonValueKind.String ? Enum.Parse(type, json.GetString()) : Enum.ToObject(type, json.GetInt32());
            if (type.IsPrimitive) return Convert.ChangeType(json.GetDouble(), type);
            // A referenced asset becomes a fresh instance of its type with only its name set, not
            // the asset Unity would load.
            if (typeof(Object).IsAssignableFrom(type)) return Placeholder(type, json.GetString());
            if (type.IsArray)
            {
                var array = Array.CreateInstance(type.GetElementType(), json.GetArrayLength());
                int i = 0;
                foreach (var item in json.EnumerateArray()) array.SetValue(Read(item, type.GetElementType()), i++);
                return array;
            }
            if (typeof(IList).IsAssignableFrom(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in json.EnumerateArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            var obj = Activator.CreateInstance(type, true);
            foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (Cloner.Serialized(f) && json.TryGetProperty(f.Name, out var value)) f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName; }
    public class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
