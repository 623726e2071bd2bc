// Part of the engine stand-in (UnityEngine is not available here): finds the message methods
// (Awake, OnEnable, Update, ...) that a script declares, at any access level, and calls them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Lifecycle
	{
		private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> _cache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();
		private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static MethodInfo Find(Type type, string name, int argCount = 0) => _cache.GetOrAdd((type, name, argCount), k =>
		{
			for (Type t = k.Item1; t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == k.Item2 && m.GetParameters().Length == k.Item3 && !m.IsGenericMethodDefinition) return m;
			return null;
		});


		/// <summary>Calls the message if the target declares it; an exception is logged, as Unity does, and does not stop the caller.</summary>
		public static object Send(object target, string name, object arg = null)
		{
			MethodInfo m = arg == null ? Find(target.GetType(), name) : Find(target.GetType(), name, 1) ?? Find(target.GetType(), name);
			if (m == null) return null;
			try
			{
				object result = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (result is IEnumerator routine && target is MonoBehaviour mb && (name == "Start" || name == "Awake" || name == "OnEnable")) mb.StartCoroutine(routine);
				return result;
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target as Object); return null; }
		}


		/// <summary>The behaviour's object became active, or the behaviour was added or enabled: Awake once, then OnEnable.
		/// While a scene or a clone is being put together, this waits until all its references are set.</summary>
		public static void Activate(Behaviour b)
		{
			if (Engine.Deferring) { Engine.DeferActivation(b); return; }
			if (b._destroyed || b.gameObject == null || !b.gameObject.activeInHierarchy) return;
			Wake(b);
			if (b.enabled && !b._destroyed && !b.EnabledSent && b.gameObject.activeInHierarchy)
			{
				b.EnabledSent = true;
				Send(b, "OnEnable");
			}
		}

		public static void Deactivate(Behaviour b)
		{
			if (!b.EnabledSent) return;
			b.EnabledSent = false;
			Send(b, "OnDisable");
		}

		/// <summary>Runs Awake once, when the behaviour's object is first active.</summary>
		public static void Wake(Behaviour b)
		{
			if (b.Awoken || b._destroyed) return;
			b.Awoken = true;
			Engine.Register(b);
			Send(b, "Awake");
		}
	}
}
