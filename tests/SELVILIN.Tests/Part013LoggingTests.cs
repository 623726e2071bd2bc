/*
 * Checks LogManager's category loggers: each wraps its messages in its own colour tag, a freed
 * pooled StringBuilder comes back empty, and unloaded loggers write nothing until they are loaded
 * again.
 */
using UnityEngine;
using Xunit;

namespace SELVILIN.Tests
{
	public class Part013LoggingTests : EngineTest
	{
		[Fact]
		public void CategoryLoggersColourTheirMessages()
		{
			LogManager.Gameplay.Log("door opened");
			LogManager.Error.LogError("Save", "disk full");

			Assert.Equal((LogType.Log, "<color=yellow>door opened</color>"), Logs[0]);
			// LogError takes a context and a message. The context appears before the colour tag
			// and again inside it.
			Assert.Equal((LogType.Error, "Save: <color=red>Save: disk full</color>"), Logs[1]);
		}

		[Fact]
		public void PooledBuilderComesBackCleared()
		{
			var sb = LogManager.GetShortBuffer;
			sb.Append("left over");
			LogManager.FreeShortBuffer(sb);

			LogManager.Story.Log("next");

			Assert.Equal("<color=grey>next</color>", Logs[0].text);
			Assert.Equal(0, LogManager.GetShortBuffer.Length);
		}

		[Fact]
		public void UnloadedLoggersStaySilent()
		{
			LogManager.UnLoadLoggers();
			LogManager.Player.Log("hidden");
			LogManager.LoadLoggers();
			LogManager.Player.Log("shown");

			Assert.Single(Logs);
			Assert.Equal("<color=green>shown</color>", Logs[0].text);
		}
	}
}
