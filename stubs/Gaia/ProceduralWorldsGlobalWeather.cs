// Stand-in for Procedural Worlds Gaia's global weather (Gaia is not available here): rain, snow,
// thunder and wind held as values; no particles, sound or wind zone.
namespace Gaia
{
	public class ProceduralWorldsGlobalWeather : UnityEngine.MonoBehaviour
	{
		public bool m_enableThunder;
		public float WindSpeed { get; set; }
		public bool IsRaining { get; private set; }
		public bool IsSnowing { get; private set; }

		public void PlayRain() => IsRaining = true;
		public void StopRain() => IsRaining = false;
		public void PlaySnow() => IsSnowing = true;
		public void StopSnow() => IsSnowing = false;
	}
}
