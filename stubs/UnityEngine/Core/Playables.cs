// Stand-in for Unity's Playables (UnityEngine is not available here): the project only names the namespace.
namespace UnityEngine.Playables
{
	public class PlayableDirector : Behaviour { }
}
