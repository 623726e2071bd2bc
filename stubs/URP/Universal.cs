// Stand-in for the Universal Render Pipeline's post-process effects (UnityEngine.Rendering.Universal; Unity
// is not available here): their values are held, nothing is drawn.
namespace UnityEngine.Rendering.Universal
{
	public class Vignette : VolumeComponent
	{
		public ColorParameter color = new ColorParameter();
		public ClampedFloatParameter intensity = new ClampedFloatParameter();
	}

	public class DepthOfField : VolumeComponent { }

	public class ColorAdjustments : VolumeComponent { }
}
