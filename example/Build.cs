using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// What a scene file would hold, made by hand: objects are made inactive, their components and
    /// saved fields set, and only then switched on in the order they were made, as a loaded scene
    /// wakes its objects.
    /// </summary>
    public static class Build
    {
        private static readonly List<KeyValuePair<GameObject, bool>> pending = new List<KeyValuePair<GameObject, bool>>();

        public static GameObject Node(string name, Transform parent = null, bool active = true, float x = 0, float y = 0)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = new Vector3(x, y, 0);
            pending.Add(new KeyValuePair<GameObject, bool>(go, active));
            return go;
        }

        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            var c = go.AddComponent<T>();
            for (int i = 0; i < fields.Length; i += 2) EngineHost.Set(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        public static T Child<T>(string name, Transform parent, bool active = true, params object[] fields) where T : Component
        {
            return Add<T>(Node(name, parent, active), fields);
        }

        public static TextMeshPro Text(string name, Transform parent) { return Child<TextMeshPro>(name, parent); }

        public static TextMesh Mesh(string name, Transform parent) { return Child<TextMesh>(name, parent); }

        public static SpriteRenderer Sprite(string name, Transform parent) { return Child<SpriteRenderer>(name, parent); }

        public static Sprite Art(string name) { return new Sprite { name = name }; }

        public static T[] Many<T>(int count, System.Func<int, T> make)
        {
            var items = new T[count];
            for (int i = 0; i < count; i++) items[i] = make(i);
            return items;
        }

        /// <summary>
        /// Switches the objects made since the last call on, as their scene says.
        /// </summary>
        public static void Finish()
        {
            var made = pending.ToArray();
            pending.Clear();
            foreach (var entry in made)
            {
                if (entry.Value && entry.Key != null) entry.Key.SetActive(true);
            }
        }
    }
}
