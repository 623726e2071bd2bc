// Stand-in for Unity's TextAsset: a named text held in memory (an asset file's contents).
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}
}
