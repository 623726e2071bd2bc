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
		public void GetMaterials(System.Collections.Generic.List<Material> m) { m.Clear(); m.AddRange(materials); }
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		private readonly System.Collections.Generic.Dictionary<int, float> _blendShapeWeights = new System.Collections.Generic.Dictionary<int, float>();
		public float GetBlendShapeWeight(int index) => _blendShapeWeights.TryGetValue(index, out float weight) ? weight : 0f;
		public void SetBlendShapeWeight(int index, float value) => _blendShapeWeights[index] = value;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; } = Vector2.one;
	}
}
