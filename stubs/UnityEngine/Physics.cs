// Stands in for Unity's physics queries: rays against active BoxColliders only; no simulation.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Vector3 point, normal;
		public float distance;
		public Collider collider;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, maxDistance, layerMask, out _);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Cast(origin, direction, maxDistance, layerMask, out hitInfo);

		static bool Cast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, out RaycastHit hit)
		{
			hit = default;
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Engine.colliders.ToArray())
			{
				// Only enabled BoxColliders are tested here; Unity's Raycast also hits sphere,
				// capsule, mesh and other collider types.
				if (!(c is BoxCollider b) || !b.enabled || b.destroyed || b.gameObject.asset || !b.gameObject.activeInHierarchy || ((1 << b.gameObject.layer) & layerMask) == 0) continue;
				Transform t = b.transform;
				Vector3 lo = t.InverseTransformPoint(origin), ld = t.InverseTransformPoint(origin + dir) - lo;
				Vector3 min = b.center - b.size * 0.5f, max = b.center + b.size * 0.5f;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int axis = -1; float sign = 0;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float lmin = Mathf.Min(min[i], max[i]), lmax = Mathf.Max(min[i], max[i]);
					if (Mathf.Abs(ld[i]) < 1e-9f) { miss = lo[i] < lmin || lo[i] > lmax; continue; }
					float t1 = (lmin - lo[i]) / ld[i], t2 = (lmax - lo[i]) / ld[i];
					float s = -1;
					if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1; }
					if (t1 > enter) { enter = t1; axis = i; sign = s; }
					if (t2 < exit) exit = t2;
					miss = enter > exit;
				}
				if (miss || enter < 0 || enter > best) continue;
				Vector3 n = Vector3.zero; if (axis >= 0) n[axis] = sign;
				best = enter; found = true;
				hit = new RaycastHit { point = origin + dir * enter, distance = enter, collider = b, normal = t.TransformDirection(n).normalized };
			}
			return found;
		}
	}
}
