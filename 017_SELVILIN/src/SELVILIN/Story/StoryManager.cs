/*
 * Drives an Ink dialogue story for one scene and connects it to the dialog window, the character
 * manager and the localization tables. InitStory first loads every compiled story text. It then
 * walks the main file's INCLUDE lines recursively, dropping files tied to NPCs or a player
 * character not in the current cast, and collects one string table per kept file. Next it compiles
 * the main source with those texts as the include resolver, falls back to the precompiled asset if
 * that fails, and binds functions, cast variables and an actor observer. After that, NextText
 * advances the story one line at a time and, when localization keys are on, turns each line key
 * into its localized text.
 */
using Ink.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Localization.Pseudo;
using UnityEngine.Serialization;

#nullable enable
namespace SELVILIN.Story
{
    using SELVILIN.Async;
    using SELVILIN.Localization;
    using SELVILIN.OWH;
    using UnityEngine.Localization;
    using UnityEngine.Localization.Settings;
    using UnityEngine.Localization.Tables;

    public partial class StoryManager : MonoBehaviour
    {
        /// <summary>
        /// Set to the first instance whose Start runs, and cleared in OnDestroy only by that same
        /// instance.
        /// </summary>
        public static StoryManager Instance;
        [SerializeField]
        private TextAsset _storyAsset;
        [SerializeField]
        private BaseDialogWindow _dialogWindow;

        [SerializeField]
        NPCStoryFile[] _nPCFiles;
        [SerializeField]
        string[] _playerFiles;
        [SerializeField]
        private Narrator _narrator;

        /// <summary>
        /// Holds each distinct raw line returned by NextText. It is created in Start only when
        /// SavePath is on, which is also the only case in which NextText touches it.
        /// </summary>
        private HashSet<string> _pathsChoosen = null!;
        [SerializeField]
        private BaseEventManager _eventManager = null!;
        [SerializeField]
        private InvestigationLevel _level = null!;
        [SerializeField]
        private ChangeSceneTransition _sceneTransition = null!;

        [SerializeField]
        private StoryGuidObjectReferences _guidObjectReferences = null!;

        [SerializeField]
        private BaseCharacterManager<OWHPlayerCharacter, OWHAICharacter, OWHCharacter> _characterManager = null!;

        /// <summary>
        /// Holds one table per story file kept by ReadStoryAsset, in the order the files were read.
        /// Localize searches them in that order and stops at the first hit.
        /// </summary>
        private List<UnityEngine.Localization.Tables.StringTable> _storyTables = null!;
        /// <summary>
        /// Stays null when the selected locale is not a PseudoLocale, because of the as-cast in
        /// ChooseStoryFile.
        /// </summary>
        private PseudoLocale _pseudoLocale = null!;

        [SerializeField]
        private SELVILIN.RPG.RPGRollDisplayer _testRollDiplayer = null!;
        /// <summary>
        /// Filled at the end of InitStory. Index 0 is the player and indices 1 and up are the NPC
        /// array in order, so three NPCs give a length of four.
        /// </summary>
        private OWHCharacter[] _characterReference = null!;

        [SerializeField]
        private TutorialManager _tutorialManager = null!;

        [SerializeField]
        private Story3DProgressionManager<CharacterManager, OWHPlayerCharacter, OWHAICharacter, OWHCharacter, InvestigationSpaceLocation> _storyProgressionManager = null!;

        [SerializeField]
        private CharactersRelationByLocale[] _tvDistinctions = null!;

        [field: SerializeField]
        public bool SavePath { get; private set; }

        public OWHPlayerCharacter PlayerCharacter { get; private set; }


        private Ink.Runtime.Story? _inkStory = null;

