// Stand-in for Unity's Light (UnityEngine is not available here): its intensity held; nothing is lit.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
