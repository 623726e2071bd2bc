EXTERNAL OpenTutorialFrame(id)
EXTERNAL IntroduceNPC(character)
EXTERNAL AddCharacterToDialog(character)
EXTERNAL MindTest(character, difficulty)
EXTERNAL TakeDirectDamage(character, value)
EXTERNAL ChangeMoral(character, value)
EXTERNAL AddItemToInventory(character, item, quantity)
EXTERNAL SendEmotionalEvent(eventGuid)
EXTERNAL SetSpeakerPlayerAndReceiver(msgType, receivers)
EXTERNAL GetEmotion(character)
LIST TestResult = CriticalFail, ExtremeFail, VeryFail, Fail, LowFail, LowSuccess, Success, VerySuccess, ExtremeSuccess, CriticalSuccess
LIST Emotion = None, Joy, Hope, Relief, Pride, Admiration, Sadness, Fear, Disappointment, Shame, Anger
VAR LastTestResult = ()

=== Fishnet ===
~ SetSpeakerNarrator("Dialog", "Player")
~ OpenTutorialFrame(0)
Fishnet_01
~ MindTest("Scare", "VeryHard")
Fishnet_02
~ AddClue("Obj_Clue_0123456789abcdef0123456789abcdef")
Fishnet_03
~ InvokeEvent("ActivateChoice2")
-> END

=== CoconutTree ===
~ SetSpeakerNarrator("Dialog", "Player")
~ InvokeEvent("TakeCoconut")
CoconutTree_01
~ temp hurt = TakeDirectDamage("Scare", 2)
CoconutTree_02
-> END

=== Coconut ===
~ SetSpeakerNarrator("Dialog", "Player")
~ AddItemToInventory("Scare", "Obj_Item_0123456789abcdef0123456789abcd21", 1)
Coconut_01
-> END

=== Beach_Margaret ===
~ IntroduceNPC("Margaret")
~ AddCharacterToDialog("Margaret")
~ SetSpeakerPlayerAndReceiver("Talk", "Margaret")
Intro_Greeting
~ SetSpeakerNarrator("Dialog", "Player")
~ SendEmotionalEvent("0123456789abcdef0123456789abcd30")
Margaret_Wave
~ SetSpeaker("Margaret", "Talk", "Player")
{GetEmotion("Margaret") == Fear: Margaret_Afraid | Margaret_Calm}
~ SetTimedChoice(10)
* [Margaret_Choice_Reef]
  ~ temp moral = ChangeMoral("Scare", -2)
  Margaret_Reef
* [Margaret_Choice_Wait]
  ~ temp lost = ChangeMoral("Scare", -1)
  Margaret_Wait
- ~ InvokeEvent("GoToReefScreen")
-> END

=== Reef ===
~ SetSpeakerNarrator("Dialog", "Player")
// The reef's set is on stage only once Margaret has led the party there.
{Beach_Margaret:
  ~ InvokeEvent("ActivateChoice3")
}
Reef_01
-> END

=== Plant ===
~ SetSpeakerNarrator("Dialog", "Player")
~ InvokeEvent("ActivateChoice4")
Plant_01
-> END

=== Plank ===
~ SetSpeakerNarrator("Dialog", "Player")
Plank_01
-> Meeting

=== Bubble_Tree ===
Bubble_Tree_01
-> DONE
