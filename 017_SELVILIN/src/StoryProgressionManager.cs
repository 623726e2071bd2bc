/*
 * Tracks the current story point (chapter and scene) and drives the story forward. Changing
 * chapter or scene runs abstract start hooks that subclasses supply, then moves NPCs to their
 * start locations. Talking to a character builds an Ink divert name from a pattern set per story
 * point and hands it to the StoryManager. The divert and start-location tables are filled in the
 * inspector.
 */
using SELVILIN.Extensions;
using SELVILIN.Story;
using System;
using System.Threading.Tasks;
using UnityEngine;

public abstract class StoryProgressionManager<S> : MonoBehaviour where S : SpaceLocation
{
    [Serializable]
    public struct CharacterStoryPointLocation<SC> where SC : S
    {
        [field: SerializeField] public StoryPointLocation<S>[] StoryPointsLocation { get; private set; }
        [field: SerializeField] public StoryCharacter.CharacterEnum Character { get; private set; }
        /// <summary>
        /// Returns null when this entry is for another character or has no location for the point;
        /// the first matching story point wins.
        /// </summary>
        public S GetLocation(StoryCharacter.CharacterEnum pCharacter, StoryPoint pPoint)
        {
            if (Character != pCharacter)
            {
                return null;
            }

            for (int x = 0; x < StoryPointsLocation.Length; x++)
            {
                if (StoryPointsLocation[x].StoryPoint == pPoint)
                {
                    return StoryPointsLocation[x].Location;
                }
            }
            return null;
        }
    }

    [Serializable]
    public struct StoryPointLocation<SC> where SC : S
    {
        [field: SerializeField] public StoryPoint StoryPoint { get; private set; }
        [field: SerializeField] public S Location { get; private set; }
    }

    [Serializable]
    public struct StoryPaths
    {
        [field: SerializeField] public StoryPath[] Paths { get; private set; }

        /// <summary>
        /// The first path whose story point equals pStoryPoint supplies the divert; returns null
        /// when none matches.
        /// </summary>
        public readonly string GetDivert(StoryCharacter.CharacterEnum pCharacter, StoryPoint pStoryPoint)
        {
            for (int i = 0; i < Paths.Length; i++)
            {
                if (pStoryPoint == Paths[i].StoryPoint)
                {
                    return Paths[i].GetDivert(pCharacter);
                }
            }
            return null;
        }
    }

    [Serializable]
    public struct StoryPath
    {
        [field: SerializeField] public StoryPoint StoryPoint { get; private set; }
        [field: SerializeField] public string DivertPatern { get; private set; } //Name Character CAPS sensible

        public readonly string GetDivert(StoryCharacter.CharacterEnum pCharacter)
        {
            // string.Format puts the enum member's name in place of {0}; for example, pattern
            // knot_{0} with member A gives knot_A.
            return string.Format(this.DivertPatern, pCharacter.ToString()); ;
        }
    }

    [Space(10)]
    [Header("GameObject ref")]
    [SerializeField] private StoryPaths _storyPath;

    [SerializeField] protected CharacterStoryPointLocation<S>[] _characterStartSceneLocations;
    [SerializeField] protected StoryManager _storyManager;
    protected StoryPoint _currentStoryPoint;
    StoryScene _lastScene;
    public StoryScene CurrentScene { get => _currentStoryPoint.Scene; }
    public StoryChapter CurrentChapter { get => _currentStoryPoint.Chapter; }

    public StoryPoint CurrentStoryPoint { get => _currentStoryPoint; private set => _currentStoryPoint = value; }
    protected abstract void Ch1Start();
    protected abstract void Ch1Sc1Start();
    protected abstract void Ch1Sc2Start();
    protected abstract void Ch1Sc3Start();

    protected abstract void MoveNPCCharacterInStartSceneLocation();

    public abstract Task StoryDeadEnd();

