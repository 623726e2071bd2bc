// Stand-in for Facepunch.Steamworks' SteamClient (Steam is not available here): a plain sign-in service
// whose session, and the achievements unlocked in it, live in memory until Shutdown.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public enum FriendState { Offline, Online }

	public static class SteamClient
	{
		internal static readonly HashSet<string> Unlocked = new HashSet<string>();

		public static bool IsValid { get; private set; }
		public static string Name => IsValid ? Environment.UserName : null;
		public static FriendState State => IsValid ? FriendState.Online : FriendState.Offline;

		/// <summary>Signs in for the given app; 0 names no app, so the sign-in is refused.</summary>
		public static void Init(uint appid)
		{
			if (appid == 0) throw new Exception("Steam: no app id given (0), the client can't start");
			IsValid = true;
		}

		/// <summary>Ends the session; what it held is forgotten.</summary>
		public static void Shutdown()
		{
			IsValid = false;
			Unlocked.Clear();
		}
	}
}
