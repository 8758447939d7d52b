// Stand-in for the Unity engine's cameras, renderers, art assets, animation and audio. Nothing is
// drawn: renderers, sprites, materials, line renderers and textures keep their values; Camera does
// the real projections; Animation and Animator keep what was played and set; audio keeps what played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{

    public class Camera : Behaviour
    {
        internal static readonly List<Camera> allCamerasList = new List<Camera>();
        /// <summary>
        /// A new camera starts orthographic here, while a camera added in Unity starts in
        /// perspective.
        /// </summary>
        [SerializeField] bool m_Orthographic = true;
        [SerializeField] float m_OrthographicSize = 5, m_FieldOfView = 60, m_Near = 0.3f, m_Far = 1000, m_Depth;
        [SerializeField] Rect m_Rect = new Rect(0, 0, 1, 1);
        [SerializeField] int m_CullingMask = -1;
        [SerializeField] Color m_Background = Color.black;
        public Camera() { allCamerasList.Add(this); }
        public static Camera main => allCamerasList.FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
        /// <summary>
        /// Always gives the main camera here; in Unity this is the camera now rendering, and it is
        /// null outside rendering callbacks.
        /// </summary>
        public static Camera current => main;
        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float depth { get => m_Depth; set => m_Depth = value; }
        public Rect rect { get => m_Rect; set => m_Rect = value; }
        public float aspect => pixelWidth / (float)pixelHeight;
        public int pixelWidth => (int)(Screen.width * m_Rect.width);
        public int pixelHeight => (int)(Screen.height * m_Rect.height);

        // view space: x right, y up, z forward (depth)
        Vector3 ToView(Vector3 world) => Quaternion.Inverse(transform.rotation) * (world - transform.position);
        Vector3 FromView(Vector3 v) => transform.position + transform.rotation * v;
        float HalfHeightAt(float z) => m_Orthographic ? m_OrthographicSize : z * (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);

        public Vector3 WorldToViewportPoint(Vector3 world)
        {
            Vector3 v = ToView(world);
            float hh = HalfHeightAt(v.z), hw = hh * aspect;
            if (!m_Orthographic && Math.Abs(v.z) < 1e-6f) return new Vector3(0.5f, 0.5f, v.z);
            return new Vector3(v.x / hw * 0.5f + 0.5f, v.y / hh * 0.5f + 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 vp)
        {
            float hh = HalfHeightAt(vp.z), hw = hh * aspect;
            return FromView(new Vector3((vp.x - 0.5f) * 2 * hw, (vp.y - 0.5f) * 2 * hh, vp.z));
        }
        public Vector3 WorldToScreenPoint(Vector3 world) { var v = WorldToViewportPoint(world); return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z); }
        public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
        public Ray ViewportPointToRay(Vector3 vp)
        {
            if (m_Orthographic) return new Ray(ViewportToWorldPoint(new Vector3(vp.x, vp.y, m_Near)), transform.forward);
            Vector3 far = ViewportToWorldPoint(new Vector3(vp.x, vp.y, 1));
            // The perspective ray starts at the camera position here, not on the near plane where
            // Unity starts it.
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 s) => ViewportPointToRay(ScreenToViewportPoint(s));
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>
        /// Both material and sharedMaterial hand back one shared instance here; in Unity, material
        /// gives the renderer its own copy.
        /// </summary>
        public Material material { get => m_Material ??= new Material((Shader)null); set => m_Material = value; }
        public Material sharedMaterial { get => material; set => m_Material = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public virtual Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX, m_FlipY;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public override Bounds bounds
        {
            get
            {
                Vector2 size = m_Sprite == null ? Vector2.zero : new Vector2(m_Sprite.rect.width / m_Sprite.pixelsPerUnit, m_Sprite.rect.height / m_Sprite.pixelsPerUnit);
                var s = transform.lossyScale;
                // The box is centred on the transform and ignores the sprite pivot and rotation,
                // unlike Unity's bounds of the placed sprite.
                return new Bounds(transform.position, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0));
            }
        }
    }
    public class MeshRenderer : Renderer { }
    public class MeshFilter : Component { }

    public class LineRenderer : Renderer
    {
        /// <summary>
        /// There are always two points: nothing here changes the count as Unity's positionCount
        /// does.
        /// </summary>
        [SerializeField] Vector3[] m_Positions = new Vector3[2];
        [SerializeField] float m_StartWidth = 1, m_EndWidth = 1;
        [SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;
        public void SetPosition(int i, Vector3 p) => m_Positions[i] = p;
        public Vector3 GetPosition(int i) => m_Positions[i];
    }

    public class Shader : Object
    {
        /// <summary>
        /// Gives a new shader for any name, where Unity gives null for a name it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }
    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Copies only the shader, color and main texture; floats set through SetFloat and the
        /// texture scale stay behind, whereas Unity copies every property.
        /// </summary>
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public void SetFloat(string n, float f) => props[n] = f;
        public float GetFloat(string n) => props.TryGetValue(n, out var v) ? (float)v : 0;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public TextureFormat format { get; private set; }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = Enumerable.Repeat(new Color(0, 0, 0, 0), Math.Max(0, width * height)).ToArray();
        }
        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        /// <summary>
        /// Does nothing: pixels that are set are read and encoded straight away, where Unity needs
        /// Apply to upload them to the GPU.
        /// </summary>
        public void Apply() { }
        /// <summary>Reads from the screen, which is blank here: the area becomes opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, Color.black);
        }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) => ReadPixels(source, destX, destY);
        public byte[] EncodeToPNG() => Png.Encode(width, height, pixels);
    }

    // A real PNG (RGBA, 8 bit, zlib), written here.
    internal static class Png
    {
        static readonly uint[] crcTable = Enumerable.Range(0, 256).Select(n => { uint c = (uint)n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; return c; }).ToArray();
        static uint Crc(byte[] b) { uint c = 0xFFFFFFFFu; foreach (var x in b) c = crcTable[(c ^ x) & 0xFF] ^ (c >> 8); return c ^ 0xFFFFFFFFu; }
        static byte[] BE(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };
        static byte B(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255);
        internal static byte[] Encode(int w, int h, Color[] px)
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { var c = px[y * w + x]; raw.Write(new[] { B(c.r), B(c.g), B(c.b), B(c.a) }); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            void Chunk(string type, byte[] data)
            {
                png.Write(BE((uint)data.Length));
                var td = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
                png.Write(td); png.Write(BE(Crc(td)));
            }
            Chunk("IHDR", BE((uint)w).Concat(BE((uint)h)).Concat(new byte[] { 8, 6, 0, 0, 0 }).ToArray());
            Chunk("IDAT", z.ToArray());
            Chunk("IEND", Array.Empty<byte>());
            return png.ToArray();
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100;
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
        /// <summary>A blank placeholder sprite with a name (missing art).</summary>
        public static Sprite Blank(string name) => new Sprite { name = name, rect = new Rect(0, 0, 100, 100) };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
    }

    // ---- animation ----
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
    public class AnimationClip : Object { public float length { get; set; } = 1; }
    public class Animation : Behaviour
    {
        [SerializeField] List<AnimationClip> m_Clips = new List<AnimationClip>();
        [SerializeField] AnimationClip m_Clip;
        [SerializeField] List<string> m_Played = new List<string>();
        public AnimationClip clip { get => m_Clip; set => m_Clip = value; }
        /// <summary>Names of the clips played, oldest first.</summary>
        public IReadOnlyList<string> Played => m_Played;
        public void AddClip(AnimationClip clip, string newName) { clip.name = newName; m_Clips.Add(clip); }
        public AnimationClip GetClip(string n) => m_Clips.FirstOrDefault(c => c.name == n);
        public bool Play() => Play(PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) { if (m_Clip == null) return false; m_Played.Add(m_Clip.name); return true; }
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(string animation, PlayMode mode)
        {
            if (GetClip(animation) == null) return false;
            m_Played.Add(animation); return true;
        }
        /// <summary>
        /// Stays true once anything was played, as nothing stops or times a clip here; Unity's
        /// turns false when playback ends.
        /// </summary>
        public bool isPlaying => m_Played.Count > 0;
    }
    public class RuntimeAnimatorController : Object { }
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1;
        public void SetBool(string n, bool v) => parameters[n] = v;
        public bool GetBool(string n) => parameters.TryGetValue(n, out var v) && v is bool b && b;
        public void SetFloat(string n, float v) => parameters[n] = v;
        public float GetFloat(string n) => parameters.TryGetValue(n, out var v) && v is float f ? f : 0;
        public void Play(string state) => parameters["@state"] = state;
        public void Play(string state, int layer) => Play(state);
    }

    // ---- audio ----
    public class AudioClip : Object { public float length { get; set; } = 1; public static AudioClip Blank(string name) => new AudioClip { name = name }; }
    public class AudioSource : Behaviour
    {
        [SerializeField] float m_Volume = 1;
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Loop, m_PlayOnAwake = true, m_Mute;
        [SerializeField] List<string> m_Played = new List<string>();
        public float volume { get => m_Volume; set => m_Volume = Mathf.Clamp01(value); }
        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float pitch { get; set; } = 1;
        public bool isPlaying { get; private set; }
        /// <summary>Names of the clips this source played, oldest first.</summary>
        public IReadOnlyList<string> Played => m_Played;
        /// <summary>
        /// isPlaying is never cleared and the clip length is ignored; Unity's goes false when the
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; m_Played.Add(m_Clip?.name ?? ""); }
        public void Play(ulong delay) => Play();
        public void PlayOneShot(AudioClip c) => m_Played.Add(c?.name ?? "");
        public void PlayOneShot(AudioClip c, float volumeScale) => PlayOneShot(c);
    }

}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Accepts any name and reports true; Unity returns false for a name that is not an exposed
        /// parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
