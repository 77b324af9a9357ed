// Stand-in for the iTween plug-in: each tween is an iTween component on its GameObject, advanced in Update by Time.deltaTime.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	/// <summary>
	/// Only these ease types exist here; iTween has more, such as spring and easeInOutQuad, and
	/// Enum.Parse throws on any other name.
	/// </summary>
	public enum EaseType { easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeOutExpo, easeInCirc, easeOutCirc, linear, easeOutBounce, easeInBack, easeOutBack, easeOutElastic }
	public enum LoopType { none, loop, pingPong }

	Hashtable m_args;
	string m_type;
	float m_time, m_delay, m_clock;
	EaseType m_ease;
	LoopType m_loop;
	bool m_local, m_child, m_started, m_running, m_reverse, m_endSet, m_dead;
	Vector3 m_fromV, m_toV, m_doneV;
	Color[] m_fromC = new Color[2], m_toC = new Color[2];
	bool[] m_hasC = new bool[2];

	public static Hashtable Hash(params object[] _args)
	{
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < _args.Length; i += 2)
		{
			h.Add(_args[i], _args[i + 1]);
		}
		return h;
	}

	public static void MoveTo(GameObject _go, Vector3 _position, float _time) { MoveTo(_go, Hash("position", _position, "time", _time)); }
	public static void MoveTo(GameObject _go, Hashtable _args) { launch(_go, _args, "move", false); }
	public static void MoveFrom(GameObject _go, Hashtable _args) { launch(_go, _args, "move", true); }
	public static void ScaleTo(GameObject _go, Vector3 _scale, float _time) { ScaleTo(_go, Hash("scale", _scale, "time", _time)); }
	public static void ScaleTo(GameObject _go, Hashtable _args) { launch(_go, _args, "scale", false); }
	public static void ScaleFrom(GameObject _go, Vector3 _scale, float _time) { ScaleFrom(_go, Hash("scale", _scale, "time", _time)); }
	public static void ScaleFrom(GameObject _go, Hashtable _args) { launch(_go, _args, "scale", true); }
	public static void RotateAdd(GameObject _go, Hashtable _args) { launch(_go, _args, "rotate", false); }
	public static void PunchScale(GameObject _go, Vector3 _amount, float _time) { launch(_go, Hash("amount", _amount, "time", _time), "punch", false); }
	public static void FadeTo(GameObject _go, float _alpha, float _time) { ColorTo(_go, Hash("alpha", _alpha, "time", _time)); }
	public static void FadeTo(GameObject _go, Hashtable _args) { ColorTo(_go, _args); }
	public static void FadeFrom(GameObject _go, float _alpha, float _time) { ColorFrom(_go, Hash("alpha", _alpha, "time", _time)); }
	public static void FadeFrom(GameObject _go, Hashtable _args) { ColorFrom(_go, _args); }
	public static void ColorTo(GameObject _go, Color _color, float _time) { ColorTo(_go, Hash("color", _color, "time", _time)); }
	public static void ColorTo(GameObject _go, Hashtable _args) { launch(_go, _args, "color", false); }
	public static void ColorFrom(GameObject _go, Hashtable _args) { launch(_go, _args, "color", true); }

	public static void Stop(GameObject _go)
	{
		foreach (iTween t in _go.GetComponents<iTween>())
		{
			t.dispose();
		}
	}

	public static int Count(GameObject _go)
	{
		int n = 0;
		foreach (iTween t in _go.GetComponents<iTween>())
		{
			if (!t.m_dead)
			{
				n++;
			}
		}
		return n;
	}

	static void launch(GameObject _go, Hashtable _args, string _type, bool _from)
	{
		Hashtable args = new Hashtable();
		foreach (DictionaryEntry e in _args)
		{
			args[e.Key.ToString().ToLower()] = e.Value;
		}
		if (_type == "color" && !false.Equals(args["includechildren"]))
		{
			for (int i = 0; i < _go.transform.childCount; i++)
			{
				Hashtable copy = (Hashtable)args.Clone();
				copy["ischild"] = true;
				launch(_go.transform.GetChild(i).gameObject, copy, _type, _from);
			}
		}
		iTween t = _go.AddComponent<iTween>();
		t.m_args = args;
		t.m_type = _type;
		// A "speed" argument is ignored here; iTween would work out the duration from it instead
		// of from "time".
		t.m_time = num(args, "time", 1f);
		t.m_delay = num(args, "delay", 0f);
		object ease = args["easetype"];
		t.m_ease = ease == null ? (_type == "color" ? EaseType.linear : EaseType.easeOutExpo) : (EaseType)Enum.Parse(typeof(EaseType), ease.ToString(), true);
		object loop = args["looptype"];
		t.m_loop = loop == null ? LoopType.none : (LoopType)Enum.Parse(typeof(LoopType), loop.ToString(), true);
		t.m_local = true.Equals(args["islocal"]);
		t.m_child = args.ContainsKey("ischild");
		if (_from)
		{
			t.capture();
			t.aim();
			Vector3 v = t.m_fromV;
			t.m_fromV = t.m_toV;
			t.m_toV = v;
			Color[] c = t.m_fromC;
			t.m_fromC = t.m_toC;
			t.m_toC = c;
			t.apply(0f);
			t.m_endSet = true;
		}
	}

	static float num(Hashtable _args, string _key, float _default)
	{
		object o = _args[_key];
		return o == null ? _default : Convert.ToSingle(o);
	}

	void Update()
	{
		if (m_dead)
		{
			return;
		}
		// Always uses Time.deltaTime, so "ignoretimescale" has no effect here, unlike in iTween.
		m_clock += Time.deltaTime;
		if (!m_running)
		{
			if (m_clock < m_delay)
			{
				return;
			}
			m_clock -= m_delay;
			m_running = true;
			if (!m_started)
			{
				m_started = true;
				if (!begin())
				{
					return;
				}
			}
		}
		float p = m_time > 0f ? m_clock / m_time : 1f;
		if (p < 0.9999f)
		{
			apply(m_reverse ? 1f - p : p);
			callBack("onupdate");
			return;
		}
		apply(m_reverse ? 0f : 1f);
		m_running = false;
		m_clock = 0f;
		if (m_loop == LoopType.none)
		{
			dispose();
		}
		else if (m_loop == LoopType.pingPong)
		{
			m_reverse = !m_reverse;
		}
		else
		{
			apply(0f);
		}
		callBack("oncomplete");
	}

	bool begin()
	{
		foreach (iTween t in GetComponents<iTween>())
		{
			if (t == this || t.m_dead || !t.m_running || t.m_type != m_type)
			{
				continue;
			}
			if (same(t.m_args, m_args))
			{
				dispose();
				return false;
			}
			t.dispose();
		}
		capture();
		if (!m_endSet)
		{
			aim();
		}
		return true;
	}

	static bool same(Hashtable _a, Hashtable _b)
	{
		if (_a.Count != _b.Count)
		{
			return false;
		}
		foreach (DictionaryEntry e in _a)
		{
			if (!_b.ContainsKey(e.Key) || !Equals(e.Value, _b[e.Key]))
			{
				return false;
			}
		}
		return true;
	}

	void dispose()
	{
		m_dead = true;
		m_running = false;
		Destroy(this);
	}

	void capture()
	{
		Transform t = transform;
		m_doneV = Vector3.zero;
		if (m_type == "move")
		{
			m_fromV = m_local ? t.localPosition : t.position;
		}
		else if (m_type == "rotate")
		{
			m_fromV = Vector3.zero;
		}
		else if (m_type == "color")
		{
			Renderer r = GetComponent<Renderer>();
			TextMesh m = GetComponent<TextMesh>();
			m_hasC[0] = r != null && r.material != null;
			m_hasC[1] = m != null;
			m_fromC[0] = m_hasC[0] ? r.material.color : Color.white;
			m_fromC[1] = m_hasC[1] ? m.color : Color.white;
		}
		else
		{
			m_fromV = t.localScale;
		}
	}

	void aim()
	{
		if (m_type == "color")
		{
			for (int i = 0; i < 2; i++)
			{
				Color c = m_args.ContainsKey("color") ? (Color)m_args["color"] : m_fromC[i];
				c.a = num(m_args, "amount", num(m_args, "alpha", c.a));
				m_toC[i] = c;
			}
		}
		else
		{
			// Only "position", "scale" or "amount" is read; iTween also accepts per-axis keys such
			// as "x" and "y", which this stub ignores.
			m_toV = (Vector3)m_args[m_type == "move" ? "position" : m_type == "scale" ? "scale" : "amount"];
		}
	}

	void apply(float _p)
	{
		Transform t = transform;
		if (m_type == "punch")
		{
			t.localScale = m_fromV + new Vector3(punch(m_toV.x, _p), punch(m_toV.y, _p), punch(m_toV.z, _p));
			return;
		}
		float f = ease(m_ease, _p);
		if (m_type == "color")
		{
			if (m_hasC[0])
			{
				GetComponent<Renderer>().material.color = m_fromC[0] + (m_toC[0] - m_fromC[0]) * f;
			}
			if (m_hasC[1])
			{
				GetComponent<TextMesh>().color = m_fromC[1] + (m_toC[1] - m_fromC[1]) * f;
			}
			return;
		}
		Vector3 v = m_fromV + (m_toV - m_fromV) * f;
		if (m_type == "move" && m_local)
		{
			t.localPosition = v;
		}
		else if (m_type == "move")
		{
			t.position = v;
		}
		else if (m_type == "scale")
		{
			t.localScale = v;
		}
		else
		{
			Vector3 d = v - m_doneV;
			m_doneV = v;
			t.Rotate(new Vector3(1f, 0f, 0f), d.x);
			t.Rotate(new Vector3(0f, 1f, 0f), d.y);
			t.Rotate(new Vector3(0f, 0f, 1f), d.z);
		}
	}

	/// <summary>
	/// Only onupdate and oncomplete are raised; this stub never raises onstart, which iTween does.
	/// </summary>
	void callBack(string _kind)
	{
		string method = m_args[_kind] as string;
		if (method == null || m_child)
		{
			return;
		}
		GameObject target = m_args[_kind + "target"] as GameObject ?? gameObject;
		if (target != null)
		{
			target.SendMessage(method, m_args[_kind + "params"], SendMessageOptions.DontRequireReceiver);
		}
	}

	static float punch(float _amplitude, float _v)
	{
		return _v <= 0f || _v >= 1f ? 0f : _amplitude * Mathf.Pow(2f, -10f * _v) * Mathf.Sin(_v * 2f * Mathf.PI / 0.3f);
	}

	static float ease(EaseType _e, float _t)
	{
		if (_t >= 1f)
		{
			return 1f;
		}
		float u = _t - 1f;
		switch (_e)
		{
			case EaseType.easeInQuad: return _t * _t;
			case EaseType.easeOutQuad: return -_t * (_t - 2f);
			case EaseType.easeInCubic: return _t * _t * _t;
			case EaseType.easeOutCubic: return u * u * u + 1f;
			case EaseType.easeInOutCubic: return _t < 0.5f ? 4f * _t * _t * _t : 0.5f * ((2f * _t - 2f) * (2f * _t - 2f) * (2f * _t - 2f) + 2f);
			case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * _t);
			case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - _t * _t);
			case EaseType.easeOutCirc: return Mathf.Sqrt(1f - u * u);
			case EaseType.easeInBack: return _t * _t * (2.70158f * _t - 1.70158f);
			case EaseType.easeOutBack: return u * u * (2.70158f * u + 1.70158f) + 1f;
			case EaseType.easeOutElastic: return _t <= 0f ? 0f : Mathf.Pow(2f, -10f * _t) * Mathf.Sin((_t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
			case EaseType.easeOutBounce:
				if (_t < 1f / 2.75f) return 7.5625f * _t * _t;
				if (_t < 2f / 2.75f) { _t -= 1.5f / 2.75f; return 7.5625f * _t * _t + 0.75f; }
				if (_t < 2.5f / 2.75f) { _t -= 2.25f / 2.75f; return 7.5625f * _t * _t + 0.9375f; }
				_t -= 2.625f / 2.75f;
				return 7.5625f * _t * _t + 0.984375f;
		}
		return _t;
	}
}
