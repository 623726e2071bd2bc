// Stand-in only (UnityEngine is not available here): what Unity does when it reads a scene file, setting a
// script's serialized field, private or not, so that hosts and tests can build a scene in code.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
	public static class Serialized
	{
		/// <summary>Sets a field declared on the target's type or any base type; returns the target for chaining.</summary>
		public static T Set<T>(this T target, string field, object value)
		{
			for (Type t = target.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(field, Cloner.Flags);
				if (f != null) { f.SetValue(target, value); return target; }
			}
			throw new MissingFieldException(target.GetType().Name, field);
		}

		/// <summary>Unity's serialization defaults for a new component or asset: each serialized field the project
		/// declares that is still null gets an empty array or list, or a new instance of its [Serializable] class
		/// (filled the same way, at most ten levels deep, as Unity does).</summary>
		internal static void Defaults(object target, int depth = 0)
		{
			if (depth > 10) return;
			for (Type t = target.GetType(); t != null && !Cloner.IsCore(t); t = t.BaseType)
			{
				if (t.Assembly == typeof(Serialized).Assembly) continue;
				foreach (FieldInfo f in t.GetFields(Cloner.Flags))
				{
					if (f.IsInitOnly || !Cloner.IsSerialized(f) || f.GetCustomAttribute<SerializeReference>() != null) continue;
					object value = f.GetValue(target);
					Type ft = f.FieldType;
					if (value == null && ft.IsArray && ft.GetArrayRank() == 1 && Element(ft.GetElementType())) value = Array.CreateInstance(ft.GetElementType(), 0);
					else if (value == null && Cloner.IsList(ft) && Element(ft.GetGenericArguments()[0])) value = Activator.CreateInstance(ft);
					else if (value == null && Plain(ft) && !ft.IsValueType) value = ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
						? Activator.CreateInstance(ft, true) : RuntimeHelpers.GetUninitializedObject(ft);
					if (value != null && Plain(ft)) Defaults(value, depth + 1);
					f.SetValue(target, value);
				}
			}
		}

		/// <summary>A [Serializable] class or struct of the project's or a library's own, not an engine object.</summary>
		private static bool Plain(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsPrimitive && !t.IsEnum
			&& t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !t.ContainsGenericParameters;

		private static bool Element(Type t) => !t.IsArray && !Cloner.IsList(t) && (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || Plain(t));
	}
}
