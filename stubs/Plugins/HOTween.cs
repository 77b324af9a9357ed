// Stand-in for Holoville's HOTween: tweens float/Vector3/Color members of any object by reflection, run by a hidden DontDestroyOnLoad driver.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
	public enum UpdateType { Update, TimeScaleIndependentUpdate }

	public static class TweenDelegate
	{
		public delegate void TweenCallback();
	}

	public class TweenParms
	{
		internal List<object[]> m_props = new List<object[]>();
		internal float m_timeScale = 1f;
		internal bool m_independent;
		internal TweenDelegate.TweenCallback m_onComplete;

		public TweenParms Prop(string _name, object _endValue, bool _isRelative = false)
		{
			m_props.Add(new object[] { _name, _endValue, _isRelative });
			return this;
		}

		public TweenParms TimeScale(float _timeScale)
		{
			m_timeScale = _timeScale;
			return this;
		}

		public TweenParms UpdateType(UpdateType _updateType)
		{
			m_independent = _updateType == Holoville.HOTween.UpdateType.TimeScaleIndependentUpdate;
			return this;
		}

		// called once when the tween ends or is completed (not when it is killed)
		public TweenParms OnComplete(TweenDelegate.TweenCallback _function)
		{
			m_onComplete = _function;
			return this;
		}
	}

	public class HOTween : MonoBehaviour
	{
		class Tween
		{
			public object m_target;
			public MemberInfo m_member;
			public object m_from, m_to;
			public float m_duration, m_elapsed, m_timeScale;
			public bool m_independent;
			public TweenDelegate.TweenCallback m_onComplete;
		}

		static HOTween s_driver;
		List<Tween> m_tweens = new List<Tween>();

		/// <summary>
		/// Returns nothing, whereas HOTween.To returns the Tweener it creates.
		/// </summary>
		public static void To(object _target, float _duration, string _property, object _endValue)
		{
			To(_target, _duration, new TweenParms().Prop(_property, _endValue));
		}

		public static void To(object _target, float _duration, TweenParms _parms)
		{
			if (s_driver == null)
			{
				GameObject go = new GameObject("HOTween");
				DontDestroyOnLoad(go);
				s_driver = go.AddComponent<HOTween>();
			}
			foreach (object[] p in _parms.m_props)
			{
				Tween t = new Tween();
				t.m_target = _target;
				t.m_member = (MemberInfo)_target.GetType().GetProperty((string)p[0]) ?? _target.GetType().GetField((string)p[0]);
				t.m_from = get(t);
				t.m_to = p[1];
				if (t.m_from is float)
				{
					t.m_to = Convert.ToSingle(p[1]);
				}
				if ((bool)p[2])
				{
					t.m_to = lerp(t.m_from, t.m_to, 1f, true);
				}
				t.m_duration = _duration;
				t.m_timeScale = _parms.m_timeScale;
				t.m_independent = _parms.m_independent;
				// Each property gets its own tween, and only the last one carries OnComplete, so
				// the callback runs once per call, as with HOTween's single tweener.
				t.m_onComplete = p == _parms.m_props[_parms.m_props.Count - 1] ? _parms.m_onComplete : null;
				s_driver.m_tweens.Add(t);
			}
		}

		public static void Complete(object _target)
		{
			foreach (Tween t in find(_target))
			{
				set(t, t.m_to);
				s_driver.m_tweens.Remove(t);
				t.m_onComplete?.Invoke();
			}
		}

		public static void Kill(object _target)
		{
			foreach (Tween t in find(_target))
			{
				s_driver.m_tweens.Remove(t);
			}
		}

		public static bool IsTweening(object _target)
		{
			return find(_target).Count > 0;
		}

		static List<Tween> find(object _target)
		{
			return s_driver == null ? new List<Tween>() : s_driver.m_tweens.FindAll(t => t.m_target == _target);
		}

		void Update()
		{
			foreach (Tween t in m_tweens.ToArray())
			{
				UnityEngine.Object o = t.m_target as UnityEngine.Object;
				if ((object)o != null && o == null)
				{
					m_tweens.Remove(t);
					continue;
				}
				t.m_elapsed += (t.m_independent ? Time.unscaledDeltaTime : Time.deltaTime) * t.m_timeScale;
				float p = t.m_duration > 0f && t.m_elapsed < t.m_duration * 0.9999f ? t.m_elapsed / t.m_duration : 1f;
				set(t, lerp(t.m_from, t.m_to, p * (2f - p), false));
				if (p >= 1f)
				{
					m_tweens.Remove(t);
					t.m_onComplete?.Invoke();
				}
			}
		}

		static object lerp(object _a, object _b, float _f, bool _add)
		{
			if (_a is Vector3)
			{
				return _add ? (Vector3)_a + (Vector3)_b : (Vector3)_a + ((Vector3)_b - (Vector3)_a) * _f;
			}
			if (_a is Color)
			{
				return _add ? (Color)_a + (Color)_b : (Color)_a + ((Color)_b - (Color)_a) * _f;
			}
			// Members that are not Vector3 or Color are cast to float, so int, Vector2, Quaternion
			// or Rect members, which HOTween can tween, throw here.
			float a = (float)_a;
			return _add ? a + (float)_b : a + ((float)_b - a) * _f;
		}

		static object get(Tween _t)
		{
			PropertyInfo p = _t.m_member as PropertyInfo;
			return p != null ? p.GetValue(_t.m_target, null) : ((FieldInfo)_t.m_member).GetValue(_t.m_target);
		}

		static void set(Tween _t, object _value)
		{
			PropertyInfo p = _t.m_member as PropertyInfo;
			if (p != null)
			{
				p.SetValue(_t.m_target, _value, null);
			}
			else
			{
				((FieldInfo)_t.m_member).SetValue(_t.m_target, _value);
			}
		}
	}
}
