// Stand-in for Unity's RenderSettings (UnityEngine is not available here): the scene's lighting and fog
// values held, back to Unity's defaults when the engine resets; nothing is rendered.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static float reflectionIntensity { get; set; } = 1f;

		internal static void Reset()
		{
			fog = false;
			ambientIntensity = reflectionIntensity = 1f;
		}
	}
}
