// Stand-in for the Unity engine (UnityEngine): components and assets that only keep state (sound,
// rendering, particles, colliders), textures with a blank image, the Animator with its states and
// animation events, ScriptableObject, and the Java bridge of Android (no Java here: calls answer
// with the default of their type).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AudioClip : Object { }
    public class AudioSource : Behaviour
    {
        /// <summary>The clips played so far, the last one last.</summary>
        public readonly List<AudioClip> Played = new List<AudioClip>();
        /// <summary>
        /// Only records the clip; no sound is played.
        /// </summary>
        public void PlayOneShot(AudioClip clip) { Played.Add(clip); }
    }

    public class Font : Object { }
    public class Shader : Object
    {
    }
    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    /// <summary>A blank image of its size; EncodeToPNG returns a valid PNG of it.</summary>
    public class Texture2D : Texture
    {
        private readonly TextureFormat m_Format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height; m_Format = format;
        }
        /// <summary>
        /// Both do nothing: pixels are not stored, so nothing read here reaches EncodeToPNG.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            // Every pixel is written as zero bytes, and any format but RGB24, Alpha8 included,
            // comes out as four-channel RGBA; Unity encodes the texture's actual pixels.
            int channels = m_Format == TextureFormat.RGB24 ? 3 : 4;
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                raw.Write(new byte[width * channels], 0, width * channels);
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new List<byte>();
            header.AddRange(BigEndian(width)); header.AddRange(BigEndian(height));
            header.AddRange(new byte[] { 8, (byte)(channels == 3 ? 2 : 6), 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
        private static void Chunk(Stream s, string type, byte[] data)
        {
            s.Write(BigEndian(data.Length), 0, 4);
            var body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            s.Write(BigEndian((int)~crc), 0, 4);
        }
    }

    public class Material : Object
    {
        public Texture mainTexture;
        public int renderQueue = 3000;
        public Shader shader;
        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        private Material m_Material;
        public bool enabled = true;
        /// <summary>As in Unity, reading it gives the renderer its own material instance.</summary>
        public Material material
        {
            // The first read makes a blank material with no shader; Unity copies the renderer's
            // shared material.
            get { return m_Material ?? (m_Material = new Material((Shader)null)); }
            set { m_Material = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public float startWidth, endWidth;
        public Color startColor, endColor;
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
        public int particleCount;
        public void ClearParticles() { particleCount = 0; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size;
        /// <summary>
        /// Rotation is ignored, so a rotated box keeps its unrotated size; Unity's world-space
        /// bounds grow to enclose the rotated box.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(transform.lossyScale, size)); } }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// Always false here.
        /// </summary>
        public bool isPlaying { get { return false; } }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public float length;
        public int nameHash;
    }

    /// <summary>
    /// States registered by the start with their length and animation events (a method at a time).
    /// Play runs a state; time advances in Update and each event is sent to the GameObject with
    /// SendMessage, as Unity does with animation events.
    /// </summary>
    public class Animator : Behaviour
    {
        private class State { public float Length; public List<KeyValuePair<float, string>> Events; }
        private readonly Dictionary<string, State> m_States = new Dictionary<string, State>();
        private string m_Current;
        private float m_Time;

        public void AddState(string name, float length, params KeyValuePair<float, string>[] events)
        {
            m_States[name] = new State { Length = length, Events = events.ToList() };
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (!m_States.ContainsKey(stateName)) { Debug.LogWarning("Animator has no state " + stateName); return; }
            m_Current = stateName;
            m_Time = normalizedTime * m_States[stateName].Length;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
        {
            State s;
            if (m_Current == null || !m_States.TryGetValue(m_Current, out s)) return new AnimatorStateInfo();
            // nameHash is string.GetHashCode, not Animator.StringToHash, so it does not match
            // hashes made the Unity way and can differ between runs.
            return new AnimatorStateInfo { normalizedTime = s.Length <= 0 ? 1f : m_Time / s.Length, length = s.Length, nameHash = m_Current.GetHashCode() };
        }

        private void Update()
        {
            State s;
            if (m_Current == null || !m_States.TryGetValue(m_Current, out s)) return;
            float before = m_Time;
            m_Time += Time.deltaTime;
            // m_Time never wraps, so each event fires once per Play; Unity fires a looping state's
            // events on every cycle.
            foreach (var e in s.Events)
                if ((e.Key > before || (before == 0 && e.Key == 0)) && e.Key <= m_Time)
                    gameObject.SendMessage(e.Value, SendMessageOptions.DontRequireReceiver);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only constructs the object; Unity also calls Awake and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    /// <summary>There is no Java here: a call does nothing and answers the default of its type.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string m_ClassName;
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }
        public void Call(string methodName, params object[] args) { Debug.Log("[java] " + m_ClassName + "." + methodName); }
        public ReturnType Call<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(); }
        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return Answer<ReturnType>(); }
        public FieldType Get<FieldType>(string fieldName) { return Answer<FieldType>(); }
        public FieldType GetStatic<FieldType>(string fieldName) { return Answer<FieldType>(); }
        private T Answer<T>()
        {
            // Such a result carries the caller's class name, not the class of the object Java
            // would return.
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName);
            return default(T);
        }
        public void Dispose() { }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
