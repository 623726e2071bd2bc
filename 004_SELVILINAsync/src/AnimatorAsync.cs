/*
 * Extension methods that let async code wait on an Animator by polling one layer's current state
 * through AsyncUtility.WaitUntil and WaitWhile. None of them change the Animator. Hash overloads
 * compare against shortNameHash, so the hash must come from the state's short name, not its full
 * path.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace SELVILIN.Async
{
    public static class AnimatorAsync
    {
        /// <summary>
        /// Completes only after the state has been entered and then left. If the state is already
        /// playing, the first wait passes at once and only the exit is awaited.
        /// </summary>
        public static async Task WaitForAnimation(this Animator pAnimator, int pStateHash, int pLayer = 0)
        {
            await AsyncUtility.WaitUntil(() => pAnimator.GetCurrentAnimatorStateInfo(pLayer).shortNameHash == pStateHash);
            await AsyncUtility.WaitWhile(() => pAnimator.GetCurrentAnimatorStateInfo(pLayer).shortNameHash == pStateHash);
        }

        public static async Task WaitForAnimationCompletion(this Animator pAnimator, int pStateHash, int pLayer = 0)
        {
            await AsyncUtility.WaitUntil(() => pAnimator.GetCurrentAnimatorStateInfo(pLayer).shortNameHash == pStateHash);
            // For a looping state normalizedTime keeps growing past 1, so this wait ends near the
            // end of the first loop, once 0.99 is reached.
            await AsyncUtility.WaitUntil(() => pAnimator.GetCurrentAnimatorStateInfo(pLayer).normalizedTime >= 0.99f);
        }
        public static async Task WaitAnimatorTransition(this Animator pAnimator, int pFinalStateHash, int pLayer = 0)
        {
            await AsyncUtility.WaitForFixedUpdate;
            await AsyncUtility.WaitWhile(() => pAnimator.IsInTransition(pLayer));
            await AsyncUtility.WaitUntil(() => pAnimator.GetCurrentAnimatorStateInfo(pLayer).shortNameHash == pFinalStateHash);
        }
        public static async Task WaitAnimatorTransition(this Animator pAnimator, string pFinalStateName, int pLayer = 0)
        {
            await AsyncUtility.WaitForFixedUpdate;
            await AsyncUtility.WaitWhile(() => pAnimator.IsInTransition(pLayer));
            await AsyncUtility.WaitUntil(() => pAnimator.GetCurrentAnimatorStateInfo(pLayer).IsName(pFinalStateName));
        }
        public static async Task WaitUntilTransition(this Animator pAnimator, int pLayer = 0)
        {
            await AsyncUtility.WaitUntil(() => pAnimator.IsInTransition(pLayer));
        }
    }
}
