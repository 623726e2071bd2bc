/*
 * Drives dialog display from an Ink story: lines are pulled one at a time, shown in the dialog
 * window, and followed by choices, a queued divert or a stop. The remaining methods either act at
 * once (skill tests, experience, moral, introductions) or push an async step onto _queuedFuncs.
 * DisplayDialogInternal drains that queue in order before it shows the next line, so scene,
 * animation, sound and event steps land between lines. _storyStopped and _lastLine let
 * ResumeDialog show again the line that arrived while stopped. GetTexts reads a divert in a
 * temporary parallel flow, so text can be fetched without moving the main flow.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Localization;
using SELVILIN.RPG;
using Ink.Runtime;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using static SELVILIN.AI.EmotionalState;
using UnityEngine.Events;
using SELVILIN.OWH;
using static SELVILIN.Story.StaticDialogGraphRef;

namespace SELVILIN.Story
{
    public partial class StoryManager : MonoBehaviour
    {
        /// <summary>
        /// Ink variable names and the main file name; a change here must match the names used in
        /// the Ink script.
        /// </summary>
        public static readonly string INK_VAR_PLAYER = "PC";
        public static readonly string INK_VAR_NPC = "NPC";
        public static readonly string INK_VAR_ACTOR = "Actor";
        public static readonly string MAIN_FILE_NAME = "MAIN";
        public static readonly string INK_VAR_ALLY = "Ally";
        public static readonly string INK_VAR_CREDIBILITY = "Credibility";
        public static readonly string INK_VAR_SUSPECT = "Suspect";
        public static readonly string INK_VAR_CHAPTER = "Chapter";
        public static readonly string INK_VAR_SCENE = "Scene";
        /// <summary>
        /// When true, choice texts from Ink are treated as localization keys and passed through
        /// Localize before display; the check against _pathsChoosen still uses the raw text.
        /// </summary>
        [SerializeField]
        private bool _useLocalizationKey = true;

        /// <summary>
        /// _onStoryFinish is raised by StoryFinish, which EndStory calls.
        /// </summary>
        [Header("Other Parameters")]
        [SerializeField]
        private UnityEvent _onStoryFinish = new UnityEvent();
        /// <summary>
        /// Deferred async steps added by the Queue methods. DisplayDialogInternal awaits them one
        /// by one in FIFO order before showing a line, and GetTexts clears them unless asked to
        /// keep them.
        /// </summary>
        private readonly Queue<Func<Task>> _queuedFuncs = new();

        /// <summary>
        /// Diverts to jump to when the story can neither continue nor offer choices; the dialog
        /// stops only when this queue is empty.
        /// </summary>
        private Queue<string> _nextDiverts = new Queue<string>();
        Actor _actor = new Actor();
        public bool IsFirstTimeRead { get; private set; } = true;

        /// <summary>
        /// Collects every text line a divert produces without moving the main flow. Each call gets
        /// its own flow name from the counter: the first open call uses Flow_1, and a call made
        /// while it is still open uses Flow_2, so the two never share a flow. Lines keep their
        /// order, and multi-line outputs are split on '\n' with empty pieces kept.
        /// </summary>
        public string[] GetTexts(string pDivert, bool pTriggerFunc = false)
        {
            List<string> lTexts = new List<string>();
            _parallelFlowCount++;
            string lFlow = $"Flow_{_parallelFlowCount}";
            _inkStory.SwitchFlow(lFlow);
            _inkStory.ChoosePathString(pDivert);
            _storyStopped = false;
            // Reading stops at an empty line, at the INK_STORY_STOP marker (which is not added),
            // or once Ink can no longer continue after a line.
            for (string lLine = NextText; !string.IsNullOrEmpty(lLine) && lLine != INK_STORY_STOP; lLine = NextText)
            {
                lTexts.AddRange(lLine.Split('\n'));
                if (!_inkStory.canContinue)
                    break;
            }

            // Control goes back to the default flow, not to whichever flow was active before the
            // call. The counter is decremented afterwards so the next call reuses the name.
            _inkStory.SwitchToDefaultFlow();
            _inkStory.RemoveFlow(lFlow);
            _parallelFlowCount--;
            // Steps queued while these lines were read are discarded unless pTriggerFunc is true.
            // In that case they stay queued and run at the next DisplayDialogInternal.
            if (!pTriggerFunc)
                _queuedFuncs.Clear();
            return lTexts.ToArray();
        }

        /// <summary>
        /// Shows the divert's lines above the player instead of in the dialog window.
        /// PlayerCharacter must be a StoryCharacter, or the cast throws InvalidCastException. Steps
        /// queued by those lines are dropped, because GetTexts gets the default pTriggerFunc.
        /// </summary>
        public Task DisplayPlayerTalkBubble(string pDivert)
        {
            return ((StoryCharacter)PlayerCharacter).DisplayDialogBubble(GetTexts(pDivert));
        }

        /// <summary>
        /// Jumps to a divert and shows it in a cleared dialog window; arguments reach Ink only when
        /// useArgs is true. A new DisplayDialog starts only when the window is inactive. If the
        /// window is already showing, this only moves the story and clears the text.
        /// </summary>
        public async Task ReadDiverts(string pDivert, bool useArgs = false, params object[] pArgs)
        {
            SetDivert(pDivert, useArgs, useArgs?pArgs:null);
            _dialogWindow.Clear();
            if (!_dialogWindow.gameObject.activeSelf)
                await DisplayDialog();
        }

        /// <summary>
        /// Moves the main flow to pDivert with a reset call stack, so pending tunnel or function
        /// returns are dropped. It also clears _storyStopped so the next DisplayDialogInternal
        /// shows text again.
        /// </summary>
        public void SetDivert(string pDivert, bool useArgs = false, params object[] pArgs)
        {
            global::LogManager.Story.Log("Set Divert " + pDivert);
            _inkStory.ChoosePathString(pDivert, resetCallstack: true, useArgs?pArgs:null );
            _storyStopped = false;
        }

        /// <summary>
        /// Builds one DialogChoice per current Ink choice and keeps Ink's index. The flag is true
        /// only when SavePath is on and the raw choice text is in _pathsChoosen, so with
        /// localization on the lookup still uses the key, not the translation.
        /// </summary>
        DialogChoice[] ReadChoice()
        {
            DialogChoice[] lChoices = new DialogChoice[_inkStory.currentChoices.Count];
            for (int i = 0; i < _inkStory.currentChoices.Count; i++)
            {
                lChoices[i] = new DialogChoice(_useLocalizationKey ? Localize(_inkStory.currentChoices[i].text) : _inkStory.currentChoices[i].text, 
                    SavePath && _pathsChoosen.Contains(_inkStory.currentChoices[i].text), i);
            }
            return lChoices;
        }

        /// <summary>
        /// Debug helper that logs the story position and previews the next output: the next line if
        /// the story can continue, otherwise the line after each choice. Only the pointer is put
        /// back after each choice and at the end; other state changed by reading stays changed.
        /// </summary>
        void ExploreStory()
        {
            Debug.Log($"Explore story continue: {_inkStory.canContinue} choice count: {_inkStory.currentChoices.Count}");
            Pointer lPointer = _inkStory.state.currentPointer;
            Debug.Log(lPointer.container.name + " index " + lPointer.index);
            if (_inkStory.canContinue)
                Debug.Log(NextText);
            else
            {
                Pointer lCurrentPointer = _inkStory.state.currentPointer;
                for (int i = 0; i < _inkStory.currentChoices.Count; i++)
                {
                    _inkStory.ChooseChoiceIndex(i);
                    Debug.Log(NextText);
                    _inkStory.state.currentPointer = lCurrentPointer;
                }
            }
            _inkStory.state.currentPointer = lPointer;
            Debug.Log(_inkStory.state.currentPointer.container.name + " index " + _inkStory.state.currentPointer.index);
        }

        void StoryFinish()
        {
            _onStoryFinish.Invoke();
        }

        /// <summary>
        /// Shows one line and decides what follows it. Queued steps run first, so a step queued by
        /// the Ink line now being shown takes effect before that text appears.
        /// </summary>
        async Task DisplayDialogInternal(string pNextLine)
        {
            global::LogManager.Story.Log(pNextLine == INK_STORY_STOP ? "Ask for Story Stop" : ("DisplayDialogInternal: " + pNextLine));
            while (_queuedFuncs.Count > 0)
            {
                try
                {
                    // Each step is dequeued before it is invoked, so a step that throws is logged
                    // and not retried, and the remaining steps still run. Steps queued during the
                    // drain also run in this loop.
                    await _queuedFuncs.Dequeue()();
                }
                catch (Exception e)
                {
                    global::LogManager.Error.LogError("Error on Invoke queuedFuncs", $"{e}: {e.Message}\n{e.StackTrace}");
                }
            }
            // While stopped, the line is held in _lastLine for ResumeDialog; nothing is displayed
            // and no choice or divert is handled.
            if (_storyStopped)
            {
                _lastLine = pNextLine;
                return;
            }
            ReadTags();
            // Text waits until the scene transition object is inactive, so a transition started by
            // a queued step finishes before the line appears.
            await AsyncUtility.WaitWhile(()=> _sceneTransition.gameObject.activeSelf);
            if (!string.IsNullOrEmpty(pNextLine) && pNextLine != INK_STORY_STOP)
            {
                PlayerCharacter.InDialog = true;
                // Empty entries are dropped here, unlike in GetTexts, so a trailing newline adds
                // no empty entry.
                await _dialogWindow.DisplayText(pNextLine.Split('\n', StringSplitOptions.RemoveEmptyEntries));
            }
            else
            {
                // For an empty line or the stop marker, the next line is fetched and handed to a
                // new call, which this call does not await before returning.
                if (_inkStory.canContinue)
                {
                    DisplayDialogInternal(NextText);
                    return;
                }
            }

            // After the text, choices take priority over the end checks. DisplayChoice is awaited,
            // so this call finishes only when the choice step completes.
            if (_inkStory.currentChoices.Count > 0)
            {
                PlayerCharacter.InDialog = true;
                await _dialogWindow.DisplayChoice(ReadChoice());
            }
            else if (!_inkStory.canContinue)
            {
                // With nothing left to read, a queued divert is selected but not shown here. The
                // AutoContinue loop in DisplayDialog, or a later call, picks it up because Ink can
                // continue again.
                if(_nextDiverts.Count>0)
                {
                    SetDivert(_nextDiverts.Dequeue());
                }
                else
                {
                    StoryStop();
                }
            }
        }

        /// <summary>
        /// Entry point for showing dialog, optionally starting from a line already read. With
        /// AutoContinue it keeps reading and showing lines while Ink can continue, using pNextLine
        /// only in the first round. Otherwise it shows one line, or the current choices when no
        /// line is given and Ink cannot continue.
        /// </summary>
        public async Task DisplayDialog(string pNextLine = null)
        {
            if (AutoContinue)
            {
                // If Ink cannot continue at the start, a given pNextLine is not shown at all in
                // this mode.
                while (_inkStory.canContinue)
                {
                    if (string.IsNullOrEmpty(pNextLine))
                        pNextLine = NextText;
                    await DisplayDialogInternal(pNextLine);
                    pNextLine = null;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(pNextLine))
                {
                    if (!_inkStory.canContinue)
                    {
                        // Choices here are shown without awaiting, so DisplayDialog returns before
                        // the player picks.
                        if (_inkStory.currentChoices.Count > 0)
                        {
                            PlayerCharacter.InDialog = true;
                            _dialogWindow.DisplayChoice(ReadChoice());
                        }

                        return;
                    }

                    pNextLine = NextText;
                }

                await DisplayDialogInternal(pNextLine);
            }
        }

        /// <summary>
        /// Clears the stop flag and shows the line held when the story stopped. The returned task
        /// is not awaited, so this returns at once.
        /// </summary>
        public void ResumeDialog()
        {
            _storyStopped = false;
            DisplayDialog(_lastLine);
        }

        void ReadTags()
        {
        }

        /// <summary>
        /// Text animations and auto-continue are exclusive: turning animations on turns
        /// AutoContinue off, and the reverse.
        /// </summary>
        public void SetTextAnimations(bool pIsOn)
        {
            AutoContinue = !pIsOn;
        }
        
        /// <summary>
        /// Linear search by exact name; returns the first match, or -1 when no entry has that name.
        /// </summary>
        public int GetCharacterIndexFromName(string pName)
        {
            for (int i = 0; i < _characterReference.Length; i++)
            {
                if (_characterReference[i].Name == pName)
                    return i;
            }
            return -1;
        }
        
        /// <summary>
        /// True when the selected locale lists a relation from speaker to receiver. Order matters:
        /// a relation with Character1 A and Character2 B matches speaker A and receiver B, not
        /// speaker B and receiver A. Unknown names return false.
        /// </summary>
        public bool GetTVDistinction(string pSpeakerName, string pReceiverName)
        {
            int lSpeakerIndex = GetCharacterIndexFromName(pSpeakerName);
            if (lSpeakerIndex==-1)
                return false;
            int lReceiverIndex = GetCharacterIndexFromName(pReceiverName);
            if (lReceiverIndex==-1)
                return false;
            
            for (int i = 0; i < _tvDistinctions.Length; i++)
            {
                // Only the first entry for the selected locale is searched; the return after its
                // inner loop means later entries for the same locale are never reached.
                if (_tvDistinctions[i].Locale == LocalizationSettings.SelectedLocale)
                {
                    for (int j = 0; j < _tvDistinctions[i].CharacterRelations.Length; j++)
                    {
                        if (_tvDistinctions[i].CharacterRelations[j].Character1 == _characterReference[lSpeakerIndex].CharEnum &&
                            _tvDistinctions[i].CharacterRelations[j].Character2 == _characterReference[lReceiverIndex].CharEnum)
                             return true;
                    }
                    return false;
                }
            }
            return false;
        }

        object GetCharacterName(string lCharacter)
        {
            return GetCharacterFromListValue(lCharacter).Name;
        }

        /// <summary>
        /// Each Queue method defers its action to _queuedFuncs instead of running it, so the action
        /// happens in order with other steps just before the next line is displayed. Exceptions
        /// thrown inside a queued delegate are logged and skipped by DisplayDialogInternal.
        /// </summary>
        void QueueSpeakerNarrator(string lMessageType, string lReceiverType)
        {
            _queuedFuncs.Enqueue(() => SetSpeakerNarrator(lMessageType, lReceiverType));
        }

        void QueueSpeakerNarratorReceiverCharacters(string lMessageType, string lReceiverCharacters)
        {
            _queuedFuncs.Enqueue(() => SetSpeakerNarratorReceiverCharacters(lMessageType, lReceiverCharacters));
        }

        void QueueSpeakerPlayer(string lMessageType, string lReceiverType)
        {
            _queuedFuncs.Enqueue(() => SetSpeakerPlayer(lMessageType, lReceiverType));
        }

        void QueueSpeakerPlayerReceiverCharacters(string lMessageType, string lReceiverCharacters)
        {
            _queuedFuncs.Enqueue(() => SetSpeakerPlayerReceiverCharacters(lMessageType, lReceiverCharacters));
        }

        void QueueSpeaker(string lSpeaker, string lMessageType, string lReceiverType)
        {
            _queuedFuncs.Enqueue(() => SetSpeaker(lSpeaker, lMessageType, lReceiverType));
        }

        void QueueSpeakerReceiverCharacters(string lSpeaker, string lMessageType, string lReceiverCharacters)
        {
            _queuedFuncs.Enqueue(() => SetSpeakerReceiverCharacters(lSpeaker, lMessageType, lReceiverCharacters));
        }

        /// <summary>
        /// Runs immediately, not queued: the character introduces itself to the player, and the
        /// speaker name is refreshed so the window shows the new name at once.
        /// </summary>
        void IntroduceCharacter(string lCharacter)
        {
            GetCharacterFromListValue(lCharacter).IntroduceMe(((StoryCharacter)PlayerCharacter));
            _dialogWindow.UpdateSpeakerName();
        }

        /// <summary>
        /// Raises _onStoryFinish immediately rather than through the queue.
        /// </summary>
        void EndStory()
        {
            StoryFinish();
        }

        /// <summary>
        /// The character lookup happens when the step runs, not when it is queued, so a bad list
        /// value fails at that point and is logged by the drain loop.
        /// </summary>
        void QueueAddCharacterToDialog(string lCharacter)
        {
            _queuedFuncs.Enqueue(()=>_characterManager.AddCharacterToDialog(GetCharacterFromListValue(lCharacter)));
        }

        void QueueRemoveCharacterFromDialog(string lCharacter)
        {
            _queuedFuncs.Enqueue(()=>_characterManager.RemoveCharacterToDialog(GetCharacterFromListValue(lCharacter)));
        }

        void QueueSetAnimationTrigger(string lCharacter, string lAnimationParameter)
        {
            // Animator changes are synchronous, so the delegate returns a completed task to fit
            // the queue's Func<Task> shape.
            _queuedFuncs.Enqueue(() =>
            {
                GetCharacterFromListValue(lCharacter).SetAnimationParameter(lAnimationParameter);
                return Task.CompletedTask;
            });
        }

        void QueueSetAnimationBool(string lCharacter, string lAnimationParameter, bool pValue)
        {
            _queuedFuncs.Enqueue(() =>
            {
                GetCharacterFromListValue(lCharacter).SetAnimationParameter(lAnimationParameter, pValue);
                return Task.CompletedTask;
            });
        }

        void QueueSetAnimationInt(string lCharacter, string lAnimationParameter, int pValue)
        {
            _queuedFuncs.Enqueue(() =>
            {
                GetCharacterFromListValue(lCharacter).SetAnimationParameter(lAnimationParameter, pValue);
                return Task.CompletedTask;
            });
        }

        void QueueSetAnimationFloat(string lCharacter, string lAnimationParameter, float pValue)
        {
            _queuedFuncs.Enqueue(() =>
            {
                GetCharacterFromListValue(lCharacter).SetAnimationParameter(lAnimationParameter, pValue);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// The clock is set only when the step runs, just before the next line is displayed.
        /// </summary>
        void QueueSetTime(int lHours, int lMinutes)
        {
            _queuedFuncs.Enqueue(() =>
            {
                TimeManager.Instance.SetTime(lHours, lMinutes);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// The event's task is awaited by the drain loop, so the next line waits until the event
        /// finishes.
        /// </summary>
        void QueueInvokeEvent(string pEventName)
        {
            _queuedFuncs.Enqueue(() =>_eventManager.InvokeEventReflexivityAsync(pEventName));
        }

        void QueueInvokeEventWithArg(string pEventName, string pArg)
        {
            _queuedFuncs.Enqueue(() =>_eventManager.InvokeEventReflexivityAsync(pEventName, pArg));
        }

        void QueueInvokeEventWithArgs(string pEventName, string pArg1, string pArg2)
        {
            _queuedFuncs.Enqueue(() =>_eventManager.InvokeEventReflexivityAsync(pEventName, pArg1, pArg2));
        }

        /// <summary>
        /// The sound name is parsed when the step runs. An unknown name makes Enum.Parse throw
        /// ArgumentException, which the drain loop logs before it continues.
        /// </summary>
        void QueuePlaySFX(string pSFXSound)
        {
            _queuedFuncs.Enqueue(() =>
            {
                AudioManager.Instance.PlaySFX(Enum.Parse<AudioManager.SFXSound>(pSFXSound), null);
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Both the location and the character are looked up only when the step runs.
        /// </summary>
        void QueueCharacterEnterLocation(string pCharacter, string pLocationName)
        {
            _queuedFuncs.Enqueue(() =>
            {
                _level.GetLocation(pLocationName).CharacterEnter(GetCharacterFromListValue(pCharacter));
                return Task.CompletedTask;
            });
        }

        /// <summary>
        /// Awaited like the other steps. DisplayDialogInternal also waits for the transition object
        /// to go inactive before it shows text.
        /// </summary>
        void QueueTransition(string pDisplayedText)
        {
            _queuedFuncs.Enqueue(() => SetTransition(pDisplayedText));
        }

        /// <summary>
        /// Holds the drain loop, and so the next line, until the character's animator reports idle.
        /// </summary>
        void QueueWaitAnimatorIdle(string pCharacter)
        {
            _queuedFuncs.Enqueue(() => GetCharacterFromListValue(pCharacter).WaitAnimatorIdle());
        }
 
        /// <summary>
        /// StoryStop is queued as a method group, so it runs in order with the other steps.
        /// </summary>
        void QueueStoryStop()
        {
            _queuedFuncs.Enqueue(StoryStop);
        }

        /// <summary>
        /// The timer value is stored on the window when the step runs, so it applies to choices
        /// displayed after that point.
        /// </summary>
        void QueueTimedChoice(float pSec)
        {
            _queuedFuncs.Enqueue(() =>
            {
                _dialogWindow.TimedChoice = pSec;
                return Task.CompletedTask;
            }); 
        }


        /// <summary>
        /// Runs immediately, not queued, on the resolved character's profile.
        /// </summary>
        void EarnExp(string pCharacter, int pValue)
        {
            GetCharacterFromListValue(pCharacter).Profile.EarnExp(pValue);
        }

        /// <summary>
        /// Resolves the emotional event by GUID when the step runs and passes -1 to Event, where
        /// the certainty variant passes its argument instead.
        /// </summary>
        void QueueEmotionalEvent(string lEventGuid)
        {
            _queuedFuncs.Enqueue(() => _characterManager.TriggerEmotionalEventForDialogCharacters(_guidObjectReferences.GetEmotionalEvent(lEventGuid)
                .Event(-1f)));
        }

        void QueueEmotionalEventWithCertainty(string lEventGuid, int lCertainty)
        {
            _queuedFuncs.Enqueue(()=> _characterManager.TriggerEmotionalEventForDialogCharacters(_guidObjectReferences.GetEmotionalEvent(lEventGuid)
                .Event(lCertainty)));
        }

        /// <summary>
        /// Converts the character's HigherTriggeredEmotion with CastToInkList so it can be returned
        /// as an Ink list object.
        /// </summary>
        object GetHigherTriggeredEmotion(string lCharacter)
        {
            return CastToInkList<Emotion>(GetCharacterFromListValue(lCharacter).HigherTriggeredEmotion);
        }

        /// <summary>
        /// Always targets the character resolved from the list value "Woman"; the emotion name and
        /// value are passed through unchanged.
        /// </summary>
        void TriggerWomanEmotion(string pEmotion, float pValue)
        {
            GetCharacterFromListValue("Woman").TriggerEmotion(pEmotion, pValue);
        }

        /// <summary>
        /// Runs immediately. A pCharacters value that is not a StoryCharacter.CharacterEnum name
        /// throws ArgumentException out of this method, because nothing here is queued.
        /// </summary>
        void MoveCharacters(string pDestination, string pCharacters)
        {
            Moove(pDestination, GetCharacters(Enum.Parse<StoryCharacter.CharacterEnum>(pCharacters)));
        }

        /// <summary>
        /// Returns ChangeMoral's result to the caller as object.
        /// </summary>
        object ChangeMoral(string pCharacter, int pValue)
        {
            return GetCharacterFromListValue(pCharacter).ChangeMoral(pValue);
        }

        /// <summary>
        /// The skill test methods run immediately. Each resolves the character, parses lDifficulty
        /// as a BaseTest.Difficulty name (an unknown name throws ArgumentException), and hands both
        /// to the matching preview method.
        /// </summary>
        void MetabolismTest(string lCharacter, string lDifficulty)
        {
            MetabolismTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void IntimidationTest(string lCharacter, string lDifficulty)
        {
            IntimidationTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void CommandmentTest(string lCharacter, string lDifficulty)
        {
            CommandmentTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void ConjurationTest(string lCharacter, string lDifficulty)
        {
            ConjurationTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void ManipulationTest(string lCharacter, string lDifficulty)
        {
            ManipulationTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
            
        }

        void OccultismTest(string lCharacter, string lDifficulty)
        {
            OccultismTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void InvestigationTest(string lCharacter, string lDifficulty)
        {
            InvestigationTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void AcrobaticsTest(string lCharacter, string lDifficulty)
        {
            AcrobaticsTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void MentalResilienceTest(string lCharacter, string lDifficulty)
        {
            MentalResilienceTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void PerceptionTest(string lCharacter, string lDifficulty)
        {
            PerceptionTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void StealthTest(string lCharacter, string lDifficulty)
        {
            StealthTestPreview(GetCharacterFromListValue(lCharacter), Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        /// <summary>
        /// Assisted variants wrap the single assistant in a one-element array for the preview
        /// overload that takes helpers.
        /// </summary>
        void AssistedMeleeTest(string lCharacter, string lAssist, string lDifficulty)
        {
            MeleeTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedShootingTest(string lCharacter, string lAssist, string lDifficulty)
        {
            ShootingTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedStrengthTest(string lCharacter, string lAssist, string lDifficulty)
        {
            StrengthTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedEnduranceTest(string lCharacter, string lAssist, string lDifficulty)
        {
            EnduranceTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedDexterityTest(string lCharacter, string lAssist, string lDifficulty)
        {
            DexterityTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedAgilityTest(string lCharacter, string lAssist, string lDifficulty)
        {
            AgilityTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedIntelligenceTest(string lCharacter, string lAssist, string lDifficulty)
        {
            IntelligenceTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedCharismaTest(string lCharacter, string lAssist, string lDifficulty)
        {
            CharismaTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedMindTest(string lCharacter, string lAssist, string lDifficulty)
        {
            MindTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedPersuasionTest(string lCharacter, string lAssist, string lDifficulty)
        {
            PersuasionTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        /// <summary>
        /// From here on the assisted tests reuse the same preview methods as the single-character
        /// tests above, through the overload that takes the assistant array.
        /// </summary>
        void AssistedMetabolismTest(string lCharacter, string lAssist, string lDifficulty)
        {
            MetabolismTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void AssistedIntimidationTest(string lCharacter, string lAssist, string lDifficulty)
        {
            IntimidationTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedCommandmentTest(string lCharacter, string lAssist, string lDifficulty)
        {
            CommandmentTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedConjurationTest(string lCharacter, string lAssist, string lDifficulty)
        {
            ConjurationTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedManipulationTest(string lCharacter, string lAssist, string lDifficulty)
        {
            ManipulationTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
        
        void AssistedOccultismTest(string lCharacter, string lAssist, string lDifficulty)
        {
            OccultismTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }

        void AssistedInvestigationTest(string lCharacter, string lAssist, string lDifficulty)
        {
            InvestigationTestPreview(GetCharacterFromListValue(lCharacter), new[] { GetCharacterFromListValue(lAssist) },
                Enum.Parse<BaseTest.Difficulty>(lDifficulty));
        }
    }
}
