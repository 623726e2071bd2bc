/*
 * Extension methods that change a SpriteRenderer's alpha in equal timed steps through the
 * DecreaseAplha and IncreaseAplha color extensions. Neither method sets an end value after its
 * loop.
 */
using System.Threading.Tasks;
using SELVILIN.Extensions;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class SpriteAsync
    {
        public static async Task FadeOutAsync(this SpriteRenderer pSprite, float pDuration, int pIteration)
        {
            float fadestep = 1f / pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pSprite.color = pSprite.color.DecreaseAplha(fadestep);
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
        }

        public static async Task FadeInAsync(this SpriteRenderer pSprite, float pDuration, int pIteration, float pMaxFade = 1f)
        {
            // The per-step amount is pMaxFade split over the steps, so the total requested change
            // is pMaxFade: 0.6 over 3 iterations asks for 0.2 per step.
            float fadestep = pMaxFade / pIteration;
            float durationstep = pDuration / pIteration;

            for (int i = 0; i < pIteration; i++)
            {
                pSprite.color = pSprite.color.IncreaseAplha(fadestep);
                await Awaitable.WaitForSecondsAsync(durationstep);
            }
        }
    }
}
