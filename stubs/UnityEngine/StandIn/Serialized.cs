// Stand-in only (UnityEngine is not available here): what Unity does when it reads a scene file, setting a
// script's serialized field, private or not, so that hosts and tests can build a scene in code.
using System;
using System.Reflection;

namespace UnityEngine.StandIn
{
	public static class Serialized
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
	}
}
