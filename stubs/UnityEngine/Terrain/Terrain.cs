// Stand-in for Unity's Terrain component (UnityEngine is not available here): holds its TerrainData; nothing is drawn.
namespace UnityEngine
{
	public class Terrain : Behaviour
	{
		public TerrainData terrainData { get; set; }
	}
}
