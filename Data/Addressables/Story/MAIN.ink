INCLUDE Intro.ink
EXTERNAL SetSpeakerNarrator(msgType, receiverType)
LIST CharacterEnum = Man, Woman, Margaret, Albert, Henry, John, Eleanor, Thomas
LIST StoryChapter = CHAPITRE1
LIST StoryScene = Intro
VAR PC = ()
VAR Ally = ()
VAR NPC = ()
VAR Actor = ()
VAR Chapter = ()
VAR Scene = ()
VAR Trust = 0
-> DONE
