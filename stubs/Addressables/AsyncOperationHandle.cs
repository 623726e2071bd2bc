// Stand-in for Unity's ResourceManagement AsyncOperationHandle (Addressables is not available here): a
// handle on an operation that is finished later; copies share one state, Completed runs on completion.
using System;
using System.Threading.Tasks;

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
			public Action<AsyncOperationHandle<TObject>> Completed;
		}

		private State _state;
		private State S => _state ??= new State();

		/// <summary>Stand-in only: a handle whose operation the caller finishes with Complete.</summary>
		public static AsyncOperationHandle<TObject> Create() => new AsyncOperationHandle<TObject> { _state = new State() };

		public bool IsDone => S.Status != AsyncOperationStatus.None;
		public float PercentComplete => IsDone ? 1f : 0f;
		public AsyncOperationStatus Status => S.Status;
		public TObject Result => S.Result;
		public Task<TObject> Task => S.Source.Task;
		public bool IsValid() => _state != null;
		/// <summary>Frees the handle: it is no longer valid.</summary>
		public void Release() => _state = null;

		public event Action<AsyncOperationHandle<TObject>> Completed
		{
			add { if (IsDone) value(this); else S.Completed += value; }
			remove { S.Completed -= value; }
		}

		/// <summary>Stand-in only: ends the operation with its result.</summary>
		public void Complete(TObject result) => Finish(AsyncOperationStatus.Succeeded, result);

		/// <summary>Stand-in only: ends the operation as failed.</summary>
		public void Fail() => Finish(AsyncOperationStatus.Failed, default);

		private void Finish(AsyncOperationStatus status, TObject result)
		{
			if (IsDone) return;
			S.Result = result;
			S.Status = status;
			S.Source.SetResult(result);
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
