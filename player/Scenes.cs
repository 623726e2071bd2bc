// The scenes of the build, in build-index order, each created in code with the objects and references
// that its jobs need, as the scene file would hold them.
using System.Reflection;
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
				Set(new GameObject("Localization").AddComponent<LocalizationManager>(), "_uiTableName", "UI");
			});
		}

		/// <summary>Fills a serialized field, as Unity does from the scene file.</summary>
		public static void Set(object target, string field, object value)
		{
			for (System.Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return; }
			}
			throw new System.MissingFieldException(target.GetType().Name, field);
		}
	}
}