        /// <summary>
        /// Each read calls Continue, so it advances the story by one line, and reading it twice
        /// skips a line. The raw line is recorded before localization, so first-read tracking
        /// compares ink output, not translated strings.
        /// </summary>
        public string NextText
        {
            get
            {
                var lRevisedNextResult = _inkStory.Continue();
                // HashSet.Add returns false for a line already seen, so the flag is true only the
                // first time that exact line text comes back.
                if (SavePath)
                    IsFirstTimeRead = _pathsChoosen.Add(lRevisedNextResult);
                if (!_useLocalizationKey)
                    return lRevisedNextResult;
                else
                {
                    // This can be null when the line is empty after newlines are removed or has no
                    // table entry; the stop marker is returned as is.
                    var lDialog = Localize(lRevisedNextResult);
                    return lDialog;
                }
            }
        }

        public StringTableEntry CurrentEntry { get; private set; }

        [field: SerializeField]
        public bool AutoContinue { get; private set; }

        /// <summary>
        /// True when the current ink container has been visited exactly once. InitStory compiles
        /// with countAllVisits so that containers keep a visit count.
        /// </summary>
        public bool IsFirstTimeInCurrentContainer => _inkStory!.state.VisitCountForContainer(_inkStory.state.currentPointer.container) == 1;
        public bool IsReady { get; private set; }

        public bool IsMainFile => _storyAsset.name == MAIN_FILE_NAME;

        private Speaker? _currentSpeaker = null;
        private bool _storyStopped;
        private string _lastLine = null!;
        private sbyte _parallelFlowCount;
        private Func<Task> _tutorialHandler = null!;

        public Speaker? CurrentSpeaker
        {
            get => _currentSpeaker; 
            // Does nothing when the new speaker equals the current one. A null value clears the
            // window's speaker. Otherwise, on the first speaker both the character and the message
            // type are set, later only the parts that changed are set, and then the character
            // manager is told whether the narrator or a character now speaks.
            private set
            {
                if (_currentSpeaker != value)
                {
                    if (value == null)
                        _dialogWindow.SetSpeaker(null);
                    else
                    {
                        // The narrator and the player come from fields, and other characters are
                        // looked up by value. Any other speaker type throws before the current
                        // speaker is replaced.
                        BaseStoryCharacter? lBaseCharacter = value.Type switch
                        {
                            Speaker.SpeakerType.Narrator => _narrator,
                            Speaker.SpeakerType.Player => PlayerCharacter,
                            Speaker.SpeakerType.Character => GetCharacter(value.Value),
                            _ => throw new NotImplementedException()
                        };
                        if (_currentSpeaker == null)
                        {
                            _dialogWindow.SetSpeaker(lBaseCharacter);
                            _dialogWindow.SetSpeakerMessageType(value.Message.Type);
                        }
                        else
                        {
                            if (_currentSpeaker.Type != value.Type || _currentSpeaker.Value != value.Value)
                                _dialogWindow.SetSpeaker(lBaseCharacter);
                            if (_currentSpeaker.Message.Type != value.Message.Type)
                                _dialogWindow.SetSpeakerMessageType(value.Message.Type);
                        }

                        // Only the narrator takes this branch; the player, being an OWHCharacter,
                        // goes through the character branch with the message's receiver details.
                        if (lBaseCharacter is Narrator)
                        {
                            _characterManager!.ChangeSpeakerNarrator();
                        }
                        else
                            _characterManager!.ChangeSpeakerCharacter(lBaseCharacter as OWHCharacter, value.Message.ReceiverType, value.Message.Type, value.Message.Receiver);
                    }
                    // Stored last, so the comparisons above see the previous speaker.
                    _currentSpeaker = value;
                }
            }
        }

        /// <summary>
        /// Chapter and scene live in ink list variables, so the story and this code read and write
        /// the same value.
        /// </summary>
        public SELVILIN.Extensions.StoryChapter CurrentChapter { get => this.GetListVar<SELVILIN.Extensions.StoryChapter>(INK_VAR_CHAPTER); set => this.SetVar<InkList>(INK_VAR_CHAPTER, this.CastToInkList(value)); }
        public SELVILIN.Extensions.StoryScene CurrentScene { get => this.GetListVar<SELVILIN.Extensions.StoryScene>(INK_VAR_SCENE); set => this.SetVar<InkList>(INK_VAR_SCENE, this.CastToInkList(value)); }

