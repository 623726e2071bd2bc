=== Prologue ===
~ SetSpeakerNarrator("Dialog", "Player")
Intro_01
* [Intro_Choice_Trust]
  ~ Trust = Trust + 1
  Intro_02
* [Intro_Choice_Leave]
- -> END
