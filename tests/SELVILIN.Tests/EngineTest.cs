// Shared start for every test: a fresh stand-in engine on the test's thread, with the log kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace SELVILIN.Tests
{
	public abstract class EngineTest : IDisposable
	{
		protected readonly List<(LogType type, string text)> Logs = new List<(LogType, string)>();
		// The test runner's own context, given back at the end: its later awaits must not post to the engine.
		private readonly System.Threading.SynchronizationContext _runnerContext = System.Threading.SynchronizationContext.Current;

		/// <summary>The run's own player data folder, not the one the player and other runs on this machine share.</summary>
		private static readonly string DataRoot = System.IO.Directory.CreateTempSubdirectory("selvilin-tests-").FullName;

		static EngineTest()
		{
			Environment.SetEnvironmentVariable("SELVILIN_DATA", DataRoot);
		}

		protected EngineTest()
		{
			if (System.IO.Directory.Exists(DataRoot)) System.IO.Directory.Delete(DataRoot, true);
			Debug.WriteToConsole = false;
			Engine.Reset();
			Application.logMessageReceived += Keep;
		}

		/// <summary>Runs frames until the work that waits on other threads (HTTP, files) is done; fails after 30 s of
		/// wall time rather than blocking the engine's thread, which the work needs to finish.</summary>
		protected static bool StepUntil(Func<bool> done)
		{
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (!done() && clock.Elapsed.TotalSeconds < 30) { Engine.Step(); System.Threading.Thread.Sleep(1); }
			return done();
		}

		protected static T Await<T>(System.Threading.Tasks.Task<T> task)
		{
			Xunit.Assert.True(StepUntil(() => task.IsCompleted), "timed out");
			return task.GetAwaiter().GetResult();
		}

		private void Keep(string text, string stack, LogType type) => Logs.Add((type, text));

		public void Dispose()
		{
			Application.logMessageReceived -= Keep;
			Engine.Reset();
			System.Threading.SynchronizationContext.SetSynchronizationContext(_runnerContext);
		}
	}
}
