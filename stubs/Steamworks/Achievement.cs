// Stand-in for Facepunch.Steamworks' Achievement (Steam is not available here): an achievement of the
// signed-in session, unlocked in memory.
using System;

namespace Steamworks.Data
{
	public struct Achievement
	{
		public string Identifier { get; }
		public Achievement(string name) { Identifier = name; }

		public bool State => SteamClient.Unlocked.Contains(Identifier);

		/// <summary>Unlocks the achievement; false when no session is running.</summary>
		public bool Trigger()
		{
			if (!SteamClient.IsValid) return false;
			SteamClient.Unlocked.Add(Identifier);
			return true;
		}
	}
}
