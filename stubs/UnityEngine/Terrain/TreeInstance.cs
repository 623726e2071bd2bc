// Stand-in for Unity's TreeInstance (UnityEngine is not available here): a tree's place, normalized 0..1 over the terrain.
namespace UnityEngine
{
	public struct TreeInstance
	{
		public Vector3 position;
	}
}
