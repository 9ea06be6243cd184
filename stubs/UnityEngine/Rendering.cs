// Stand-in for UnityEngine's rendering types: Renderer (+ Mesh/SkinnedMesh/Cloth renderers), Material, Shader,
// Texture, Texture2D, RenderTexture, Cubemap, Mesh, Camera, Light, LensFlare, lightmaps, RenderSettings, Graphics,
// ParticleSystem and the cloth components. Nothing is drawn: each keeps its state. Texture2D keeps real pixels
// and encodes/decodes plain PNG; Camera maps screen points to the world with a real perspective projection.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class Renderer : Component
	{
		// Replaced, never changed in place, so a cloned renderer never shares a change with its original.
		Material[] _materials = new Material[0];

		public bool enabled { get; set; } = true;

		public Material sharedMaterial
		{
			get { return _materials.Length > 0 ? _materials[0] : null; }
			set
			{
				var a = _materials.Length > 0 ? (Material[])_materials.Clone() : new Material[1];
				a[0] = value;
				_materials = a;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])_materials.Clone(); }
			set { _materials = value == null ? new Material[0] : (Material[])value.Clone(); }
		}

		// As Unity: the first read gives this renderer its own copies of the shared materials.
		public Material[] materials
		{
			get
			{
				var a = (Material[])_materials.Clone();
				for (int i = 0; i < a.Length; i++)
				{
					if (a[i] != null && a[i].owner != this)
						a[i] = new Material(a[i]) { name = a[i].name + " (Instance)", owner = this };
				}
				_materials = a;
				return (Material[])a.Clone();
			}
			set { sharedMaterials = value; }
		}

		public Material material
		{
			get
			{
				if (sharedMaterial == null)
					sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse (Instance)", owner = this };
				return materials[0];
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ClothRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		Dictionary<int, float> weights = new Dictionary<int, float>();

		public Transform[] bones { get; set; } = new Transform[0];
		public Transform rootBone { get; set; }
		/// <summary>
		/// Starts as an empty mesh, where a new Unity SkinnedMeshRenderer has none (null).
		/// </summary>
		public Mesh sharedMesh { get; set; } = new Mesh();
		public bool updateWhenOffscreen { get; set; }

		public float GetBlendShapeWeight(int index) { return weights.TryGetValue(index, out float w) ? w : 0f; }
		public void SetBlendShapeWeight(int index, float value) { weights[index] = value; }
	}

	public class Mesh : Object
	{
		/// <summary>
		/// Empty: this mesh holds no vertices, so there are no bounds to compute.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Fixed true; Unity reports whether the shader runs on the current hardware.
		/// </summary>
		public bool isSupported { get { return true; } }

		/// <summary>
		/// Any name gives a new shader, a new object on each call, where Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		internal Renderer owner;
		object self;
		Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();

		public Material(Shader shader)
		{
			self = this;
			this.shader = shader;
			name = "";
			_colors["_Color"] = Color.white;
		}

		public Material(Material source)
		{
			self = this;
			shader = source.shader;
			name = source.name;
			renderQueue = source.renderQueue;
			CopyPropertiesFromMaterial(source);
		}

		// A clone (a plain field copy) takes its own copies of the properties on first use.
		void Own()
		{
			if (self == this) return;
			self = this;
			owner = null;
			_colors = new Dictionary<string, Color>(_colors);
			_textures = new Dictionary<string, Texture>(_textures);
			_offsets = new Dictionary<string, Vector2>(_offsets);
		}
		Dictionary<string, Color> colors { get { Own(); return _colors; } }
		Dictionary<string, Texture> textures { get { Own(); return _textures; } }
		Dictionary<string, Vector2> offsets { get { Own(); return _offsets; } }

		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

		public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear; }
		public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
		public Texture GetTexture(string propertyName) { return textures.TryGetValue(propertyName, out Texture t) ? t : null; }
		public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
		public Vector2 GetTextureOffset(string propertyName) { return offsets.TryGetValue(propertyName, out Vector2 o) ? o : Vector2.zero; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }

		// Without shader sources, a material has the common _Color and _MainTex and whatever was set on it.
		public bool HasProperty(string propertyName)
		{
			return propertyName == "_Color" || propertyName == "_MainTex"
				|| colors.ContainsKey(propertyName) || textures.ContainsKey(propertyName) || offsets.ContainsKey(propertyName);
		}

		public void CopyPropertiesFromMaterial(Material mat)
		{
			foreach (var kv in mat.colors) colors[kv.Key] = kv.Value;
			foreach (var kv in mat.textures) textures[kv.Key] = kv.Value;
			foreach (var kv in mat.offsets) offsets[kv.Key] = kv.Value;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public sealed class Cubemap : Texture { }

	public sealed class Texture2D : Texture
	{
		Color[] pixels;
		byte[] loaded;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		/// <summary>
		/// The mipmap flag is ignored: the texture keeps one level of pixels.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Resize(width, height);
		}

		public TextureFormat format { get; private set; }

		void Resize(int w, int h)
		{
			base.width = w;
			base.height = h;
			pixels = new Color[Math.Max(0, w * h)];
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		/// <summary>
		/// Empty: there is no GPU copy to upload to as in Unity; readers use the pixels array
		/// directly.
		/// </summary>
		public void Apply() { }

		// Reads from RenderTexture.active; render textures hold no image here, so the block reads as clear.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = Color.clear;
			loaded = null;
		}

		// PNG file of the pixels (rows top first, 8-bit RGBA), or the exact bytes given to LoadImage.
		public byte[] EncodeToPNG()
		{
			if (loaded != null) return (byte[])loaded.Clone();
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[y * width + x];
					raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b)); raw.WriteByte(ToByte(c.a));
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			WriteBE(ihdr, 0, width); WriteBE(ihdr, 4, height);
			ihdr[8] = 8; ihdr[9] = 6;
			WriteChunk(png, "IHDR", ihdr);
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		// Takes the size from the PNG header and keeps the bytes; 8-bit RGB/RGBA images are decoded into pixels.
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
			int w = ReadBE(data, 16), h = ReadBE(data, 20);
			int depth = data[24], colorType = data[25], interlace = data[28];
			Resize(w, h);
			loaded = (byte[])data.Clone();
			int bpp = colorType == 6 ? 4 : colorType == 2 ? 3 : 0;
			if (depth != 8 || bpp == 0 || interlace != 0) return true;
			var idat = new MemoryStream();
			for (int p = 8; p + 8 <= data.Length;)
			{
				int len = ReadBE(data, p);
				string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4);
				if (type == "IDAT") idat.Write(data, p + 8, len);
				p += 12 + len;
			}
			idat.Position = 0;
			var raw = new MemoryStream();
			using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
			byte[] scanlines = raw.GetBuffer();
			int stride = w * bpp;
			var prev = new byte[stride];
			var cur = new byte[stride];
			for (int row = 0; row < h; row++)
			{
				int off = row * (stride + 1);
				int filter = scanlines[off];
				for (int i = 0; i < stride; i++)
				{
					int a = i >= bpp ? cur[i - bpp] : 0, up = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
					int pred = filter == 1 ? a : filter == 2 ? up : filter == 3 ? (a + up) / 2 : filter == 4 ? Paeth(a, up, c) : 0;
					cur[i] = (byte)(scanlines[off + 1 + i] + pred);
				}
				for (int x = 0; x < w; x++)
				{
					int i = x * bpp;
					pixels[(h - 1 - row) * w + x] = new Color(cur[i] / 255f, cur[i + 1] / 255f, cur[i + 2] / 255f, bpp == 4 ? cur[i + 3] / 255f : 1f);
				}
				var t = prev; prev = cur; cur = t;
			}
			return true;
		}

		static int Paeth(int a, int b, int c)
		{
			int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
			return pa <= pb && pa <= pc ? a : pb <= pc ? b : c;
		}
		static byte ToByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255f); }
		static int ReadBE(byte[] d, int o) { return (d[o] << 24) | (d[o + 1] << 16) | (d[o + 2] << 8) | d[o + 3]; }
		static void WriteBE(byte[] d, int o, int v) { d[o] = (byte)(v >> 24); d[o + 1] = (byte)(v >> 16); d[o + 2] = (byte)(v >> 8); d[o + 3] = (byte)v; }

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var head = new byte[8];
			WriteBE(head, 0, data.Length);
			for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8; i++) crc = Crc(crc, head[i]);
			foreach (byte x in data) crc = Crc(crc, x);
			crc ^= 0xFFFFFFFF;
			var tail = new byte[4];
			WriteBE(tail, 0, (int)crc);
			s.Write(tail, 0, 4);
		}

		internal static uint Crc(uint crc, byte b)
		{
			crc ^= b;
			for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			return crc;
		}
	}

	public sealed class RenderTexture : Texture
	{
		static readonly List<RenderTexture> pool = new List<RenderTexture>();

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}
		public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }

		public static RenderTexture active { get; set; }

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		/// <summary>
		/// Both do nothing, as these render textures hold no image memory.
		/// </summary>
		public void Release() { }
		public void DiscardContents() { }

		// Temporary textures are reused from a pool, as Unity does.
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
		{
			lock (pool)
			{
				int i = pool.FindIndex(t => t.width == width && t.height == height && t.depth == depthBuffer);
				if (i < 0) return new RenderTexture(width, height, depthBuffer);
				var rt = pool[i];
				pool.RemoveAt(i);
				return rt;
			}
		}
		public static void ReleaseTemporary(RenderTexture temp)
		{
			if (temp == null) return;
			lock (pool) if (!pool.Contains(temp)) pool.Add(temp);
		}
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		/// <summary>
		/// Read-only and taken from the screen, even with a targetTexture set; Unity's aspect can
		/// be set and follows the camera's own viewport.
		/// </summary>
		public float aspect { get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; } }

		// The first enabled, active camera tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Object o in FindObjectsOfType(typeof(Camera)))
				{
					var c = (Camera)o;
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				}
				return null;
			}
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			cullingMask = other.cullingMask;
			depth = other.depth;
			targetTexture = other.targetTexture;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		/// <summary>
		/// Empty: nothing is drawn, so a target texture never receives an image and ReadPixels
		/// still reads clear.
		/// </summary>
		public void Render() { }
		public void RenderWithShader(Shader shader, string replacementTag) { }

		// Screen pixel (x right, y up) at distance z in front of the camera, through a perspective projection.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float w = targetTexture != null ? targetTexture.width : Screen.width;
			float h = targetTexture != null ? targetTexture.height : Screen.height;
			float halfH = position.z * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float halfW = halfH * (h > 0 ? w / h : 1f);
			var local = new Vector3((position.x / w * 2f - 1f) * halfW, (position.y / h * 2f - 1f) * halfH, position.z);
			return transform.position + transform.rotation * local;
		}
	}

	public sealed class Light : Behaviour
	{
		public LightShadows shadows { get; set; }
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
	}

	public sealed class LensFlare : Behaviour
	{
		public float brightness { get; set; } = 1f;
	}

	public sealed class LightmapData
	{
		public Texture2D lightmapFar { get; set; }
		public Texture2D lightmapNear { get; set; }
	}

	public sealed class LightmapSettings : Object
	{
		public static LightmapData[] lightmaps { get; set; } = new LightmapData[0];
	}

	public sealed class RenderSettings : Object
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	// Drawing into render textures: nothing to draw here.
	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void BlitMultiTap(Texture source, RenderTexture dest, Material mat, params Vector2[] offsets) { }
	}

	// A particle system plays for duration + startLifetime game seconds (0 for blank art), or until Stop when looping.
	public sealed class ParticleSystem : Component
	{
		bool playing;
		float startTime;

		public bool loop { get; set; }
		public float duration { get; set; }
		public float startLifetime { get; set; }
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;

		public bool isPlaying
		{
			get
			{
				if (!playing) return false;
				if (loop) return true;
				if ((Time.time - startTime) * playbackSpeed >= duration + startLifetime) playing = false;
				return playing;
			}
		}

		public void Play() { playing = true; startTime = Time.time; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	public class InteractiveCloth : Component
	{
		public bool enabled { get; set; } = true;
		public float tearFactor { get; set; }
	}

	public class SkinnedCloth : Component
	{
		public bool enabled { get; set; } = true;
	}
}
