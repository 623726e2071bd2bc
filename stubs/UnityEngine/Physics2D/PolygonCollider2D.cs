// Stand-in for Unity's PolygonCollider2D (UnityEngine is not available here): one closed path of local points.
namespace UnityEngine
{
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points { get; set; } = new Vector2[0];

		/// <summary>Even-odd rule: a point is inside when a ray from it crosses the outline an odd number of times.</summary>
		protected override bool Contains(Vector2 p)
		{
			bool inside = false;
			for (int i = 0, j = points.Length - 1; i < points.Length; j = i++)
			{
				Vector2 a = points[i], b = points[j];
				if ((a.y > p.y) != (b.y > p.y) && p.x < (b.x - a.x) * (p.y - a.y) / (b.y - a.y) + a.x)
					inside = !inside;
			}
			return inside;
		}
	}
}
