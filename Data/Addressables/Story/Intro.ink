=== Prologue ===
~ SetSpeakerNarrator("Dialog", "Player")
Intro_02
~ SetSpeaker("Margaret", "Talk", "Player")
~ PlaySFX("ChestOpen")
Intro_01
* [Intro_Choice_Trust]
  ~ Trust = Trust + 1
  Intro_Trust
* [Intro_Choice_Leave]
- ~ InvokeEvent("OpenCurtain")
~ InvokeEvent("ActivateChoice1")
~ InvokeEvent("TeleportPCGroupAtStart")
~ SetSpeakerNarrator("Dialog", "Player")
Intro_Curtain
-> END

=== Rush ===
~ SetTimedChoice(1)
Intro_02
* [Intro_Choice_Trust] -> END
* [Intro_Choice_Leave] -> END

=== Bubble ===
Intro_Trust
Intro_02
-> DONE

=== Meeting ===
~ Actor = (Margaret)
~ EarnXP("Margaret", 10)
~ StrengthSimpleTest("Margaret", "VeryEasy")
Intro_01
~ StoryFinish()
-> END

=== function twice(x) ===
~ return x * 2

=== Evidence ===
~ AddClue("Obj_Clue_0123456789abcdef0123456789abcdef")
Intro_02
{HaveClue("Obj_Clue_0123456789abcdef0123456789abcdef"): Intro_Trust}
-> END
