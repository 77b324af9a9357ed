// Stand-in for Unity 4's MonoBehaviour: messages by reflection (private and inherited too), coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;

		public WaitForSeconds(float _seconds)
		{
			m_seconds = _seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal const int RUN = 0, NEXT = 1, SECONDS = 2, FIXED = 3, END = 4, CHILD = 5;
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal int m_kind, m_frame, m_phase;
		internal double m_until;
		internal Coroutine m_waiter;

		internal void step()
		{
			while (!m_done)
			{
				bool _more;
				try
				{
					_more = m_routine.MoveNext();
				}
				catch (Exception _e)
				{
					Debug.LogException(_e);
					_more = false;
				}
				if (m_done)
				{
					return;
				}
				if (!_more)
				{
					m_done = true;
					if (m_waiter != null && !m_waiter.m_done && m_waiter.m_kind == CHILD)
					{
						m_waiter.m_kind = RUN;
						m_waiter.step();
					}
					return;
				}
				object _y = m_routine.Current;
				m_frame = Time.frameCount;
				m_phase = EngineHost.s_phase;
				if (_y is IEnumerator _nested)
				{
					_y = m_owner.StartCoroutine(_nested);
				}
				if (_y is Coroutine _child)
				{
					if (_child.m_done)
					{
						continue;
					}
					_child.m_waiter = this;
					m_kind = CHILD;
					return;
				}
				if (_y is WaitForSeconds _w)
				{
					m_until = Time.s_time + _w.m_seconds;
				}
				// Every other yielded value resumes on the next frame, including a WWW or
				// AsyncOperation, which Unity waits on until it is done.
				m_kind = _y is WaitForSeconds ? SECONDS : _y is WaitForEndOfFrame ? END : _y is WaitForFixedUpdate ? FIXED : NEXT;
				return;
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_awake, m_on, m_started;

		static Dictionary<(Type, string), MethodInfo[]> s_methods = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] methods(Type _type, string _name)
		{
			if (!s_methods.TryGetValue((_type, _name), out MethodInfo[] _found))
			{
				List<MethodInfo> _list = new List<MethodInfo>();
				for (Type _t = _type; _t != null && _t != typeof(MonoBehaviour); _t = _t.BaseType)
				{
					foreach (MethodInfo _m in _t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (_m.Name == _name && !_m.IsGenericMethodDefinition && _m.GetParameters().Length <= 1)
						{
							_list.Add(_m);
						}
					}
				}
				s_methods[(_type, _name)] = _found = _list.ToArray();
			}
			return _found;
		}

		// The method a message calls: the one taking the argument if one is given, else the parameterless one, else any.
		static MethodInfo pick(MethodInfo[] _ms, object _arg, bool _hasArg)
		{
			int _n = _hasArg ? 1 : 0;
			foreach (MethodInfo _m in _ms)
			{
				ParameterInfo[] _ps = _m.GetParameters();
				if (_ps.Length == _n && (_n == 0 || _arg == null || _ps[0].ParameterType.IsInstanceOfType(_arg)))
				{
					return _m;
				}
			}
			foreach (MethodInfo _m in _ms)
			{
				if (_m.GetParameters().Length == _n)
				{
					return _m;
				}
			}
			return _ms.Length > 0 ? _ms[0] : null;
		}

		static object convert(object _arg, ParameterInfo _p)
		{
			Type _t = _p.ParameterType;
			if (_arg == null && _p.HasDefaultValue)
			{
				_arg = _p.DefaultValue;
			}
			// A missing argument becomes the parameter's default value, or zero or null for its
			// type, whereas Unity logs that the function requires a parameter and does not call
			// it.
			if (_arg == null)
			{
				return _t.IsValueType ? Activator.CreateInstance(_t) : null;
			}
			if (_t.IsInstanceOfType(_arg))
			{
				return _arg;
			}
			return _t.IsEnum ? Enum.ToObject(_t, _arg) : Convert.ChangeType(_arg, _t);
		}

		internal object call(MethodInfo _m, object _arg)
		{
			try
			{
				ParameterInfo[] _ps = _m.GetParameters();
				object _r = _m.Invoke(this, _ps.Length == 0 ? null : new[] { convert(_arg, _ps[0]) });
				if (_r is IEnumerator _e)
				{
					return StartCoroutine(_e);
				}
				return _r;
			}
			catch (Exception _e)
			{
				Debug.LogException(_e is TargetInvocationException && _e.InnerException != null ? _e.InnerException : _e);
				return null;
			}
		}

		internal bool send(string _name, object _arg = null, bool _hasArg = false)
		{
			MethodInfo _m = pick(methods(GetType(), _name), _arg, _hasArg);
			if (_m != null)
			{
				call(_m, _arg);
			}
			return _m != null;
		}

		// Brings Awake/OnEnable/OnDisable up to date with the object's activity; deactivation ends the coroutines.
		internal void sync()
		{
			GameObject _go = m_go;
			if (m_destroyed || _go == null || _go.m_deferred)
			{
				return;
			}
			bool _act = _go.live;
			if (_act && !m_awake)
			{
				m_awake = true;
				send("Awake");
				_act = !m_destroyed && _go.live;
			}
			bool _on = _act && m_enabled && m_awake;
			if (_on != m_on)
			{
				m_on = _on;
				send(_on ? "OnEnable" : "OnDisable");
			}
			if (!_act)
			{
				StopAllCoroutines();
			}
		}

		internal void stop()
		{
			StopAllCoroutines();
			CancelInvoke();
		}

		public Coroutine StartCoroutine(IEnumerator _routine) => start(_routine, null);

		public Coroutine StartCoroutine(string _methodName, object _value = null)
		{
			MethodInfo _m = pick(methods(GetType(), _methodName), _value, _value != null);
			if (_m == null)
			{
				Debug.LogError("Coroutine '" + _methodName + "' couldn't be started!");
				return null;
			}
			ParameterInfo[] _ps = _m.GetParameters();
			return start((IEnumerator)_m.Invoke(this, _ps.Length == 0 ? null : new[] { convert(_value, _ps[0]) }), _methodName);
		}

		Coroutine start(IEnumerator _routine, string _name)
		{
			if (m_destroyed || m_go == null || !m_go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine _c = new Coroutine { m_owner = this, m_routine = _routine, m_name = _name };
			EngineHost.s_routines.Add(_c);
			_c.step();
			return _c;
		}

		public void StopCoroutine(string _methodName) => stopWhere(_c => _c.m_name == _methodName);

		public void StopCoroutine(IEnumerator _routine) => stopWhere(_c => _c.m_routine == _routine);

		public void StopAllCoroutines() => stopWhere(_c => true);

		// ends this behaviour's coroutines that _which picks
		void stopWhere(Predicate<Coroutine> _which)
		{
			foreach (Coroutine _c in EngineHost.s_routines)
			{
				if (_c.m_owner == (object)this && _which(_c))
				{
					_c.m_done = true;
				}
			}
		}

		public void Invoke(string _methodName, float _time)
		{
			EngineHost.s_invokes.Add(new EngineHost.Invocation { m_owner = this, m_name = _methodName, m_at = Time.s_time + _time, m_frame = Time.frameCount });
		}

		public void CancelInvoke() => EngineHost.s_invokes.ForEach(_i => _i.m_done |= _i.m_owner == (object)this);
		public void CancelInvoke(string _methodName) => EngineHost.s_invokes.ForEach(_i => _i.m_done |= _i.m_owner == (object)this && _i.m_name == _methodName);
		public bool IsInvoking() => EngineHost.s_invokes.Exists(_i => !_i.m_done && _i.m_owner == (object)this);
		public bool IsInvoking(string _methodName) => EngineHost.s_invokes.Exists(_i => !_i.m_done && _i.m_owner == (object)this && _i.m_name == _methodName);
	}
}
