// Stand-in for Unity 4's GameObject, Component and Behaviour (components, activation, Find, SendMessage, Unity 4 shortcuts).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> m_comps = new List<Component>();
		internal Transform m_transform;
		internal bool m_active = true, m_asset, m_deferred, m_dontDestroy, m_dying;

		/// <summary>
		/// Any string is accepted here, unlike Unity, which reports an error when a tag that is not
		/// defined in its tag manager is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is accepted here, unlike Unity, which reports an error for layers outside 0 to
		/// 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string _name)
		{
			name = _name;
			m_transform = new Transform { m_go = this };
			m_comps.Add(m_transform);
			EngineHost.s_objects.Add(this);
			EngineHost.defer(this);
		}

		public GameObject gameObject => this;
		public Transform transform => m_transform;
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		public bool activeSelf => m_active;
		public bool activeInHierarchy => m_active && (m_transform.m_parent == null || m_transform.m_parent.m_go.activeInHierarchy);

		internal bool inScene
		{
			get
			{
				Transform _t = m_transform;
				while (_t.m_parent != null)
				{
					_t = _t.m_parent;
				}
				return !_t.m_go.m_asset;
			}
		}

		internal bool live => !m_destroyed && activeInHierarchy && inScene;

		public void SetActive(bool _value)
		{
			if (m_active != _value && !m_destroyed)
			{
				m_active = _value;
				EngineHost.refreshTree(this);
			}
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type _type)
		{
			Component _c = (Component)Activator.CreateInstance(_type, true);
			_c.m_go = this;
			m_comps.Add(_c);
			if (_c is MonoBehaviour _b)
			{
				EngineHost.s_behaviours.Add(_b);
				if (EngineHost.s_defer > 0)
				{
					EngineHost.defer(this);
				}
				else
				{
					_b.sync();
				}
			}
			return _c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

		public Component GetComponent(Type _type)
		{
			foreach (Component _c in m_comps)
			{
				if (!_c.m_destroyed && _type.IsInstanceOfType(_c))
				{
					return _c;
				}
			}
			return null;
		}

		public Component[] GetComponents(Type _type) => m_comps.FindAll(_c => !_c.m_destroyed && _type.IsInstanceOfType(_c)).ToArray();
		public T[] GetComponents<T>() where T : Component => Array.ConvertAll(GetComponents(typeof(T)), _c => (T)_c);

		public void SendMessage(string _methodName, SendMessageOptions _options) => SendMessage(_methodName, null, _options);

		public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver)
		{
			bool _received = false;
			if (!m_destroyed && activeInHierarchy)
			{
				foreach (Component _c in m_comps.ToArray())
				{
					if (_c is MonoBehaviour _b && !_b.m_destroyed)
					{
						_received |= _b.send(_methodName, _value, _value != null);
					}
				}
			}
			if (!_received && _options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + _methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string _name)
		{
			if (_name.Contains("/"))
			{
				string[] _parts = _name.TrimStart('/').Split(new[] { '/' }, 2);
				foreach (GameObject _go in EngineHost.liveObjects())
				{
					if (_go.m_transform.m_parent == null && _go.name == _parts[0])
					{
						Transform _t = _parts.Length > 1 ? _go.m_transform.Find(_parts[1]) : _go.m_transform;
						if (_t != null && _t.m_go.activeInHierarchy)
						{
							return _t.m_go;
						}
					}
				}
				return null;
			}
			return EngineHost.liveObjects().Find(_go => _go.name == _name);
		}

		/// <summary>
		/// An unknown tag just gives an empty array here, unlike Unity, which throws when the tag
		/// is not defined.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string _tag) => EngineHost.liveObjects().FindAll(_go => _go.tag == _tag).ToArray();

		internal override void kill()
		{
			if (m_destroyed || m_dying)
			{
				return;
			}
			List<GameObject> _all = new List<GameObject>();
			collect(this, _all);
			foreach (GameObject _go in _all)
			{
				foreach (Component _c in _go.m_comps.ToArray())
				{
					if (_c is MonoBehaviour _b && _b.m_on)
					{
						_b.m_on = false;
						_b.send("OnDisable");
					}
				}
			}
			foreach (GameObject _go in _all)
			{
				foreach (Component _c in _go.m_comps.ToArray())
				{
					if (_c is MonoBehaviour _b && _b.m_awake && !_b.m_destroyed)
					{
						_b.send("OnDestroy");
					}
				}
			}
			foreach (GameObject _go in _all)
			{
				_go.m_destroyed = true;
				foreach (Component _c in _go.m_comps)
				{
					_c.m_destroyed = true;
					(_c as MonoBehaviour)?.stop();
				}
			}
			m_transform.m_parent?.m_children.Remove(m_transform);
			m_transform.m_parent = null;
		}

		static void collect(GameObject _go, List<GameObject> _all)
		{
			_go.m_dying = true;
			_all.Add(_go);
			foreach (Transform _t in _go.m_transform.m_children.ToArray())
			{
				collect(_t.m_go, _all);
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_go;

		public GameObject gameObject => m_go;
		public Transform transform => m_go?.m_transform;
		public Renderer renderer => m_go?.renderer;
		public Collider collider => m_go?.collider;
		public string tag { get => m_go.tag; set => m_go.tag = value; }
		public override string name { get => m_go?.name; set => m_go.name = value; }

		public T GetComponent<T>() where T : Component => m_go.GetComponent<T>();
		public Component GetComponent(Type _type) => m_go.GetComponent(_type);
		public T[] GetComponents<T>() where T : Component => m_go.GetComponents<T>();
		public void SendMessage(string _methodName, SendMessageOptions _options) => m_go.SendMessage(_methodName, null, _options);
		public void SendMessage(string _methodName, object _value = null, SendMessageOptions _options = SendMessageOptions.RequireReceiver) => m_go.SendMessage(_methodName, _value, _options);

		internal override void kill()
		{
			if (this is Transform)
			{
				Debug.LogError("Destroying the transform component is not allowed.");
				return;
			}
			if (this is MonoBehaviour _b)
			{
				if (_b.m_on)
				{
					_b.m_on = false;
					_b.send("OnDisable");
				}
				if (_b.m_awake && !m_destroyed)
				{
					_b.send("OnDestroy");
				}
				_b.stop();
			}
			m_destroyed = true;
			m_go.m_comps.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get => m_enabled;
			set
			{
				if (m_enabled != value)
				{
					m_enabled = value;
					(this as MonoBehaviour)?.sync();
				}
			}
		}
	}
}
