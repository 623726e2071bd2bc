// Stand-in for Unity's UnityEvent family (UnityEngine is not available here): listeners added in code
// are called in order on Invoke.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
	public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
	public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

	[Serializable]
	public abstract class UnityEventBase
	{
		public abstract void RemoveAllListeners();
	}

	[Serializable]
	public abstract class UnityEventCore<TDelegate> : UnityEventBase where TDelegate : Delegate
	{
		/// <summary>
		/// Only listeners added in code exist here; Unity also calls persistent listeners set in
		/// the inspector.
		/// </summary>
		private List<TDelegate> _listeners = new List<TDelegate>();
		public void AddListener(TDelegate call) => _listeners.Add(call);
		public override void RemoveAllListeners() => _listeners.Clear();
		protected void Each(Action<TDelegate> call) { foreach (TDelegate d in _listeners.ToArray()) call(d); }
	}

	[Serializable] public class UnityEvent : UnityEventCore<UnityAction> { public void Invoke() => Each(d => d()); }
	[Serializable] public class UnityEvent<T0> : UnityEventCore<UnityAction<T0>> { public void Invoke(T0 arg0) => Each(d => d(arg0)); }
	[Serializable] public class UnityEvent<T0, T1> : UnityEventCore<UnityAction<T0, T1>> { public void Invoke(T0 arg0, T1 arg1) => Each(d => d(arg0, arg1)); }
	[Serializable] public class UnityEvent<T0, T1, T2> : UnityEventCore<UnityAction<T0, T1, T2>> { public void Invoke(T0 arg0, T1 arg1, T2 arg2) => Each(d => d(arg0, arg1, arg2)); }
	[Serializable] public class UnityEvent<T0, T1, T2, T3> : UnityEventCore<UnityAction<T0, T1, T2, T3>> { public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) => Each(d => d(arg0, arg1, arg2, arg3)); }
}