    private void Awake()
    {
        _lastScene = _currentStoryPoint.Chapter == StoryChapter.CH1 ? StoryScene.EndScene : StoryScene.EndScene;
    }
    public string GetCharacterDivert(StoryCharacter.CharacterEnum pCharacter)
    {
        return _storyPath.GetDivert(pCharacter, _currentStoryPoint);
    }
    public Task TalkTo(StoryCharacter.CharacterEnum pCharacter)
    {
        string divert = GetCharacterDivert(pCharacter);
        // A missing divert is logged, and the call completes without reading anything.
        if (string.IsNullOrEmpty(divert))
        {
            LogManager.Story.LogError("TalkTo", $"Can't find story path for character {pCharacter} in story point {CurrentStoryPoint}");
            return Task.CompletedTask;
        }
        return _storyManager.ReadDiverts(divert);
    }
    public Task NextScene()
    {
        // At the last scene nothing changes. Otherwise the scene that NextValue gives for the
        // current one is entered through ChangeScene.
        if (_currentStoryPoint.Scene != _lastScene)
        {
            return ChangeScene((StoryScene)(int)_currentStoryPoint.Scene.NextValue());
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// When both chapter and scene are unchanged this does nothing, so start hooks are not run
    /// again.
    /// </summary>
    public Task ChangeStoryPoint(StoryPoint pNewPoint)
    {
        // A chapter change starts the new chapter, then its scene.
        if (this._currentStoryPoint.Chapter != pNewPoint.Chapter)
        {
            return this.InitStoryPoint(pNewPoint);
        }
        if (this._currentStoryPoint.Scene != pNewPoint.Scene)
        {
            return this.ChangeScene(pNewPoint.Scene);
        }
        return Task.CompletedTask;
    }
    public async Task InitStoryPoint(StoryPoint pNewPoint)
    {
        // Chapter first, because ChangeScene chooses its hooks by the stored chapter; reversing
        // the order would run scene hooks for the old chapter.
        await this.ChangeChapter(pNewPoint.Chapter);
        await this.ChangeScene(pNewPoint.Scene);        
    }

    public Task ChangeChapter(StoryChapter pNewChapter)
    {
        // The switch runs the start hook of the chapter being entered.
        switch (pNewChapter)
        {
            case StoryChapter.None:
                break;

            case StoryChapter.CH1:

                this.Ch1Start();
                break;
            default:
                LogManager.Error.LogWarning("Chapter " + _currentStoryPoint.ToString() + " not implemented", "You need to code the behaviour in ChangeChapter");
                break;
        }
        // Set after the hook runs, so inside Ch1Start CurrentChapter still reports the previous
        // chapter.
        _currentStoryPoint.Chapter = pNewChapter;
        return Task.CompletedTask;
    }

    public Task ChangeScene(StoryScene pNewScene)
    {
        // Only chapter one has scene hooks, and Intro, EndScene and None run none. For other
        // chapters a warning is logged, but the scene is still stored and NPCs are still moved.
        if (this._currentStoryPoint.Chapter == StoryChapter.CH1)
        {
            switch (pNewScene)
            {
                case StoryScene.Intro:
                    break;
                case StoryScene.EndScene:
                    break;
                case StoryScene.None:
                    break;
                case StoryScene.Sc1:
                    this.Ch1Sc1Start();
                    break;
                case StoryScene.Sc2:
                    this.Ch1Sc2Start();
                    break;
                case StoryScene.Sc3:
                    this.Ch1Sc3Start();
                    break;
                default:
                    break;
            }
        }
        else
        {
            LogManager.Error.LogWarning("Scene on this Chapter not implemented", "You need to code the behaviour in ChangeScene");
        }
        _currentStoryPoint.Scene = pNewScene;
        // Keeps the StoryManager's scene in step with the stored point.
        this._storyManager.CurrentScene = pNewScene;
        // Runs after the scene is stored, because NPC start locations are looked up by the current
        // story point.
        MoveNPCCharacterInStartSceneLocation();
        return Task.CompletedTask;
    }
}
