// Stand-in for Unity's Resources (UnityEngine is not available here): unloading unused assets has
// nothing to free and completes next frame.
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		public static AsyncOperation UnloadUnusedAssets()
		{
			var op = new AsyncOperation();
			Engine.PostToMain(op.Complete);
			return op;
		}
	}
}
