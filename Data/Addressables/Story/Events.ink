EXTERNAL InvokeEvent(eventName)
EXTERNAL InvokeEvent1Arg(eventName, arg)

=== Events_Call ===
~ SetSpeakerNarrator("Dialog", "Player")
~ InvokeEvent1Arg("Open", "Margaret")
~ InvokeEvent("Wait")
Intro_02
-> END

=== Talk_Margaret ===
~ SetSpeaker("Margaret", "Talk", "Player")
Intro_Trust
-> END

=== Margaret_Present ===
= Clue_12(asked, isGirl, isMurderer)
~ SetSpeaker("Margaret", "Talk", "Player")
{asked: Intro_Trust|Intro_02}
-> END
