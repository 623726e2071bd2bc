// Stand-in for Unity's coroutine and yield instruction types (UnityEngine is not available here);
// the stand-in engine runs them frame by frame.
using System;
using System.Collections;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly System.Collections.Generic.Stack<IEnumerator> Stack = new System.Collections.Generic.Stack<IEnumerator>();
		internal object Waiting;
		internal float WaitUntilTime;
		internal bool Done;
		internal int ResumeFrame;
		internal Coroutine(MonoBehaviour owner, IEnumerator root) { Owner = owner; Stack.Push(root); }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		private float _until = -1f;
		public float waitTime { get; set; }
		public WaitForSecondsRealtime(float time) { waitTime = time; }
		public override bool keepWaiting
		{
			get
			{
				if (_until < 0f) _until = Time.realtimeSinceStartup + waitTime;
				if (Time.realtimeSinceStartup < _until) return true;
				_until = -1f;
				return false;
			}
		}
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;
		public WaitUntil(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => !_predicate();
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		private readonly Func<bool> _predicate;
		public WaitWhile(Func<bool> predicate) { _predicate = predicate; }
		public override bool keepWaiting => _predicate();
	}

	/// <summary>An operation that the stand-in engine finishes on a later frame (scene loads, asset unloads, web requests).</summary>
	public class AsyncOperation : YieldInstruction
	{
		private Action<AsyncOperation> _completed;
		public bool isDone { get; private set; }

		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else _completed += value; }
			remove => _completed -= value;
		}

		/// <summary>
		/// Public only in this stub, so that code outside the engine can finish an operation;
		/// Unity's AsyncOperation has no such method and only the engine completes it.
		/// </summary>
		public void Complete()
		{
			if (isDone) return;
			isDone = true;
			_completed?.Invoke(this);
		}

		public Awaitable.Awaiter GetAwaiter() => Awaitable.FromAsyncOperation(this).GetAwaiter();
	}
}
