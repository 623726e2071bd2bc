// Scene-building help for tests: fills [SerializeField] private fields as Unity's scene loading does.
using System;
using UnityEngine;

namespace SELVILIN.Tests
{
	public static class Scene
	{
		/// <summary>Sets a serialized field, as the scene file would; returns the target for chaining.</summary>
		public static T Set<T>(this T target, string field, object value) => UnityEngine.StandIn.Serialized.Set(target, field, value);

		/// <summary>A new GameObject carrying one component of type T.</summary>
		public static T Add<T>(string name = null) where T : Component => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

		/// <summary>User data and a ready LocalizationManager, as the global managers' scene holds them.</summary>
		public static SELVILIN.Localization.LocalizationManager Localization(string pUiTable = "UI", string pRpgTable = "RPG")
		{
			new GameObject("UserData").AddComponent<SELVILIN.User.UserData>();
			SELVILIN.Localization.LocalizationManager manager;
			using (UnityEngine.StandIn.Engine.Loading())
				manager = Add<SELVILIN.Localization.LocalizationManager>().Set("_uiTableName", pUiTable).Set("_rpgTableName", pRpgTable);
			if (!UnityEngine.StandIn.Engine.RunUntil(() => manager.IsReady, 10)) throw new InvalidOperationException("Localization not ready");
			return manager;
		}
	}
}
