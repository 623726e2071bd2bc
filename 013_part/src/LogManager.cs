/*
 * Keeps two thread-safe pools of StringBuilders, created with capacity 512 or 1024, that
 * CustomLogger borrows and returns around each message. It also holds one shared colored logger
 * per subsystem, each writing through Unity's default log handler. LoadLoggers and UnLoadLoggers
 * switch logEnabled on or off for every logger they list at once.
 */
using System.Collections.Concurrent;
using System.Text;
using UnityEngine;

public static class LogManager
{
	public const string ColorEnd = "</color>";

	public static ConcurrentQueue<StringBuilder> ShortBuffers = new ();
	public static readonly ConcurrentQueue<StringBuilder> LongBuffers = new ();

	/// <summary>
	/// An empty pool allocates a new builder instead of waiting, so the pool only ever holds as
	/// many builders as were out at the same time.
	/// </summary>
	public static StringBuilder GetShortBuffer => ShortBuffers.TryDequeue(out StringBuilder sb) ? sb : new StringBuilder(512);
	public static void FreeShortBuffer(StringBuilder pSb)
	{
		// Cleared before requeueing so the next borrower starts from an empty builder.
		pSb.Clear();
		ShortBuffers.Enqueue(pSb);
	}

	public static StringBuilder GetLongBuffer => LongBuffers.TryDequeue(out StringBuilder sb) ? sb : new StringBuilder(1024);
	public static void FreeLongBuffer(StringBuilder pSb)
	{
		pSb.Clear();
		LongBuffers.Enqueue(pSb);
	}
	
	/// <summary>
	/// The color values below are compile-time constants, so declaring them after these fields does
	/// not leave any color unset during static initialization.
	/// </summary>
	public static readonly CustomLogger Global = new (Debug.unityLogger.logHandler, GlobalColor);
	public static readonly CustomLogger Error = new (Debug.unityLogger.logHandler, ErrorColor);
	
	// systems 
	public static readonly CustomLogger Input = new (Debug.unityLogger.logHandler, InputColor);
	public static readonly CustomLogger Story = new (Debug.unityLogger.logHandler, StoryColor);
	public static readonly CustomLogger API = new (Debug.unityLogger.logHandler, APIColor);
	public static readonly CustomLogger Gameplay = new (Debug.unityLogger.logHandler, GameplayColor);
	public static readonly CustomLogger Player = new (Debug.unityLogger.logHandler, PlayerColor);
	public static readonly CustomLogger AI = new (Debug.unityLogger.logHandler, AIColor);
	public static readonly CustomLogger Audio = new (Debug.unityLogger.logHandler, AudioColor);
	
	// colors
	private const string GlobalColor = "white"; 
	private const string ErrorColor = "red"; 
	private const string InputColor = "orange"; 
	private const string StoryColor = "grey"; 
	private const string APIColor = "#20c1ae"; 
	private const string GameplayColor = "yellow"; 
	private const string PlayerColor = "green";
	private const string AIColor = "brown";
	private const string AudioColor = "black";

	public static void LoadLoggers()
	{
		// logEnabled is Unity Logger's on/off switch; while it is false, that logger's calls
		// produce no output.
		Global.logEnabled = true;
		Error.logEnabled = true;
		
		Input.logEnabled = true;
		Story.logEnabled = true;
		API.logEnabled = true;
		Gameplay.logEnabled = true;
		Player.logEnabled = true;
		AI.logEnabled = true;
	}

	public static void UnLoadLoggers()
	{
		Global.logEnabled = false;
		Error.logEnabled = false;
		
		Input.logEnabled = false;
		Story.logEnabled = false;
		API.logEnabled = false;
		Gameplay.logEnabled = false;
		Player.logEnabled = false;
		AI.logEnabled = false;
	}
}
