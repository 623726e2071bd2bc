/*
 * Story trigger that, when the player fires it, stops player movement, runs the story action for
 * its type, then runs the base trigger behaviour.
 */
using SELVILIN.Story;
using UnityEngine;

public class StoryTrigger : DestroyableTrigger {

	public enum StoryTriggerType{
		SetDivert,
		ReadDivert,
		Resume,
		TalkBubble,
		File,
		Inspect
	}

	[SerializeField]
	protected StoryTriggerType _type = StoryTriggerType.Resume;

	public StoryTriggerType Type{
		get{ return _type; }
	}

	public override void Trigger(PlayerCharacterController pController){
		pController.ResetMoove();
		TriggerSwitch();
		base.Trigger(pController);
	}

	public virtual void TriggerSwitch(){
		switch (_type) {
		case StoryTriggerType.Resume:
			StoryManager.Instance.ResumeDialog();
			break;
		// Types other than Resume do nothing here; StoryTextTrigger overrides this to handle its
		// text-based types.
		default:
			break;
		}
	}

}
