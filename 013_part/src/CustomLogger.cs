/*
 * Wraps Unity's Logger so each message is enclosed in a rich-text color tag, built in a
 * StringBuilder borrowed from LogManager's pools and handed back once the base logger has the
 * string; LongCustomLogger only switches to the larger-buffer pool.
 */
using System.Text;
using UnityEngine;

public class CustomLogger : Logger
{
	/// <summary>
	/// Built once per logger, so color "red" gives "&lt;color=red&gt;".
	/// </summary>
	private readonly string _colorStart;

	protected virtual StringBuilder GetBuilder => LogManager.GetShortBuffer;
	protected virtual void FreeBuilder(StringBuilder pSb) => LogManager.FreeShortBuffer(pSb);
	
	public CustomLogger(ILogHandler logHandler, string color) : base(logHandler)
	{
		_colorStart = "<color=" + color + ">";
	}
	
	/// <summary>
	/// The caller owns the returned builder and must pass it to FreeBuilder. Tag "AI", message 3
	/// and color "red" yield "&lt;color=red&gt;AI: 3&lt;/color&gt;".
	/// </summary>
	protected StringBuilder FormatTag(string tag, object message)
	{
		StringBuilder sb = GetBuilder;

		sb.Append(_colorStart);
		sb.Append(tag);
		sb.Append(": ");
		sb.Append(message);
		sb.Append(LogManager.ColorEnd);
		
		return sb;
	}
	
	public void Log(object message)
	{
		StringBuilder sb = GetBuilder;
		
		sb.Append(_colorStart);
		sb.Append(message);
		sb.Append(LogManager.ColorEnd);
		
		// ToString runs before FreeBuilder, because FreeBuilder clears the builder.
		base.Log(sb.ToString());
		FreeBuilder(sb);
	}
	
	public new void LogError(string tag, object message)
	{
		StringBuilder sb = FormatTag(tag, message);
		
		base.LogError(tag, sb.ToString());
		FreeBuilder(sb);
	}
	
	public new void LogWarning(string tag, object message)
	{
		StringBuilder sb = FormatTag(tag, message);
		
		base.LogWarning(tag, sb.ToString());
		FreeBuilder(sb);
	}
}

public class LongCustomLogger : CustomLogger
{
	public LongCustomLogger(ILogHandler logHandler, string color) : base(logHandler, color)
	{
	}

	protected override StringBuilder GetBuilder => LogManager.GetLongBuffer;
	protected override void FreeBuilder(StringBuilder pSb) => LogManager.FreeLongBuffer(pSb);
}
