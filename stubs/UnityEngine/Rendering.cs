// Stand-in for UnityEngine rendering (Camera, textures, Sprite, renderers, Material, Canvas, ParticleSystem, Bounds) (Unity engine is not on this machine).
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Axis-aligned box given by its center and size.</summary>
	public struct Bounds
	{
		public Vector3 center;
		public Vector3 size;
		public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
		public Vector3 extents => new Vector3(size.x / 2, size.y / 2, size.z / 2);
		public Vector3 min => new Vector3(center.x - size.x / 2, center.y - size.y / 2, center.z - size.z / 2);
		public Vector3 max => new Vector3(center.x + size.x / 2, center.y + size.y / 2, center.z + size.z / 2);
		public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
	}

	/// <summary>Orthographic camera over the whole screen; rendering draws nothing.</summary>
	public class Camera : Behaviour
	{
		const float orthographicSize = 5f; // Unity's default
		public RenderTexture targetTexture;

		/// <summary>The first active, enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		float PixelsPerUnit => Screen.height / (2f * orthographicSize);

		/// <summary>Screen pixels (bottom-left origin); z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * k, Screen.height / 2f + (p.y - c.y) * k, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float k = PixelsPerUnit;
			return new Vector3(c.x + (p.x - Screen.width / 2f) / k, c.y + (p.y - Screen.height / 2f) / k, c.z + p.z);
		}

		/// <summary>Draws nothing; a target texture only records that this camera rendered into it.</summary>
		public void Render()
		{
			if (targetTexture != null) targetTexture.renderedBy = this;
		}
	}

	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum TextureWrapMode { Clamp = 1 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>A texture's size and origin; pixels are not kept.</summary>
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height) { }

		/// <summary>Host-readable (not Unity): the render texture that ReadPixels last copied from (null = screen).</summary>
		public RenderTexture readFrom { get; private set; }

		/// <summary>Takes a PNG's size from its IHDR chunk; anything else is refused.</summary>
		public bool LoadImage(byte[] data, bool markNonReadable = false)
		{
			byte[] sig = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
			if (data == null || data.Length < 24) return false;
			for (int i = 0; i < 8; i++) if (data[i] != sig[i]) return false;
			width = BigEndian(data, 16);
			height = BigEndian(data, 20);
			return true;
		}

		static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			readFrom = RenderTexture.active;
		}

		public void Apply() { }
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		/// <summary>Host-readable (not Unity): the camera that last rendered into this texture.</summary>
		public Camera renderedBy { get; set; }
		static RenderTexture() { Player.onReset += () => active = null; }
		public static RenderTexture active { get; set; }
	}

	public enum SpriteMeshType { FullRect = 0, Tight = 1 }

	/// <summary>A rectangle of a texture; pivot is given normalized (0..1) and kept in pixels.</summary>
	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f,
			uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
		{
			return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
				pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
		}

		/// <summary>Local bounds in world units around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				float w = rect.width / pixelsPerUnit, h = rect.height / pixelsPerUnit;
				return new Bounds(new Vector3(w / 2 - pivot.x / pixelsPerUnit, h / 2 - pivot.y / pixelsPerUnit, 0), new Vector3(w, h, 0));
			}
		}
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	/// <summary>Named float properties of a shader.</summary>
	public class Material : Object
	{
		readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source)
		{
			shader = source.shader; name = source.name;
			foreach (var kv in source._floats) _floats[kv.Key] = kv.Value;
		}
		public void SetFloat(string name, float value) { _floats[name] = value; }
		public float GetFloat(string name) { return _floats.TryGetValue(name, out float v) ? v : 0f; }
	}

	/// <summary>Renderer materials: reading material(s) gives this renderer its own copies, as in Unity.</summary>
	public class Renderer : Component
	{
		Material[] _mats = new Material[0];
		bool[] _own = new bool[0];
		public bool enabled { get; set; } = true;
		protected virtual string defaultShader => null;

		// A sprite renderer always has the default sprite material.
		void Default() { if (_mats.Length == 0 && defaultShader != null) sharedMaterial = new Material(Shader.Find(defaultShader)); }

		void Share(Material[] value) { _mats = (Material[])value.Clone(); _own = new bool[_mats.Length]; }
		public Material sharedMaterial { set { Share(new[] { value }); } }
		public Material[] materials
		{
			get
			{
				Default();
				for (int i = 0; i < _mats.Length; i++)
					if (!_own[i] && _mats[i] != null) { _mats[i] = new Material(_mats[i]) { name = _mats[i].name + " (Instance)" }; _own[i] = true; }
				return (Material[])_mats.Clone();
			}
			set { Share(value); }
		}
		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
		protected override string defaultShader => "Sprites/Default";

		/// <summary>World box of the sprite under the transform's position and lossy scale (empty without a sprite).</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 p = transform.position;
				if (sprite == null) return new Bounds(p, Vector3.zero);
				Vector3 s = transform.lossyScale;
				Bounds b = sprite.bounds;
				return new Bounds(new Vector3(p.x + b.center.x * s.x, p.y + b.center.y * s.y, p.z),
					new Vector3(System.Math.Abs(b.size.x * s.x), System.Math.Abs(b.size.y * s.y), 0));
			}
		}
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
		public Rect pixelRect => new Rect(0, 0, Screen.width, Screen.height);
	}

	/// <summary>Plays (emits) until stopped, with the systems below it.</summary>
	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }
		public void Play() { Set(true); }
		public void Stop() { Set(false); }

		void Set(bool play)
		{
			isPlaying = play;
			Below(transform, play);
		}

		static void Below(Transform t, bool play)
		{
			for (int i = 0; i < t.childCount; i++)
			{
				Transform c = t.GetChild(i);
				ParticleSystem ps = c.GetComponent<ParticleSystem>();
				if (ps != null) ps.isPlaying = play;
				Below(c, play);
			}
		}
	}
}
