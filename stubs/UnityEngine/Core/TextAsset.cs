// Stand-in for Unity's TextAsset (UnityEngine is not available here): a named text held in memory.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}
}
