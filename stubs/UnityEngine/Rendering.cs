// Stand-in for the Unity engine's renderers, materials, textures, cameras, lights, animation, audio and
// particles: no renderer exists here, so these hold their state and report themselves finished.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static int PropertyToID(string name) { int h = 17; foreach (char c in name) h = h * 31 + c; return h; }
    }

    public partial class Material : Object
    {
        readonly Dictionary<int, object> props = new Dictionary<int, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; mainTexture = source.mainTexture; }
        internal Material() { }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public Vector2 mainTextureOffset { get; set; }
        public Vector2 mainTextureScale { get; set; } = Vector2.one;
        public int renderQueue { get; set; }
        static int Id(string n) { return Shader.PropertyToID(n); }
        T Get<T>(int id, T d) { object v; return props.TryGetValue(id, out v) && v is T ? (T)v : d; }
        public void SetColor(string n, Color c) { SetColor(Id(n), c); }
        public void SetColor(int id, Color c) { props[id] = c; }
        public Color GetColor(string n) { return GetColor(Id(n)); }
        public Color GetColor(int id) { return Get(id, Color.white); }
        public void SetFloat(string n, float v) { SetFloat(Id(n), v); }
        public void SetFloat(int id, float v) { props[id] = v; }
        public float GetFloat(string n) { return GetFloat(Id(n)); }
        public float GetFloat(int id) { return Get(id, 0f); }
        public void SetInt(string n, int v) { props[Id(n)] = v; }
        public void SetTexture(string n, Texture t) { SetTexture(Id(n), t); }
        public void SetTexture(int id, Texture t) { props[id] = t; }
        public Texture GetTexture(string n) { return Get<Texture>(Id(n), null); }
        public void SetVector(string n, Vector4 v) { props[Id(n)] = v; }
        public void SetTextureOffset(string n, Vector2 v) { SetTextureOffset(Id(n), v); }
        public void SetTextureOffset(int id, Vector2 v) { props[id * 31 + 1] = v; }
        public Vector2 GetTextureOffset(string n) { return GetTextureOffset(Id(n)); }
        public Vector2 GetTextureOffset(int id) { return Get(id * 31 + 1, Vector2.zero); }
        public void SetTextureScale(string n, Vector2 v) { SetTextureScale(Id(n), v); }
        public void SetTextureScale(int id, Vector2 v) { props[id * 31 + 2] = v; }
        public Vector2 GetTextureScale(string n) { return Get(Id(n) * 31 + 2, Vector2.one); }
        public bool HasProperty(string n) { return props.ContainsKey(Id(n)); }
        public bool HasProperty(int id) { return props.ContainsKey(id); }
        public void EnableKeyword(string k) { props[Id("kw:" + k)] = true; }
        public void DisableKeyword(string k) { props.Remove(Id("kw:" + k)); }
    }

    public partial class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public partial class Texture2D : Texture
    {
        Color[] pixels = new Color[1];
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        internal Texture2D() { }
        public static Texture2D whiteTexture { get { return new Texture2D(1, 1); } }
        public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool LoadImage(byte[] data) { return data != null && data.Length > 0; }
        public byte[] EncodeToPNG() { return new byte[0]; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }
    }

    public partial class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active { get; set; }
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
        public static RenderTexture GetTemporary(int width, int height, int depth) { return new RenderTexture(width, height, depth); }
        public static void ReleaseTemporary(RenderTexture t) { }
        public bool Create() { return true; }
        public void Release() { }
    }

    public enum SpriteMeshType { FullRect, Tight }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
        public Rect textureRect { get { return rect; } }
        public Vector4 border { get { return Vector4.zero; } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width, rect.height, 0)); } }
        public float pixelsPerUnit { get { return 100f; } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, name = texture == null ? "" : texture.name }; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot); }
    }

    public partial class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Bounds bounds { get; set; }
    }

    public partial class Font : Object { }

    public partial class Renderer : Component
    {
        Material[] mats = { new Material() };
        public bool enabled { get; set; } = true;
        public Material material { get { return mats[0]; } set { mats[0] = value; } }
        public Material sharedMaterial { get { return mats[0]; } set { mats[0] = value; } }
        public Material[] materials { get { return mats; } set { mats = value; } }
        public Material[] sharedMaterials { get { return mats; } set { mats = value; } }
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public bool receiveShadows { get; set; }
        public Rendering.ShadowCastingMode shadowCastingMode { get; set; }
    }
    public partial class MeshRenderer : Renderer { }
    public partial class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } }
    public partial class SpriteRenderer : Renderer { public Sprite sprite { get; set; } public Color color { get; set; } = Color.white; }
    public partial class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

    public partial class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[0];
        public int positionCount { get { return points.Length; } set { Array.Resize(ref points, value); } }
        public bool useWorldSpace { get; set; } = true;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public Gradient colorGradient { get; set; } = new Gradient();
        public void SetVertexCount(int count) { positionCount = count; }
        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
        public void SetPositions(Vector3[] positions) { points = (Vector3[])positions.Clone(); }
        public int GetPositions(Vector3[] positions) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); return points.Length; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
    }

    public partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public float widthMultiplier { get; set; } = 1f;
        public bool emitting { get; set; } = true;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;
        public Gradient colorGradient { get; set; } = new Gradient();
        public AnimationCurve widthCurve { get; set; } = new AnimationCurve();
        public void Clear() { }
    }

    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public partial class Camera : Behaviour
    {
        public static Camera main { get { return (Camera)FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")) ?? (Camera)FindObjectOfType(typeof(Camera)); } }
        public static Camera current { get { return main; } }
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public bool allowHDR { get; set; }
        public void Render() { }

        // A pinhole camera looking along its forward axis.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            if (Mathf.Abs(local.z) < 1E-6f) local.z = 1E-6f;
            return new Vector3(Screen.width * 0.5f + local.x * f / local.z, Screen.height * 0.5f + local.y * f / local.z, local.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 s = WorldToScreenPoint(p);
            return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float f = Screen.height * 0.5f / Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((s.x - Screen.width * 0.5f) * s.z / f, (s.y - Screen.height * 0.5f) * s.z / f, s.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ViewportToWorldPoint(Vector3 v) { return ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z)); }
        public Vector3 ScreenToViewportPoint(Vector3 s) { return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToScreenPoint(Vector3 v) { return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
        public Ray ScreenPointToRay(Vector3 s)
        {
            Vector3 far = ScreenToWorldPoint(new Vector3(s.x, s.y, 1f));
            return new Ray(transform.position, far - transform.position);
        }
        public Ray ViewportPointToRay(Vector3 v) { return ScreenPointToRay(ViewportToScreenPoint(v)); }
    }

    public enum LightType { Spot, Directional, Point }
    public enum LightShadows { None, Hard, Soft }
    public partial class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public LightType type { get; set; } = LightType.Directional;
        public LightShadows shadows { get; set; }
        public float shadowStrength { get; set; } = 1f;
        public float range { get; set; } = 10f;
    }

    public partial class Skybox : Behaviour { public Material material { get; set; } }

    public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

    public static partial class RenderSettings
    {
        public static bool fog { get; set; }
        public static FogMode fogMode { get; set; } = FogMode.Linear;
        public static Color fogColor { get; set; }
        public static float fogDensity { get; set; }
        public static float fogStartDistance { get; set; }
        public static float fogEndDistance { get; set; }
        public static Material skybox { get; set; }
        public static Rendering.AmbientMode ambientMode { get; set; }
        public static Color ambientLight { get; set; }
        public static Color ambientSkyColor { get; set; }
        public static Color ambientEquatorColor { get; set; }
        public static Color ambientGroundColor { get; set; }
        public static float ambientIntensity { get; set; }
        public static Rendering.SphericalHarmonicsL2 ambientProbe { get; set; }
        public static float reflectionIntensity { get; set; }
        public static Rendering.DefaultReflectionMode defaultReflectionMode { get; set; }
        public static Cubemap customReflection { get; set; }
        public static float haloStrength { get; set; }
        public static float flareStrength { get; set; }
    }

    public partial class Cubemap : Texture { }

    public static partial class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }

    public static partial class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }

    public partial class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public bool legacy { get; set; }
        public void SampleAnimation(GameObject go, float time) { }
    }

    public partial class AnimationState
    {
        public string name { get; set; }
        public AnimationClip clip { get; set; }
        public float time { get; set; }
        public float normalizedTime { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip == null ? 0f : clip.length; } }
        public float weight { get; set; }
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
    }

    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    /// <summary>Legacy animation: a clip plays for its length (a blank clip in no time). As in the engine, where
    /// the animation is evaluated after Update, it still reports itself playing in the first Update after its
    /// length has passed, and finished from then on.</summary>
    public partial class Animation : Behaviour, IEnumerable
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationClip clipValue;
        string playing;
        float playStart;
        int playFrame;
        public AnimationClip clip { get { return clipValue ?? (clipValue = new AnimationClip { name = name }); } set { clipValue = value; } }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying
        {
            get
            {
                if (playing == null) return false;
                if (Time.frameCount == playFrame) return true;
                float length = playing == clip.name ? clip.length : this[playing].length;
                return Time.time - Time.deltaTime - playStart <= length;
            }
        }
        public AnimationState this[string name]
        {
            get
            {
                AnimationState s;
                if (!states.TryGetValue(name, out s)) states[name] = s = new AnimationState { name = name, clip = new AnimationClip { name = name } };
                return s;
            }
        }
        public bool Play() { return Play(clip.name); }
        public bool Play(string animation) { playing = animation; playStart = Time.time; playFrame = Time.frameCount; return true; }
        public bool Play(PlayMode mode) { return Play(); }
        public bool Play(string animation, PlayMode mode) { return Play(animation); }
        public void CrossFade(string animation) { Play(animation); }
        public void CrossFade(string animation, float fadeLength) { Play(animation); }
        public AnimationState PlayQueued(string animation) { return this[animation]; }
        public void Stop() { playing = null; }
        public void Stop(string name) { if (playing == name) playing = null; }
        public void Rewind() { }
        public void Rewind(string name) { }
        public void Sample() { }
        public bool IsPlaying(string name) { return playing == name && isPlaying; }
        public void AddClip(AnimationClip clip, string newName) { this[newName].clip = clip; }
        public void RemoveClip(string clipName) { states.Remove(clipName); }
        public AnimationClip GetClip(string name) { AnimationState s; return states.TryGetValue(name, out s) ? s.clip : null; }
        public int GetClipCount() { return states.Count; }
        public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
    }

    public partial class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get { return new AnimationClip[0]; } } }

    public partial struct AnimatorStateInfo
    {
        public float normalizedTime { get { return 1f; } }
        public float length { get { return 0f; } }
        public bool IsName(string name) { return false; }
    }

    /// <summary>An animator whose states finish at once.</summary>
    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return true; } }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
        public void Play(string stateName) { }
        public void Play(string stateName, int layer) { }
        public void Play(string stateName, int layer, float normalizedTime) { }
        public void Rebind() { }
        public void Update(float deltaTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public partial class AudioClip : Object
    {
        public float length { get; set; }
    }

    /// <summary>An audio source that plays nothing and reports itself finished.</summary>
    public partial class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; }
        public float spatialBlend { get; set; }
        public float time { get; set; }
        public bool isPlaying { get { return false; } }
        public void Play() { }
        public void Play(ulong delay) { }
        public void PlayDelayed(float delay) { }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Stop() { }
        public void Pause() { }
        public void UnPause() { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
    }

    public partial class AudioListener : Behaviour { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }
    public enum ParticleSystemSimulationSpace { Local, World, Custom }

    /// <summary>A particle system that emits nothing and reports itself finished.</summary>
    public partial class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped { get { return !isPlaying; } }
        public bool isPaused { get { return false; } }
        public bool isEmitting { get { return isPlaying; } }
        public int particleCount { get { return 0; } }
        public float time { get; set; }
        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(); } }
        public ShapeModule shape { get { return new ShapeModule(); } }
        public float duration { get { return 0f; } }
        public bool loop { get; set; }
        public float startDelay { get; set; }
        public float startLifetime { get; set; }
        public float startSpeed { get; set; }
        public float startSize { get; set; }
        public Color startColor { get; set; } = Color.white;
        public float playbackSpeed { get; set; } = 1f;
        public bool playOnAwake { get; set; }
        public void Play() { isPlaying = true; }
        public void Play(bool withChildren) { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void Stop(bool withChildren) { isPlaying = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { isPlaying = false; }
        public void Pause() { }
        public void Pause(bool withChildren) { }
        public void Clear() { }
        public void Clear(bool withChildren) { }
        public void Emit(int count) { }
        public void Simulate(float t) { }
        public bool IsAlive() { return false; }
        public bool IsAlive(bool withChildren) { return false; }

        public struct MinMaxCurve
        {
            public float constant, constantMin, constantMax;
            public MinMaxCurve(float constant) { this.constant = constantMin = constantMax = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
        public struct MainModule
        {
            readonly ParticleSystem owner;
            internal MainModule(ParticleSystem owner) { this.owner = owner; }
            public float duration { get { return 0f; } set { } }
            public bool loop { get { return owner.loop; } set { owner.loop = value; } }
            public MinMaxCurve startLifetime { get { return owner.startLifetime; } set { owner.startLifetime = value.constant; } }
            public MinMaxCurve startSpeed { get { return owner.startSpeed; } set { owner.startSpeed = value.constant; } }
            public MinMaxCurve startSize { get { return owner.startSize; } set { owner.startSize = value.constant; } }
            public MinMaxCurve startDelay { get { return owner.startDelay; } set { owner.startDelay = value.constant; } }
            public MinMaxGradient startColor { get { return owner.startColor; } set { owner.startColor = value.color; } }
            public float simulationSpeed { get { return owner.playbackSpeed; } set { owner.playbackSpeed = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get; set; }
            public bool playOnAwake { get { return owner.playOnAwake; } set { owner.playOnAwake = value; } }
        }
        public struct EmissionModule
        {
            public bool enabled { get; set; }
            public MinMaxCurve rateOverTime { get; set; }
        }
        public struct ShapeModule
        {
            public bool enabled { get; set; }
            public float radius { get; set; }
        }
    }
    public partial class ParticleSystemRenderer : Renderer { }
}

namespace UnityEngine.Rendering
{
    public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
    public enum DefaultReflectionMode { Skybox, Custom }
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
    public partial struct SphericalHarmonicsL2 { }
}
