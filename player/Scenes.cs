// The scenes of the build, in build-index order, each created in code with the objects and references
// that its jobs need.
using UnityEngine;
using UnityEngine.StandIn;

namespace SELVILIN.Player
{
	public static class Scenes
	{
		public const string MainMenu = "MainMenu";

		public static void RegisterAll()
		{
			Engine.RegisterScene(MainMenu, scene => new GameObject("Main Camera"));
		}
	}
}
