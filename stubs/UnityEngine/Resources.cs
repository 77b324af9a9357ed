// Stand-in for Unity 4's Resources (host prefabs, then files under EngineHost.ResourcesRoot) and PlayerPrefs (memory + host file).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		internal static Dictionary<string, Object> s_cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		public static Object Load(string _path) => Load(_path, typeof(Object));

		public static Object Load(string _path, Type _type)
		{
			if (EngineHost.s_prefabs.TryGetValue(_path, out GameObject _prefab) && _prefab != null && _type.IsInstanceOfType(_prefab))
			{
				return _prefab;
			}
			bool _text = _type.IsAssignableFrom(typeof(TextAsset)), _tex = _type.IsAssignableFrom(typeof(Texture2D));
			string _key = _path + "|" + _text + _tex;
			if (s_cache.TryGetValue(_key, out Object _found))
			{
				return _found;
			}
			string _file = Path.Combine(EngineHost.ResourcesRoot, _path);
			foreach (string _ext in _text ? new[] { ".txt", ".json", ".bytes" } : new string[0])
			{
				if (_found == null && File.Exists(_file + _ext))
				{
					_found = new TextAsset { name = Path.GetFileName(_path), bytes = File.ReadAllBytes(_file + _ext) };
				}
			}
			foreach (string _ext in _tex ? new[] { ".png", ".jpg", ".jpeg" } : new string[0])
			{
				if (_found == null && File.Exists(_file + _ext))
				{
					_found = new ImageTexture(File.ReadAllBytes(_file + _ext)) { name = Path.GetFileName(_path) };
				}
			}
			// A texture path with no matching file still yields a blank 64 by 64 texture here,
			// where Unity's Resources.Load returns null.
			if (_found == null && _tex)
			{
				_found = new Texture2D(64, 64) { name = _path };
			}
			if (_found != null)
			{
				s_cache[_key] = _found;
			}
			return _found;
		}

		public static void UnloadAsset(Object _assetToUnload)
		{
		}

		public static void UnloadUnusedAssets()
		{
		}

		// A texture whose size comes from the PNG or JPEG header; its pixels are not decoded.
		class ImageTexture : Texture2D
		{
			public ImageTexture(byte[] _b) : base(1, 1)
			{
				if (_b.Length > 24 && _b[0] == 0x89 && _b[1] == 'P')
				{
					width = _b[16] << 24 | _b[17] << 16 | _b[18] << 8 | _b[19];
					height = _b[20] << 24 | _b[21] << 16 | _b[22] << 8 | _b[23];
					return;
				}
				for (int i = 2; i + 8 < _b.Length && _b[0] == 0xFF && _b[1] == 0xD8; i += 2 + (_b[i + 2] << 8 | _b[i + 3]))
				{
					int _m = _b[i + 1];
					if (_b[i] == 0xFF && _m >= 0xC0 && _m <= 0xCF && _m != 0xC4 && _m != 0xC8 && _m != 0xCC)
					{
						height = _b[i + 5] << 8 | _b[i + 6];
						width = _b[i + 7] << 8 | _b[i + 8];
						return;
					}
				}
				width = height = 64;
			}
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, object> s_data = new Dictionary<string, object>();
		internal static string s_path;

		public static int GetInt(string _key, int _defaultValue = 0) => s_data.TryGetValue(_key, out object _v) && _v is int _i ? _i : _defaultValue;
		public static float GetFloat(string _key, float _defaultValue = 0f) => s_data.TryGetValue(_key, out object _v) && _v is float _f ? _f : _defaultValue;
		public static string GetString(string _key, string _defaultValue = "") => s_data.TryGetValue(_key, out object _v) && _v is string _s ? _s : _defaultValue;
		public static void SetInt(string _key, int _value) => s_data[_key] = _value;
		public static void SetFloat(string _key, float _value) => s_data[_key] = _value;
		public static void SetString(string _key, string _value) => s_data[_key] = _value ?? "";
		public static bool HasKey(string _key) => s_data.ContainsKey(_key);
		public static void DeleteKey(string _key) => s_data.Remove(_key);
		public static void DeleteAll() => s_data.Clear();

		static string escape(string _s) => _s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		static string unescape(string _s)
		{
			StringBuilder _b = new StringBuilder();
			for (int i = 0; i < _s.Length; i++)
			{
				char _c = _s[i];
				if (_c == '\\' && i + 1 < _s.Length)
				{
					_c = _s[++i];
					_c = _c == 't' ? '\t' : _c == 'n' ? '\n' : _c == 'r' ? '\r' : _c;
				}
				_b.Append(_c);
			}
			return _b.ToString();
		}

		// One key a line: key, type (i, f or s) and value, tab-separated and escaped.
		public static void Save()
		{
			// Nothing is written until load has set a path, unlike Unity, which saves to its
			// platform store.
			if (s_path == null)
			{
				return;
			}
			StringBuilder _b = new StringBuilder();
			foreach (KeyValuePair<string, object> _p in s_data)
			{
				string _type = _p.Value is int ? "i" : _p.Value is float ? "f" : "s";
				string _value = _p.Value is float _f ? _f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(_p.Value, CultureInfo.InvariantCulture);
				_b.Append(escape(_p.Key)).Append('\t').Append(_type).Append('\t').Append(escape(_value)).Append('\n');
			}
			File.WriteAllText(s_path, _b.ToString());
		}

		internal static void load(string _path)
		{
			s_path = _path;
			s_data.Clear();
			if (!File.Exists(_path))
			{
				return;
			}
			foreach (string _line in File.ReadAllLines(_path))
			{
				string[] _f = _line.Split('\t');
				if (_f.Length == 3)
				{
					string _v = unescape(_f[2]);
					s_data[unescape(_f[0])] = _f[1] == "i" ? int.Parse(_v, CultureInfo.InvariantCulture) : _f[1] == "f" ? float.Parse(_v, CultureInfo.InvariantCulture) : (object)_v;
				}
			}
		}
	}
}