        /// <summary>
        /// A duplicate destroys its own game object and returns before any setup. IsReady becomes
        /// true only after the localization manager exists and reports ready.
        /// </summary>
        private async void Start()
        {
            if (Instance == null)
                Instance = this;
            else if (Instance != this)
            {
                Destroy(this.gameObject);
                return;
            }

            if(SavePath)
                _pathsChoosen = new HashSet<string>();

            await AsyncUtility.WaitUntil(() =>
            {
                bool lReady = LocalizationManager.Instance != null && LocalizationManager.Instance.IsReady;
                return lReady;
            });
            IsReady = true;
        }



        /// <summary>
        /// Only the registered instance unbinds from the ink story and clears Instance; a destroyed
        /// duplicate leaves both alone.
        /// </summary>
        void OnDestroy()
        {
            if (Instance == this)
            {
                if (_inkStory != null)
                    UnbindVarsAndExternalFunctions();
                Instance = null;
            }
        }

        
        /// <summary>
        /// Decides whether one INCLUDE path is added to lFileToRead. The first NPC pattern that
        /// matches decides: with a DependentNPCIndex, the named character must be in that NPC slot,
        /// otherwise in any slot. Only a path that passes is then tested against player patterns,
        /// where the first match must name the player's character. Names that do not parse to a
        /// character keep the file.
        /// </summary>
        private void CheckFileInclude(string pIncludedPath, List<string> lFileToRead, OWHPlayerCharacter pPlayer, OWHAICharacter[] pNpcs)
        {
            bool lInclude = true;
            // The {0} here is replaced by a pattern whose own {0} becomes the capture group. With
            // a pattern Npc_{0}, the regex is .*\\Npc_(.*)[.]ink, and a path ending in
            // \Npc_Guard.ink captures Guard. A backslash must come before the file name.
            string lRegex = @".*\\{0}[.]ink";

            for (int i = 0; i < _nPCFiles.Length; i++)
            {
                var lMatch = Regex.Match(pIncludedPath, string.Format(lRegex, string.Format(_nPCFiles[i].NamePattern, "(.*)")));
                if (lMatch.Success)
                {
                    if (StoryCharacter.CharacterEnum.TryParse(lMatch.Groups[1].Value, out StoryCharacter.CharacterEnum lCharacter))
                    {
                        // A DependentNPCIndex of -1 lets any NPC slot hold the character. Any
                        // other value indexes pNpcs directly, so it must lie inside the array.
                        if (!(_nPCFiles[i].DependentNPCIndex != -1 ? pNpcs[_nPCFiles[i].DependentNPCIndex].CharEnum == lCharacter : pNpcs.Any(x => x.CharEnum == lCharacter)))
                            lInclude = false;
                    }
                    else if (!lMatch.Groups[1].Value.Contains("PC"))
                        Debug.LogWarning("Can't find the npc depending of the given folder name " + lMatch.Groups[1].Value + ". File will be included in build for avoid error");
                    // Stop at the first matching NPC pattern, whether or not the captured name
                    // parsed.
                    break;
                }
            }

            if (lInclude)
            {
                for (int i = 0; i < _playerFiles.Length; i++)
                {
                    var lMatch = Regex.Match(pIncludedPath, string.Format(lRegex, string.Format(_playerFiles[i], "(.*)")));
                    if (lMatch.Success)
                    {
                        if (StoryCharacter.CharacterEnum.TryParse(lMatch.Groups[1].Value, out StoryCharacter.CharacterEnum lCharacter))
                        {
                            // A matching player pattern that names the current player keeps the
                            // file; one that names another character drops it.
                            if (pPlayer.CharEnum == lCharacter)
                                break;
                            else
                                lInclude = false;
                        }
                        else Debug.LogWarning("Can't find the player depending of the given folder name " + lMatch.Groups[1].Value + ". File will be included in build for avoid error");
                        break;
                    }
                }
            }

            // The path is turned into the key used by the loaded story texts before it is queued
            // for reading.
            if (lInclude)
                lFileToRead.Add(TextAssetFileHandler.ResolveInkFileName(pIncludedPath));
        }

