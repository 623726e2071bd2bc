/*
 * A story trigger that carries a text value, used as a divert name or as bubble text. Other
 * trigger types fall back to the base handling.
 */
using SELVILIN.Story;
using UnityEngine;

public class StoryTextTrigger : StoryTrigger {
	[SerializeField]
	string _value;

	public override void TriggerSwitch(){
		switch (_type) {
		case StoryTriggerType.SetDivert:
			StoryManager.Instance.SetDivert(_value);
			break;
		case StoryTriggerType.ReadDivert:
			StoryManager.Instance.ReadDiverts(_value);
			break;
		case StoryTriggerType.TalkBubble:
			StoryManager.Instance.DisplayPlayerTalkBubble(_value);
			break;
		default:
			base.TriggerSwitch();
			break;
		}
	}
}
