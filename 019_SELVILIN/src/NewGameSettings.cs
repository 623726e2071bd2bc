using System;
using SELVILIN.Extensions;
using SELVILIN.Story;
using UnityEngine;

/// <summary>
/// How GameManager starts a game: the played character, the chapter, whether the new-game start
/// transition plays and whether the HUD shows from the start.
/// </summary>
[Serializable]
public class NewGameSettings
{
    [field: SerializeField] public StoryCharacter.CharacterEnum Character { get; private set; }
    [field: SerializeField] public StoryChapter Chapter { get; private set; }
    [field: SerializeField] public bool PlayStartTransition { get; private set; }
    [field: SerializeField] public bool DisplayHUD { get; private set; }

    public NewGameSettings()
    {
    }

    public NewGameSettings(StoryCharacter.CharacterEnum pCharacter, StoryChapter pChapter, bool pPlayStartTransition, bool pDisplayHUD)
    {
        Character = pCharacter;
        Chapter = pChapter;
        PlayStartTransition = pPlayStartTransition;
        DisplayHUD = pDisplayHUD;
    }
}
