/*
 * Exposes game actions to the story script as named external functions and turns their string,
 * number and bool arguments into characters, enum values and manager calls. Character keys go
 * through GetCharacterFromListValue, and enum-valued strings go through Enum.Parse, which throws
 * on an unknown name. Dialog staging, animation, time, events, sounds, clues and items are wrapped
 * as task-returning delegates and enqueued on _queuedFuncs in call order, so they act only when
 * that queue runs. Skill tests, previews, damage, moral, experience and audio tension act at call
 * time, as does every binding that returns a value.
 */
using UnityEngine;
using SELVILIN.AI;
using SELVILIN.OWH;
using SELVILIN.RPG;
using System;
using System.Threading.Tasks;
using static SELVILIN.RPG.BaseTest;
using static SELVILIN.RPG.Rules;
namespace SELVILIN.Story
{
  public partial class StoryManager
  {
    /// <summary>
    /// Registers all bindings in one pass. Each lambda closes over this StoryManager, so fields
    /// such as _dialogWindow, _characterManager, _level and _guidObjectReferences are read when the
    /// script calls the function, or when its queued entry runs, not at binding time. The audio
    /// bindings passed as method groups further down are the exception: their target object is
    /// fixed when this method runs. Bindings are split into two kinds: those that enqueue a
    /// delegate and return at once, and those that act and, in some cases, return a value to the
    /// script immediately.
    /// </summary>
    private void BindExternalsFunctions()
    {
      // Returns the resolved character's Name straight to the script, so it cannot be queued: the
      // value is needed at the moment of the call. The cast to BaseStoryCharacter throws
      // InvalidCastException if GetCharacterFromListValue yields a character of another type. This
      // is the only binding in the method that passes false as a third argument; every other
      // binding leaves that parameter at its default.
      BindExternalFunction<string>("GetActorName", delegate (string lCharacter)
      {
        return ((BaseStoryCharacter)GetCharacterFromListValue(lCharacter)).Name;
      }, false);

      // The six speaker bindings capture their string arguments and enqueue a call to the matching
      // speaker method. That method's result is used directly as the queue entry, so it must be a
      // task like the Task.CompletedTask returned by the synchronous entries below. Nothing is
      // parsed or resolved until the entry runs, so a bad type or character string fails then, not
      // at the script call. The narrator and player variants fix the speaker; SetSpeaker takes it
      // as a string.
      BindExternalFunction<string, string>(
        "SetSpeakerNarrator",
        delegate (string lMessageType, string lReceiverType)
      {
        // The closure keeps lMessageType and lReceiverType as they were at the call; later script
        // calls cannot change what this entry uses.
        _queuedFuncs.Enqueue((() => SetSpeakerNarrator(lMessageType, lReceiverType)));
      });
      // Unlike SetSpeakerNarrator, the second string here is a list of receiver characters, not a
      // receiver type, and is handed on unparsed to SetSpeakerNarratorReceiverCharacters; the
      // script-facing name and the method name differ.
      BindExternalFunction<string, string>(
        "SetSpeakerNarratorAndReceiver",
        delegate (string lMessageType, string lReceiverCharacters)
      {
        _queuedFuncs.Enqueue((() => SetSpeakerNarratorReceiverCharacters(lMessageType, lReceiverCharacters)));
      });
      // Player-as-speaker counterpart of the narrator binding above; same capture-and-enqueue
      // shape, with the receiver given as a type string.
      BindExternalFunction<string, string>(
        "SetSpeakerPlayer",
        delegate (string lMessageType, string lReceiverType)
      {
        _queuedFuncs.Enqueue((() => SetSpeakerPlayer(lMessageType, lReceiverType)));
      });
      // Player-as-speaker with explicit receiver characters; the string is passed on unparsed to
      // SetSpeakerPlayerReceiverCharacters when the entry runs.
      BindExternalFunction<string, string>(
        "SetSpeakerPlayerAndReceiver",
        delegate (string lMessageType, string lReceiverCharacters)
      {
        _queuedFuncs.Enqueue((() => SetSpeakerPlayerReceiverCharacters(lMessageType, lReceiverCharacters)));
      });
      // Here the speaker itself is a script string, passed first, followed by message type and
      // receiver type; all three reach SetSpeaker unchanged when the entry runs.
      BindExternalFunction<string, string, string>(
        "SetSpeaker",
        delegate (string lSpeaker, string lMessageType, string lReceiverType)
      {
        _queuedFuncs.Enqueue((() => SetSpeaker(lSpeaker, lMessageType, lReceiverType)));
      });
      // Speaker given by string plus a receiver character list; the script name
      // SetSpeakerAndReceiver maps to SetSpeakerReceiverCharacters.
      BindExternalFunction<string, string, string>(
        "SetSpeakerAndReceiver",
        delegate (string lSpeaker, string lMessageType, string lReceiverCharacters)
      {
        _queuedFuncs.Enqueue((() => SetSpeakerReceiverCharacters(lSpeaker, lMessageType, lReceiverCharacters)));
      });

      // Runs at call time, not through the queue, so it can take effect before speaker or dialog
      // changes the script enqueued just before it. Both the target and PlayerCharacter are cast
      // to StoryCharacter, and either cast throws InvalidCastException for another type.
      BindExternalFunction<string>("IntroduceNPC", delegate (string lCharacter)
      {
        ((StoryCharacter)GetCharacterFromListValue(lCharacter)).IntroduceMe((StoryCharacter)PlayerCharacter);
        // Called after IntroduceMe so the dialog window reads the speaker name in the state the
        // introduction left it.
        _dialogWindow.UpdateSpeakerName();
      });

      // Finishes the story immediately at the script call; in contrast, StoryStop below is
      // enqueued and waits its turn behind pending entries.
      BindExternalFunction("StoryFinish", delegate ()
      {
        StoryFinish();
      });

      // The character key is resolved only when the entry runs. Entries run in enqueue order, so a
      // later queued SendEmotionalEvent sees this character among the dialog characters.
      BindExternalFunction<string>("AddCharacterToDialog", delegate (string lCharacter)
      {
        _queuedFuncs.Enqueue((() => _characterManager.AddCharacterToDialog(GetCharacterFromListValue(lCharacter))));
      });
      // Queued removal counterpart of AddCharacterToDialog; the script name, like the method,
      // reads RemoveCharacterToDialog.
      BindExternalFunction<string>("RemoveCharacterToDialog", delegate (string lCharacter)
      {
        _queuedFuncs.Enqueue((() => _characterManager.RemoveCharacterToDialog(GetCharacterFromListValue(lCharacter))));
      });

      // SetAnimationParameter is called synchronously inside the entry and the lambda then returns
      // Task.CompletedTask, which lets a non-task call sit in the same queue as the task-returning
      // entries. This trigger form passes only the parameter name, with no value.
      BindExternalFunction<string, string>("SetAnimationTrigger", delegate (string lCharacter, string lAnimationParameter)
      {
        _queuedFuncs.Enqueue((() =>
          {
            ((StoryCharacter)GetCharacterFromListValue(lCharacter)).SetAnimationParameter(lAnimationParameter);
            return Task.CompletedTask;
          }));
      });
      // Same as the trigger binding but with a bool value; the compile-time type of pValue selects
      // the bool overload of SetAnimationParameter.
      BindExternalFunction<string, string, bool>("SetAnimationBool", delegate (string lCharacter, string lAnimationParameter, bool pValue)
      {
        _queuedFuncs.Enqueue((() =>
          {
            ((StoryCharacter)GetCharacterFromListValue(lCharacter)).SetAnimationParameter(lAnimationParameter, pValue);
            return Task.CompletedTask;
          }));
      });
      // Int-valued animation parameter; the int overload is chosen because pValue is declared int
      // here, so the script must pass an integer.
      BindExternalFunction<string, string, int>("SetAnimationInt", delegate (string lCharacter, string lAnimationParameter, int pValue)
      {
        _queuedFuncs.Enqueue((() =>
          {
            ((StoryCharacter)GetCharacterFromListValue(lCharacter)).SetAnimationParameter(lAnimationParameter, pValue);
            return Task.CompletedTask;
          }));
      });
      // Float-valued animation parameter; the float overload is chosen by the declared type of
      // pValue.
      BindExternalFunction<string, string, float>("SetAnimationFloat", delegate (string lCharacter, string lAnimationParameter, float pValue)
      {
        _queuedFuncs.Enqueue((() =>
          {
            ((StoryCharacter)GetCharacterFromListValue(lCharacter)).SetAnimationParameter(lAnimationParameter, pValue);
            return Task.CompletedTask;
          }));
      });

      // Hours and minutes are passed on unchecked to TimeManager.Instance.SetTime when the entry
      // runs; any range handling is that method's. TimeManager.Instance is read at run time, not
      // at binding time.
      BindExternalFunction<int, int>("SetTime", delegate (int lHours, int lMinutes)
      {
        _queuedFuncs.Enqueue((() =>
          {
            TimeManager.Instance.SetTime(lHours, lMinutes);
            return Task.CompletedTask;
          }));
      });

      // The event name and zero, one or two string arguments go to
      // _eventManager.InvokeEventReflexivityAsync, and its returned task is the queue entry
      // itself. The three bindings differ only in arity, so the script picks InvokeEvent,
      // InvokeEvent1Arg or InvokeEvent2Arg by the number of arguments it passes.
      BindExternalFunction<string>("InvokeEvent", delegate (string pEventName)
      {
        _queuedFuncs.Enqueue((() => _eventManager.InvokeEventReflexivityAsync(pEventName)));
      });
      BindExternalFunction<string, string>("InvokeEvent1Arg", delegate (string pEventName, string pArg)
      {
        _queuedFuncs.Enqueue((() => _eventManager.InvokeEventReflexivityAsync(pEventName, pArg)));
      });
      BindExternalFunction<string, string, string>("InvokeEvent2Arg", delegate (string pEventName, string pArg1, string pArg2)
      {
        _queuedFuncs.Enqueue((() => _eventManager.InvokeEventReflexivityAsync(pEventName, pArg1, pArg2)));
      });

      // The sound name is parsed to AudioManager.SFXSound inside the entry, so an unknown name
      // throws ArgumentException when the queue runs it, not at the script call. Enum.Parse is
      // case-sensitive and also accepts a numeric string: "3" parses to (SFXSound)3 even if no
      // member has that value.
      BindExternalFunction<string>("PlaySFX", delegate (string pSFXSound)
      {
        _queuedFuncs.Enqueue((() =>
          {
            AudioManager.Instance.PlaySFX(Enum.Parse<AudioManager.SFXSound>(pSFXSound));
            return Task.CompletedTask;
          }));
      });

      // Both the location lookup by name on _level and the character lookup happen when the entry
      // runs; the character is then made to enter that location through CharacterEnter.
      BindExternalFunction<string, string>("TeleportCharacter", delegate (string pCharacter, string pLocationName)
      {
        _queuedFuncs.Enqueue((() =>
          {
            _level.GetLocation(pLocationName).CharacterEnter(GetCharacterFromListValue(pCharacter));
            return Task.CompletedTask;
          }));
      });

      // Enqueues SetTransition with the text to display; its returned task is the queue entry.
      BindExternalFunction<string>("SetTransition", delegate (string pDisplayedText)
      {
        _queuedFuncs.Enqueue((() => SetTransition(pDisplayedText)));
      });

      // The entry is the character's own WaitAnimatorIdle task. Queued entries placed after this
      // one follow it in the queue, so the script can insert this between animation changes and
      // later actions. The cast throws InvalidCastException for a character that is not a
      // StoryCharacter.
      BindExternalFunction<string>("WaitAnimatorIdle", delegate (string pCharacter)
      {
        _queuedFuncs.Enqueue((() => ((StoryCharacter)GetCharacterFromListValue(pCharacter)).WaitAnimatorIdle()));
      });

      // Stop is queued, unlike StoryFinish above, so entries the script enqueued earlier come
      // before it in the queue.
      BindExternalFunction("StoryStop", delegate ()
      {
        _queuedFuncs.Enqueue((() => StoryStop()));
      });

      // Sets _dialogWindow.TimedChoice to the given number of seconds once the entry runs; the
      // value is not checked here, so zero or a negative value reaches the window unchanged.
      BindExternalFunction<float>("SetTimedChoice", delegate (float pSec)
      {
        _queuedFuncs.Enqueue((() =>
          {
            _dialogWindow.TimedChoice = pSec;
            return Task.CompletedTask;
          }));
      });

      // Bound directly to the SetOpenTutorial method group with one int argument; it runs at call
      // time with no wrapping.
      BindExternalFunction<int>("OpenTutorialFrame", SetOpenTutorial);

      // Adds experience through the character's Profile at call time. The delegate has no return
      // value, so the script gets nothing back.
      BindExternalFunction<string, int>("EarnXP", delegate (string pCharacter, int pValue)
      {
        OWHCharacter lCharacter = GetCharacterFromListValue(pCharacter);
        lCharacter.Profile.EarnExp(pValue);
      });

      // The GUID string is resolved to an emotional event reference and Event() builds the event
      // inside the queued lambda, so both steps happen when the entry runs.
      // TriggerEmotionalEventForDialogCharacters then applies it to the characters in the dialog
      // at that moment, which includes additions queued earlier.
      BindExternalFunction<string>("SendEmotionalEvent", delegate (string lEventGuid)
      {
        _queuedFuncs.Enqueue((() => _characterManager.TriggerEmotionalEventForDialogCharacters(_guidObjectReferences.GetEmotionalEvent(lEventGuid).Event())));
      });
      // Same as SendEmotionalEvent but passes the certainty into Event; the int is not
      // range-checked here.
      BindExternalFunction<string, int>("SendEmotionalEventWithCertainty", delegate (string lEventGuid, int lCertainty)
      {
        _queuedFuncs.Enqueue((() => _characterManager.TriggerEmotionalEventForDialogCharacters(_guidObjectReferences.GetEmotionalEvent(lEventGuid).Event(lCertainty))));
      });
      // Returns at call time: the resolved character is cast to StoryCharacter, and its
      // HigherTriggeredEmotion is converted by CastToInkList before going back to the script.
      BindExternalFunction<string>("GetEmotion", delegate (string lCharacter)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        return CastToInkList<AI.EmotionalState.Emotion>(((StoryCharacter)lOwhCharacter).HigherTriggeredEmotion);
      });
      // Does not take a character from the script: it always resolves the fixed key "Woman" and
      // passes the emotion name and value to its TriggerEmotion at call time.
      BindExternalFunction<string, float>("SetEmotion", delegate (string pEmotion, float pValue)
      {
        GetCharacterFromListValue("Woman").TriggerEmotion(pEmotion, pValue);
      });
      // The second string is parsed as a StoryCharacter.CharacterEnum and expanded by
      // GetCharacters into characters before Moove runs with the destination name. The argument
      // order is destination first, characters second, the reverse of most bindings here. An
      // unknown name throws ArgumentException from Enum.Parse at the script call.
      BindExternalFunction<string, string>("Moove", delegate (string pDestination, string pCharacters)
      {
        StoryCharacter.CharacterEnum lCharacters = Enum.Parse<StoryCharacter.CharacterEnum>(pCharacters);
        Moove(pDestination, GetCharacters(lCharacters));
      });
      // Applies the moral change at call time and returns ChangeMoral's result to the script,
      // which is why it is not queued.
      BindExternalFunction<string, int>("ChangeMoral", delegate (string pCharacter, int pValue)
      {
        OWHCharacter lCharacter = GetCharacterFromListValue(pCharacter);
        return lCharacter.ChangeMoral(pValue);
      });
      // StartDomination, ResetDomination, StartStress and ResetStress are bound as method groups,
      // so each delegate is tied to whatever object AudioManager.Instance returned while
      // BindExternalsFunctions ran. ChangeDomination and ChangeStress use lambdas instead and read
      // AudioManager.Instance again on every call.
      BindExternalFunction("StartDomination", AudioManager.Instance.StartDomination);
      // Passes the dominated flag and amount straight to AudioManager.Instance.ChangeDomination at
      // call time; no clamping is done here.
      BindExternalFunction<bool, float>("ChangeDomination", delegate (bool pIsDominated, float pValue)
      {
        AudioManager.Instance.ChangeDomination(pIsDominated, pValue);
      });
      // Method-group binding; see the note on StartDomination about the instance being fixed at
      // binding time.
      BindExternalFunction("ResetDomination", AudioManager.Instance.ResetDomination);
      BindExternalFunction("StartStress", AudioManager.Instance.StartStress);
      // Forwards the stress amount to AudioManager.Instance at call time; the current Instance is
      // looked up on each call.
      BindExternalFunction<float>("ChangeStress", delegate (float pValue)
      {
        AudioManager.Instance.ChangeStress(pValue);
      });
      BindExternalFunction("ResetStress", AudioManager.Instance.ResetStress);

