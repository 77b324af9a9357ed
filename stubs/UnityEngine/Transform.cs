// Stand-in for Unity 4's Transform: hierarchy and local/world position, rotation and scale (world = parent TRS applied to local).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_pos, m_scale = Vector3.one;
		internal Quaternion m_rot = Quaternion.identity;
		internal Transform m_parent;
		internal List<Transform> m_children = new List<Transform>();

		internal static Quaternion norm(Quaternion _q)
		{
			float _l = Mathf.Sqrt(_q.x * _q.x + _q.y * _q.y + _q.z * _q.z + _q.w * _q.w);
			return _l < 1e-6f ? Quaternion.identity : new Quaternion(_q.x / _l, _q.y / _l, _q.z / _l, _q.w / _l);
		}

		static Vector3 div(Vector3 _a, Vector3 _b) => new Vector3(_b.x == 0 ? 0 : _a.x / _b.x, _b.y == 0 ? 0 : _a.y / _b.y, _b.z == 0 ? 0 : _a.z / _b.z);

		public Transform parent
		{
			get => m_parent;
			set
			{
				// No check stops a transform from becoming a child of itself or of its own
				// descendant, where Unity refuses such a parent and logs an error.
				if (ReferenceEquals(value, m_parent))
				{
					return;
				}
				Vector3 _pos = position, _scale = lossyScale;
				Quaternion _rot = rotation;
				m_parent?.m_children.Remove(this);
				m_parent = value;
				value?.m_children.Add(this);
				position = _pos;
				rotation = _rot;
				m_scale = value == null ? _scale : div(_scale, value.lossyScale);
				EngineHost.refreshTree(m_go);
			}
		}

		public Vector3 localPosition { get => m_pos; set => m_pos = value; }
		public Quaternion localRotation { get => m_rot; set => m_rot = norm(value); }
		public Vector3 localScale { get => m_scale; set => m_scale = value; }
		public Vector3 localEulerAngles { get => m_rot.eulerAngles; set => m_rot = Quaternion.Euler(value); }

		public Vector3 position
		{
			get => m_parent == null ? m_pos : m_parent.TransformPoint(m_pos);
			set => m_pos = m_parent == null ? value : m_parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_parent == null ? m_rot : m_parent.rotation * m_rot;
			set => m_rot = norm(m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value);
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => m_parent == null ? m_scale : Vector3.Scale(m_parent.lossyScale, m_scale);

		public Vector3 TransformPoint(Vector3 _position) => position + rotation * Vector3.Scale(lossyScale, _position);
		public Vector3 InverseTransformPoint(Vector3 _position) => div(Quaternion.Inverse(rotation) * (_position - position), lossyScale);

		public void Translate(Vector3 _translation) => position += rotation * _translation;
		public void Rotate(Vector3 _eulerAngles) => m_rot = norm(m_rot * Quaternion.Euler(_eulerAngles));
		public void Rotate(Vector3 _axis, float _angle) => m_rot = norm(m_rot * Quaternion.AngleAxis(_angle, _axis));

		public Transform root => m_parent == null ? this : m_parent.root;
		public int childCount => m_children.Count;
		public Transform GetChild(int _index) => m_children[_index];
		public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

		public Transform Find(string _name)
		{
			Transform _t = this;
			foreach (string _part in _name.Split('/'))
			{
				_t = _t.m_children.Find(_c => !_c.m_destroyed && _c.name == _part);
				if (_t == null)
				{
					return null;
				}
			}
			return _t;
		}

		public void DetachChildren()
		{
			foreach (Transform _c in m_children.ToArray())
			{
				_c.parent = null;
			}
		}
	}
}