        /// <summary>
        /// Walks depth-first from one file through its INCLUDE lines. Each file's table is added
        /// before its included files are read, so the tables end up in preorder. A name not found
        /// in pStoryAssets is logged and skipped, and the caller's loop goes on with the next file.
        /// </summary>
        void ReadStoryAsset(Dictionary<string, string> pStoryAssets, string pStoryAssetNameToRead, StringBuilder pReportStringBuilder, OWHPlayerCharacter pPlayer, OWHAICharacter[] pNpcs)
        {
            if (!pStoryAssets.ContainsKey(pStoryAssetNameToRead))
            {
                Debug.LogError("No file " + pStoryAssetNameToRead + " found in Story assets. Did you forget to add the file to the adressable group with a story tag?");

                return;
            }
            var lIncludedPath = InkUtility.ExtractIncludedPath(pStoryAssets[pStoryAssetNameToRead].Split('\n'));
            var lFileToRead = new List<string>();

            pReportStringBuilder.Append("\nRead story asset " + pStoryAssetNameToRead + "." + (lIncludedPath.Count != 0 ? $"{lIncludedPath.Count} included Path" : ""));

            if (_useLocalizationKey)
            {
                // Tables are looked up under the same name as the story file; a table that cannot
                // be found only adds a warning to the report.
                var lTable = LocalizationSettings.StringDatabase.GetTable(pStoryAssetNameToRead);
                if (lTable != null)
                    _storyTables.Add(lTable);
                else
                    pReportStringBuilder.Append("\n<color=\"red\">Warning: no table found! Can't load the localization table " + pStoryAssetNameToRead + "</color>");
            }
            for (int i = 0; i < lIncludedPath.Count; i++)
                CheckFileInclude(lIncludedPath[i], lFileToRead, pPlayer, pNpcs);
            if (lFileToRead.Count > 0)
                pReportStringBuilder.Append($"\nRead included Path filtered {lFileToRead.Count}");

            for (int i = 0; i < lFileToRead.Count; i++)
                ReadStoryAsset(pStoryAssets, lFileToRead[i], pReportStringBuilder, pPlayer, pNpcs);
        }

        /// <summary>
        /// Loads all story texts and resets the table list and pseudo locale when localization keys
        /// are used. It then walks from the main asset name and logs the collected report as one
        /// message. The returned handler carries the texts and is passed to the compiler as its
        /// file handler.
        /// </summary>
        private async Task<TextAssetFileHandler> ChooseStoryFile(OWHPlayerCharacter pPlayer, OWHAICharacter[] pNpcs)
        {
            StringBuilder lReportStringBuilder = new StringBuilder();
            lReportStringBuilder.Append("Choose story file:");

            var lStoryAsset = new TextAssetFileHandler();
            await lStoryAsset.Load();

            if (_useLocalizationKey)
            {
                _storyTables = new List<UnityEngine.Localization.Tables.StringTable>();
                _pseudoLocale = LocalizationSettings.SelectedLocale as PseudoLocale;
            }
            ReadStoryAsset(lStoryAsset.CompiledContent, _storyAsset.name, lReportStringBuilder, pPlayer, pNpcs);

            LogManager.Story.Log(lReportStringBuilder.ToString());
            return lStoryAsset;
        }

