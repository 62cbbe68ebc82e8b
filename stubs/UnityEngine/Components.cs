// A stand-in for the Unity engine: camera, holders that only keep their values (no rendering),
// audio that prints what it plays, and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public float aspect { get { return (float)Screen.width / Screen.height; } }

        /// <summary>For an orthographic view: (0,0) is the bottom-left corner, (1,1) the top-right.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var c = transform.position;
            float h = orthographicSize, w = h * aspect;
            // Ignores the camera's rotation and always treats the view as orthographic in this
            // stub, unlike Unity, which also handles rotated and perspective cameras.
            return new Vector3((position.x - c.x + w) / (2 * w), (position.y - c.y + h) / (2 * h), position.z - c.z);
        }
    }

    /// <summary>A blank placeholder with a name and a size.</summary>
    public class Sprite : Object
    {
        private readonly Vector2 size;

        public Sprite(string name, Vector2 size)
        {
            this.name = name;
            this.size = size;
        }

        public Bounds bounds { get { return new Bounds(Vector3.zero, size); } }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public int sortingOrder;

        public Bounds bounds
        {
            get
            {
                var size = sprite == null ? Vector3.zero : sprite.bounds.size;
                var scale = transform.localScale;
                // Uses only localScale and ignores rotation in this stub, unlike Unity, whose
                // renderer bounds are a world-space box built from the full transform.
                return new Bounds(transform.position, new Vector3(size.x * scale.x, size.y * scale.y, 0));
            }
        }
    }

    public class Mesh : Object
    {
        private Vector3[] vertexList = new Vector3[0];

        /// <summary>Kept as a copy, as Unity does.</summary>
        public Vector3[] vertices { get { return (Vector3[])vertexList.Clone(); } set { vertexList = (Vector3[])value.Clone(); } }
        public int[] triangles { get; set; }
        public Vector3[] normals { get; set; }
        public Vector2[] uv { get; set; }
        public Vector2[] uv2 { get; set; }

        /// <summary>Nothing is drawn, so there are no bounds to keep.</summary>
        public void RecalculateBounds() { }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class LineRenderer : Behaviour
    {
        private Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] values) { Array.Copy(values, positions, Math.Min(values.Length, positions.Length)); }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class ParticleSystem : Component
    {
        private float rateOverDistance = 1;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Clear() { }

        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public float rateOverDistanceMultiplier
            {
                get { return system.rateOverDistance; }
                set { system.rateOverDistance = value; }
            }
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>The last trigger that was set.</summary>
        public string Trigger { get; private set; }

        public void SetTrigger(string name) { Trigger = name; }
    }

    public class WindZone : Component
    {
        public float windMain = 1;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing: prints "sound: clip" unless muted, and is playing for the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        private float playingUntil = -1;

        public AudioClip clip;
        public bool playOnAwake = true;
        public bool loop;
        public bool mute;
        public float volume = 1;

        public bool isPlaying { get { return enabledSent && (Time.unscaledTime < playingUntil || (loop && playingUntil >= 0)); } }

        public void Play() { play(clip); }
        public void PlayOneShot(AudioClip audioClip) { play(audioClip); }

        private void play(AudioClip audioClip)
        {
            if (audioClip == null)
                return;
            if (!mute)
                Console.WriteLine("sound: " + audioClip.name);
            playingUntil = Time.unscaledTime + audioClip.length;
        }

        private void OnEnable()
        {
            if (playOnAwake)
                Play();
        }

        private void OnDisable() { playingUntil = -1; }
    }

    /// <summary>Kept in a file, so a later start reads what an earlier one saved.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> values;
        private static string filePath = Path.Combine(AppContext.BaseDirectory, "playerprefs.txt");

        /// <summary>The file the values are kept in; by default beside the program.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; values = null; }
        }

        private static Dictionary<string, int> load()
        {
            if (values != null)
                return values;
            values = new Dictionary<string, int>();
            if (File.Exists(filePath))
            {
                foreach (var line in File.ReadAllLines(filePath))
                {
                    int split = line.LastIndexOf('=');
                    if (split > 0)
                        values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1), CultureInfo.InvariantCulture);
                }
            }
            return values;
        }

        public static bool HasKey(string key) { return load().ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { return load().TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetInt(string key, int value)
        {
            load()[key] = value;
            var lines = new List<string>();
            foreach (var pair in values)
                lines.Add(pair.Key + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
            // Writes the whole file on every SetInt in this stub, unlike Unity, which writes
            // preferences to disk on PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(filePath, lines);
        }
    }
}
