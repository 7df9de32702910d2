// Stand-in for the Unity engine's plain components and assets: renderers, materials, sprites,
// sounds, the animator, particles, cameras and text. They hold what is set on them; nothing is drawn
// or played.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public Material(string name) { this.name = name; }

        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetFloat(string property, float value) { floats[property] = value; }

        public float GetFloat(string property) { return floats.TryGetValue(property, out var v) ? v : 0; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class Renderer : Component
    {
        Material _material;

        public string sortingLayerName = "Default";
        public int sortingOrder;

        public Material material
        {
            get { return _material ?? (_material = new Material("Default")); }
            set { _material = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = Vector2.one;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] values)
        {
            System.Array.Copy(values, positions, System.Math.Min(values.Length, positions.Length));
        }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }

        public void Stop() { isPlaying = false; }
    }

    /// <summary>No clips run: it remembers the state played and the triggers and bools set.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>Stand-in readouts for the host: the state last played and every trigger set, in order.</summary>
        public string playedState;
        public readonly List<string> triggers = new List<string>();

        public void Play(string stateName) { playedState = stateName; }

        public void SetTrigger(string name) { triggers.Add(name); }

        public void SetBool(string name, bool value) { bools[name] = value; }

        public bool GetBool(string name) { return bools.TryGetValue(name, out var v) && v; }
    }

    /// <summary>No particles are drawn: the stream reaches startSpeed × startLifetime along the
    /// object's up, and each fixed step sends OnParticleCollision(other) to the object for every
    /// collider outside its own hierarchy that the stream crosses.</summary>
    public class ParticleSystem : Component
    {
        public float startLifetime = 5;
        public float startSpeed = 5;

        internal void Step()
        {
            if (!gameObject.activeInHierarchy) return;
            Vector2 from = transform.position, to = from + (Vector2)(transform.rotation * Vector3.up) * (startSpeed * startLifetime);
            foreach (var hit in Physics2D.LinecastAll(from, to))
                if (hit.transform.root != transform.root && hit.collider.Live(-1)) gameObject.SendMessage("OnParticleCollision", hit.collider.gameObject);
        }

        public MainModule main { get { return new MainModule(); } }

        public struct MainModule { }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float min, float max) { }
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 9.6f;
        public int pixelWidth = 1080, pixelHeight = 1920;

        /// <summary>Screen pixels (origin bottom left) to world units, for an orthographic camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            var p = transform.position;
            float halfH = orthographicSize, halfW = orthographicSize * pixelWidth / pixelHeight;
            return new Vector3(p.x + (screen.x / pixelWidth * 2 - 1) * halfW, p.y + (screen.y / pixelHeight * 2 - 1) * halfH, p.z + screen.z);
        }
    }
}
