// Stand-in for Unity's AudioClip and AudioSource (UnityEngine is not available here): settings held as
// values; nothing is played.
namespace UnityEngine
{
	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public float pitch { get; set; } = 1f;
		public float volume { get; set; } = 1f;
		public float panStereo { get; set; }
	}
}
