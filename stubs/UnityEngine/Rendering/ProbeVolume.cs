// Stand-in for the render pipeline's ProbeVolume (no lighting here): a component that is only on or off.
namespace UnityEngine.Rendering
{
	public class ProbeVolume : MonoBehaviour { }
}
