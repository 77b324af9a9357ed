// Stand-in for Unity 4's Physics.Raycast and colliders: flat boxes (transform position, lossy scale times size), nearest along the ray.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		internal virtual void box(out Vector3 _center, out Vector3 _size)
		{
			_center = transform.position;
			_size = transform.lossyScale;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		internal override void box(out Vector3 _center, out Vector3 _size)
		{
			_center = transform.TransformPoint(center);
			_size = Vector3.Scale(transform.lossyScale, size);
		}
	}

	public class MeshCollider : Collider
	{
	}

	public struct RaycastHit
	{
		internal Collider m_collider;

		public Collider collider => m_collider;
		public Transform transform => m_collider?.transform;
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		// Ties (same distance) go to the collider created last, which is usually the one drawn on top.
		public static bool Raycast(Ray _ray, out RaycastHit _hitInfo, float _distance = Mathf.Infinity, int _layerMask = DefaultRaycastLayers)
		{
			_hitInfo = default;
			bool _found = false;
			foreach (GameObject _go in EngineHost.liveObjects())
			{
				if ((_layerMask & 1 << _go.layer) == 0)
				{
					continue;
				}
				foreach (Component _c in _go.m_comps)
				{
					if (!(_c is Collider _col) || !_col.enabled || _col.m_destroyed)
					{
						continue;
					}
					_col.box(out Vector3 _center, out Vector3 _size);
					// Unlike Unity's 3D hit test, each collider is an unrotated flat rectangle at
					// its center's z, and a MeshCollider is sized by the transform's scale, not by
					// its mesh.
					float _t = _ray.direction.z != 0f ? (_center.z - _ray.origin.z) / _ray.direction.z : 0f;
					Vector3 _p = _ray.GetPoint(_t);
					if (_t >= 0f && _t <= _distance && (!_found || _t <= _hitInfo.distance)
						&& Mathf.Abs(_p.x - _center.x) <= Mathf.Abs(_size.x) * 0.5f && Mathf.Abs(_p.y - _center.y) <= Mathf.Abs(_size.y) * 0.5f)
					{
						_hitInfo = new RaycastHit { m_collider = _col, point = _p, distance = _t };
						_found = true;
					}
				}
			}
			return _found;
		}
	}
}
