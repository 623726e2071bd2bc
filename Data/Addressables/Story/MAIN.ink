INCLUDE Intro.ink
INCLUDE Events.ink
INCLUDE Chapter1.ink
EXTERNAL SetSpeakerNarrator(msgType, receiverType)
EXTERNAL SetSpeaker(character, msgType, receiverType)
EXTERNAL PlaySFX(sound)
EXTERNAL SetTimedChoice(seconds)
EXTERNAL EarnXP(character, xp)
EXTERNAL StrengthSimpleTest(character, difficulty)
EXTERNAL StoryFinish()
EXTERNAL AddClue(clue)
EXTERNAL HaveClue(clue)
LIST CharacterEnum = Character1, Girl, Man, Woman, Margaret, Albert, Henry, John, Eleanor, Thomas, Player, Host, Scare
LIST StoryChapter = CHAPITRE1, CH1, Chapter0, ChapterA, First
LIST StoryScene = Intro, Sc1, Sc2, Sc3, EndScene, MURDER, ReefPlant, ReefPlank
VAR PC = ()
VAR Ally = ()
VAR NPC = ()
VAR Actor = ()
VAR Chapter = ()
VAR Scene = ()
VAR Trust = 0
VAR LastSimpleTestResult = false
-> DONE
