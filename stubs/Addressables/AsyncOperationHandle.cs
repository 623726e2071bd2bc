// Stand-in for Unity's ResourceManagement AsyncOperationHandle (Addressables is not available here): a
// handle on an operation that is finished later; copies share one state, Completed runs on completion.
using System;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
	public enum AsyncOperationStatus { None, Succeeded, Failed }

	public struct AsyncOperationHandle<TObject>
	{
		private sealed class State
		{
			public readonly TaskCompletionSource<TObject> Source = new TaskCompletionSource<TObject>();
			public AsyncOperationStatus Status;
			public TObject Result;
			public Exception Error;
			public Action<AsyncOperationHandle<TObject>> Completed;
		}

		private State _state;
		private State S => _state ??= new State();

		/// <summary>Stand-in only: the handle of an operation run by the given task; it ends on the engine's thread.</summary>
		public AsyncOperationHandle(Task<TObject> task)
		{
			_state = new State();
			AsyncOperationHandle<TObject> handle = this;
			task.ContinueWith(t => Engine.PostToMain(() =>
			{
				if (t.IsCompletedSuccessfully) handle.Complete(t.Result);
				else handle.Fail(t.Exception?.InnerException ?? new TaskCanceledException(t));
			}), TaskScheduler.Default);
		}

		/// <summary>Stand-in only: a handle whose operation the caller finishes with Complete or Fail.</summary>
		public static AsyncOperationHandle<TObject> Create() => new AsyncOperationHandle<TObject> { _state = new State() };

		public bool IsDone => S.Status != AsyncOperationStatus.None;
		public AsyncOperationStatus Status => S.Status;
		public TObject Result => S.Result;
		public Task<TObject> Task => S.Source.Task;
		public bool IsValid() => _state != null;

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add { if (IsDone) value(this); else S.Completed += value; }
			remove { S.Completed -= value; }
		}

		/// <summary>Stand-in only: ends the operation with its result.</summary>
		public void Complete(TObject result)
		{
			if (IsDone) return;
			S.Result = result;
			S.Status = AsyncOperationStatus.Succeeded;
			S.Source.SetResult(result);
			Raise();
		}

		/// <summary>Stand-in only: ends the operation with an error.</summary>
		public void Fail(Exception error)
		{
			if (IsDone) return;
			S.Error = error;
			S.Status = AsyncOperationStatus.Failed;
			S.Source.SetException(error);
			Raise();
		}

		private void Raise()
		{
			Action<AsyncOperationHandle<TObject>> done = S.Completed;
			S.Completed = null;
			done?.Invoke(this);
		}
	}
}
