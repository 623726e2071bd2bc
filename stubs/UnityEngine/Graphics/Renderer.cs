// Stand-in for Unity's Renderer family (UnityEngine is not available here): materials, colours and
// visibility held as values; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		private Material _shared;
		private Material _instance;

		public bool enabled { get; set; } = true;
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);

		/// <summary>As in Unity, reading material gives this renderer its own copy of the shared one.</summary>
		public Material material
		{
			get => _instance ??= _shared != null ? new Material(_shared) : (_shared = new Material((Shader)null));
			set { _instance = value; _shared = value; }
		}
		public Material[] materials { get => new[] { material }; set => material = value.Length > 0 ? value[0] : null; }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; } = Vector2.one;
	}
}
