// Stand-in for Unity's Object (UnityEngine is not available here): names, identity, destruction and
// Instantiate that clones a GameObject hierarchy with its components, remapping references inside it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{

	public class Object
	{
		private static int _nextId;
		private readonly int _instanceId = ++_nextId;
		private string _name;
		internal bool _destroyed;

		public virtual string name { get => _name ?? ""; set => _name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override int GetHashCode() => _instanceId;
		public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);

		private static bool IsNull(Object o) => (object)o == null || o._destroyed;
		public static implicit operator bool(Object exists) => !IsNull(exists);
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) => !(x == y);

		/// <summary>Unity runs the destruction after the current frame's update loop; outside a frame it runs at once.</summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			if (Engine.InFrame) Engine.QueueDestroy(obj);
			else DestroyNow(obj);
		}
		public static void DestroyImmediate(Object obj) => DestroyNow(obj);

		internal static void DestroyNow(Object obj)
		{
			if (IsNull(obj)) return;
			switch (obj)
			{
				case GameObject go: go.DestroyHierarchy(); break;
				case Transform tr: Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead."); break;
				case Component c: c.gameObject.RemoveComponent(c); break;
				default: obj._destroyed = true; if (obj is ScriptableObject so) so.SendMessageInternal("OnDisable"); obj.CallDestroyed(); break;
			}
		}
		internal virtual void CallDestroyed() { (this as ScriptableObject)?.SendMessageInternal("OnDestroy"); }

		/// <summary>
		/// A component or child object moves its whole root here; Unity acts only on root objects
		/// and logs a warning for others.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) SceneManagement.SceneManager.MoveToDontDestroyOnLoad(go.transform.root.gameObject);
		}

		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original, null, false);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			T clone = (T)Instantiate((Object)original, parent, false, false);
			Transform tr = (clone as GameObject)?.transform ?? (clone as Component)?.transform;
			if (tr != null) { tr.position = position; tr.rotation = rotation; }
			Cloner.Activate(clone);
			return clone;
		}
		public static Object Instantiate(Object original) => Instantiate(original, null, false);
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Instantiate(original, parent, worldPositionStays, true);

		private static Object Instantiate(Object original, Transform parent, bool worldPositionStays, bool activate)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			Object clone = Cloner.Clone(original, parent, worldPositionStays);
			if (activate) Cloner.Activate(clone);
			return clone;
		}

		/// <summary>The active, enabled objects of that type, as Unity's FindObjectsOfType gives them.</summary>
		internal static T[] FindAll<T>() where T : Object => GameObject.AllLive().Where(g => g.activeInHierarchy)
			.SelectMany(g => g.GetComponents<T>()).Where(c => !(c is Behaviour b) || b.enabled).ToArray();
	}
}
