// Scene-building help for tests: fills [SerializeField] private fields as Unity's scene loading does.
using System;
using System.Reflection;
using UnityEngine;

namespace SELVILIN.Tests
{
	public static class Scene
	{
		/// <summary>Sets a field declared on the target's type or any base type; returns the target for chaining.</summary>
		public static T Set<T>(this T target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (f != null) { f.SetValue(target, value); return target; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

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
