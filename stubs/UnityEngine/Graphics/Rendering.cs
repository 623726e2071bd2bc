// Stand-in for Unity's UnityEngine.Rendering enums (UnityEngine is not available here): the blend factors
// and render queues that materials are given, with Unity's values.
namespace UnityEngine.Rendering
{
	public enum BlendMode { Zero = 0, One = 1, SrcAlpha = 5, OneMinusSrcAlpha = 10 }
	public enum RenderQueue { Geometry = 2000, AlphaTest = 2450, Transparent = 3000 }
}
