// Stand-in for Unity's Awaitable (UnityEngine is not available here): awaitables that the stand-in
// engine completes in the matching phase of a later frame, with an async method builder so that
// `async Awaitable` methods run on the engine's thread.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
	[AsyncMethodBuilder(typeof(AwaitableAsyncMethodBuilder))]
	public class Awaitable
	{
		private List<Action> _continuations;
		private Exception _exception;
		private CancellationTokenRegistration _registration;

		public bool IsCompleted { get; private set; }

		internal bool TrySetResult() => Finish(null);
		internal bool TrySetException(Exception e) => Finish(e);

		private bool Finish(Exception e)
		{
			if (IsCompleted) return false;
			IsCompleted = true;
			_exception = e;
			_registration.Dispose();
			List<Action> run = _continuations;
			_continuations = null;
			if (run != null) foreach (Action a in run) a();
			return true;
		}

		/// <summary>Stops the wait: whoever awaits it gets an OperationCanceledException.</summary>
		public void Cancel() => Finish(new OperationCanceledException());

		internal void WatchToken(CancellationToken ct)
		{
			if (!ct.CanBeCanceled) return;
			if (ct.IsCancellationRequested) { Finish(new OperationCanceledException(ct)); return; }
			_registration = ct.Register(() =>
			{
				if (Thread.CurrentThread.ManagedThreadId == Engine.MainThreadId) Finish(new OperationCanceledException(ct));
				else SynchronizationContext.Current?.Post(_ => Finish(new OperationCanceledException(ct)), null);
			});
		}

		internal void OnCompleted(Action continuation)
		{
			if (IsCompleted) { continuation(); return; }
			(_continuations ??= new List<Action>()).Add(continuation);
		}

		internal void GetResult()
		{
			if (_exception != null) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(_exception).Throw();
		}

		public Awaiter GetAwaiter() => new Awaiter(this);

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			private readonly Awaitable _awaitable;
			public Awaiter(Awaitable awaitable) { _awaitable = awaitable; }
			public bool IsCompleted => _awaitable.IsCompleted;
			public void OnCompleted(Action continuation) => _awaitable.OnCompleted(continuation);
			public void UnsafeOnCompleted(Action continuation) => _awaitable.OnCompleted(continuation);
			public void GetResult() => _awaitable.GetResult();
		}

		private static Awaitable Wait(CancellationToken ct, Action<Awaitable> register)
		{
			// Each call makes a new Awaitable here, unlike Unity, which pools and reuses them once
			// completed, so an instance must not be awaited twice.
			var a = new Awaitable();
			a.WatchToken(ct);
			if (!a.IsCompleted) register(a);
			return a;
		}

		public static Awaitable NextFrameAsync(CancellationToken cancellationToken = default) => Wait(cancellationToken, Engine.WaitNextFrame);
		public static Awaitable WaitForSecondsAsync(float seconds, CancellationToken cancellationToken = default) => Wait(cancellationToken, a => Engine.WaitSeconds(a, seconds));
		public static Awaitable FixedUpdateAsync(CancellationToken cancellationToken = default) => Wait(cancellationToken, Engine.WaitFixedUpdate);
		public static Awaitable EndOfFrameAsync(CancellationToken cancellationToken = default) => Wait(cancellationToken, Engine.WaitEndOfFrame);
		public static Awaitable FromAsyncOperation(AsyncOperation op, CancellationToken cancellationToken = default) =>
			Wait(cancellationToken, a => op.completed += _ => a.TrySetResult());
	}

	[AsyncMethodBuilder(typeof(AwaitableAsyncMethodBuilder<>))]
	public class Awaitable<T>
	{
		private readonly Awaitable _inner = new Awaitable();
		private T _result;

		public bool IsCompleted => _inner.IsCompleted;
		internal void TrySetResult(T value) { if (!_inner.IsCompleted) { _result = value; _inner.TrySetResult(); } }
		internal void TrySetException(Exception e) => _inner.TrySetException(e);
		public void Cancel() => _inner.Cancel();

		public Awaiter GetAwaiter() => new Awaiter(this);

		public readonly struct Awaiter : ICriticalNotifyCompletion
		{
			private readonly Awaitable<T> _awaitable;
			public Awaiter(Awaitable<T> awaitable) { _awaitable = awaitable; }
			public bool IsCompleted => _awaitable.IsCompleted;
			public void OnCompleted(Action continuation) => _awaitable._inner.OnCompleted(continuation);
			public void UnsafeOnCompleted(Action continuation) => _awaitable._inner.OnCompleted(continuation);
			public T GetResult() { _awaitable._inner.GetResult(); return _awaitable._result; }
		}
	}

	/// <summary>What both builders share: the state machine is boxed once, at its first await, and resumed from there.</summary>
	public abstract class AwaitableBuilderBase
	{
		private IAsyncStateMachine _machine;
		private Action _moveNext;

		protected Action Resume<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine
		{
			if (_moveNext != null) return _moveNext;
			_machine ??= stateMachine;
			return _moveNext = _machine.MoveNext;
		}
	}

	/// <summary>Builds the Awaitable returned by an `async Awaitable` method.</summary>
	public sealed class AwaitableAsyncMethodBuilder : AwaitableBuilderBase
	{
		public Awaitable Task { get; } = new Awaitable();
		public static AwaitableAsyncMethodBuilder Create() => new AwaitableAsyncMethodBuilder();
		public void SetResult() => Task.TrySetResult();
		public void SetException(Exception exception) => Task.TrySetException(exception);
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
		public void SetStateMachine(IAsyncStateMachine stateMachine) { }
		public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
			where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => awaiter.OnCompleted(Resume(ref stateMachine));
		public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
			where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => awaiter.UnsafeOnCompleted(Resume(ref stateMachine));
	}

	public sealed class AwaitableAsyncMethodBuilder<T> : AwaitableBuilderBase
	{
		public Awaitable<T> Task { get; } = new Awaitable<T>();
		public static AwaitableAsyncMethodBuilder<T> Create() => new AwaitableAsyncMethodBuilder<T>();
		public void SetResult(T result) => Task.TrySetResult(result);
		public void SetException(Exception exception) => Task.TrySetException(exception);
		public void Start<TStateMachine>(ref TStateMachine stateMachine) where TStateMachine : IAsyncStateMachine => stateMachine.MoveNext();
		public void SetStateMachine(IAsyncStateMachine stateMachine) { }
		public void AwaitOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
			where TAwaiter : INotifyCompletion where TStateMachine : IAsyncStateMachine => awaiter.OnCompleted(Resume(ref stateMachine));
		public void AwaitUnsafeOnCompleted<TAwaiter, TStateMachine>(ref TAwaiter awaiter, ref TStateMachine stateMachine)
			where TAwaiter : ICriticalNotifyCompletion where TStateMachine : IAsyncStateMachine => awaiter.UnsafeOnCompleted(Resume(ref stateMachine));
	}
}
