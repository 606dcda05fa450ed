// Stand-in for the Unity engine: assets (sprites, textures, text, audio, materials, fonts), renderers, animation,
// camera and physics components as plain state, Resources and AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14, ETC_RGB4 = 34, ETC2_RGBA8 = 47 }
	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
	public enum SpriteMeshType { FullRect, Tight }
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }
	public enum AnimatorCullingMode { AlwaysAnimate, CullUpdateTransforms, CullCompletely }
	public enum AudioType { UNKNOWN = 0, ACC = 1, AIFF = 2, IT = 10, MOD = 12, MPEG = 13, OGGVORBIS = 14, S3M = 17, WAV = 20, XM = 21, XMA = 22, VAG = 23, AUDIOQUEUE = 24 }
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
	public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
	public enum RigidbodyType2D { Dynamic, Kinematic, Static }
	public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	internal static class Assets
	{
		internal static Object Blank(Type t, string name)
		{
			Object o;
			if (t == typeof(Sprite)) o = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
			else if (t == typeof(GameObject)) o = new GameObject(name, true);
			else if (typeof(Component).IsAssignableFrom(t)) { GameObject g = new GameObject(name, true); o = g.AddComponent(t); }
			else if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
			else if (t == typeof(Texture2D) || t == typeof(Texture)) o = new Texture2D(4, 4);
			else if (t == typeof(RenderTexture)) o = new RenderTexture(4, 4, 0);
			else if (typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
				o = (Object)Activator.CreateInstance(t, true);
			else return null;
			if (o != null) o.name = name;
			return o;
		}

		internal static bool ImageSize(byte[] data, out int w, out int h)
		{
			w = h = 0;
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				w = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
				h = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
				return true;
			}
			if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF) { i++; continue; }
					byte m = data[i + 1];
					if (m >= 0xC0 && m <= 0xC3) { h = (data[i + 5] << 8) | data[i + 6]; w = (data[i + 7] << 8) | data[i + 8]; return true; }
					int len = (data[i + 2] << 8) | data[i + 3];
					i += 2 + len;
				}
				w = h = 8;
				return true;
			}
			if (data[0] == 'G' && data[1] == 'I' && data[2] == 'F') { w = data[6] | (data[7] << 8); h = data[8] | (data[9] << 8); return true; }
			return false;
		}
	}

	public class Texture : Object
	{
		internal int m_Width = 4, m_Height = 4;
		public int width { get { return m_Width; } set { m_Width = value; } }
		public int height { get { return m_Height; } set { m_Height = value; } }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
		public TextureWrapMode wrapMode { get; set; }
		public int anisoLevel { get; set; }
		public float mipMapBias { get; set; }
		public Vector2 texelSize { get { return new Vector2(1f / m_Width, 1f / m_Height); } }
	}

	public class Texture2D : Texture
	{
		internal byte[] m_Encoded;
		Color[] m_Pixels;
		public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
		public int mipmapCount { get { return 1; } }
		public bool isReadable { get { return true; } }
		public bool alphaIsTransparency { get; set; }
		public Texture2D(int width, int height) { m_Width = width; m_Height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { format = textureFormat; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear) : this(width, height) { format = textureFormat; }
		/// <summary>
		/// A new 4 by 4 texture is made on every call, so two calls never return the same object,
		/// unlike Unity's single built-in white texture.
		/// </summary>
		public static Texture2D whiteTexture { get { return new Texture2D(4, 4) { name = "white" }; } }
		public static Texture2D blackTexture { get { return new Texture2D(4, 4) { name = "black" }; } }

		public bool LoadImage(byte[] data) { return LoadImage(data, false); }
		public bool LoadImage(byte[] data, bool markNonReadable)
		{
			int w, h;
			if (!Assets.ImageSize(data, out w, out h)) { m_Width = m_Height = 8; m_Encoded = null; m_Pixels = null; return false; }
			// Only the width and height are read from the file header, and the pixels then read
			// back as white, while Unity decodes the image into real pixel data.
			m_Width = w; m_Height = h; m_Encoded = data; m_Pixels = null;
			return true;
		}
		public void LoadRawTextureData(byte[] data) { m_Encoded = data; }
		/// <summary>
		/// This returns the encoded file bytes that were loaded, or an empty array, whereas Unity
		/// returns the texture's raw pixel data in its format.
		/// </summary>
		public byte[] GetRawTextureData() { return m_Encoded ?? new byte[0]; }
		/// <summary>
		/// This returns the same bytes that LoadImage was given, even if they were a JPEG, and
		/// ignores any SetPixel changes, while Unity encodes the current pixels as PNG.
		/// </summary>
		public byte[] EncodeToPNG() { return m_Encoded ?? new byte[0]; }
		public byte[] EncodeToJPG() { return m_Encoded ?? new byte[0]; }
		public byte[] EncodeToJPG(int quality) { return EncodeToJPG(); }
		Color[] Pixels { get { if (m_Pixels == null || m_Pixels.Length != m_Width * m_Height) { m_Pixels = new Color[Math.Max(0, m_Width * m_Height)]; for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = Color.white; } return m_Pixels; } }
		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, while Unity clamps or
		/// repeats them according to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y) { Color[] p = Pixels; if (p.Length == 0) return Color.clear; x = Mathf.Clamp(x, 0, m_Width - 1); y = Mathf.Clamp(y, 0, m_Height - 1); return p[y * m_Width + x]; }
		/// <summary>
		/// This picks the nearest clamped pixel with no filtering, unlike Unity, which interpolates
		/// between neighbouring pixels and follows wrapMode.
		/// </summary>
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * m_Width), (int)(v * m_Height)); }
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) Pixels[y * m_Width + x] = c; }
		public Color[] GetPixels() { return (Color[])Pixels.Clone(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] r = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = GetPixel(x + i, y + j);
			return r;
		}
		public Color32[] GetPixels32() { return Array.ConvertAll(Pixels, c => (Color32)c); }
		public void SetPixels(Color[] colors) { if (colors != null) Array.Copy(colors, Pixels, Math.Min(colors.Length, Pixels.Length)); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}
		public void SetPixels32(Color32[] colors) { if (colors != null) SetPixels(Array.ConvertAll(colors, c => (Color)c)); }
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
		public bool Resize(int width, int height) { m_Width = width; m_Height = height; m_Pixels = null; return true; }
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }
		/// <summary>
		/// Nothing is copied here, while Unity reads pixels from the active render target into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Compress(bool highQuality) { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { m_Width = width; m_Height = height; }
		public static RenderTexture active { get; set; }
		public bool Create() { return true; }
		public void Release() { }
		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Vector4 border { get; private set; }
		/// <summary>
		/// The bounds are always centred on zero, whatever the pivot, whereas in Unity the centre
		/// moves with the sprite's pivot.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
		public Texture2D associatedAlphaSplitTexture { get { return null; } }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			Sprite s = new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit };
			s.m_Name = texture == null ? "" : texture.name;
			return s;
		}
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border) { Sprite s = Create(texture, rect, pivot, pixelsPerUnit); s.border = border; return s; }
	}

	public class TextAsset : Object
	{
		byte[] m_Bytes;
		public TextAsset() : this("") { }
		public TextAsset(string text) { m_Bytes = Encoding.UTF8.GetBytes(text ?? ""); }
		internal TextAsset(byte[] bytes, string name) { m_Bytes = bytes; m_Name = name; }
		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(m_Bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}
		public byte[] bytes { get { return m_Bytes; } }
		public long dataSize { get { return m_Bytes.Length; } }
		public override string ToString() { return text; }
	}

	public sealed class AudioClip : Object
	{
		public float length { get; internal set; }
		public int samples { get; internal set; }
		public int channels { get; internal set; } = 1;
		public int frequency { get; internal set; } = 44100;
		public bool preloadAudioData { get { return true; } }
		public AudioDataLoadState loadState { get { return AudioDataLoadState.Loaded; } }
		public bool LoadAudioData() { return true; }
		public bool UnloadAudioData() { return true; }
		/// <summary>
		/// The array is left untouched and true is still returned, while Unity fills it with the
		/// clip's sample data.
		/// </summary>
		public bool GetData(float[] data, int offsetSamples) { return true; }
		public bool SetData(float[] data, int offsetSamples) { return true; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { m_Name = name, samples = lengthSamples, channels = channels, frequency = frequency, length = frequency > 0 ? (float)lengthSamples / frequency : 0 };
		}
	}

	public class AudioSource : Behaviour
	{
		float m_PlayStart = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool mute { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public int priority { get; set; } = 128;
		public float spatialBlend { get; set; }
		public float panStereo { get; set; }
		public bool ignoreListenerPause { get; set; }
		public bool ignoreListenerVolume { get; set; }
		public bool bypassEffects { get; set; }
		public float minDistance { get; set; } = 1f;
		public float maxDistance { get; set; } = 500f;
		public float time { get { return isPlaying ? Time.time - m_PlayStart : 0f; } set { } }
		public bool isPlaying { get { return m_PlayStart >= 0 && (loop || (clip != null && Time.time - m_PlayStart < clip.length)); } }
		public void Play() { m_PlayStart = Time.time; }
		public void Play(ulong delay) { Play(); }
		public void PlayDelayed(float delay) { m_PlayStart = Time.time + delay; }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
		public void Stop() { m_PlayStart = -1f; }
		/// <summary>
		/// Pause does the same as Stop here, so UnPause cannot resume playback and isPlaying stays
		/// false, unlike Unity, where UnPause continues from the paused point.
		/// </summary>
		public void Pause() { m_PlayStart = -1f; }
		public void UnPause() { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
		public static bool pause { get; set; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { m_Name = name }; }
		public static int PropertyToID(string name) { return name == null ? 0 : name.GetHashCode(); }
		public bool isSupported { get { return true; } }
		public int renderQueue { get { return 2000; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public string[] shaderKeywords { get; set; } = new string[0];
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { if (source != null) { shader = source.shader; m_Name = source.name; foreach (KeyValuePair<string, object> p in source.m_Props) m_Props[p.Key] = p.Value; } }
		internal Material() { }
		T Get<T>(string n, T d) { object v; return m_Props.TryGetValue(n, out v) && v is T ? (T)v : d; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
		public Vector2 mainTextureOffset { get { return Get("_MainTex_ST_Offset", Vector2.zero); } set { m_Props["_MainTex_ST_Offset"] = value; } }
		public Vector2 mainTextureScale { get { return Get("_MainTex_ST_Scale", Vector2.one); } set { m_Props["_MainTex_ST_Scale"] = value; } }
		/// <summary>
		/// This is always true here, while Unity returns false when the material's shader has no
		/// property of that name.
		/// </summary>
		public bool HasProperty(string name) { return true; }
		public void SetFloat(string name, float value) { m_Props[name] = value; }
		public float GetFloat(string name) { return Get(name, 0f); }
		public void SetInt(string name, int value) { m_Props[name] = value; }
		public int GetInt(string name) { return Get(name, 0); }
		public void SetColor(string name, Color value) { m_Props[name] = value; }
		public Color GetColor(string name) { return Get(name, Color.white); }
		public void SetTexture(string name, Texture value) { m_Props[name] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(name, null); }
		public void SetVector(string name, Vector4 value) { m_Props[name] = value; }
		public Vector4 GetVector(string name) { return Get(name, Vector4.zero); }
		/// <summary>
		/// A value set by id is stored under the id's digits, so reading it by property name does
		/// not find it, whereas in Unity the id and the name reach the same property.
		/// </summary>
		public void SetFloat(int id, float value) { SetFloat(id.ToString(), value); }
		public void SetColor(int id, Color value) { SetColor(id.ToString(), value); }
		public void EnableKeyword(string keyword) { }
		public void DisableKeyword(string keyword) { }
		/// <summary>
		/// This is always false, and Enable/DisableKeyword are ignored, while Unity reports
		/// keywords that were enabled.
		/// </summary>
		public bool IsKeywordEnabled(string keyword) { return false; }
		public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) foreach (KeyValuePair<string, object> p in mat.m_Props) m_Props[p.Key] = p.Value; }
	}

	public sealed class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public int[] triangles { get; set; } = new int[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Color[] colors { get; set; } = new Color[0];
		public Bounds bounds { get; set; }
		public int vertexCount { get { return vertices.Length; } }
		/// <summary>
		/// Normals and colors survive Clear here, while Unity's Clear removes all vertex data and
		/// indices.
		/// </summary>
		public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class PhysicMaterial : Object { public float bounciness { get; set; } public float dynamicFriction { get; set; } public float staticFriction { get; set; } }
	public class GUISkin : ScriptableObject { public Font font { get; set; } }
	public class GUIStyle { public int fontSize { get; set; } public FontStyle fontStyle { get; set; } public TextAnchor alignment { get; set; } public bool wordWrap { get; set; } public GUIStyle() { } public GUIStyle(GUIStyle other) { } }

	public class Font : Object
	{
		public Font() { }
		public Font(string name) { m_Name = name; }
		public Material material { get; set; }
		public bool dynamic { get { return true; } }
		public int fontSize { get { return 14; } }
		public int lineHeight { get { return 16; } }
		public string[] fontNames { get; set; } = new string[0];
		public bool HasCharacter(char c) { return true; }
		public void RequestCharactersInTexture(string characters) { }
		public void RequestCharactersInTexture(string characters, int size) { }
		public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
		public static Font CreateDynamicFontFromOSFont(string fontname, int size) { return new Font(fontname); }
		public static Font CreateDynamicFontFromOSFont(string[] fontnames, int size) { return new Font(fontnames != null && fontnames.Length > 0 ? fontnames[0] : "Font"); }
		public static string[] GetOSInstalledFontNames() { return new[] { "Arial" }; }
		public static event Action<Font> textureRebuilt;
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || type.IsAbstract) return null;
			ScriptableObject s = (ScriptableObject)Activator.CreateInstance(type, true);
			s.m_Name = "";
			foreach (string n in new[] { "Awake", "OnEnable" })
			{
				MethodInfo m = type.GetMethod(n, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (m != null) { try { m.Invoke(s, null); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); } }
			}
			return s;
		}
		public static ScriptableObject CreateInstance(string className)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(className);
				if (t != null) return CreateInstance(t);
			}
			return null;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public void SetDirty() { }
	}

	// ---------- renderers ----------
	public class Renderer : Component
	{
		Material[] m_Materials;
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Here this means only enabled and active in the hierarchy; in Unity it is true only while
		/// some camera actually renders the object.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
		public int sortingOrder { get; set; }
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public bool receiveShadows { get; set; }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
		Material[] Mats { get { if (m_Materials == null || m_Materials.Length == 0) m_Materials = new[] { new Material { m_Name = name } }; return m_Materials; } }
		/// <summary>
		/// The getter returns the same object as sharedMaterial, so changes reach every user of
		/// that material, unlike Unity, where material gives this renderer its own copy.
		/// </summary>
		public Material material { get { return Mats[0]; } set { Mats[0] = value; } }
		public Material sharedMaterial { get { return Mats[0]; } set { Mats[0] = value; } }
		public Material[] materials { get { return Mats; } set { m_Materials = value; } }
		public Material[] sharedMaterials { get { return Mats; } set { m_Materials = value; } }
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh { get; set; } public Transform[] bones { get; set; } = new Transform[0]; public Transform rootBone { get; set; } }
	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
	}
	public class LineRenderer : Renderer
	{
		Vector3[] m_Positions = new Vector3[2];
		public int positionCount { get { return m_Positions.Length; } set { Array.Resize(ref m_Positions, value); } }
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public bool useWorldSpace { get; set; } = true;
		public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
		public Vector3 GetPosition(int index) { return m_Positions[index]; }
		public void SetPositions(Vector3[] positions) { m_Positions = (Vector3[])positions.Clone(); }
		public void SetVertexCount(int count) { positionCount = count; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
	}
	public sealed class MeshFilter : Component { public Mesh mesh { get; set; } = new Mesh(); public Mesh sharedMesh { get { return mesh; } set { mesh = value; } } }

	// ---------- animation ----------
	public class Motion : Object { public float averageDuration { get { return 0; } } }
	public sealed class AnimationClip : Motion
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public bool legacy { get; set; }
		public bool empty { get { return true; } }
		public void SampleAnimation(GameObject go, float time) { }
	}
	public class RuntimeAnimatorController : Object { public AnimationClip[] animationClips { get; set; } = new AnimationClip[0]; }
	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> m_Overrides = new Dictionary<string, AnimationClip>();
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name] { get { AnimationClip c; return m_Overrides.TryGetValue(name, out c) ? c : null; } set { m_Overrides[name] = value; } }
		public AnimationClip this[AnimationClip clip] { get { return clip == null ? null : this[clip.name]; } set { if (clip != null) this[clip.name] = value; } }
		public int overridesCount { get { return m_Overrides.Count; } }
	}

	public struct AnimatorStateInfo
	{
		internal string m_Name;
		internal float m_Start;
		public int fullPathHash { get { return Animator.StringToHash(m_Name ?? ""); } }
		public int shortNameHash { get { return fullPathHash; } }
		public int nameHash { get { return fullPathHash; } }
		/// <summary>
		/// The state always reads as finished here, and no transition is ever reported, whereas in
		/// Unity normalizedTime advances as the state plays.
		/// </summary>
		public float normalizedTime { get { return 1f; } }
		public float length { get { return 0f; } }
		public float speed { get { return 1f; } }
		public bool loop { get { return false; } }
		public bool IsName(string name) { return m_Name == name || (m_Name != null && name != null && name.EndsWith("." + m_Name)); }
		public bool IsTag(string tag) { return false; }
	}
	public enum AnimatorControllerParameterType { Float = 1, Int = 3, Bool = 4, Trigger = 9 }

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> m_Params = new Dictionary<string, object>();
		readonly Dictionary<int, string> m_Hashes = new Dictionary<int, string>();
		string m_State = "";
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }
		public AnimatorUpdateMode updateMode { get; set; }
		public AnimatorCullingMode cullingMode { get; set; }
		public bool isInitialized { get { return true; } }
		public int layerCount { get { return 1; } }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public Avatar avatar { get; set; }
		/// <summary>
		/// This multiply-add hash gives values other than Unity's own StringToHash, so hashes saved
		/// from real Unity data do not match the ones made here.
		/// </summary>
		public static int StringToHash(string name) { unchecked { int h = 23; foreach (char c in name ?? "") h = h * 31 + c; return h; } }
		/// <summary>
		/// An id with no entry in m_Hashes becomes a "#" key of its own, so a parameter set by hash
		/// is not seen when read by name and the other way round, while in Unity both reach one
		/// parameter.
		/// </summary>
		string Key(int id) { string n; return m_Hashes.TryGetValue(id, out n) ? n : "#" + id; }
		T Get<T>(string n) { object v; return m_Params.TryGetValue(n, out v) && v is T ? (T)v : default(T); }
		/// <summary>
		/// The trigger stays set until ResetTrigger is called, whereas Unity clears it once a
		/// transition uses it.
		/// </summary>
		public void SetTrigger(string name) { m_Params[name] = true; }
		public void SetTrigger(int id) { m_Params[Key(id)] = true; }
		public void ResetTrigger(string name) { m_Params[name] = false; }
		public void ResetTrigger(int id) { m_Params[Key(id)] = false; }
		public void SetBool(string name, bool value) { m_Params[name] = value; }
		public void SetBool(int id, bool value) { m_Params[Key(id)] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public bool GetBool(int id) { return Get<bool>(Key(id)); }
		public void SetInteger(string name, int value) { m_Params[name] = value; }
		public void SetInteger(int id, int value) { m_Params[Key(id)] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public int GetInteger(int id) { return Get<int>(Key(id)); }
		public void SetFloat(string name, float value) { m_Params[name] = value; }
		public void SetFloat(string name, float value, float dampTime, float deltaTime) { m_Params[name] = value; }
		public void SetFloat(int id, float value) { m_Params[Key(id)] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public float GetFloat(int id) { return Get<float>(Key(id)); }
		public void Play(string stateName) { m_State = stateName ?? ""; }
		public void Play(string stateName, int layer) { Play(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { Play(stateName); }
		public void Play(int stateNameHash) { Play(Key(stateNameHash)); }
		public void Play(int stateNameHash, int layer) { Play(stateNameHash); }
		public void Play(int stateNameHash, int layer, float normalizedTime) { Play(stateNameHash); }
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName); }
		public void CrossFadeInFixedTime(string stateName, float transitionDuration) { Play(stateName); }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = m_State }; }
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { m_Name = "" }; }
		public bool IsInTransition(int layerIndex) { return false; }
		public void Rebind() { }
		public void Update(float deltaTime) { }
		public void SetLayerWeight(int layerIndex, float weight) { }
		public float GetLayerWeight(int layerIndex) { return 1f; }
	}
	public class Avatar : Object { }

	public sealed class AnimationState
	{
		public string name { get; set; }
		public AnimationClip clip { get; set; }
		public float speed { get; set; } = 1f;
		public float time { get; set; }
		public float normalizedTime { get; set; }
		public float length { get { return clip == null ? 0 : clip.length; } }
		public float weight { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public int layer { get; set; }
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		readonly Dictionary<string, AnimationState> m_States = new Dictionary<string, AnimationState>();
		AnimationState m_Playing;
		float m_PlayStart;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }
		public bool animatePhysics { get; set; }
		public AnimationState this[string name] { get { return State(name); } }
		AnimationState State(string name)
		{
			if (name == null) name = clip != null ? clip.name : "";
			AnimationState s;
			if (!m_States.TryGetValue(name, out s)) m_States[name] = s = new AnimationState { name = name, clip = clip != null && clip.name == name ? clip : null };
			return s;
		}
		public bool isPlaying { get { return m_Playing != null && (m_Playing.wrapMode == WrapMode.Loop || wrapMode == WrapMode.Loop || Time.time - m_PlayStart < m_Playing.length); } }
		public bool IsPlaying(string name) { return isPlaying && m_Playing.name == name; }
		public bool Play() { return Play(clip != null ? clip.name : null); }
		/// <summary>
		/// True is returned even when no clip of that name exists, while Unity returns false when
		/// nothing could be played.
		/// </summary>
		public bool Play(string animation) { m_Playing = State(animation); m_PlayStart = Time.time; return true; }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string animation, PlayMode mode) { return Play(animation); }
		public void CrossFade(string animation) { Play(animation); }
		public void CrossFade(string animation, float fadeLength) { Play(animation); }
		public void CrossFade(string animation, float fadeLength, PlayMode mode) { Play(animation); }
		/// <summary>
		/// The animation starts at once instead of waiting for the current one to end, unlike
		/// Unity's queue.
		/// </summary>
		public AnimationState PlayQueued(string animation) { Play(animation); return m_Playing; }
		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation); }
		public void Blend(string animation) { }
		public void Blend(string animation, float targetWeight) { }
		public void Stop() { m_Playing = null; }
		public void Stop(string name) { if (m_Playing != null && m_Playing.name == name) m_Playing = null; }
		public void Rewind() { }
		public void Rewind(string name) { }
		public void Sample() { }
		public void AddClip(AnimationClip clip, string newName) { m_States[newName] = new AnimationState { name = newName, clip = clip }; }
		public void RemoveClip(string clipName) { m_States.Remove(clipName); }
		public int GetClipCount() { return m_States.Count; }
		public AnimationClip GetClip(string name) { AnimationState s; return m_States.TryGetValue(name, out s) ? s.clip : null; }
		public IEnumerator GetEnumerator() { return new List<AnimationState>(m_States.Values).GetEnumerator(); }
	}

	// ---------- camera, light ----------
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				// Falls back to the first camera found when none is tagged MainCamera, while
				// Unity's Camera.main takes only enabled cameras with that tag and gives null
				// otherwise.
				Camera any = null;
				foreach (Object o in Engine.FindObjects(typeof(Camera), false))
				{
					Camera c = (Camera)o;
					if (c.CompareTag("MainCamera")) return c;
					if (any == null) any = c;
				}
				return any;
			}
		}
		/// <summary>
		/// This is always the main camera here, while in Unity it is the camera rendering at that
		/// moment.
		/// </summary>
		public static Camera current { get { return main; } }
		public static Camera[] allCameras { get { return Array.ConvertAll(Engine.FindObjects(typeof(Camera), false).ToArray(), o => (Camera)o); } }
		public static int allCamerasCount { get { return allCameras.Length; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = Color.black;
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } set { } }
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		public float aspect { get { return (float)Screen.width / Screen.height; } set { } }
		/// <summary>
		/// Points pass through unchanged, with no camera projection, whereas Unity converts between
		/// screen and world space using the camera.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
		public Vector3 ViewportToScreenPoint(Vector3 position) { return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z); }
		public Vector3 ViewportToWorldPoint(Vector3 position) { return ViewportToScreenPoint(position); }
		public Vector3 WorldToViewportPoint(Vector3 position) { return ScreenToViewportPoint(position); }
		public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
		public Ray ViewportPointToRay(Vector3 position) { return new Ray(ViewportToScreenPoint(position), Vector3.forward); }
		public void Render() { }
	}
	public enum LightType { Spot, Directional, Point, Area }
	public class Light : Behaviour { public Color color { get; set; } = Color.white; public float intensity { get; set; } = 1f; public float range { get; set; } = 10f; public LightType type { get; set; } = LightType.Directional; }

	// ---------- physics (no simulation: bodies stay where code puts them) ----------
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public int solverIterations { get; set; } = 6;
		public int solverVelocityIterations { get; set; } = 1;
		public float maxAngularVelocity { get; set; } = 7f;
		public bool detectCollisions { get; set; } = true;
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public RigidbodyInterpolation interpolation { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public float sleepThreshold { get; set; } = 0.005f;
		// No simulation: a pushed or spun body comes to rest at once. For a second it turns by its spin (at most
		// maxAngularVelocity) and rolls the way it was pushed across the table (as a ball of radius 0.5), then it
		// lies flat on the face nearest to up: the push, the spin and the angles it started at decide that face.
		void Settle()
		{
			if (isKinematic || gameObject == null) return;
			Vector3 turn = Vector3.ClampMagnitude(angularVelocity, maxAngularVelocity) + Vector3.Cross(Vector3.up, new Vector3(velocity.x, 0, velocity.z)) / 0.5f;
			Quaternion r = Quaternion.AngleAxis(turn.magnitude * Mathf.Rad2Deg, turn) * transform.rotation;
			Vector3[] axes = { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
			Vector3 best = Vector3.up;
			float bestDot = float.NegativeInfinity;
			foreach (Vector3 a in axes)
				foreach (Vector3 d in new[] { a, -a })
					if (Vector3.Dot(d, Vector3.up) > bestDot) { bestDot = Vector3.Dot(d, Vector3.up); best = d; }
			transform.rotation = Quaternion.FromToRotation(best, Vector3.up) * r;
			velocity = Vector3.zero;
			angularVelocity = Vector3.zero;
		}
		// the change of velocity that a push of one physics step makes
		Vector3 Change(Vector3 push, ForceMode mode) { return mode == ForceMode.Force ? push * Time.fixedDeltaTime / mass : mode == ForceMode.Acceleration ? push * Time.fixedDeltaTime : mode == ForceMode.Impulse ? push / mass : push; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); Settle(); }
		public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
		public void AddForce(float x, float y, float z, ForceMode mode) { AddForce(new Vector3(x, y, z), mode); }
		/// <summary>
		/// The force is ignored and velocity left as it is, so only the body's present spin turns
		/// it, while Unity pushes along the body's local axes.
		/// </summary>
		public void AddRelativeForce(Vector3 force) { Settle(); }
		public void AddRelativeForce(Vector3 force, ForceMode mode) { Settle(); }
		public void AddTorque(Vector3 torque) { AddTorque(torque, ForceMode.Force); }
		public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); Settle(); }
		public void AddTorque(float x, float y, float z) { AddTorque(new Vector3(x, y, z)); }
		public void AddTorque(float x, float y, float z, ForceMode mode) { AddTorque(new Vector3(x, y, z), mode); }
		public void AddRelativeTorque(Vector3 torque) { Settle(); }
		public void AddRelativeTorque(Vector3 torque, ForceMode mode) { Settle(); }
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius) { Settle(); }
		public void AddForceAtPosition(Vector3 force, Vector3 position) { Settle(); }
		public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) { Settle(); }
		public void MovePosition(Vector3 position) { this.position = position; }
		public void MoveRotation(Quaternion rot) { rotation = rot; }
		public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
		public void WakeUp() { }
		public bool IsSleeping() { return velocity == Vector3.zero && angularVelocity == Vector3.zero; }
	}
	public sealed class Rigidbody2D : Component
	{
		public Vector2 velocity { get; set; }
		public float angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public RigidbodyType2D bodyType { get; set; }
		public float gravityScale { get; set; } = 1f;
		public float mass { get; set; } = 1f;
		public bool simulated { get; set; } = true;
		public bool freezeRotation { get; set; }
		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		/// <summary>
		/// Nothing happens here, while Unity changes the body's velocity in the 2D simulation.
		/// </summary>
		public void AddForce(Vector2 force) { }
		public void AddForce(Vector2 force, ForceMode2D mode) { }
		public void AddTorque(float torque) { }
		public void AddTorque(float torque, ForceMode2D mode) { }
		public void MovePosition(Vector2 position) { this.position = position; }
	}
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public PhysicMaterial sharedMaterial { get; set; }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }
	}
	public class BoxCollider : Collider { public Vector3 center { get; set; } public Vector3 size { get; set; } = Vector3.one; }
	public class SphereCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; }
	public class CapsuleCollider : Collider { public Vector3 center { get; set; } public float radius { get; set; } = 0.5f; public float height { get; set; } = 2f; }
	public class MeshCollider : Collider { public Mesh sharedMesh { get; set; } public bool convex { get; set; } }
	public class Collider2D : Behaviour { public bool isTrigger { get; set; } }
	public class BoxCollider2D : Collider2D { public Vector2 size { get; set; } = Vector2.one; public Vector2 offset { get; set; } }
	public class CircleCollider2D : Collider2D { public float radius { get; set; } = 0.5f; public Vector2 offset { get; set; } }
	public struct ContactPoint { public Vector3 point { get; set; } public Vector3 normal { get; set; } }
	public class Collision
	{
		public Collider collider { get; set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Vector3 relativeVelocity { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
	}
	public class Collision2D
	{
		public Collider2D collider { get; set; }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Vector2 relativeVelocity { get; set; }
	}
	public struct RaycastHit2D
	{
		public Collider2D collider { get; set; }
		public Vector2 point { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}
	public static class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
		public const int DefaultRaycastLayers = -5;
		/// <summary>
		/// Every raycast misses here, whereas Unity tests the ray against the scene's colliders.
		/// </summary>
		public static bool Raycast(Ray ray) { return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { hitInfo = new RaycastHit(); return false; }
		public static RaycastHit[] RaycastAll(Ray ray) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return new RaycastHit[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static void IgnoreCollision(Collider a, Collider b) { }
		public static void IgnoreCollision(Collider a, Collider b, bool ignore) { }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
	}
	public static class Physics2D
	{
		public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D(); }
		public static Collider2D OverlapPoint(Vector2 point) { return null; }
	}
	public struct LayerMask
	{
		int m_Mask;
		public int value { get { return m_Mask; } set { m_Mask = value; } }
		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { return new LayerMask { m_Mask = intVal }; }
		public static int GetMask(params string[] layerNames) { int m = 0; foreach (string n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
		public static int NameToLayer(string layerName) { switch (layerName) { case "Default": return 0; case "TransparentFX": return 1; case "Ignore Raycast": return 2; case "Water": return 4; case "UI": return 5; default: return -1; } }
		public static string LayerToName(int layer) { switch (layer) { case 0: return "Default"; case 1: return "TransparentFX"; case 2: return "Ignore Raycast"; case 4: return "Water"; case 5: return "UI"; default: return ""; } }
	}

	// ---------- Resources ----------
	public class ResourceRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		static readonly string[] s_TextExt = { ".txt", ".json", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };
		static readonly string[] s_ImageExt = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".tga", ".psd" };
		static readonly string[] s_AudioExt = { ".wav", ".mp3", ".ogg" };

		internal static void ClearCache() { lock (s_Cache) s_Cache.Clear(); }

		static string FindFile(string path)
		{
			string root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string full = Path.Combine(root, path.Replace('\\', '/'));
			string dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir))
			{
				string n = Path.GetFileName(f);
				if (n.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
				if (string.Equals(Path.GetFileNameWithoutExtension(n), file, StringComparison.OrdinalIgnoreCase) || string.Equals(n, file, StringComparison.OrdinalIgnoreCase)) return f;
			}
			return null;
		}

		static Object FromFile(string file, Type type, string name)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant();
			byte[] bytes = File.ReadAllBytes(file);
			bool image = Array.IndexOf(s_ImageExt, ext) >= 0;
			if (image && (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object)))
			{
				Texture2D t = new Texture2D(4, 4) { name = name };
				t.LoadImage(bytes);
				return t;
			}
			if (image && type == typeof(Sprite))
			{
				Texture2D t = new Texture2D(4, 4) { name = name };
				t.LoadImage(bytes);
				Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f));
				s.name = name;
				return s;
			}
			// a sound file (no sound is played here): a blank clip of its name
			if (Array.IndexOf(s_AudioExt, ext) >= 0) return type == typeof(AudioClip) || type == typeof(Object) ? Assets.Blank(typeof(AudioClip), name) : null;
			if (type == typeof(TextAsset) || (type == typeof(Object) && !image)) return new TextAsset(bytes, name);
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			Type type = systemTypeInstance ?? typeof(Object);
			string key = type.FullName + "|" + path;
			lock (s_Cache)
			{
				Object o;
				if (s_Cache.TryGetValue(key, out o) && !Object.IsNull(o)) return o;
				string name = Path.GetFileName(path);
				string file = FindFile(path);
				o = file != null ? FromFile(file, type, name) : null;
				// A missing asset becomes a blank placeholder (a GameObject when no type was asked
				// for) and is cached, while Unity's Resources.Load returns null.
				if (o == null) o = Assets.Blank(type == typeof(Object) ? typeof(GameObject) : type, name);
				if (o != null) s_Cache[key] = o;
				return o;
			}
		}
		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }
		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }
		public static ResourceRequest LoadAsync(string path, Type type) { ResourceRequest r = new ResourceRequest { m_Asset = Load(path, type) }; r.Finish(); return r; }
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static T[] LoadAll<T>(string path) where T : Object { return Array.ConvertAll(LoadAll(path, typeof(T)), o => (T)o); }
		public static Object[] LoadAll(string path, Type type)
		{
			List<Object> l = new List<Object>();
			string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path ?? "");
			if (Directory.Exists(dir))
				foreach (string f in Directory.GetFiles(dir))
				{
					if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
					Object o = FromFile(f, type, Path.GetFileNameWithoutExtension(f));
					if (o != null) l.Add(o);
				}
			return l.ToArray();
		}
		public static T GetBuiltinResource<T>(string path) where T : Object { return (T)Assets.Blank(typeof(T), path); }
		public static Object GetBuiltinResource(Type type, string path) { return Assets.Blank(type, path); }
		public static void UnloadAsset(Object assetToUnload) { }
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Finish(); return op; }
		public static Object[] FindObjectsOfTypeAll(Type type) { return Engine.FindObjects(type, true).ToArray(); }
		public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Engine.FindObjects(typeof(T), true).ConvertAll(o => (T)o).ToArray(); }
	}

	// ---------- AssetBundle (no bundles are built: every asset asked for is a blank placeholder) ----------
	public class AssetBundleRequest : AsyncOperation
	{
		internal Object m_Asset;
		public Object asset { get { return m_Asset; } }
		public Object[] allAssets { get { return m_Asset == null ? new Object[0] : new[] { m_Asset }; } }
	}
	public class AssetBundleCreateRequest : AsyncOperation
	{
		internal AssetBundle m_Bundle;
		public AssetBundle assetBundle { get { return m_Bundle; } }
	}
	public class AssetBundle : Object
	{
		public Object mainAsset { get { return LoadAsset(name, typeof(GameObject)); } }
		public bool isStreamedSceneAssetBundle { get { return false; } }
		/// <summary>
		/// A bundle is always returned, whether or not the file exists, while Unity returns null
		/// when loading fails.
		/// </summary>
		public static AssetBundle LoadFromFile(string path) { return new AssetBundle { m_Name = Path.GetFileNameWithoutExtension(path ?? "") }; }
		public static AssetBundle LoadFromFile(string path, uint crc) { return LoadFromFile(path); }
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_Bundle = LoadFromFile(path) }; r.Finish(); return r; }
		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle { m_Name = "bundle" }; }
		public static AssetBundle LoadFromMemory(byte[] binary, uint crc) { return LoadFromMemory(binary); }
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) { AssetBundleCreateRequest r = new AssetBundleCreateRequest { m_Bundle = LoadFromMemory(binary) }; r.Finish(); return r; }
		public static AssetBundle CreateFromMemoryImmediate(byte[] binary) { return LoadFromMemory(binary); }
		public static void UnloadAllAssetBundles(bool unloadAllObjects) { }
		public static AssetBundle[] GetAllLoadedAssetBundles() { return new AssetBundle[0]; }
		/// <summary>
		/// Every name is reported as present, while Unity checks the bundle's contents.
		/// </summary>
		public bool Contains(string name) { return true; }
		public string[] GetAllAssetNames() { return new string[0]; }
		public string[] GetAllScenePaths() { return new string[0]; }
		public Object Load(string name) { return LoadAsset(name); }
		public Object Load(string name, Type type) { return LoadAsset(name, type); }
		public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
		public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
		/// <summary>
		/// Every request gives a new blank object of the asked type, named as asked, whereas Unity
		/// returns null for a name the bundle does not hold.
		/// </summary>
		public Object LoadAsset(string name, Type type) { return Assets.Blank(type == null || type == typeof(Object) ? typeof(GameObject) : type, name); }
		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(GameObject)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }
		public AssetBundleRequest LoadAssetAsync(string name, Type type) { AssetBundleRequest r = new AssetBundleRequest { m_Asset = LoadAsset(name, type) }; r.Finish(); return r; }
		public Object[] LoadAllAssets() { return new Object[0]; }
		public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
		public Object[] LoadAllAssets(Type type) { return new Object[0]; }
		public void Unload(bool unloadAllLoadedObjects) { }
	}

	public struct Hash128
	{
		readonly string m_Text;
		Hash128(string text) { m_Text = text; }
		public static Hash128 Parse(string hashString) { return new Hash128(hashString); }
		public bool isValid { get { return !string.IsNullOrEmpty(m_Text); } }
		public override string ToString() { return m_Text ?? "00000000000000000000000000000000"; }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool compressionEnabled { get; set; }
		public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;
		public static bool ClearCache() { return true; }
		public static bool CleanCache() { return true; }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool IsVersionCached(string url, Hash128 hash) { return false; }
	}
}