        /// <summary>
        /// Creates the ink story, so it has to complete before NextText or the ink variables are
        /// used. pNpcs[0] is treated as the ally and the rest as NPCs, so the array needs at least
        /// one element.
        /// </summary>
        public async Task InitStory(OWHPlayerCharacter pPlayer, OWHAICharacter[] pNpcs, SELVILIN.Extensions.StoryChapter pChapter, SELVILIN.Extensions.StoryScene pScene)
        {
            var lStoryAsset = await ChooseStoryFile(pPlayer, pNpcs);

            LogManager.Story.Log("Recompile story");
            // The main file's source is compiled with the handler resolving INCLUDE lines from the
            // loaded texts. countAllVisits lets IsFirstTimeInCurrentContainer read visit counts.
            var lCompiler = new Ink.Compiler(lStoryAsset.CompiledContent[_storyAsset.name], new Ink.Compiler.Options() { countAllVisits = true, fileHandler = lStoryAsset });
            try
            {
                _inkStory = lCompiler.Compile();
                LogManager.Story.Log("Recompile story Done!");
            }
            catch (Exception e)
            {
                try
                {
                    // Fallback to the precompiled asset; the bindings below are made for it too.
                    _inkStory = new Ink.Runtime.Story(_storyAsset.text);
                    LogManager.Story.LogWarning("Compilation failed use StoryTextAsset", e);
                }
                catch
                {
                    // Returns with no bindings made, so the ink story keeps its earlier value.
                    LogManager.Story.LogError("Can't create Story", e);
                    return;
                }
            }
            LogManager.Story.Log("Bind functions");
            BindExternalsFunctions();

            LogManager.Story.Log("Bind variables");
            this.SetVar<InkList>(INK_VAR_PLAYER, this.CastToInkList(pPlayer.CharEnum));
            LogManager.Story.Log("Player binded");
            // The first NPC is the ally, and it is introduced to the player right after.
            this.SetVar<InkList>(INK_VAR_ALLY, this.CastToInkList(pNpcs[0].CharEnum));
            LogManager.Story.Log("Ally binded");

            pNpcs[0].IntroduceMe(pPlayer);

            // The remaining NPCs are shifted down by one, so NPCs A, B and C give an NPC list of B
            // and C. With only the ally, the list is empty and the ink variable is left untouched.
            var lNPCs = new StoryCharacter.CharacterEnum[pNpcs.Length - 1];
            for (int i = 1; i < pNpcs.Length; i++)
                lNPCs[i - 1] = pNpcs[i].CharEnum;
            if(lNPCs.Length > 0)
                this.SetVar<InkList>(INK_VAR_NPC, this.CastToInkList((IList<StoryCharacter.CharacterEnum>)lNPCs));
            LogManager.Story.Log("Npcs binded");
            // From here on, each change to the ink actor variable refreshes the actor and its
            // localization through UpdateActor.
            this.ObserveVariable<InkList>(INK_VAR_ACTOR, UpdateActor);
            LogManager.Story.Log("Actor binded");
            CurrentChapter = pChapter;
            CurrentScene = pScene;
            // Other chapters are only logged, and setup continues.
            if (pChapter != SELVILIN.Extensions.StoryChapter.CHAPITRE1)
                LogManager.Story.LogError($"Chapter", $"{pChapter} not implemented");

            LogManager.Story.Log("Bind Localization");
            UnityEngine.Localization.Settings.LocalizationSettings.StringDatabase.SmartFormatter.GetSourceExtension<UnityEngine.Localization.SmartFormat.Extensions.PersistentVariablesSource>();
            // UpdateScope holds back persistent-variable change notifications until it is
            // disposed, so strings refresh once with all names set. NPC keys count from 1, so
            // pNpcs[1] becomes NPC1.
            using (UnityEngine.Localization.SmartFormat.Extensions.PersistentVariablesSource.UpdateScope())
            {
                LocalizationManager.UpdateCharacterLocalization("Player", pPlayer.Name, pPlayer.Male ? SELVILIN.Extensions.Gender.Male : SELVILIN.Extensions.Gender.Female);
                LocalizationManager.UpdateCharacterLocalization("Ally", pNpcs[0].Name, pNpcs[0].Male ? SELVILIN.Extensions.Gender.Male : SELVILIN.Extensions.Gender.Female);
                for (int i = 1; i < pNpcs.Length; i++)
                    LocalizationManager.UpdateCharacterLocalization($"NPC{i}", pNpcs[i].Name, pNpcs[i].Male ? SELVILIN.Extensions.Gender.Male : SELVILIN.Extensions.Gender.Female);
            }

            PlayerCharacter = pPlayer;
            _characterReference = new OWHCharacter[pNpcs.Length + 1];
            _characterReference[0] = PlayerCharacter;
            for (int i = 0; i < pNpcs.Length; i++)
                _characterReference[i + 1] = pNpcs[i];
            LogManager.Story.Log("Story Is loaded");
        }

