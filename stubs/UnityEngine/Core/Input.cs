// Stand-in for Unity's old Input manager class (UnityEngine is not available here): the project only names it
// (the game reads its input through the Input System stand-in).
namespace UnityEngine
{
	public static class Input { }
}
