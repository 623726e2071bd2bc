// Stand-in for Unity's ScriptableObject (UnityEngine is not available here): data assets made with
// CreateInstance, which receive Awake and OnEnable as in Unity.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> Live = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serialized.Defaults(so);
			so.Born();
			return so;
		}
		public static ScriptableObject CreateInstance(string className) => CreateInstance(Type.GetType(className, true));

		internal void Born()
		{
			Live.Add(this);
			Lifecycle.Send(this, "Awake");
			Lifecycle.Send(this, "OnEnable");
		}

		internal void SendMessageInternal(string message)
		{
			if (message == "OnDestroy") Live.Remove(this);
			Lifecycle.Send(this, message);
		}
	}
}
