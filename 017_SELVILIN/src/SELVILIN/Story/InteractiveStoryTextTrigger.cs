/*
 * Story text trigger that also fades an outline in and out, at inspector-set speeds from 0 to 10,
 * when StartOutline and StopOutline are called.
 */
using UnityEngine;

namespace SELVILIN.Story
{
    public sealed class InteractiveStoryTextTrigger : StoryTextTrigger
    {
        [Range(0, 10)]
        [SerializeField]
        private float _fadeInSpeed = 2;

        [Range(0, 10)]
        [SerializeField]
        private float _fadeOutSpeed = 5;

        [SerializeField]
        private Outline _outline;

        public void StartOutline()
        {
            _outline.FadeIn(this._fadeInSpeed);
        }

        public void StopOutline()
        {
            _outline.FadeOut(this._fadeOutSpeed);
        }
    }
}
