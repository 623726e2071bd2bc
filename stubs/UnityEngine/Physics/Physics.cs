// Stand-in for Unity's 3D physics queries (UnityEngine is not available here): raycasts against the world
// bounds of the enabled colliders on active objects, nearest first; a ray starting inside a collider
// does not hit it, as in Unity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public struct LayerMask
	{
		public int value { get; set; }
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = Hits(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction).FirstOrDefault();
			return hitInfo.collider != null;
		}

		/// <summary>
		/// Unity leaves the order of the filled hits undefined, but here they come nearest first,
		/// so a too-small array keeps the nearest ones.
		/// </summary>
		public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			int n = 0;
			foreach (RaycastHit hit in Hits(origin, direction, maxDistance, layerMask, queryTriggerInteraction))
			{
				if (n == results.Length) break;
				results[n++] = hit;
			}
			return n;
		}

		private static IEnumerable<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
		{
			Vector3 dir = direction.normalized;
			// UseGlobal counts as Collide here, as if Unity's global setting for hitting triggers
			// were always on; Unity reads that setting instead.
			bool hitTriggers = triggers != QueryTriggerInteraction.Ignore;
			var hits = new List<RaycastHit>();
			foreach (Collider c in Object.FindAll<Collider>())
			{
				if (!c.enabled || (c.isTrigger && !hitTriggers) || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (!b.Contains(origin) && Enter(origin, dir, b, out float d) && d <= maxDistance)
					hits.Add(new RaycastHit { collider = c, distance = d, point = origin + dir * d });
			}
			return hits.OrderBy(h => h.distance);
		}

		/// <summary>Slab test: the distance along the ray at which it enters the box.</summary>
		private static bool Enter(Vector3 o, Vector3 d, Bounds b, out float enter)
		{
			float tMin = 0f, tMax = float.PositiveInfinity;
			Vector3 lo = b.min, hi = b.max;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) { enter = 0f; return false; }
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tMin = Mathf.Max(tMin, Mathf.Min(t1, t2));
				tMax = Mathf.Min(tMax, Mathf.Max(t1, t2));
			}
			enter = tMin;
			return tMin <= tMax;
		}
	}
}
