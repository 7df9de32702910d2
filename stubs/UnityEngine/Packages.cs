// Stand-in for the Unity engine's scene manager, UnityEvent, the UI Slider, TextMesh Pro's text
// and the networking namespace (imported by the game, nothing of it used).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    /// <summary>Scenes are not written: loading one destroys the current scene's objects but those
    /// kept by DontDestroyOnLoad, then raises sceneLoaded, through which the host builds it.</summary>
    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static string active = "", pending;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        /// <summary>Takes effect at the end of the frame, as in the engine.</summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }

        internal static void LoadPending()
        {
            if (pending == null) return;
            active = pending;
            pending = null;
            foreach (var go in Runtime.objects.ToList())
                if (go.transform.parent == null && !go.keptOnLoad) Runtime.DestroyNow(go);
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }

        internal static void Reset() { sceneLoaded = null; active = ""; pending = null; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>Listeners added in code, and persistent ones (a target and a method name) that the
    /// scene saves and Instantiate points at the copies.</summary>
    [System.Serializable]
    public class UnityEvent
    {
        [System.Serializable]
        internal class PersistentCall
        {
            public Object target;
            public string methodName;
        }

        [SerializeField] internal List<PersistentCall> persistentCalls = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var call in persistentCalls.ToArray())
                if (call.target != null) call.target.GetType().GetMethod(call.methodName, new System.Type[0]).Invoke(call.target, null);
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public class Slider : Behaviour
    {
        public float value;
    }
}

namespace UnityEngine.Networking
{
    /// <summary>Only so that the namespace exists: the game imports it and uses none of it.</summary>
    public static class Unused { }
}

namespace TMPro
{
    public class TextMeshPro : Component
    {
        public string text;
    }
}