      // Single-character test previews, shown at call time. Each resolves the character, parses
      // the difficulty name to Difficulty (ArgumentException on an unknown name) and calls the
      // matching preview method with no assists. This block covers Metabolism through Stealth; the
      // Melee to Persuasion previews are bound near the end of the method with the difficulty
      // parsed inline, to the same effect.
      BindExternalFunction<string, string>("MetabolismTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        // Enum.Parse is case-sensitive, so the script must spell the Difficulty member exactly; a
        // digit string such as "7" is accepted and yields (Difficulty)7 whether or not that value
        // is defined.
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MetabolismTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Same shape as MetabolismTestPreview: resolve the character, parse the difficulty, show the
      // Intimidation preview.
      BindExternalFunction<string, string>("IntimidationTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        IntimidationTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Commandment preview with no assist, same resolve-parse-call steps.
      BindExternalFunction<string, string>("CommandmentTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        CommandmentTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Conjuration preview; the difficulty is parsed only after the character has been resolved.
      BindExternalFunction<string, string>("ConjurationTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ConjurationTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Manipulation preview with no assist.
      BindExternalFunction<string, string>("ManipulationTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ManipulationTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Occultism preview with no assist.
      BindExternalFunction<string, string>("OccultismTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        OccultismTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Investigation preview with no assist.
      BindExternalFunction<string, string>("InvestigationTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        InvestigationTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Acrobatics preview with no assist.
      BindExternalFunction<string, string>("AcrobaticsTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        AcrobaticsTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Mental resilience preview with no assist.
      BindExternalFunction<string, string>("MentalResilienceTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MentalResilienceTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Perception preview with no assist.
      BindExternalFunction<string, string>("PerceptionTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        PerceptionTestPreview(lOwhCharacter, lDifficultyEnum);
      });
      // Stealth preview with no assist; the last of this block.
      BindExternalFunction<string, string>("StealthTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        StealthTestPreview(lOwhCharacter, lDifficultyEnum);
      });

      // Preview bindings with exactly one assisting character, covering all 21 skills. The script
      // passes lead, assist and difficulty; the code resolves the lead, parses the difficulty,
      // then resolves the assist while building a one-element OWHCharacter array for the array
      // overload of the preview method. One assist is the only count these bindings can express.
      BindExternalFunction<string, string, string>(
        "MeleeTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          // A fresh array is created on every call, so whatever the preview method does with it
          // cannot affect later calls.
          MeleeTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Shooting preview with one assist, built the same way as the Melee one.
      BindExternalFunction<string, string, string>(
        "ShootingTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ShootingTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Strength preview with one assist.
      BindExternalFunction<string, string, string>(
        "StrengthTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          StrengthTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Endurance preview with one assist.
      BindExternalFunction<string, string, string>(
        "EnduranceTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          EnduranceTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Dexterity preview with one assist.
      BindExternalFunction<string, string, string>(
        "DexterityTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          DexterityTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Agility preview with one assist.
      BindExternalFunction<string, string, string>(
        "AgilityTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          AgilityTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Intelligence preview with one assist.
      BindExternalFunction<string, string, string>(
        "IntelligenceTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          IntelligenceTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Charisma preview with one assist.
      BindExternalFunction<string, string, string>(
        "CharismaTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          CharismaTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Mind preview with one assist.
      BindExternalFunction<string, string, string>(
        "MindTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MindTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Persuasion preview with one assist.
      BindExternalFunction<string, string, string>(
        "PersuasionTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          PersuasionTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Metabolism preview with one assist; unlike the no-assist Metabolism preview, this one
      // takes three strings.
      BindExternalFunction<string, string, string>(
        "MetabolismTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MetabolismTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Intimidation preview with one assist.
      BindExternalFunction<string, string, string>(
        "IntimidationTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          IntimidationTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Commandment preview with one assist.
      BindExternalFunction<string, string, string>(
        "CommandmentTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          CommandmentTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Conjuration preview with one assist.
      BindExternalFunction<string, string, string>(
        "ConjurationTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ConjurationTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Manipulation preview with one assist.
      BindExternalFunction<string, string, string>(
        "ManipulationTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ManipulationTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Occultism preview with one assist.
      BindExternalFunction<string, string, string>(
        "OccultismTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          OccultismTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Investigation preview with one assist.
      BindExternalFunction<string, string, string>(
        "InvestigationTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          InvestigationTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Acrobatics preview with one assist.
      BindExternalFunction<string, string, string>(
        "AcrobaticsTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          AcrobaticsTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Mental resilience preview with one assist.
      BindExternalFunction<string, string, string>(
        "MentalResilienceTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MentalResilienceTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Perception preview with one assist.
      BindExternalFunction<string, string, string>(
        "PerceptionTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          PerceptionTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Stealth preview with one assist; last of the assisted previews.
      BindExternalFunction<string, string, string>(
        "StealthTestPreviewOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          StealthTestPreview(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );

      // Full skill tests for one character, for all 21 skills, run at the script call and ahead of
      // any entries still waiting in _queuedFuncs. Each delegate returns nothing, so the script
      // receives no result from the call itself. The character is resolved and the difficulty
      // parsed as in the preview bindings.
      BindExternalFunction<string, string>("MeleeTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        // An unknown or misspelled difficulty throws ArgumentException here, before MeleeTest is
        // reached, so no test is started for that call.
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MeleeTest(lOwhCharacter, lDifficultyEnum);
      });
      // Shooting test with no assist.
      BindExternalFunction<string, string>("ShootingTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ShootingTest(lOwhCharacter, lDifficultyEnum);
      });
      // Strength test with no assist.
      BindExternalFunction<string, string>("StrengthTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        StrengthTest(lOwhCharacter, lDifficultyEnum);
      });
      // Endurance test with no assist.
      BindExternalFunction<string, string>("EnduranceTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        EnduranceTest(lOwhCharacter, lDifficultyEnum);
      });
      // Dexterity test with no assist.
      BindExternalFunction<string, string>("DexterityTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        DexterityTest(lOwhCharacter, lDifficultyEnum);
      });
      // Agility test with no assist.
      BindExternalFunction<string, string>("AgilityTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        AgilityTest(lOwhCharacter, lDifficultyEnum);
      });
      // Intelligence test with no assist.
      BindExternalFunction<string, string>("IntelligenceTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        IntelligenceTest(lOwhCharacter, lDifficultyEnum);
      });
      // Charisma test with no assist.
      BindExternalFunction<string, string>("CharismaTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        CharismaTest(lOwhCharacter, lDifficultyEnum);
      });
      // Mind test with no assist.
      BindExternalFunction<string, string>("MindTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MindTest(lOwhCharacter, lDifficultyEnum);
      });
      // Persuasion test with no assist.
      BindExternalFunction<string, string>("PersuasionTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        PersuasionTest(lOwhCharacter, lDifficultyEnum);
      });
      // Metabolism test with no assist.
      BindExternalFunction<string, string>("MetabolismTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MetabolismTest(lOwhCharacter, lDifficultyEnum);
      });
      // Intimidation test with no assist.
      BindExternalFunction<string, string>("IntimidationTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        IntimidationTest(lOwhCharacter, lDifficultyEnum);
      });
      // Commandment test with no assist.
      BindExternalFunction<string, string>("CommandmentTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        CommandmentTest(lOwhCharacter, lDifficultyEnum);
      });
      // Conjuration test with no assist.
      BindExternalFunction<string, string>("ConjurationTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ConjurationTest(lOwhCharacter, lDifficultyEnum);
      });
      // Manipulation test with no assist.
      BindExternalFunction<string, string>("ManipulationTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ManipulationTest(lOwhCharacter, lDifficultyEnum);
      });
      // Occultism test with no assist.
      BindExternalFunction<string, string>("OccultismTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        OccultismTest(lOwhCharacter, lDifficultyEnum);
      });
      // Investigation test with no assist.
      BindExternalFunction<string, string>("InvestigationTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        InvestigationTest(lOwhCharacter, lDifficultyEnum);
      });
      // Acrobatics test with no assist.
      BindExternalFunction<string, string>("AcrobaticsTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        AcrobaticsTest(lOwhCharacter, lDifficultyEnum);
      });
      // Mental resilience test with no assist.
      BindExternalFunction<string, string>("MentalResilienceTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MentalResilienceTest(lOwhCharacter, lDifficultyEnum);
      });
      // Perception test with no assist.
      BindExternalFunction<string, string>("PerceptionTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        PerceptionTest(lOwhCharacter, lDifficultyEnum);
      });
      // Stealth test with no assist.
      BindExternalFunction<string, string>("StealthTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        StealthTest(lOwhCharacter, lDifficultyEnum);
      });

      // Simple variants of the 21 tests, same arguments and same resolve-parse-call steps, but
      // calling the SimpleTest method for each skill. They also run at call time and return
      // nothing to the script.
      BindExternalFunction<string, string>("MeleeSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MeleeSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Shooting simple test with no assist.
      BindExternalFunction<string, string>("ShootingSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ShootingSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Strength simple test with no assist.
      BindExternalFunction<string, string>("StrengthSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        StrengthSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Endurance simple test with no assist.
      BindExternalFunction<string, string>("EnduranceSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        EnduranceSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Dexterity simple test with no assist.
      BindExternalFunction<string, string>("DexteritySimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        DexteritySimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Agility simple test with no assist.
      BindExternalFunction<string, string>("AgilitySimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        AgilitySimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Intelligence simple test with no assist.
      BindExternalFunction<string, string>("IntelligenceSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        IntelligenceSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Charisma simple test with no assist.
      BindExternalFunction<string, string>("CharismaSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        CharismaSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Mind simple test with no assist.
      BindExternalFunction<string, string>("MindSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MindSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Persuasion simple test with no assist.
      BindExternalFunction<string, string>("PersuasionSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        PersuasionSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Metabolism simple test with no assist.
      BindExternalFunction<string, string>("MetabolismSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MetabolismSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Intimidation simple test with no assist.
      BindExternalFunction<string, string>("IntimidationSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        IntimidationSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Commandment simple test with no assist.
      BindExternalFunction<string, string>("CommandmentSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        CommandmentSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Conjuration simple test with no assist.
      BindExternalFunction<string, string>("ConjurationSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ConjurationSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Manipulation simple test with no assist.
      BindExternalFunction<string, string>("ManipulationSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        ManipulationSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Occultism simple test with no assist.
      BindExternalFunction<string, string>("OccultismSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        OccultismSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Investigation simple test with no assist.
      BindExternalFunction<string, string>("InvestigationSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        InvestigationSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Acrobatics simple test with no assist.
      BindExternalFunction<string, string>("AcrobaticsSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        AcrobaticsSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Mental resilience simple test with no assist.
      BindExternalFunction<string, string>("MentalResilienceSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        MentalResilienceSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Perception simple test with no assist.
      BindExternalFunction<string, string>("PerceptionSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        PerceptionSimpleTest(lOwhCharacter, lDifficultyEnum);
      });
      // Stealth simple test with no assist.
      BindExternalFunction<string, string>("StealthSimpleTest", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
        StealthSimpleTest(lOwhCharacter, lDifficultyEnum);
      });

      // Full tests with one assisting character, for all 21 skills. Same wrapping as the assisted
      // previews: lead resolved, difficulty parsed, assist resolved into a new one-element array,
      // then the array overload of the test runs at call time.
      BindExternalFunction<string, string, string>(
        "MeleeTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          // The assist is resolved last, so a failing difficulty parse stops the call before the
          // assist key is ever looked up.
          MeleeTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Shooting test with one assist.
      BindExternalFunction<string, string, string>(
        "ShootingTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ShootingTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Strength test with one assist.
      BindExternalFunction<string, string, string>(
        "StrengthTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          StrengthTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Endurance test with one assist.
      BindExternalFunction<string, string, string>(
        "EnduranceTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          EnduranceTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Dexterity test with one assist.
      BindExternalFunction<string, string, string>(
        "DexterityTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          DexterityTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Agility test with one assist.
      BindExternalFunction<string, string, string>(
        "AgilityTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          AgilityTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Intelligence test with one assist.
      BindExternalFunction<string, string, string>(
        "IntelligenceTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          IntelligenceTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Charisma test with one assist.
      BindExternalFunction<string, string, string>(
        "CharismaTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          CharismaTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Mind test with one assist.
      BindExternalFunction<string, string, string>(
        "MindTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MindTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Persuasion test with one assist.
      BindExternalFunction<string, string, string>(
        "PersuasionTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          PersuasionTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Metabolism test with one assist.
      BindExternalFunction<string, string, string>(
        "MetabolismTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MetabolismTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Intimidation test with one assist.
      BindExternalFunction<string, string, string>(
        "IntimidationTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          IntimidationTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Commandment test with one assist.
      BindExternalFunction<string, string, string>(
        "CommandmentTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          CommandmentTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Conjuration test with one assist.
      BindExternalFunction<string, string, string>(
        "ConjurationTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ConjurationTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Manipulation test with one assist.
      BindExternalFunction<string, string, string>(
        "ManipulationTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ManipulationTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Occultism test with one assist.
      BindExternalFunction<string, string, string>(
        "OccultismTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          OccultismTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Investigation test with one assist.
      BindExternalFunction<string, string, string>(
        "InvestigationTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          InvestigationTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Acrobatics test with one assist.
      BindExternalFunction<string, string, string>(
        "AcrobaticsTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          AcrobaticsTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Mental resilience test with one assist.
      BindExternalFunction<string, string, string>(
        "MentalResilienceTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MentalResilienceTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Perception test with one assist.
      BindExternalFunction<string, string, string>(
        "PerceptionTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          PerceptionTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Stealth test with one assist.
      BindExternalFunction<string, string, string>(
        "StealthTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          StealthTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );

      // Simple tests with one assisting character, same array wrapping, calling the SimpleTest
      // array overload for each skill at call time.
      BindExternalFunction<string, string, string>(
        "MeleeSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MeleeSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Shooting simple test with one assist.
      BindExternalFunction<string, string, string>(
        "ShootingSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ShootingSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Strength simple test with one assist.
      BindExternalFunction<string, string, string>(
        "StrengthSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          StrengthSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // The script-facing name here is EnduranceTestSimpleTestOneAssist, not
      // EnduranceSimpleTestOneAssist, so scripts must call it by that exact string; it still runs
      // EnduranceSimpleTest with the one-element assist array.
      BindExternalFunction<string, string, string>(
        "EnduranceTestSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          EnduranceSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Dexterity simple test with one assist.
      BindExternalFunction<string, string, string>(
        "DexteritySimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          DexteritySimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Agility simple test with one assist.
      BindExternalFunction<string, string, string>(
        "AgilitySimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          AgilitySimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Intelligence simple test with one assist.
      BindExternalFunction<string, string, string>(
        "IntelligenceSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          IntelligenceSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Charisma simple test with one assist.
      BindExternalFunction<string, string, string>(
        "CharismaSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          CharismaSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Mind simple test with one assist.
      BindExternalFunction<string, string, string>(
        "MindSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MindSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Persuasion simple test with one assist.
      BindExternalFunction<string, string, string>(
        "PersuasionSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          PersuasionSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Metabolism simple test with one assist.
      BindExternalFunction<string, string, string>(
        "MetabolismSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MetabolismSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Intimidation simple test with one assist.
      BindExternalFunction<string, string, string>(
        "IntimidationSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          IntimidationSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Commandment simple test with one assist.
      BindExternalFunction<string, string, string>(
        "CommandmentSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          CommandmentSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Conjuration simple test with one assist.
      BindExternalFunction<string, string, string>(
        "ConjurationSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ConjurationSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Manipulation simple test with one assist.
      BindExternalFunction<string, string, string>(
        "ManipulationSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          ManipulationSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Occultism simple test with one assist.
      BindExternalFunction<string, string, string>(
        "OccultismSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          OccultismSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Investigation simple test with one assist.
      BindExternalFunction<string, string, string>(
        "InvestigationSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          InvestigationSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Acrobatics simple test with one assist.
      BindExternalFunction<string, string, string>(
        "AcrobaticsSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          AcrobaticsSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Mental resilience simple test with one assist.
      BindExternalFunction<string, string, string>(
        "MentalResilienceSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          MentalResilienceSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Perception simple test with one assist.
      BindExternalFunction<string, string, string>(
        "PerceptionSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          PerceptionSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );
      // Stealth simple test with one assist; the last of the assisted simple tests.
      BindExternalFunction<string, string, string>(
        "StealthSimpleTestOneAssist",
        delegate (string lCharacter, string lAssist, string lDifficulty)
        {
          OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
          Difficulty lDifficultyEnum = Enum.Parse<Difficulty>(lDifficulty);
          StealthSimpleTest(lOwhCharacter, new OWHCharacter[] { GetCharacterFromListValue(lAssist) }, lDifficultyEnum);
        }
      );

      // Damage bindings act at call time and return the character method's result to the script,
      // so the script can branch on it in the same line; none of them is queued.
      BindExternalFunction<string, int>("TakeDamage", delegate (string pCharacter, int pValue)
      {
        OWHCharacter lCharacter = GetCharacterFromListValue(pCharacter);
        return lCharacter.TakeDamage(pValue);
      });
      // Same as TakeDamage but calls TakeDirectDamage; the amount is passed through unchecked.
      BindExternalFunction<string, int>("TakeDirectDamage", delegate (string pCharacter, int pValue)
      {
        OWHCharacter lCharacter = GetCharacterFromListValue(pCharacter);
        return lCharacter.TakeDirectDamage(pValue);
      });
      // The body part string is parsed to BodyPart after the character is resolved; an unknown
      // name throws ArgumentException and no damage is applied.
      BindExternalFunction<string, int, string>("TakeLocalizedDamage", delegate (string pCharacter, int pValue, string pBodyPart)
      {
        OWHCharacter lCharacter = GetCharacterFromListValue(pCharacter);
        return lCharacter.TakeLocalizedDamage(pValue, Enum.Parse<BodyPart>(pBodyPart));
      });

      // Calls SetTestPreview with null instead of a preview built from a character and difficulty,
      // at call time.
      BindExternalFunction("NoTestPreview", ()
      => _dialogWindow.SetTestPreview(null));
      // Runs HideNextTest at call time; since tests also run at call time, the script calls it
      // before the test it targets.
      BindExternalFunction("HideNextTest", delegate ()
      {
        HideNextTest();
      });
      // Single-character previews for Melee through Persuasion; together with the block near the
      // top they cover all 21 skills. The difficulty is parsed inline in the argument list, which
      // behaves the same as parsing into a local first.
      BindExternalFunction<string, string>("MeleeTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        MeleeTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Shooting preview with no assist.
      BindExternalFunction<string, string>("ShootingTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        ShootingTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Strength preview with no assist.
      BindExternalFunction<string, string>("StrengthTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        StrengthTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Endurance preview with no assist.
      BindExternalFunction<string, string>("EnduranceTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        EnduranceTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Dexterity preview with no assist.
      BindExternalFunction<string, string>("DexterityTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        DexterityTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Agility preview with no assist.
      BindExternalFunction<string, string>("AgilityTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        AgilityTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Intelligence preview with no assist.
      BindExternalFunction<string, string>("IntelligenceTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        IntelligenceTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Charisma preview with no assist.
      BindExternalFunction<string, string>("CharismaTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        CharismaTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Mind preview with no assist.
      BindExternalFunction<string, string>("MindTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        MindTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // Persuasion preview with no assist.
      BindExternalFunction<string, string>("PersuasionTestPreview", delegate (string lCharacter, string lDifficulty)
      {
        OWHCharacter lOwhCharacter = GetCharacterFromListValue(lCharacter);
        PersuasionTestPreview(lOwhCharacter, Enum.Parse<Difficulty>(lDifficulty));
      });
      // The clue is looked up by GUID and added to the player only when the entry runs. Because
      // HaveClue below runs at call time, a HaveClue right after AddClue in the script can still
      // see the state before the add if the queue has not run yet.
      BindExternalFunction<string>("AddClue", delegate (string pClueGuid)
      {
        _queuedFuncs.Enqueue((() => _characterManager.Player.AddClue(_guidObjectReferences.GetClue(pClueGuid))));
      });
      // Returns at call time whether the player holds the clue found by GUID; pending AddClue
      // entries are not taken into account.
      BindExternalFunction<string>("HaveClue", delegate (string pClueGuid)
      {
        return _characterManager.Player.HaveClue(_guidObjectReferences.GetClue(pClueGuid));
      });
      // Returns at call time what _storyProgressionManager.NPCAskedAboutClue reports for the NPC's
      // CharEnum and the clue's ID; the cast throws InvalidCastException if the character is not a
      // StoryCharacter.
      BindExternalFunction<string, string>("NPCHaveClue", delegate (string pCharacter, string pClueGuid)
      {
        return _storyProgressionManager.NPCAskedAboutClue(((StoryCharacter)GetCharacterFromListValue(pCharacter)).CharEnum, _guidObjectReferences.GetClue(pClueGuid).ID);
      });

      // The character key, item GUID and quantity are passed as raw values to AddItemToInventory
      // when the entry runs; resolution and quantity handling happen in that method.
      BindExternalFunction<string, string, int>("AddItemToInventory", delegate (string pCharacter, string pItemGuid, int pQty)
      {
        _queuedFuncs.Enqueue((()
        => AddItemToInventory(pCharacter, pItemGuid, pQty)));
      });
      // Queued like AddItemToInventory, but with no quantity argument, calling
      // AddLevelItemToInventory with the two raw strings.
      BindExternalFunction<string, string>("AddLevelItemToInventory", delegate (string pCharacter, string pItemGuid)
      {
        _queuedFuncs.Enqueue((()
        => AddLevelItemToInventory(pCharacter, pItemGuid)));
      });
      // Returns at call time whether the character holds the item, matched by the ID of the item
      // found by GUID. Items still waiting in the queue from AddItemToInventory are not counted
      // yet.
      BindExternalFunction<string, string>("HaveItem", delegate (string pCharacter, string pItemGuid)
      {
        return GetCharacterFromListValue(pCharacter).HaveItem(_guidObjectReferences.GetItem(pItemGuid).ID);
      });
    }
  }
};
