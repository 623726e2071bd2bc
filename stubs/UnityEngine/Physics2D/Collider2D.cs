// Stand-in for Unity's Collider2D (UnityEngine is not available here): the shape and its offset held,
// points tested against the shape in the collider's local plane; no 2D physics simulation.
namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }

		/// <summary>As in Unity: a world point, tested against the shape in local space less the offset.</summary>
		public bool OverlapPoint(Vector2 point) => enabled && Contains((Vector2)transform.InverseTransformPoint(point) - offset);

		protected abstract bool Contains(Vector2 localPoint);
	}
}
