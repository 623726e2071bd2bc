// Stand-in for the Unity Input System's Tap and MultiTap interactions (the package is not available
// here): they decide from press and release times whether a press performs its action.
namespace UnityEngine.InputSystem
{
	public interface IInputInteraction { }
}

namespace UnityEngine.InputSystem.Interactions
{
	public class TapInteraction : IInputInteraction
	{
		/// <summary>Longest press that is still a tap; 0 means the default 0.2 s.</summary>
		public float duration;

		internal bool Completes(float press, float release) => release - press <= (duration > 0 ? duration : 0.2f);
	}

	public class MultiTapInteraction : IInputInteraction
	{
		public float tapTime;
		public float tapDelay;
		public int tapCount = 2;
		private int _taps;
		private float _lastRelease;

		/// <summary>Counts a short press; the tapCount-th one within tapDelay (default 0.75 s) of the previous completes.</summary>
		internal bool Completes(float press, float release)
		{
			if (release - press > (tapTime > 0 ? tapTime : 0.2f)) { _taps = 0; return false; }
			if (_taps > 0 && press - _lastRelease > (tapDelay > 0 ? tapDelay : 0.75f)) _taps = 0;
			_lastRelease = release;
			if (++_taps < tapCount) return false;
			_taps = 0;
			return true;
		}
	}
}
