// Stand-in for Unity's TerrainLayer asset (UnityEngine is not available here): the texture it paints with.
namespace UnityEngine
{
	public class TerrainLayer : Object
	{
		public Texture2D diffuseTexture { get; set; }
	}
}
