// Stand-in for Demigiant DOTween (DG.Tweening; the package is not available here): a tween moves its value from the
// current one to the end value over its duration (Ease.OutQuad, DOTween's default), one step per frame, driven by a
// "[DOTween]" object as DOTween's own; it then completes. Only the shortcuts the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class Tween
	{
		internal Func<float> Getter;
		internal Action<float> Setter;
		internal float From, To, Duration, Elapsed;

		/// <summary>One frame of the tween; true once it has reached its end value.</summary>
		internal bool Advance(float pDelta)
		{
			if (Elapsed == 0f) From = Getter();
			Elapsed += pDelta;
			float t = Duration <= 0f ? 1f : Mathf.Clamp01(Elapsed / Duration);
			Setter(t >= 1f ? To : From + (To - From) * (1f - (1f - t) * (1f - t)));
			return t >= 1f;
		}
	}

	public class Tweener : Tween { }

	public static class DOTween
	{
		internal static readonly List<Tween> Running = new List<Tween>();
		private static Driver _driver;

		internal static Tweener To(Func<float> pGetter, Action<float> pSetter, float pEnd, float pDuration)
		{
			if (_driver == null)
			{
				var lGo = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(lGo);
				_driver = lGo.AddComponent<Driver>();
				Running.Clear();
			}
			var lTween = new Tweener { Getter = pGetter, Setter = pSetter, To = pEnd, Duration = pDuration };
			Running.Add(lTween);
			return lTween;
		}

		/// <summary>Runs the tweens each frame, as DOTween's own component does.</summary>
		private class Driver : MonoBehaviour
		{
			private void Update()
			{
				foreach (Tween lTween in Running.ToArray())
					if (lTween.Advance(Time.deltaTime)) Running.Remove(lTween);
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOIntensity(this Light target, float endValue, float duration) =>
			DOTween.To(() => target.intensity, x => target.intensity = x, endValue, duration);
	}
}