        /// <summary>
        /// Uses only the list's lowest item, so a list of several characters updates the Suspect
        /// name and gender from just one of them. The item name must match a character enum name,
        /// or Enum.Parse throws.
        /// </summary>
        void UpdateSuspect(string pVarName, object pValue)
        {
            InkList lNewInkList = pValue as InkList;
            var lCharacter = _characterManager.GetCharacter(Enum.Parse<StoryCharacter.CharacterEnum>(lNewInkList.minItem.Key.itemName));
            LogManager.Story.Log($"{pVarName} Change to {lCharacter.Name}");
            LocalizationManager.UpdateCharacterLocalization("Suspect", lCharacter.Name, lCharacter.Male ? SELVILIN.Extensions.Gender.Male : SELVILIN.Extensions.Gender.Female);
        }

        /// <summary>
        /// Turns every item in the list into a character, with duplicates collapsing in the set.
        /// The actor gets the set together with the list's text form. The actor's name, gender and
        /// count then drive the actor localization.
        /// </summary>
        void UpdateActor(string pVarName, object pValue)
        {
            InkList lNewInkList = pValue as InkList;
            LogManager.Story.Log($"{pVarName} Change to {lNewInkList}");
            HashSet<StoryCharacter> lCharacters = new HashSet<StoryCharacter>();
            foreach (var lCharacter in lNewInkList.Keys)
            {
                lCharacters.Add(_characterManager.GetCharacter(Enum.Parse<StoryCharacter.CharacterEnum>(lCharacter.itemName)));
            }
            _actor.SetCharacters(lCharacters, $"{lNewInkList}");
            LocalizationManager.UpdateActorLocalization(_actor.Name, _actor.Gender, _actor.Count);
            LogManager.Story.Log($"Actor Updated");
        }

        void UpdateCredibility(string pVarName, object pValue)
        {
            // The ink variable is expected to be an int; the cast throws for any other type.
            int lNewInkList = (int)pValue;
            LogManager.Story.Log($"{pVarName} Change to {lNewInkList}");
            _characterManager.Player.Credibility = lNewInkList;
        }

        /// <summary>
        /// Turns one ink line key into its text. The stop marker passes through unchanged. Newlines
        /// are removed first, so a line read as a key plus a trailing newline matches its table
        /// key, and a key that ends up empty returns null.
        /// </summary>
        string? Localize(string pKey)
        {
            if (pKey == StaticDialogGraphRef.INK_STORY_STOP)
                return pKey;
            pKey = pKey.Replace("\n", "");

            if (string.IsNullOrEmpty(pKey))
                return null;
            LogManager.Story.Log($"Localize {pKey}");

            // Tables are searched in read order, so when two files share a key, the main file or
            // the earlier include wins. The found entry becomes CurrentEntry before its text is
            // resolved.
            for (int i = 0; i < _storyTables.Count; i++)
            {
                var lEntry = _storyTables[i].GetEntry(pKey);
                if (lEntry != null)
                {
                    CurrentEntry = lEntry;

                    string lValue;
                    try
                    {
                        // No format provider or arguments are passed; a non-null pseudo locale
                        // applies its pseudo-localization to the result.
                        lValue = lEntry!.GetLocalizedString(null, null, _pseudoLocale);
                        if (lValue.Contains('\r'))
                        {
                            Debug.LogWarning("Carriage return in LocalizedString, you should clean the entry " + pKey + "\n Removing it from Localized text for avoid error");
                            lValue = lValue.Replace("\r", "");
                        }
                    }
                    catch (Exception e)
                    {
                        // Any failure while resolving is logged and replaced by a fixed message,
                        // so the caller still gets text.
                        Debug.LogError(e.Message);
                        lValue = "An error occur when get the localized entry! Please contact developer for fix this.";
                    }
                    return lValue;
                }
            }
            // Reached when no table has the key, and NextText then returns null for this line.
            Debug.LogError("No Entry for " + pKey);
            return null;
        }
    }
}
