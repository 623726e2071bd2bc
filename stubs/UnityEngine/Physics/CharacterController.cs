// Stand-in for Unity's CharacterController (UnityEngine is not available here): no physics engine; Move
// shifts the transform by the motion, stopped sideways by the solid colliders it would enter and
// vertically by the one under or over it, and reports what it touched through OnControllerColliderHit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	[System.Flags]
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4, CollidedSides = 1, CollidedAbove = 2, CollidedBelow = 4 }

	public class ControllerColliderHit
	{
		public CharacterController controller { get; internal set; }
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public GameObject gameObject => collider.gameObject;
	}

	public class CharacterController : Collider
	{
		private const float Skin = 0.01f;

		public float height { get; set; } = 2f;
		public float radius { get; set; } = 0.5f;
		public Vector3 center { get; set; }
		public bool isGrounded { get; private set; }
		public Vector3 velocity { get; private set; }

		/// <summary>
		/// Collision uses this axis-aligned box around the capsule, unlike Unity, which collides
		/// with the capsule shape itself.
		/// </summary>
		protected internal override Bounds LocalBounds => new Bounds(center, new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius));

		public CollisionFlags Move(Vector3 motion)
		{
			Vector3 start = transform.position;
			Collider[] solids = Object.FindAll<Collider>().Where(c => c.enabled && !c.isTrigger && !Own(c.transform)).ToArray();
			var hits = new List<ControllerColliderHit>();
			CollisionFlags flags = CollisionFlags.None;

			Vector3 side = new Vector3(motion.x, 0f, motion.z);
			if (side.sqrMagnitude > 0f)
			{
				transform.position = start + side;
				Bounds b = bounds;
				// Any solid whose top rises above the feet stops the side move, which is cut short
				// along its whole direction. Unity instead climbs steps up to stepOffset and
				// slides along walls.
				Collider wall = solids.Where(c => c.bounds.Intersects(b) && c.bounds.max.y > b.min.y + Skin)
					.OrderBy(c => Entry(b.center - side, b.extents, side, c.bounds)).FirstOrDefault();
				if (wall != null)
				{
					transform.position = start + side * Entry(b.center - side, b.extents, side, wall.bounds);
					flags |= CollisionFlags.Sides;
					hits.Add(Hit(wall, wall.bounds.ClosestPoint(b.center)));
				}
			}

			Bounds cb = bounds;
			float dy = motion.y;
			if (dy <= 0f)
			{
				Collider ground = solids.Where(c => OverXZ(c.bounds, cb) && c.bounds.max.y <= cb.min.y + Skin && c.bounds.max.y >= cb.min.y + dy - Skin)
					.OrderByDescending(c => c.bounds.max.y).FirstOrDefault();
				if (ground != null)
				{
					dy = ground.bounds.max.y - cb.min.y;
					flags |= CollisionFlags.Below;
					hits.Add(Hit(ground, new Vector3(cb.center.x, ground.bounds.max.y, cb.center.z)));
				}
			}
			else
			{
				Collider ceiling = solids.Where(c => OverXZ(c.bounds, cb) && c.bounds.min.y >= cb.max.y - Skin && c.bounds.min.y <= cb.max.y + dy)
					.OrderBy(c => c.bounds.min.y).FirstOrDefault();
				if (ceiling != null)
				{
					dy = Mathf.Max(0f, ceiling.bounds.min.y - cb.max.y);
					flags |= CollisionFlags.Above;
					hits.Add(Hit(ceiling, new Vector3(cb.center.x, ceiling.bounds.min.y, cb.center.z)));
				}
			}
			transform.position += new Vector3(0f, dy, 0f);

			isGrounded = (flags & CollisionFlags.Below) != 0;
			// As in Unity, the hits are reported during the move, while velocity still holds the last move's.
			foreach (ControllerColliderHit hit in hits)
				foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
					Lifecycle.Send(mb, "OnControllerColliderHit", hit);
			float dt = Time.inFixedTimeStep ? Time.fixedDeltaTime : Time.deltaTime;
			velocity = dt > 0f ? (transform.position - start) / dt : Vector3.zero;
			return flags;
		}

		private ControllerColliderHit Hit(Collider c, Vector3 point) =>
			new ControllerColliderHit { controller = this, collider = c, point = point };

		private bool Own(Transform t)
		{
			for (; t != null; t = t.parent) if (t == transform) return true;
			return false;
		}

		/// <summary>The share of the side move done when a box (centre c, extents e) first touches the wall.</summary>
		private static float Entry(Vector3 c, Vector3 e, Vector3 move, Bounds wall)
		{
			float t = 0f;
			if (move.x != 0f) t = Mathf.Max(t, ((move.x > 0f ? wall.min.x - e.x : wall.max.x + e.x) - c.x) / move.x);
			if (move.z != 0f) t = Mathf.Max(t, ((move.z > 0f ? wall.min.z - e.z : wall.max.z + e.z) - c.z) / move.z);
			return Mathf.Min(t, 1f);
		}

		private static bool OverXZ(Bounds a, Bounds b) => a.min.x < b.max.x && a.max.x > b.min.x && a.min.z < b.max.z && a.max.z > b.min.z;
	}
}
