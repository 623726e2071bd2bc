using System;

/// <summary>
/// The start settings a direct start of the Game scene uses, set in the DebugManager's inspector.
/// </summary>
[Serializable]
public class DebugStartGameSetting : NewGameSettings
{
}
