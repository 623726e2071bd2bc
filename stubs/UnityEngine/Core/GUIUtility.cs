// Stand-in for Unity's GUIUtility (UnityEngine is not available here): the system copy buffer, held in memory.
namespace UnityEngine
{
	public static class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}
