// Part of the engine stand-in (UnityEngine is not available here): Instantiate's copy. As Unity does,
// it copies the serialized fields (public or [SerializeField]) of every component in the hierarchy,
// deep-copies [Serializable] plain classes, and points references inside the original hierarchy at
// their copies; references outside it (assets, other objects) are shared.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
	internal static class Cloner
	{
		internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		public static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			switch (original)
			{
				case GameObject go:
				{
					GameObject copy = CloneHierarchy(go, map);
					copy.name = go.name + "(Clone)";
					Place(copy.transform, go.transform, parent, worldPositionStays);
					CopyAllFields(map);
					return copy;
				}
				case Component c:
				{
					GameObject copy = CloneHierarchy(c.gameObject, map);
					copy.name = c.gameObject.name + "(Clone)";
					Place(copy.transform, c.transform, parent, worldPositionStays);
					CopyAllFields(map);
					return (Object)map[c];
				}
				default:
				{
					var copy = (Object)Activator.CreateInstance(original.GetType(), true);
					map[original] = copy;
					CopyFields(original, copy, map);
					copy.name = original.name + "(Clone)";
					if (copy is ScriptableObject so) so.Born();
					return copy;
				}
			}
		}

		private static void Place(Transform copy, Transform source, Transform parent, bool worldPositionStays)
		{
			if (parent == null) return;
			copy.SetParent(parent, false);
			if (worldPositionStays) { copy.position = source.position; copy.rotation = source.rotation; }
		}

		private static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
			copy.SetActiveSilently(source.activeSelf);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.transform.CopyValuesFrom(source.transform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.ComponentList)
			{
				if (c is Transform) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.Attach(cc);
				if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
				map[c] = cc;
			}
			foreach (Transform child in source.transform.Children)
			{
				GameObject cc = CloneHierarchy(child.gameObject, map);
				cc.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		private static void CopyAllFields(Dictionary<object, object> map)
		{
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
				if (pair.Key is Component c && !(c is Transform)) CopyFields(pair.Key, pair.Value, map);
		}

		internal static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(object);

		private static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			for (Type t = src.GetType(); t != null && !IsCore(t); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Cloner).Assembly;
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (!standIn && !IsSerialized(f)) continue;
					if (f.IsInitOnly && !standIn) continue;
					f.SetValue(dst, Copy(f.GetValue(src), map, f.FieldType));
				}
			}
		}

		internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsNotSerialized || f.IsLiteral) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null && f.GetCustomAttribute<SerializeReference>() == null) return false;
			Type t = f.FieldType;
			return !typeof(Delegate).IsAssignableFrom(t) && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>));
		}

		private static object Copy(object value, Dictionary<object, object> map, Type declared)
		{
			// A null field stays null here, whereas Unity's serialization gives a null field of a
			// [Serializable] class type a new instance in the copy.
			if (value == null) return null;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string || t.IsValueType) return value;
			if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			// Unity copies plain [Serializable] objects by value, but this map gives two fields
			// that shared one object a single shared copy.
			if (map.TryGetValue(value, out object done)) return done;
			if (value is Array arr)
			{
				if (arr.Rank > 1) return null; // Unity does not serialize multidimensional arrays
				var copy = (Array)arr.Clone();
				map[value] = copy;
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Copy(arr.GetValue(i), map, t.GetElementType()), i);
				return copy;
			}
			if (IsList(t))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[value] = list;
				foreach (object item in (IList)value) list.Add(Copy(item, map, t.GetGenericArguments()[0]));
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				// Every field of a nested [Serializable] object is copied here, private or not,
				// whereas Unity copies only its serialized fields.
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(Flags))
						f.SetValue(copy, Copy(f.GetValue(value), map, f.FieldType));
				return copy;
			}
			// Any other reference, such as a HashSet, is shared with the original here; Unity does
			// not serialize such fields, so its copy keeps what its constructor set.
			return value;
		}

		/// <summary>Runs Awake/OnEnable over a fresh copy, once all its references are set.</summary>
		public static void Activate(Object clone)
		{
			GameObject go = clone as GameObject ?? (clone as Component)?.gameObject;
			if (go == null) return;
			using (Engine.Loading()) Queue(go);
		}

		private static void Queue(GameObject go)
		{
			foreach (Component c in go.ComponentList) if (c is Behaviour b) Lifecycle.Activate(b);
			foreach (Transform child in go.transform.Children) Queue(child.gameObject);
		}
	}
}
