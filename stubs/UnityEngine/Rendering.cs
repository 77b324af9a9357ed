// Stand-in for Unity 4's rendering and audio types: data holders only (no drawing, no sound); Texture2D encodes a real PNG.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	public class Renderer : Component
	{
		internal Material m_material;
		[NonSerialized] internal bool m_owned;

		public bool enabled { get; set; } = true;

		public Material material
		{
			get
			{
				if (!m_owned)
				{
					m_material = m_material == null ? new Material((Shader)null) : new Material(m_material);
					m_owned = true;
				}
				return m_material;
			}
			set
			{
				m_material = value;
				m_owned = true;
			}
		}

		public Material sharedMaterial
		{
			get => m_material;
			set
			{
				m_material = value;
				m_owned = false;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, even one that does not exist, where Unity returns null
		/// for a shader it cannot find.
		/// </summary>
		public static Shader Find(string _name) => new Shader { name = _name };
	}

	public class Material : Object
	{
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Vector2 mainTextureOffset { get; set; } = Vector2.zero;
		public Vector2 mainTextureScale { get; set; } = Vector2.one;

		public Material(Shader _shader)
		{
			shader = _shader;
		}

		public Material(Material _source)
		{
			name = _source.name;
			shader = _source.shader;
			color = _source.color;
			mainTexture = _source.mainTexture;
			mainTextureOffset = _source.mainTextureOffset;
			mainTextureScale = _source.mainTextureScale;
		}
	}

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public class Texture2D : Texture
	{
		Color[] m_pixels;

		public TextureFormat format { get; private set; }

		public Texture2D(int _width, int _height) : this(_width, _height, TextureFormat.RGBA32, true)
		{
		}

		public Texture2D(int _width, int _height, TextureFormat _format, bool _mipmap, bool _linear = false)
		{
			width = _width;
			height = _height;
			format = _format;
		}

		Color[] pixels => m_pixels ??= new Color[width * height];

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, where Unity clamps or
		/// repeats them by the texture's wrap mode.
		/// </summary>
		public Color GetPixel(int _x, int _y) => pixels[Mathf.Clamp(_y, 0, height - 1) * width + Mathf.Clamp(_x, 0, width - 1)];
		public void SetPixel(int _x, int _y, Color _color) => pixels[Mathf.Clamp(_y, 0, height - 1) * width + Mathf.Clamp(_x, 0, width - 1)] = _color;
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] _colors) => Array.Copy(_colors, pixels, Math.Min(_colors.Length, pixels.Length));
		public void Apply(bool _updateMipmaps = true, bool _makeNoLongerReadable = false)
		{
		}

		public Color GetPixelBilinear(float _u, float _v)
		{
			float _x = _u * width - 0.5f, _y = _v * height - 0.5f;
			int _x0 = Mathf.FloorToInt(_x), _y0 = Mathf.FloorToInt(_y);
			float _fx = _x - _x0, _fy = _y - _y0;
			Color _bottom = Color.Lerp(GetPixel(_x0, _y0), GetPixel(_x0 + 1, _y0), _fx);
			return Color.Lerp(_bottom, Color.Lerp(GetPixel(_x0, _y0 + 1), GetPixel(_x0 + 1, _y0 + 1), _fx), _fy);
		}

		// There is no screen to read: the area reads as opaque black.
		public void ReadPixels(Rect _source, int _destX, int _destY, bool _recalculateMipMaps = true)
		{
			for (int _y = 0; _y < (int)_source.height; _y++)
			{
				for (int _x = 0; _x < (int)_source.width; _x++)
				{
					if (_destX + _x < width && _destY + _y < height)
					{
						SetPixel(_destX + _x, _destY + _y, Color.black);
					}
				}
			}
		}

		public byte[] EncodeToPNG()
		{
			MemoryStream _raw = new MemoryStream();
			for (int _y = height - 1; _y >= 0; _y--)
			{
				_raw.WriteByte(0);
				for (int _x = 0; _x < width; _x++)
				{
					Color _c = GetPixel(_x, _y);
					foreach (float _f in new[] { _c.r, _c.g, _c.b, _c.a })
					{
						_raw.WriteByte((byte)Mathf.RoundToInt(Mathf.Clamp01(_f) * 255f));
					}
				}
			}
			MemoryStream _z = new MemoryStream();
			using (ZLibStream _zs = new ZLibStream(_z, CompressionLevel.Optimal, true))
			{
				_raw.WriteTo(_zs);
			}
			MemoryStream _png = new MemoryStream();
			_png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			byte[] _header = new byte[13];
			be32(_header, 0, (uint)width);
			be32(_header, 4, (uint)height);
			_header[8] = 8;
			_header[9] = 6;
			chunk(_png, "IHDR", _header);
			chunk(_png, "IDAT", _z.ToArray());
			chunk(_png, "IEND", new byte[0]);
			return _png.ToArray();
		}

		static void be32(byte[] _b, int _at, uint _v)
		{
			_b[_at] = (byte)(_v >> 24);
			_b[_at + 1] = (byte)(_v >> 16);
			_b[_at + 2] = (byte)(_v >> 8);
			_b[_at + 3] = (byte)_v;
		}

		static void chunk(Stream _s, string _type, byte[] _data)
		{
			byte[] _b = new byte[_data.Length + 12];
			be32(_b, 0, (uint)_data.Length);
			Encoding.ASCII.GetBytes(_type, 0, 4, _b, 4);
			_data.CopyTo(_b, 8);
			uint _crc = 0xFFFFFFFF;
			for (int i = 4; i < _b.Length - 4; i++)
			{
				_crc ^= _b[i];
				for (int k = 0; k < 8; k++)
				{
					_crc = (_crc & 1) != 0 ? 0xEDB88320 ^ (_crc >> 1) : _crc >> 1;
				}
			}
			be32(_b, _b.Length - 4, ~_crc);
			_s.Write(_b);
		}
	}

	public class TextAsset : Object
	{
		public byte[] bytes { get; internal set; }
		public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
		public override string ToString() => text;
	}

	public class Mesh : Object
	{
		Vector3[] m_vertices = new Vector3[0];
		Vector2[] m_uv = new Vector2[0];
		int[] m_triangles = new int[0];

		public Vector3[] vertices { get => (Vector3[])m_vertices.Clone(); set => m_vertices = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])m_uv.Clone(); set => m_uv = (Vector2[])value.Clone(); }
		public int[] triangles { get => (int[])m_triangles.Clone(); set => m_triangles = (int[])value.Clone(); }

		internal static Mesh quad() => new Mesh
		{
			name = "Quad",
			m_vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) },
			m_uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
			m_triangles = new[] { 0, 2, 1, 2, 3, 1 }
		};
	}

	// .mesh gives this filter its own copy of the shared mesh, as Unity does; without one it is a unit quad.
	public class MeshFilter : Component
	{
		internal Mesh m_mesh;
		[NonSerialized] internal bool m_owned;

		public Mesh sharedMesh
		{
			get => m_mesh;
			set
			{
				m_mesh = value;
				m_owned = false;
			}
		}

		public Mesh mesh
		{
			get
			{
				if (!m_owned)
				{
					m_mesh = m_mesh == null ? Mesh.quad() : (Mesh)Instantiate(m_mesh);
					m_owned = true;
				}
				return m_mesh;
			}
			set
			{
				m_mesh = value;
				m_owned = true;
			}
		}
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public TextAnchor anchor { get; set; }
	}

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float aspect => (float)Screen.width / Screen.height;

		public static Camera main
		{
			get
			{
				foreach (GameObject _go in EngineHost.liveObjects())
				{
					Camera _c = _go.tag == "MainCamera" ? _go.GetComponent<Camera>() : null;
					if (_c != null && _c.enabled)
					{
						return _c;
					}
				}
				return null;
			}
		}

		float unitsPerPixel => orthographicSize / (Screen.height * 0.5f);

		/// <summary>
		/// Always maps as an unrotated orthographic camera, even when orthographic is false or the
		/// camera is rotated, where Unity uses the camera's real projection and orientation.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 _position)
		{
			Vector3 _c = transform.position;
			return new Vector3(_c.x + (_position.x - Screen.width * 0.5f) * unitsPerPixel, _c.y + (_position.y - Screen.height * 0.5f) * unitsPerPixel, _c.z + _position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 _position)
		{
			Vector3 _c = transform.position;
			return new Vector3((_position.x - _c.x) / unitsPerPixel + Screen.width * 0.5f, (_position.y - _c.y) / unitsPerPixel + Screen.height * 0.5f, _position.z - _c.z);
		}

		/// <summary>
		/// The ray starts at the camera's own depth rather than on its near clip plane as in Unity,
		/// and always points along world +z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 _position) => new Ray(ScreenToWorldPoint(new Vector3(_position.x, _position.y, 0)), Vector3.forward);
	}

	public class AudioClip : Object
	{
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// No sound plays: the clip's name is added to EngineHost.PlayedSounds, and isPlaying stays
		/// true until Stop or Pause, since nothing ends the clip as it does in Unity.
		/// </summary>
		public void Play()
		{
			isPlaying = clip != null;
			if (clip != null)
			{
				EngineHost.PlayedSounds.Add(clip.name);
			}
		}

		public void PlayOneShot(AudioClip _clip, float _volumeScale = 1f)
		{
			if (_clip != null)
			{
				EngineHost.PlayedSounds.Add(_clip.name);
			}
		}

		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play(bool _withChildren = true) => isPlaying = true;
		public void Stop(bool _withChildren = true) => isPlaying = false;
		public void Clear(bool _withChildren = true)
		{
		}
	}
}
