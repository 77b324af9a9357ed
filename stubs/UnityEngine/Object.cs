// Stand-in for Unity 4's UnityEngine.Object (destroyed == null, Destroy, Instantiate with remapped references), Debug, attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int s_ids;
		internal int m_id = ++s_ids;
		internal bool m_destroyed;
		string m_name = "";

		public virtual string name { get => m_name; set => m_name = value; }
		public int GetInstanceID() => m_id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		static bool dead(Object _o) => ReferenceEquals(_o, null) || _o.m_destroyed;
		public static bool operator ==(Object _a, Object _b) => dead(_a) || dead(_b) ? dead(_a) && dead(_b) : ReferenceEquals(_a, _b);
		public static bool operator !=(Object _a, Object _b) => !(_a == _b);
		public static implicit operator bool(Object _o) => !dead(_o);

		static bool asset(Object _o)
		{
			GameObject _go = _o as GameObject ?? (_o as Component)?.m_go;
			if (_go != null && !_go.inScene)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return true;
			}
			return false;
		}

		public static void Destroy(Object _obj, float _t = 0f)
		{
			if (!dead(_obj) && !asset(_obj))
			{
				EngineHost.s_destroys.Add(new KeyValuePair<Object, double>(_obj, Time.s_time + _t));
			}
		}

		public static void DestroyObject(Object _obj, float _t = 0f) => Destroy(_obj, _t);

		public static void DestroyImmediate(Object _obj, bool _allowDestroyingAssets = false)
		{
			if (!dead(_obj) && (_allowDestroyingAssets || !asset(_obj)))
			{
				_obj.kill();
			}
		}

		internal virtual void kill()
		{
			m_destroyed = true;
		}

		public static void DontDestroyOnLoad(Object _target)
		{
			GameObject _go = _target as GameObject ?? (_target as Component)?.gameObject;
			if (_go != null)
			{
				_go.m_dontDestroy = true;
			}
		}

		public static Object FindObjectOfType(Type _type)
		{
			Object[] _all = FindObjectsOfType(_type);
			return _all.Length > 0 ? _all[0] : null;
		}

		public static Object[] FindObjectsOfType(Type _type)
		{
			List<Object> _list = new List<Object>();
			foreach (GameObject _go in EngineHost.liveObjects())
			{
				if (_type.IsInstanceOfType(_go))
				{
					_list.Add(_go);
				}
				foreach (Component _c in _go.m_comps)
				{
					if (!_c.m_destroyed && _type.IsInstanceOfType(_c))
					{
						_list.Add(_c);
					}
				}
			}
			return _list.ToArray();
		}

		public static Object Instantiate(Object _original) => clone(_original, null, null);
		public static Object Instantiate(Object _original, Vector3 _position, Quaternion _rotation) => clone(_original, _position, _rotation);

		static Object clone(Object _original, Vector3? _pos, Quaternion? _rot)
		{
			if (dead(_original))
			{
				throw new ArgumentException("The thing you want to instantiate is null.");
			}
			GameObject _src = _original as GameObject ?? (_original as Component)?.gameObject;
			if (_src == null)
			{
				Object _copy = (Object)_original.MemberwiseClone();
				_copy.m_id = ++s_ids;
				_copy.name = _original.name + "(Clone)";
				return _copy;
			}
			Dictionary<Object, Object> _map = new Dictionary<Object, Object>();
			EngineHost.s_defer++;
			try
			{
				GameObject _root = cloneTree(_src, null, _map);
				_root.name = _src.name + "(Clone)";
				_root.m_transform.m_pos = _pos ?? _src.transform.position;
				_root.m_transform.m_rot = Transform.norm(_rot ?? _src.transform.rotation);
				foreach (KeyValuePair<Object, Object> _pair in _map)
				{
					if (_pair.Key is Component _c && !(_c is Transform))
					{
						copyFields(_c, (Component)_pair.Value, _map);
					}
				}
			}
			finally
			{
				EngineHost.s_defer--;
			}
			EngineHost.flush();
			return _map[_original];
		}

		static GameObject cloneTree(GameObject _src, Transform _parent, Dictionary<Object, Object> _map)
		{
			GameObject _go = new GameObject(_src.name) { m_active = _src.m_active, tag = _src.tag, layer = _src.layer };
			Transform _t = _go.m_transform, _st = _src.m_transform;
			_map[_src] = _go;
			_map[_st] = _t;
			_t.m_pos = _st.m_pos;
			_t.m_rot = _st.m_rot;
			_t.m_scale = _st.m_scale;
			if (_parent != null)
			{
				_t.m_parent = _parent;
				_parent.m_children.Add(_t);
			}
			foreach (Component _c in _src.m_comps.ToArray())
			{
				if (!(_c is Transform) && !_c.m_destroyed)
				{
					_map[_c] = _go.AddComponent(_c.GetType());
				}
			}
			foreach (Transform _child in _st.m_children.ToArray())
			{
				cloneTree(_child.m_go, _t, _map);
			}
			return _go;
		}

		// Copies what Unity would serialise: values, strings, engine objects (remapped into the clone), arrays and lists;
		// other classes only when [Serializable]; never delegates, dictionaries or [NonSerialized] fields.
		static void copyFields(Component _src, Component _dst, Dictionary<Object, Object> _map)
		{
			for (Type _t = _src.GetType(); _t != typeof(MonoBehaviour) && _t != typeof(Behaviour) && _t != typeof(Component); _t = _t.BaseType)
			{
				foreach (FieldInfo _f in _t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object _v = _f.GetValue(_src);
					if (!_f.IsDefined(typeof(NonSerializedAttribute)) && remap(_f.FieldType, ref _v, _map))
					{
						_f.SetValue(_dst, _v);
					}
				}
			}
			if (_src is Behaviour _b)
			{
				((Behaviour)_dst).m_enabled = _b.m_enabled;
			}
		}

		static object remapOne(object _v, Dictionary<Object, Object> _map) => _v is Object _o && _map.TryGetValue(_o, out Object _m) ? _m : _v;

		static bool remap(Type _type, ref object _v, Dictionary<Object, Object> _map)
		{
			if (_v == null)
			{
				return typeof(Object).IsAssignableFrom(_type) || _type == typeof(string);
			}
			if (_v is Object || _type.IsValueType || _v is string)
			{
				_v = remapOne(_v, _map);
				return true;
			}
			if (_v is Array _a)
			{
				Array _copy = (Array)_a.Clone();
				for (int i = 0; i < _copy.Length; i++)
				{
					if (_copy.GetValue(i) is Object)
					{
						_copy.SetValue(remapOne(_copy.GetValue(i), _map), i);
					}
				}
				_v = _copy;
				return true;
			}
			if (_v is IList _l && _type.IsGenericType && _type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList _copy = (IList)Activator.CreateInstance(_type);
				foreach (object _e in _l)
				{
					_copy.Add(remapOne(_e, _map));
				}
				_v = _copy;
				return true;
			}
			return !(_v is Delegate) && !(_v is ICollection) && _v.GetType().IsDefined(typeof(SerializableAttribute), false);
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public static class Debug
	{
		/// <summary>
		/// With no LogWriter set, messages are dropped, whereas Unity always sends them to its
		/// console and log file.
		/// </summary>
		static void write(string _prefix, object _message) => EngineHost.LogWriter?.WriteLine(_prefix + _message);
		public static void Log(object _message) => write("", _message);
		public static void LogWarning(object _message) => write("Warning: ", _message);
		public static void LogError(object _message) => write("Error: ", _message);
		public static void LogException(Exception _exception) => write("Exception: ", _exception);
	}
}
