// Stand-in only (UnityEngine is not available here): the host's handle on the engine stand-in. Step()
// runs one frame as Unity's player loop does; Time advances by a fixed step, so every run repeats.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	public static class Engine
	{
		/// <summary>Seconds of game time that one frame lasts.</summary>
		public const float FrameStep = 0.02f;

		private static readonly List<Behaviour> _behaviours = new List<Behaviour>();
		private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		private static readonly List<Object> _destroyQueue = new List<Object>();
		private static readonly List<(Awaitable awaitable, int frame, float time)> _updateWaits = new List<(Awaitable, int, float)>();
		private static readonly List<(Awaitable awaitable, int frame)> _fixedWaits = new List<(Awaitable, int)>();
		private static readonly List<(Awaitable awaitable, int frame)> _endOfFrameWaits = new List<(Awaitable, int)>();
		private static readonly List<Behaviour> _pending = new List<Behaviour>();
		private static EngineContext _context = new EngineContext();
		private static int _deferDepth;
		private static bool _endOfFramePassed;

		public static bool InFrame { get; private set; }
		public static bool QuitRequested { get; internal set; }
		internal static bool Deferring => _deferDepth > 0;
		internal static int MainThreadId { get; private set; } = Thread.CurrentThread.ManagedThreadId;

		/// <summary>Makes the calling thread the engine's main thread, with Unity's single-thread SynchronizationContext.</summary>
		public static void UseThisThread()
		{
			MainThreadId = Thread.CurrentThread.ManagedThreadId;
			SynchronizationContext.SetSynchronizationContext(_context);
		}

		/// <summary>Destroys every object and forgets all state, so the next run starts as a fresh player.</summary>
		public static void Reset()
		{
			UseThisThread();
			foreach (GameObject go in GameObject.AllLive().ToArray()) Object.DestroyNow(go);
			GameObject.ForgetAll();
			ScriptableObject.Live.Clear();
			_behaviours.Clear(); _coroutines.Clear(); _destroyQueue.Clear();
			_updateWaits.Clear(); _fixedWaits.Clear(); _endOfFrameWaits.Clear(); _pending.Clear();
			// A fresh context: continuations of earlier runs' awaits, resumed later by pool threads, post to the old one and never run.
			_context.Clear(); _context = new EngineContext(); UseThisThread();
			_deferDepth = 0; InFrame = false; QuitRequested = false;
			Time.ResetClock();
			Triggers.Reset();
			SceneManager.ResetScenes();
			Localization.Settings.LocalizationSettings.ResetState();
			RenderSettings.Reset();
			InputSystem.InputSystem.ResetState();
			FMOD.StandIn.Device.Reset();
			AddressableAssets.Addressables.Reset();
		}

		/// <summary>Registers the code that builds a scene, under the name and the next build index.</summary>
		public static void RegisterScene(string name, Action<Scene> builder) => SceneManager.Register(name, builder);

		/// <summary>While the returned scope is open, Awake/OnEnable wait, as they do while Unity loads a scene or a prefab; disposing it runs them in order.</summary>
		public static IDisposable Loading()
		{
			_deferDepth++;
			return new Scope(() =>
			{
				if (--_deferDepth > 0) return;
				Behaviour[] pending = _pending.ToArray();
				_pending.Clear();
				foreach (Behaviour b in pending) Lifecycle.Activate(b);
			});
		}
		internal static void DeferActivation(Behaviour b) { if (!_pending.Contains(b)) _pending.Add(b); }

		public static void Step(int frames)
		{
			for (int i = 0; i < frames && !QuitRequested; i++) Step();
		}

		/// <summary>Runs frames until the condition holds; false if it still fails after maxFrames.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 10000)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (condition()) return true;
				Step();
			}
			return condition();
		}

		/// <summary>One frame: scene loads, Start, FixedUpdate, Update, coroutines and waits, LateUpdate, OnGUI, end of frame, destruction, then the posted continuations.</summary>
		public static void Step()
		{
			UseThisThread();
			Time.Advance(FrameStep);
			InFrame = true;
			_endOfFramePassed = false;
			try
			{
				DrainContext();
				SceneManager.ProcessPending();
				RunStarts();
				Time.inFixedTimeStep = true;
				Broadcast("FixedUpdate");
				Triggers.Step();
				CompleteWaits(_fixedWaits, w => w.frame < Time.frameCount);
				ResumeCoroutines(c => c.Waiting is WaitForFixedUpdate);
				Time.inFixedTimeStep = false;
				Broadcast("Update");
				CompleteUpdateWaits();
				ResumeCoroutines(c => !(c.Waiting is WaitForFixedUpdate) && !(c.Waiting is WaitForEndOfFrame));
				Broadcast("LateUpdate");
				Broadcast("OnGUI");
				_endOfFramePassed = true;
				ResumeCoroutines(c => c.Waiting is WaitForEndOfFrame);
				CompleteWaits(_endOfFrameWaits, w => w.frame <= Time.frameCount);
				foreach (Object o in _destroyQueue.ToArray()) Object.DestroyNow(o);
				_destroyQueue.Clear();
				DrainContext();
			}
			finally { InFrame = false; }
		}

		private static void DrainContext()
		{
			for (int i = 0; i < 1000 && _context.RunPending(); i++) { }
		}

		/// <summary>Runs the action on the engine's thread, with the posted work of the next frame.</summary>
		public static void PostToMain(Action action) => _context.Post(_ => action(), null);
		/// <summary>PostToMain for work that ends on another thread: it posts to this run's context, so after a Reset the work never runs.</summary>
		internal static Action<Action> RunPoster() { EngineContext c = _context; return a => c.Post(_ => a(), null); }

		internal static void Register(Behaviour b) { if (!_behaviours.Contains(b)) _behaviours.Add(b); }
		internal static void QueueDestroy(Object o) { if (!_destroyQueue.Contains(o)) _destroyQueue.Add(o); }

		private static Behaviour[] Live()
		{
			_behaviours.RemoveAll(b => b._destroyed);
			return _behaviours.ToArray();
		}

		private static void RunStarts()
		{
			for (int pass = 0; pass < 10; pass++)
			{
				Behaviour[] toStart = Live().Where(b => !b.Started && b.isActiveAndEnabled).ToArray();
				if (toStart.Length == 0) return;
				foreach (Behaviour b in toStart)
				{
					if (b.Started || !b.isActiveAndEnabled) continue;
					b.Started = true;
					Lifecycle.Send(b, "Start");
				}
			}
		}

		private static void Broadcast(string message)
		{
			foreach (Behaviour b in Live())
				if (b.Started && b.isActiveAndEnabled) Lifecycle.Send(b, message);
		}

		/// <summary>Sends a message to every live behaviour that declares it (OnApplicationQuit, OnApplicationFocus ...).</summary>
		public static void SendToAll(string message, object arg = null)
		{
			foreach (Behaviour b in Live()) Lifecycle.Send(b, message, arg);
		}

		// --- Awaitable waits ---
		internal static void WaitNextFrame(Awaitable a) => _updateWaits.Add((a, Time.frameCount, float.NegativeInfinity));
		internal static void WaitSeconds(Awaitable a, float seconds) => _updateWaits.Add((a, Time.frameCount, Time.time + seconds));
		internal static void WaitFixedUpdate(Awaitable a) => _fixedWaits.Add((a, Time.frameCount));
		internal static void WaitEndOfFrame(Awaitable a) => _endOfFrameWaits.Add((a, InFrame && !_endOfFramePassed ? Time.frameCount : Time.frameCount + 1));

		private static void CompleteUpdateWaits()
		{
			foreach (var w in _updateWaits.ToArray())
			{
				if (w.frame >= Time.frameCount || w.time > Time.time + 1e-5f) continue;
				_updateWaits.Remove(w);
				w.awaitable.TrySetResult();
			}
		}

		private static void CompleteWaits(List<(Awaitable awaitable, int frame)> list, Func<(Awaitable awaitable, int frame), bool> ready)
		{
			foreach (var w in list.ToArray())
			{
				if (!ready(w)) continue;
				list.Remove(w);
				w.awaitable.TrySetResult();
			}
		}

		// --- coroutines ---
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			var c = new Coroutine(owner, routine);
			_coroutines.Add(c);
			Advance(c);
			return c;
		}

		internal static void StopCoroutine(Coroutine c) { if (c != null) { c.Done = true; _coroutines.Remove(c); } }
		internal static void StopCoroutinesOf(Object owner)
		{
			foreach (Coroutine c in _coroutines.Where(c => ReferenceEquals(c.Owner, owner) || ReferenceEquals(c.Owner?.gameObject, owner)).ToArray()) StopCoroutine(c);
		}

		private static void ResumeCoroutines(Func<Coroutine, bool> phase)
		{
			foreach (Coroutine c in _coroutines.ToArray())
			{
				if (c.Done || !phase(c) || c.ResumeFrame > Time.frameCount) continue;
				if (!c.Owner) { StopCoroutine(c); continue; }
				switch (c.Waiting)
				{
					case WaitForSeconds _ when Time.time + 1e-5f < c.WaitUntilTime: continue;
					case Coroutine other when !other.Done: continue;
					case AsyncOperation op when !op.isDone: continue;
					case Awaitable aw when !aw.IsCompleted: continue;
				}
				Advance(c);
			}
		}

		private static void Advance(Coroutine c)
		{
			while (c.Stack.Count > 0 && !c.Done)
			{
				IEnumerator top = c.Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e, c.Owner); StopCoroutine(c); return; }
				if (!moved) { c.Stack.Pop(); continue; }
				object current = top.Current;
				if (current is IEnumerator nested && !(current is Coroutine)) { c.Stack.Push(nested); continue; }
				c.Waiting = current;
				c.ResumeFrame = current is WaitForEndOfFrame && InFrame && !_endOfFramePassed ? Time.frameCount : Time.frameCount + 1;
				if (current is WaitForSeconds ws) c.WaitUntilTime = Time.time + ws.Seconds;
				return;
			}
			c.Done = true;
			_coroutines.Remove(c);
		}

		private sealed class Scope : IDisposable
		{
			private Action _onDispose;
			public Scope(Action onDispose) { _onDispose = onDispose; }
			public void Dispose() { _onDispose?.Invoke(); _onDispose = null; }
		}

		/// <summary>Unity's main-thread SynchronizationContext: posted work runs on the engine's thread, during Step.</summary>
		private sealed class EngineContext : SynchronizationContext
		{
			private readonly System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)> _queue = new System.Collections.Concurrent.ConcurrentQueue<(SendOrPostCallback, object)>();
			public void Clear() { while (_queue.TryDequeue(out _)) { } }
			public override void Post(SendOrPostCallback d, object state) => _queue.Enqueue((d, state));
			public override void Send(SendOrPostCallback d, object state)
			{
				if (Thread.CurrentThread.ManagedThreadId == MainThreadId) d(state);
				else Post(d, state);
			}

			/// <summary>Runs what was posted until now; false when nothing was waiting.</summary>
			public bool RunPending()
			{
				int count = _queue.Count;
				if (count == 0) return false;
				for (int i = 0; i < count && _queue.TryDequeue(out var work); i++)
				{
					try { work.Item1(work.Item2); }
					catch (Exception e) { Debug.LogException(e); }
				}
				return true;
			}
		}
	}
}
