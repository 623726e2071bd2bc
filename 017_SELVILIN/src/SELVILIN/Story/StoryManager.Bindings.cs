/*
 * Connects the Ink story held in _inkStory to the game's dialog, character, inventory, tutorial
 * and RPG test systems. Story code reads and writes Ink variables through typed accessors, watches
 * variables through observers, and evaluates Ink functions. It also registers and removes C#
 * callbacks through thin wrappers over Ink's binding API. Speaker setters turn the plain strings
 * Ink passes into enum values, and character lookups match those enum values against
 * _characterReference. Tests and tutorials are put on _queuedFuncs as deferred delegates, while
 * DoTest and DoSimpleTest write outcomes back into Ink variables and then update the dialog
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SELVILIN.Async;
using SELVILIN.Extensions;
using SELVILIN.Localization;
using Ink.Runtime;
using UnityEngine;

using SELVILIN.RPG;
using UnityEngine.UI;
using SELVILIN.OWH;

namespace SELVILIN.Story
{
    public partial class StoryManager : MonoBehaviour
    {
        /// <summary>
        /// Awaits the inventory tutorial frame before anything is added, so the player sees the
        /// tutorial first. The item GUID is resolved to item data, and its ID is used to collect
        /// the matching object from the level's current location. That object, not a fresh copy,
        /// goes to the character resolved from the Ink list value.
        /// </summary>
        private async Task AddLevelItemToInventory(string pCharacter, string pItemGuid)
        {

            await _tutorialManager.OpenTutorialFrameFromStory(TutorialManager.TUTORIAL_INVENTORY);
            await GetCharacterFromListValue(pCharacter).AddItemToInventory(_level.CollectItemFromCurrentLocation(_guidObjectReferences.GetItem(pItemGuid).ID));
        }

        /// <summary>
        /// Unlike AddLevelItemToInventory, this spawns a new instance of the item data's prefab, so
        /// nothing is taken out of the level. Each call creates one more scene object.
        /// </summary>
        private async Task AddItemToInventory(string pCharacter, string pItemGuid, int pQty)
        {
            BaseItemData lItemData = _guidObjectReferences.GetItem(pItemGuid);
            // The object is instantiated before the tutorial await, so it already exists while the
            // tutorial frame is open.
            BaseItem lItem = Instantiate(lItemData.Prefab).GetComponent<BaseItem>();
            
            await _tutorialManager.OpenTutorialFrameFromStory(TutorialManager.TUTORIAL_INVENTORY);
            await GetCharacterFromListValue(pCharacter).AddItemToInventory(lItem);
        }
        
        /// <summary>
        /// Passes the destination string and the character set straight to the level, which does
        /// the moving.
        /// </summary>
        private void Moove(string pDestination, OWHCharacter[] pCharacters)
        {
            _level.Moove(pDestination, pCharacters);
        }

        /// <summary>
        /// Undoes the story's bindings: every observer on the actor variable is removed, then each
        /// external function is unbound by its Ink name. The strings must match the names used at
        /// bind time exactly, and any binding whose name is not listed here stays bound after this
        /// runs.
        /// </summary>
        private void UnbindVarsAndExternalFunctions()
        {
            // Passing only the variable name through RemoveAllObserversForVariable drops every
            // observer on that variable, not just one delegate.
            RemoveAllObserversForVariable(INK_VAR_ACTOR);

            UnbindExternalFunction("GetActorName");

            UnbindExternalFunction("SetSpeakerNarrator");
            UnbindExternalFunction("SetSpeakerNarratorAndReceiver");
            UnbindExternalFunction("SetSpeakerPlayer");
            UnbindExternalFunction("SetSpeakerPlayerAndReceiver");
            UnbindExternalFunction("SetSpeaker");
            UnbindExternalFunction("SetSpeakerAndReceiver");
            UnbindExternalFunction("IntroduceNPC");
            UnbindExternalFunction("StoryFinish");
            UnbindExternalFunction("SetAnimationTrigger");
            UnbindExternalFunction("SetAnimationBool");
            UnbindExternalFunction("SetAnimationInt");
            UnbindExternalFunction("SetAnimationFloat");
            UnbindExternalFunction("SetTime");
            UnbindExternalFunction("InvokeEvent");
            UnbindExternalFunction("InvokeEvent1Arg");
            UnbindExternalFunction("InvokeEvent2Arg");
            UnbindExternalFunction("PlaySFX");
            UnbindExternalFunction("TeleportCharacter");
            UnbindExternalFunction("SetTransition");
            UnbindExternalFunction("WaitAnimatorIdle");
            UnbindExternalFunction("StoryStop");
            UnbindExternalFunction("SetTimedChoice");
            UnbindExternalFunction("OpenTutorialFrame");

            UnbindExternalFunction("EarnXP");

            UnbindExternalFunction("SendEmotionalEvent");
            UnbindExternalFunction("SendEmotionalEventWithCertainty");

            UnbindExternalFunction("AddCharacterToDialog");
            UnbindExternalFunction("RemoveCharacterToDialog");
            UnbindExternalFunction("GetEmotion");
            UnbindExternalFunction("SetEmotion");

            UnbindExternalFunction("TakeDamage");
            UnbindExternalFunction("TakeDirectDamage");
            UnbindExternalFunction("TakeLocalizedDamage");

            // Preview test
            UnbindExternalFunction("StrengthTestPreview");
            UnbindExternalFunction("EnduranceTestPreview");
            UnbindExternalFunction("DexterityTestPreview");
            UnbindExternalFunction("AgilityTestPreview");
            UnbindExternalFunction("IntelligenceTestPreview");
            UnbindExternalFunction("CharismaTestPreview");
            UnbindExternalFunction("MindTestPreview");

            // Preview result
            UnbindExternalFunction("StrengthTestPreviewOneAssist");
            UnbindExternalFunction("EnduranceTestPreviewOneAssist");
            UnbindExternalFunction("DexterityTestPreviewOneAssist");
            UnbindExternalFunction("AgilityTestPreviewOneAssist");
            UnbindExternalFunction("IntelligenceTestPreviewOneAssist");
            UnbindExternalFunction("CharismaTestPreviewOneAssist");
            UnbindExternalFunction("MindTestPreviewOneAssist");

            // Test attribute
            UnbindExternalFunction("StrengthTest");
            UnbindExternalFunction("EnduranceTest");
            UnbindExternalFunction("DexterityTest");
            UnbindExternalFunction("AgilityTest");
            UnbindExternalFunction("IntelligenceTest");
            UnbindExternalFunction("CharismaTest");
            UnbindExternalFunction("MindTest");

            // Simple Test attribute
            UnbindExternalFunction("StrengthSimpleTest");
            UnbindExternalFunction("EnduranceSimpleTest");
            UnbindExternalFunction("DexteritySimpleTest");
            UnbindExternalFunction("AgilitySimpleTest");
            UnbindExternalFunction("IntelligenceSimpleTest");
            UnbindExternalFunction("CharismaSimpleTest");
            UnbindExternalFunction("MindSimpleTest");

            // Test attribute with assist
            UnbindExternalFunction("StrengthTestOneAssist");
            UnbindExternalFunction("EnduranceTestOneAssist");
            UnbindExternalFunction("DexterityTestOneAssist");
            UnbindExternalFunction("AgilityTestOneAssist");
            UnbindExternalFunction("IntelligenceTestOneAssist");
            UnbindExternalFunction("CharismaTestOneAssist");
            UnbindExternalFunction("MindTestOneAssist");

            // Simple Test attribute
            UnbindExternalFunction("StrengthSimpleTestOneAssist");
            UnbindExternalFunction("EnduranceTestSimpleTestOneAssist");
            UnbindExternalFunction("DexteritySimpleTestOneAssist");
            UnbindExternalFunction("AgilitySimpleTestOneAssist");
            UnbindExternalFunction("IntelligenceSimpleTestOneAssist");
            UnbindExternalFunction("CharismaSimpleTestOneAssist");
            UnbindExternalFunction("MindSimpleTestOneAssist");

            // Game specifique

            UnbindExternalFunction("Moove");

            // Game-specific state bindings: moral, then domination and stress, each with start,
            // change and reset entries where present.
            UnbindExternalFunction("ChangeMoral");

            UnbindExternalFunction("StartDomination");
            UnbindExternalFunction("ChangeDomination");
            UnbindExternalFunction("ResetDomination");

            UnbindExternalFunction("StartStress");
            UnbindExternalFunction("ChangeStress");
            UnbindExternalFunction("ResetStress");

            // The two test-visibility bindings are unbound before the skill test groups that
            // follow.
            UnbindExternalFunction("NoTestPreview");
            UnbindExternalFunction("HideNextTest");

            // Skill-level counterparts of the attribute groups above, in the same five variants:
            // preview, preview with one assist, test, simple test and simple test with one assist.
            UnbindExternalFunction("MeleeTestPreview");
            UnbindExternalFunction("ShootingTestPreview");
            UnbindExternalFunction("PersuasionTestPreview");
            UnbindExternalFunction("MetabolismTestPreview");
            UnbindExternalFunction("IntimidationTestPreview");
            UnbindExternalFunction("CommandmentTestPreview");
            UnbindExternalFunction("ConjurationTestPreview");
            UnbindExternalFunction("ManipulationTestPreview");
            UnbindExternalFunction("OccultismTestPreview");
            UnbindExternalFunction("InvestigationTestPreview");
            UnbindExternalFunction("AcrobaticsTestPreview");
            UnbindExternalFunction("MentalResilienceTestPreview");
            UnbindExternalFunction("PerceptionTestPreview");
            UnbindExternalFunction("StealthTestPreview");

            // Preview result
            UnbindExternalFunction("MeleeTestPreviewOneAssist");
            UnbindExternalFunction("ShootingTestPreviewOneAssist");
            UnbindExternalFunction("PersuasionTestPreviewOneAssist");
            UnbindExternalFunction("MetabolismTestPreviewOneAssist");
            UnbindExternalFunction("IntimidationTestPreviewOneAssist");
            UnbindExternalFunction("CommandmentTestPreviewOneAssist");
            UnbindExternalFunction("ConjurationTestPreviewOneAssist");
            UnbindExternalFunction("ManipulationTestPreviewOneAssist");
            UnbindExternalFunction("OccultismTestPreviewOneAssist");
            UnbindExternalFunction("InvestigationTestPreviewOneAssist");
            UnbindExternalFunction("AcrobaticsTestPreviewOneAssist");
            UnbindExternalFunction("MentalResilienceTestPreviewOneAssist");
            UnbindExternalFunction("PerceptionTestPreviewOneAssist");
            UnbindExternalFunction("StealthTestPreviewOneAssist");

            // Test attribute
            UnbindExternalFunction("MeleeTest");
            UnbindExternalFunction("ShootingTest");
            UnbindExternalFunction("PersuasionTest");
            UnbindExternalFunction("MetabolismTest");
            UnbindExternalFunction("IntimidationTest");
            UnbindExternalFunction("CommandmentTest");
            UnbindExternalFunction("ConjurationTest");
            UnbindExternalFunction("ManipulationTest");
            UnbindExternalFunction("OccultismTest");
            UnbindExternalFunction("InvestigationTest");
            UnbindExternalFunction("AcrobaticsTest");
            UnbindExternalFunction("MentalResilienceTest");
            UnbindExternalFunction("PerceptionTest");
            UnbindExternalFunction("StealthTest");

            // Simple Test attribute
            UnbindExternalFunction("MeleeSimpleTest");
            UnbindExternalFunction("ShootingSimpleTest");
            UnbindExternalFunction("PersuasionSimpleTest");
            UnbindExternalFunction("MetabolismSimpleTest");
            UnbindExternalFunction("IntimidationSimpleTest");
            UnbindExternalFunction("CommandmentSimpleTest");
            UnbindExternalFunction("ConjurationSimpleTest");
            UnbindExternalFunction("ManipulationSimpleTest");
            UnbindExternalFunction("OccultismSimpleTest");
            UnbindExternalFunction("InvestigationSimpleTest");
            UnbindExternalFunction("AcrobaticsSimpleTest");
            UnbindExternalFunction("MentalResilienceSimpleTest");
            UnbindExternalFunction("PerceptionSimpleTest");
            UnbindExternalFunction("StealthSimpleTest");

            // Test attribute with assist
            UnbindExternalFunction("MeleeTestOneAssist");
            UnbindExternalFunction("ShootingTestOneAssist");
            UnbindExternalFunction("PersuasionTestOneAssist");
            UnbindExternalFunction("MetabolismTestOneAssist");
            UnbindExternalFunction("IntimidationTestOneAssist");
            UnbindExternalFunction("CommandmentTestOneAssist");
            UnbindExternalFunction("ConjurationTestOneAssist");
            UnbindExternalFunction("ManipulationTestOneAssist");
            UnbindExternalFunction("OccultismTestOneAssist");
            UnbindExternalFunction("InvestigationTestOneAssist");
            UnbindExternalFunction("AcrobaticsTestOneAssist");
            UnbindExternalFunction("MentalResilienceTestOneAssist");
            UnbindExternalFunction("PerceptionTestOneAssist");
            UnbindExternalFunction("StealthTestOneAssist");

            // Simple Test attribute
            UnbindExternalFunction("MeleeSimpleTestOneAssist");
            UnbindExternalFunction("ShootingSimpleTestOneAssist");
            UnbindExternalFunction("PersuasionSimpleTestOneAssist");
            UnbindExternalFunction("MetabolismSimpleTestOneAssist");
            UnbindExternalFunction("IntimidationSimpleTestOneAssist");
            UnbindExternalFunction("CommandmentSimpleTestOneAssist");
            UnbindExternalFunction("ConjurationSimpleTestOneAssist");
            UnbindExternalFunction("ManipulationSimpleTestOneAssist");
            UnbindExternalFunction("OccultismSimpleTestOneAssist");
            UnbindExternalFunction("InvestigationSimpleTestOneAssist");
            UnbindExternalFunction("AcrobaticsSimpleTestOneAssist");
            UnbindExternalFunction("MentalResilienceSimpleTestOneAssist");
            UnbindExternalFunction("PerceptionSimpleTestOneAssist");
            UnbindExternalFunction("StealthSimpleTestOneAssist");

            // Item
            UnbindExternalFunction("AddClue");
            UnbindExternalFunction("HaveClue");
            UnbindExternalFunction("NPCHaveClue");
            
            // Names matching the two inventory methods at the top of this file.
            UnbindExternalFunction("AddItemToInventory");
            UnbindExternalFunction("AddLevelItemToInventory");
        }

        /// <summary>
        /// The roll display, when requested, is awaited in full before the outcome reaches Ink. The
        /// result is converted with CastToInkList and stored in the temporary test variable so
        /// story branches can read the graded outcome. Only then is the test handed to the dialog
        /// window. The generic parameters only carry the profile's attribute, skill and
        /// secondary-attribute types through to the roll displayer.
        /// </summary>
        public async Task DoTest<A, S, R>(BaseCharacterProfile<A, S, R> pProfile, BaseTest pTest, bool pDisplayRoll = false) where A : BaseAttribute where S : BaseSkill where R : BaseSecondaryAttribute<A>
        {
            if(pDisplayRoll)
            {
                await _testRollDiplayer.DisplayTest(pProfile, pTest);
            }
            
            SetVar(StaticDialogGraphRef.INK_TMP_RPG_TEST_VAR, CastToInkList(pTest.Result));
            _dialogWindow.SetTestResult(pTest);
        }

        /// <summary>
        /// Same flow as DoTest, except Ink receives the test's Success flag as a bool in a separate
        /// variable. Story code that only needs pass or fail therefore reads the simple-test
        /// variable, not the result list.
        /// </summary>
        public async Task DoSimpleTest<A, S, R>(BaseCharacterProfile<A, S, R> pProfile, BaseTest pTest, bool pDisplayRoll = false) where A : BaseAttribute where S : BaseSkill where R : BaseSecondaryAttribute<A>
        {
            if(pDisplayRoll)
            {
                await _testRollDiplayer.DisplayTest(pProfile, pTest);
            }

            SetVar(StaticDialogGraphRef.INK_TMP_RPG_SIMPLE_TEST_VAR, pTest.Success);
            _dialogWindow.SetTestResult(pTest);
        }

        /// <summary>
        /// Nothing runs here. The lambda captures the profile, the already-built test and the
        /// display flag, and DoTest starts only when the queued delegate is invoked later.
        /// </summary>
        private void QueueTest<A, S, R>(BaseCharacterProfile<A, S, R> pProfile, BaseTest pTest, bool pDisplayRoll = false) where A : BaseAttribute where S : BaseSkill where R : BaseSecondaryAttribute<A>
        {
            _queuedFuncs.Enqueue(() => DoTest(pProfile, pTest, pDisplayRoll));
        }

        /// <summary>
        /// Deferred like QueueTest, but the delegate runs DoSimpleTest, so the outcome lands in the
        /// bool simple-test variable.
        /// </summary>
        private void QueueSimpleTest<A, S, R>(BaseCharacterProfile<A, S, R> pProfile, BaseTest pTest, bool pDisplayRoll = false) where A : BaseAttribute where S : BaseSkill where R : BaseSecondaryAttribute<A>
        {
            _queuedFuncs.Enqueue(() => DoSimpleTest(pProfile, pTest, pDisplayRoll));
        }

        /// <summary>
        /// _storyStopped is set before the dialog window close is awaited, so the flag is already
        /// true while closing is still in progress. The character manager's dialog stop and the
        /// player's InDialog reset come after the close finishes. If Close throws, those two steps
        /// do not run.
        /// </summary>
        public async Task StoryStop()
        {

            LogManager.Story.Log("Story Stop");
            _storyStopped = true;
            await _dialogWindow.Close();
            _characterManager.StopDialog();
            PlayerCharacter.InDialog = false;
        }

        /// <summary>
        /// The text is looked up through the localization UI table before display. The method then
        /// polls until the transition reports HidedScreen, and only after that clears the dialog
        /// window. Clearing happens behind a covered screen, but if HidedScreen never becomes true
        /// the returned task never completes.
        /// </summary>
        public async Task SetTransition(string pDisplayedText)
        {
            _sceneTransition.Show(LocalizationManager.Instance.UI(pDisplayedText), false);
            await AsyncUtility.WaitUntil(() => _sceneTransition.HidedScreen);
            _dialogWindow.Clear(true);
        }

        /// <summary>
        /// The handler is kept in _tutorialHandler as well as queued, so each call replaces the
        /// stored delegate with the latest tutorial ID. The tutorial opens only when the queued
        /// delegate is invoked.
        /// </summary>
        public void SetOpenTutorial(int pID)
        {
            _tutorialHandler = () => OpenTutorial(pID);
            _queuedFuncs.Enqueue(_tutorialHandler);
        }

        /// <summary>
        /// Returns the tutorial manager's task directly, so callers await the frame itself without
        /// an extra async wrapper.
        /// </summary>
        public Task OpenTutorial(int pID)
        {
            return _tutorialManager.OpenTutorialFrameFromStory(pID);
        }

        /// <summary>
        /// Shaped as an Ink variable observer that receives the variable name and new value. The
        /// value is cast to T for logging, which throws if the stored value is not a T. The method
        /// then unregisters itself from that variable, so it logs at most one change per
        /// registration.
        /// </summary>
        public void DebugValueOnce<T>(string lVarName, object lNewValue)
        {
            Debug.Log(string.Format("new value of {0} {1}", lVarName, (T)lNewValue));
            RemoveObserverForVariable(lVarName, DebugValueOnce<T>);
        }

        /// <summary>
        /// Ink passes every argument as a string, so each is parsed with Enum.Parse, which throws
        /// on a name the enum does not define. Enum.Parse also accepts comma-separated names and
        /// ORs their values, so one receiver string can name several characters. The receiver type
        /// is fixed to Characters, and the returned completed task makes the call synchronous.
        /// </summary>
        private Task SetSpeakerNarratorReceiverCharacters(string pMessageType, string pReceiverCharacters)
        {
            CurrentSpeaker = Speaker.CreateNarratorSpeaker(new DialogMessage(DialogMessageReceiverType.Characters, Enum.Parse<DialogMessageType>(pMessageType), Enum.Parse<StoryCharacter.CharacterEnum>(pReceiverCharacters)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Receiver type comes from Ink here, while receiver characters are left at the enum's
        /// default value because the message targets a receiver type, not named characters.
        /// </summary>
        private Task SetSpeakerNarrator(string pMessageType, string pReceiverType)
        {
            CurrentSpeaker = Speaker.CreateNarratorSpeaker(new DialogMessage(Enum.Parse<DialogMessageReceiverType>(pReceiverType), Enum.Parse<DialogMessageType>(pMessageType), default(StoryCharacter.CharacterEnum)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Player-speaker version of SetSpeakerNarratorReceiverCharacters, with the same parsing
        /// rules and a fixed Characters receiver type.
        /// </summary>
        private Task SetSpeakerPlayerReceiverCharacters(string pMessageType, string pReceiverCharacters)
        {
            CurrentSpeaker = Speaker.CreatePlayerSpeaker(new DialogMessage(DialogMessageReceiverType.Characters, Enum.Parse<DialogMessageType>(pMessageType), Enum.Parse<StoryCharacter.CharacterEnum>(pReceiverCharacters)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Player-speaker version of SetSpeakerNarrator, where receiver characters stay at the enum
        /// default.
        /// </summary>
        private Task SetSpeakerPlayer(string pMessageType, string pReceiverType)
        {
            CurrentSpeaker = Speaker.CreatePlayerSpeaker(new DialogMessage(Enum.Parse<DialogMessageReceiverType>(pReceiverType), Enum.Parse<DialogMessageType>(pMessageType), default(StoryCharacter.CharacterEnum)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// The speaking character is parsed from the first argument with the same Enum.Parse rules
        /// as the receivers. An unknown name throws before CurrentSpeaker is changed.
        /// </summary>
        private Task SetSpeakerReceiverCharacters(string pSpeaker, string pMessageType, string pReceiverCharacters)
        {
            CurrentSpeaker = Speaker.CreateCharacterSpeaker(Enum.Parse<StoryCharacter.CharacterEnum>(pSpeaker), new DialogMessage(DialogMessageReceiverType.Characters, Enum.Parse<DialogMessageType>(pMessageType), Enum.Parse<StoryCharacter.CharacterEnum>(pReceiverCharacters)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Character-speaker version with the receiver type taken from Ink and receiver characters
        /// left at the enum default.
        /// </summary>
        private Task SetSpeaker(string pSpeaker, string pMessageType, string pReceiverType)
        {
            CurrentSpeaker = Speaker.CreateCharacterSpeaker(Enum.Parse<StoryCharacter.CharacterEnum>(pSpeaker), new DialogMessage(Enum.Parse<DialogMessageReceiverType>(pReceiverType), Enum.Parse<DialogMessageType>(pMessageType), default(StoryCharacter.CharacterEnum)));
            return Task.CompletedTask;
        }

        /// <summary>
        /// Linear scan that returns the first reference whose CharEnum equals the argument exactly.
        /// A combined value such as two characters ORed together matches only a reference holding
        /// that same combination. If nothing matches, the method throws NullReferenceException
        /// instead of returning null.
        /// </summary>
        public OWHCharacter GetCharacter(StoryCharacter.CharacterEnum pCharacter)
        {
            for (int i = 0; i < _characterReference.Length; i++)
            {
                if (_characterReference[i].CharEnum == pCharacter)
                {
                    return _characterReference[i];
                }
            }
            throw new NullReferenceException(string.Format("No reference for Character {0}", pCharacter));
        }

        /// <summary>
        /// Matches on any shared bit, not equality. For example, an argument with bits 1 and 4
        /// (value 5) checked against references holding 1, 2 and 4 returns the references for 1 and
        /// 4, in array order. An argument of zero shares no bit with anything, so the method
        /// throws.
        /// </summary>
        public OWHCharacter[] GetCharacters(StoryCharacter.CharacterEnum pCharacter)
        {
            List<OWHCharacter> lCharacters = new List<OWHCharacter>();
            for (int i = 0; i < _characterReference.Length; i++)
            {
                if ((_characterReference[i].CharEnum & pCharacter) > 0)
                {
                    lCharacters.Add(_characterReference[i]);
                }
            }
            if (lCharacters.Count == 0)
            {
                throw new NullReferenceException(string.Format("No reference for Character {0}", pCharacter));
            }
            return lCharacters.ToArray();
        }

        /// <summary>
        /// The Ink variable is read as an enum through GetListVar and expanded with GetCharacters.
        /// Cast&lt;T&gt; is lazy, so a reference that is not a T throws InvalidCastException during
        /// ToArray.
        /// </summary>
        public T[] GetCharactersVar<T>(string pCharacterVarName) where T : OWHCharacter
        {
            return GetCharacters(GetListVar<StoryCharacter.CharacterEnum>(pCharacterVarName)).Cast<T>().ToArray();
        }

        /// <summary>
        /// Uses exact matching through GetCharacter, so a variable holding several characters fails
        /// unless one reference has that exact combined value. The explicit cast throws if the
        /// match is not a T.
        /// </summary>
        public T GetCharacterVar<T>(string pCharacterVarName) where T : OWHCharacter
        {
            return (T)GetCharacter(GetListVar<StoryCharacter.CharacterEnum>(pCharacterVarName));
        }

        /// <summary>
        /// Returns the stored value cast to T. For value types this is an unboxing cast, so T must
        /// be the exact runtime type: reading an Ink int as float throws InvalidCastException.
        /// </summary>
        public T GetVar<T>(string pVarName)
        {
            return (T)_inkStory.variablesState[pVarName];
        }

        /// <summary>
        /// Relies on the stored value's ToString, so numbers, bools and lists all come back in
        /// their default text form.
        /// </summary>
        public string GetStringVar(string pVarName)
        {
            return _inkStory.variablesState[pVarName].ToString();
        }

        /// <summary>
        /// Converts an Ink list to a C# enum through its text form. An Ink list's ToString joins
        /// item names with ", ", and Enum.Parse ORs comma-separated names, so a list holding two
        /// items parses to both flags combined. Item names must match enum member names, or the
        /// parse throws.
        /// </summary>
        public T GetListVar<T>(string pVarName) where T : struct, Enum
        {
            return Enum.Parse<T>(_inkStory.variablesState[pVarName].ToString());
        }
       
        /// <summary>
        /// T is boxed before Ink stores it. In this file DoTest passes an Ink list and DoSimpleTest
        /// passes a bool.
        /// </summary>
        public void SetVar<T>(string pVarName, T pValue)
        {
            _inkStory.variablesState[pVarName] = pValue;
        }

        /// <summary>
        /// Takes an Ink path such as a knot or knot.stitch and returns how many times the story has
        /// visited it.
        /// </summary>
        public int VisitCount(string pDestination)
        {
            return _inkStory.state.VisitCountAtPathString(pDestination);
        }

        /// <summary>
        /// The observer is registered on the named variable and, once registered, receives the
        /// variable's name and new value on each change, which is the shape DebugValueOnce follows.
        /// </summary>
        public void ObserveVariable<T>(string pVarName, Ink.Runtime.Story.VariableObserver pVariableObserver)
        {
            _inkStory.ObserveVariable(pVarName, pVariableObserver);
        }

        /// <summary>
        /// Ink treats a null observer as "every observer", so this clears the variable completely.
        /// UnbindVarsAndExternalFunctions uses it for the actor variable.
        /// </summary>
        public void RemoveAllObserversForVariable(string pVarName)
        {
            _inkStory.RemoveVariableObserver(null, pVarName);
        }

        public void RemoveObserverForVariable(string pVarName, Ink.Runtime.Story.VariableObserver pVariableObserver)
        {
            _inkStory.RemoveVariableObserver(pVariableObserver, pVarName);
        }

        /// <summary>
        /// Omitting the variable name makes Ink remove this one delegate from every variable it was
        /// registered on.
        /// </summary>
        public void RemoveObserverForAllVariable(Ink.Runtime.Story.VariableObserver pVariableObserver)
        {
            _inkStory.RemoveVariableObserver(pVariableObserver);
        }

        /// <summary>
        /// Runs the named Ink function synchronously with the given arguments and casts its return
        /// value to T, which throws if the runtime type differs.
        /// </summary>
        public T EvaluateInkFunction<T>(string pFunctionName, object[] pParams)
        {
            return (T)_inkStory.EvaluateFunction(pFunctionName, pParams);
        }

        /// <summary>
        /// Each overload forwards to Ink unchanged. With pLookaheadSafe left false, Ink does not
        /// run the function while it evaluates ahead of the current line, so side effects fire only
        /// when the story really reaches the call.
        /// </summary>
        public void BindExternalFunction(string pFuncName, System.Action pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T>(string pFuncName, System.Action<T> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T1, T2>(string pFuncName, System.Action<T1, T2> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T1, T2, T3>(string pFuncName, System.Action<T1, T2, T3> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T1, T2, T3, T4>(string pFuncName, System.Action<T1, T2, T3, T4> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        /// <summary>
        /// Func overloads return object so the value flows back into the Ink expression that called
        /// the function.
        /// </summary>
        public void BindExternalFunction(string pFuncName, System.Func<object> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T>(string pFuncName, System.Func<T, object> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T1, T2>(string pFuncName, System.Func<T1, T2, object> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        public void BindExternalFunction<T1, T2, T3>(string pFuncName, System.Func<T1, T2, T3, object> pFunc, bool pLookaheadSafe = false)
        {
            _inkStory.BindExternalFunction(pFuncName, pFunc, pLookaheadSafe);
        }

        /// <summary>
        /// Removes the C# callback for this Ink name. UnbindVarsAndExternalFunctions goes through
        /// this wrapper for every name it lists.
        /// </summary>
        public void UnbindExternalFunction(string pFuncName)
        {
            _inkStory.UnbindExternalFunction(pFuncName);
        }

        // RPG tests

        public void StrengthTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            // A preview builds the test from the character's profile with false as the second
            // argument and passes it to SetTestPreview. It writes no Ink variable and queues
            // nothing, unlike DoTest. The modifiers array is passed through as given, including
            // null when the caller omits it.
            _dialogWindow.SetTestPreview(pCharacter.Profile.StrengthTest(pDiff, false, pModifiers));
        }

        public void EnduranceTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.EnduranceTest(pDiff, false, pModifiers));
        }

        public void DexterityTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.DexterityTest(pDiff, false, pModifiers));
        }

        public void AgilityTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.AgilityTest(pDiff, false, pModifiers));
        }

        public void IntelligenceTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.IntelligenceTest(pDiff, false, pModifiers));
        }

        public void CharismaTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.CharismaTest(pDiff, false, pModifiers));
        }

        public void MindTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.MindTest(pDiff, false, pModifiers));
        }

        /// <summary>
        /// Skill previews follow the same pattern as the attribute previews above, each calling the
        /// matching profile method with false and the caller's modifiers.
        /// </summary>
        public void MeleeTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.MeleeTest(pDiff, false, pModifiers));
        }

        public void ShootingTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.ShootingTest(pDiff, false, pModifiers));
        }

        public void PersuasionTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.PersuasionTest(pDiff, false, pModifiers));
        }

        public void MetabolismTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.MetabolismTest(pDiff, false, pModifiers));
        }

        public void IntimidationTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.IntimidationTest(pDiff, false, pModifiers));
        }

        public void CommandmentTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.CommandmentTest(pDiff, false, pModifiers));
        }

        public void ConjurationTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.ConjurationTest(pDiff, false, pModifiers));
        }

        public void ManipulationTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.ManipulationTest(pDiff, false, pModifiers));
        }

        public void OccultismTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.OccultismTest(pDiff, false, pModifiers));
        }

        public void InvestigationTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.InvestigationTest(pDiff, false, pModifiers));
        }

        public void AcrobaticsTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.AcrobaticsTest(pDiff, false, pModifiers));
        }

        /// <summary>
        /// Like every preview here, this one only updates the dialog window's preview, and the
        /// story's own variables are left unchanged until a test actually runs.
        /// </summary>
        public void MentalResilienceTestPreview(OWHCharacter pCharacter, BaseTest.Difficulty pDiff, BaseTest.TestModifier[] pModifiers = null)
        {
            _dialogWindow.SetTestPreview(pCharacter.Profile.MentalResilienceTest(pDiff, false, pModifiers));
        }
    }
}
