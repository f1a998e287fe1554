// Stand-in for the Unity engine: textures, materials, shaders, meshes, fonts and other assets, holding their data; Resources loads them from a data folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum TextureFormat { ARGB32 = 5 }
	public enum FilterMode { Point = 0, Bilinear = 1 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
		public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
	}

	public class Texture2D : Texture
	{
		// The encoded image last loaded (PNG or JPEG bytes), kept as given.
		internal byte[] data;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }

		// Keeps the bytes and takes the size from a PNG or JPEG header; false (size unchanged) for other data.
		public bool LoadImage(byte[] bytes)
		{
			if (bytes == null) return false;
			if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G') {
				width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
				height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
			} else if (bytes.Length >= 4 && bytes[0] == 0xFF && bytes[1] == 0xD8) {
				int i = 2;
				while (i + 9 < bytes.Length && bytes[i] == 0xFF) {
					byte m = bytes[i + 1];
					int len = bytes[i + 2] << 8 | bytes[i + 3];
					if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) {
						height = bytes[i + 5] << 8 | bytes[i + 6];
						width = bytes[i + 7] << 8 | bytes[i + 8];
						break;
					}
					i += 2 + len;
				}
				if (i + 9 >= bytes.Length) return false;
			} else {
				return false;
			}
			data = bytes;
			return true;
		}

		// There is no screen to read from: the pixels stay blank.
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
	}

	public class Shader : Object
	{
		// Every shader name resolves to a blank shader of that name.
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		internal readonly Shader shader;
		public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = new Color(1, 1, 1, 1);
		public int renderQueue { get; set; } = 2000;
	}

	public class Mesh : Object
	{
		readonly List<int[]> triangles = new List<int[]>();

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public Color[] colors { get; set; } = new Color[0];
		public int subMeshCount
		{
			get => triangles.Count;
			set { while (triangles.Count < value) triangles.Add(new int[0]); if (triangles.Count > value) triangles.RemoveRange(value, triangles.Count - value); }
		}

		public void Clear()
		{
			vertices = new Vector3[0];
			uv = new Vector2[0];
			colors = new Color[0];
			for (int i = 0; i < triangles.Count; i++) triangles[i] = new int[0];
		}

		// Each sub-mesh set counts as one draw call (Engine.DrawCalls).
		public void SetTriangles(int[] triangles, int submesh)
		{
			if (submesh >= subMeshCount) subMeshCount = submesh + 1;
			this.triangles[submesh] = triangles;
			Engine.DrawCalls++;
		}
	}

	public struct CharacterInfo
	{
		public int index;
		public float width;
		public Rect uv;
		public Rect vert;
		public bool flipped;
	}

	// A blank font: every character requested gets a glyph cell (half a cell for one-byte characters); nothing is rasterised.
	public class Font : Object
	{
		const int Cell = 28, TexSize = 512;
		readonly Dictionary<char, CharacterInfo> glyphs = new Dictionary<char, CharacterInfo>();

		public Font() { material = new Material(null) { mainTexture = new Texture2D(TexSize, TexSize, TextureFormat.ARGB32, false) }; }

		public Material material { get; set; }

		public void RequestCharactersInTexture(string characters)
		{
			foreach (char ch in characters) {
				if (glyphs.ContainsKey(ch)) continue;
				int slot = glyphs.Count, per = TexSize / Cell;
				float w = ch < 0x100 || (ch >= 0xFF61 && ch <= 0xFF9F) ? Cell / 2 : Cell;
				float u = (slot % per) * Cell / (float)TexSize, v = (slot / per % per) * Cell / (float)TexSize;
				glyphs[ch] = new CharacterInfo {
					index = ch, width = w, flipped = false,
					vert = new Rect(0, 0, w, -Cell),
					uv = new Rect(u, v, w / TexSize, Cell / (float)TexSize),
				};
			}
		}

		// True once the character has been requested.
		public bool GetCharacterInfo(char ch, out CharacterInfo info) => glyphs.TryGetValue(ch, out info);
	}

	public class Sprite : Object
	{
	}

	public class TextAsset : Object
	{
	}

	public class AudioClip : Object
	{
		// Seconds; a blank placeholder is 0 long, a .wav file as long as its header says.
		public float length { get; set; }
	}

	// Holds what it is told to play; no sound is made. A clip plays from Play for its length as Time advances
	// (looping, until stopped); a pause holds its place.
	public class AudioSource : Behaviour
	{
		bool on;
		float start, pausedAt = -1;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public bool loop { get; set; }
		public bool isPlaying => on && pausedAt < 0 && (loop || Time.time - start < clip.length);
		public void Play() { on = clip != null; start = Time.time; pausedAt = -1; }
		public void Stop() { on = false; pausedAt = -1; }
		public void Pause() { if (isPlaying) pausedAt = Time.time; }
		public void UnPause() { if (pausedAt >= 0) { start += Time.time - pausedAt; pausedAt = -1; } }
	}

	public static class Resources
	{
		// The data folder that Resources.Load reads (default: Resources under the current directory).
		public static string Root { get; set; } = Path.Combine(Directory.GetCurrentDirectory(), "Resources");

		// Placeholder type for a path with no file, by the longest matching path prefix (the kinds of the game's
		// assets by folder); the player may add to it. Anything unmatched becomes a blank Texture2D.
		public static readonly Dictionary<string, Type> PlaceholderTypes = new Dictionary<string, Type> {
			{ "font/", typeof(Font) }, { "camera", typeof(GameObject) },
			{ "cha/player", typeof(RuntimeAnimatorController) }, { "mon/monster", typeof(RuntimeAnimatorController) }, { "mon/bmonster", typeof(RuntimeAnimatorController) },
		};

		static readonly Dictionary<string, Type> byExtension = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase) {
			{ ".png", typeof(Texture2D) }, { ".jpg", typeof(Texture2D) }, { ".jpeg", typeof(Texture2D) },
			{ ".ttf", typeof(Font) }, { ".otf", typeof(Font) }, { ".fontsettings", typeof(Font) },
			{ ".controller", typeof(RuntimeAnimatorController) }, { ".overrideController", typeof(RuntimeAnimatorController) },
			{ ".prefab", typeof(GameObject) }, { ".fbx", typeof(GameObject) },
			{ ".mat", typeof(Material) }, { ".txt", typeof(TextAsset) }, { ".bytes", typeof(TextAsset) },
			{ ".wav", typeof(AudioClip) }, { ".ogg", typeof(AudioClip) }, { ".mp3", typeof(AudioClip) },
		};

		// Loads path (no extension) from the data folder: the file's extension gives the type; without a file, a blank placeholder.
		public static Object Load(string path)
		{
			string file = Find(path);
			Type type = file != null && byExtension.TryGetValue(Path.GetExtension(file), out Type t) ? t : PlaceholderType(path);
			return Make(type, path, file);
		}

		public static T Load<T>(string path) where T : Object
		{
			string file = Find(path);
			Type type = file != null && byExtension.TryGetValue(Path.GetExtension(file), out Type t) && typeof(T).IsAssignableFrom(t) ? t : typeof(T);
			return Make(type, path, file) as T;
		}

		public static void UnloadAsset(Object assetToUnload) { }
		public static void UnloadUnusedAssets() { }

		static string Find(string path)
		{
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			if (!Directory.Exists(dir)) return null;
			foreach (string f in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
				if (Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)) return f;
			return null;
		}

		static Type PlaceholderType(string path)
		{
			string best = null;
			foreach (string prefix in PlaceholderTypes.Keys)
				if (path.StartsWith(prefix, StringComparison.Ordinal) && (best == null || prefix.Length > best.Length)) best = prefix;
			return best != null ? PlaceholderTypes[best] : typeof(Texture2D);
		}

		internal static Object Make(Type type, string path, string file)
		{
			Object o;
			if (type == typeof(GameObject)) {
				GameObject go = new GameObject(Path.GetFileName(path)) { placeholder = true };
				// An asset is not in the scene: only its copies are.
				GameObject.live.Remove(go);
				return go;
			}
			if (typeof(Texture2D).IsAssignableFrom(type)) {
				Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false);
				if (file != null) tex.LoadImage(File.ReadAllBytes(file));
				o = tex;
			} else if (type == typeof(Material)) {
				o = new Material(null);
			} else if (type == typeof(AudioClip) && file != null && Path.GetExtension(file).Equals(".wav", StringComparison.OrdinalIgnoreCase)) {
				// The plain 44-byte header: bytes a second at 28, the data's bytes at 40.
				byte[] b = File.ReadAllBytes(file);
				o = new AudioClip { length = (float)BitConverter.ToInt32(b, 40) / BitConverter.ToInt32(b, 28) };
			} else {
				o = (Object)Activator.CreateInstance(type, true);
			}
			o.name = Path.GetFileName(path);
			return o;
		}
	}

	// A data bundle file; LoadAsset gives the file's contents as a texture.
	public class AssetBundle : Object
	{
		byte[] bytes;

		public static AssetBundle LoadFromFile(string path) => File.Exists(path) ? new AssetBundle { bytes = File.ReadAllBytes(path), name = Path.GetFileName(path) } : null;

		public Object LoadAsset(string name)
		{
			Texture2D tex = new Texture2D(4, 4, TextureFormat.ARGB32, false) { name = name };
			tex.LoadImage(bytes);
			return tex;
		}

		public void Unload(bool unloadAllLoadedObjects) { bytes = null; }
	}
}
