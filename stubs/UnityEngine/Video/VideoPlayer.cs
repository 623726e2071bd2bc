// Stand-in for Unity's VideoPlayer and VideoClip (UnityEngine is not available here): nothing is shown;
// a playing clip's time runs with the frames, and when its length has run the player stops.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		/// <summary>Seconds; the stand-in lets the host set it, as the imported file would.</summary>
		public double length { get; set; }
	}

	public class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
		public bool isPlaying { get; private set; }
		public double time { get; set; }

		public void Play() => isPlaying = clip != null;

		public void Stop()
		{
			isPlaying = false;
			time = 0;
		}

		private void Update()
		{
			if (!isPlaying) return;
			time += Time.unscaledDeltaTime;
			if (time >= clip.length) Stop();
		}
	}
}
