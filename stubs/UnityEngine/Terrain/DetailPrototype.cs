// Stand-in for Unity's DetailPrototype (UnityEngine is not available here): one kind of grass/detail; each has its own detail layer.
namespace UnityEngine
{
	public class DetailPrototype
	{
	}
}
