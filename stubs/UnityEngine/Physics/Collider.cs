// Stand-in for Unity's 3D colliders (UnityEngine is not available here): no physics engine; a collider is
// a box in its object's local space whose world bounds follow the transform; raycasts test those bounds.
namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

		/// <summary>The collider's box in its object's local space (a unit cube, as a default BoxCollider).</summary>
		protected internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);

		/// <summary>The world-space box around the collider, from its transform.</summary>
		public Bounds bounds
		{
			get
			{
				Bounds local = LocalBounds;
				Matrix4x4 m = transform.localToWorldMatrix;
				Vector3 lo = local.min, hi = local.max;
				Bounds world = new Bounds(m.MultiplyPoint3x4(lo), Vector3.zero);
				for (int i = 1; i < 8; i++)
					world.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
				return world;
			}
		}
	}

	public class BoxCollider : Collider { }
}
