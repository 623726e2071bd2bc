// The scenes of the build, in build-index order, each created in code with the objects and references
// that its jobs need, as the scene file would hold them.
using SELVILIN.Localization;
using SELVILIN.User;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace SELVILIN.Player
{
	public static class Scenes
	{
		public const string MainMenu = "MainMenu";

		public static void RegisterAll()
		{
			Engine.RegisterScene(MainMenu, scene =>
			{
				new GameObject("Main Camera").AddComponent<Camera>().tag = "MainCamera";
				new GameObject("EventSystem").AddComponent<EventSystem>();
				new GameObject("UserData").AddComponent<UserData>();
				new GameObject("Localization").AddComponent<LocalizationManager>().Set("_uiTableName", "UI");
			});
		}
	}
}
