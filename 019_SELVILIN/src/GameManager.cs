using System;
using System.Threading.Tasks;
using SELVILIN.Extensions;
using SELVILIN.GGJ;
using SELVILIN.OWH;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a game in the Game scene: SC1_CHA1 sets the chapter up from StartSettings (the cast, the
/// story, the level, the events and the canvas) and ends in INVESTIGATION; START plays the
/// opening and the story's first divert; GAMEPLAY does both at once. It also answers the canvas
/// and the events: scene changes, talks, travels, the ending and the way back to the menu.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// How the game ended: the choice scene the story was in when it finished.
    /// </summary>
    public enum EndState
    {
        None,
        ReefPlant,
        ReefPlank
    }

    public static GameManager Instance { get; private set; }

    [Header("Scene refs")]
    [SerializeField] private GameCanvas _gameCanvas;
    [SerializeField] private CharacterManager _characterManager;
    [SerializeField] private StoryManager _storyManager;
    [SerializeField] private GGJProgressionManager _progressionManager;
    [SerializeField] private GGJEventManager _eventManager;
    [SerializeField] private GGJLevel _level;

    [Header("Chapter")]
    [SerializeField] private NewGameSettings _startSettings = new NewGameSettings();
    [SerializeField] private StoryCharacter.CharacterEnum[] _npcs;
    [SerializeField] private StoryScene _startScene = StoryScene.Sc1;
    [SerializeField] private string _startDivert = "Prologue";
    [SerializeField] private string _mainMenuScene = "MainMenu";

    private float _startTime;

    public GameState State { get; private set; }

    /// <summary>
    /// Read when the chapter is set up; the inspector's value serves when nobody sets it.
    /// </summary>
    public NewGameSettings StartSettings { get => _startSettings; set => _startSettings = value; }

    public InvestigationLevel Level => _level;

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    /// <summary>
    /// Completes once the state's work is done: after SC1_CHA1 the game is set up and waits in
    /// INVESTIGATION; after START the story has begun.
    /// </summary>
    public async Task SetGameState(GameState pState)
    {
        State = pState;
        switch (pState)
        {
            case GameState.SC1_CHA1:
                await SetUpChapter();
                State = GameState.INVESTIGATION;
                break;
            case GameState.START:
                await StartPlay();
                State = GameState.INVESTIGATION;
                break;
            case GameState.GAMEPLAY:
                await SetGameState(GameState.SC1_CHA1);
                await SetGameState(GameState.START);
                break;
        }
    }

    private async Task SetUpChapter()
    {
        await _characterManager.InitChoosedCharacter(StartSettings.Character, _npcs);
        _characterManager.LoadCharacters();
        OWHPlayerCharacter lPlayer = _characterManager.Player;
        OWHAICharacter[] lNpcs = _characterManager.NPC;
        // The cast's voices: their global banks and the chapter's lines in the selected language.
        AudioManager.Instance.LoadCharacter(Array.ConvertAll(lNpcs, x => x.CharEnum.ToString()), lPlayer.CharEnum.ToString());

        await _storyManager.InitStory(lPlayer, lNpcs, StartSettings.Chapter, _startScene);
        _level.Init();
        _eventManager.Init(_characterManager);
        await _progressionManager.InitStoryPoint(new StoryPoint(StartSettings.Chapter, _startScene));
        _gameCanvas.Init();
        _gameCanvas.StartGame(lPlayer, lNpcs);
    }

    /// <summary>
    /// The story is started, not awaited: it goes on while the player plays.
    /// </summary>
    private async Task StartPlay()
    {
        if (StartSettings.PlayStartTransition)
        {
            await _gameCanvas.PlayNewGameStartTransition();
            await _gameCanvas.TransitionFadeOut();
        }
        if (StartSettings.DisplayHUD)
            _gameCanvas.DisplayHUD();
        _startTime = Time.time;
        await _characterManager.Player.SetMode(OWHPlayerCharacter.PlayerMode.Investigation);
        _ = _storyManager.ReadDiverts(_startDivert);
    }

    public Task ChangeScene(StoryScene pScene)
    {
        return _progressionManager.ChangeScene(pScene);
    }

    public Task TalkTo(OWHAICharacter pCharacter)
    {
        return _progressionManager.TalkTo(pCharacter.CharEnum);
    }

    /// <summary>
    /// The search button: Examine and back to Investigation.
    /// </summary>
    public void SwitchInspection()
    {
        OWHPlayerCharacter lPlayer = _characterManager.Player;
        _ = lPlayer.SetMode(lPlayer.Mode == OWHPlayerCharacter.PlayerMode.Examine ? OWHPlayerCharacter.PlayerMode.Investigation : OWHPlayerCharacter.PlayerMode.Examine);
    }

    /// <summary>
    /// The player travels there with the ally.
    /// </summary>
    public Task SelectMapLocation(InvestigationSpaceLocation pLocation)
    {
        return _gameCanvas.MapMove(pLocation, new OWHCharacter[] { _characterManager.Player, _characterManager.NPC1 });
    }

    /// <summary>
    /// The ending: the summary of the play, named after the story's last scene.
    /// </summary>
    public Task FinishGame()
    {
        Enum.TryParse(_progressionManager.CurrentScene.ToString(), out EndState lEnd);
        string lTime = TimeSpan.FromSeconds(Time.time - _startTime).FormatTimeSpanLocalized(LocalizationSettings.SelectedLocale);
        return _gameCanvas.FinishGame(lEnd, lTime);
    }

    /// <summary>
    /// Loads the menu scene alone, so the game's scenes are unloaded.
    /// </summary>
    public void ReturnToMainMenu()
    {
        State = GameState.NONE;
        SceneManager.LoadSceneAsync(_mainMenuScene, LoadSceneMode.Single);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
