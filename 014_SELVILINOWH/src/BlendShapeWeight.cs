/*
 * Drives a character's face by mapping ten emotion values onto blend shapes 0–9 of one
 * SkinnedMeshRenderer. Each emotion property reads or writes the weight at a fixed index directly
 * on the renderer, so this component keeps no emotion state of its own. SetEmotion and
 * UpdateEmotion both clear every shape first and then show only the single dominant emotion,
 * scaled by 100. One takes its values from an EmotionalState, the other from a character's
 * NPCBrain. Because of the reset, each call fully replaces what the previous one displayed.
 */
using SELVILIN.AI;
using UnityEngine;

namespace SELVILIN.OWH
{
    public class BlendShapeWeight : MonoBehaviour
    {
        /// <summary>
        /// Must be assigned in the inspector, since every property dereferences it, and its mesh
        /// needs at least ten blend shapes because the properties use indices 0 to 9.
        /// </summary>
        [SerializeField] private SkinnedMeshRenderer skinnedMeshRenderer;

        /// <summary>
        /// The properties have no backing fields, so a read returns the renderer's current weight
        /// at that index. The order of indices must match the order of the shapes in the mesh.
        /// </summary>
        public float Anger
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(0); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(0, value); }
        }

        public float Admiration
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(1); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(1, value); }
        }

        public float Dissapointment
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(2); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(2, value); }
        }

        public float Fear
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(3); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(3, value); }
        }

        public float Hope
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(4); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(4, value); }
        }

        public float Joy
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(5); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(5, value); }
        }

        public float Pride
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(6); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(6, value); }
        }

        public float Relief
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(7); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(7, value); }
        }

        public float Sadness
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(8); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(8, value); }
        }

        public float Shame
        {
            get { return skinnedMeshRenderer.GetBlendShapeWeight(9); }
            set { skinnedMeshRenderer.SetBlendShapeWeight(9, value); }
        }

        /// <summary>
        /// Writes zero to all ten shapes through the properties, leaving the face neutral.
        /// </summary>
        public void ResetEmotion()
        {
            Anger = 0;
            Admiration = 0;
            Dissapointment = 0;
            Fear = 0;
            Hope = 0;
            Joy = 0;
            Pride = 0;
            Relief = 0;
            Sadness = 0;
            Shame = 0;
        }

        /// <summary>
        /// Resets first so the shape of a previously dominant emotion does not stay visible. Then
        /// only the shape for HigherEmotion is set, using that emotion's value times 100. For
        /// example, if HigherEmotion is Joy and Joy is 0.6, shape 5 gets a weight of 60 and all the
        /// others stay at 0.
        /// </summary>
        public void SetEmotion(EmotionalState  newState)
        {
            ResetEmotion();
            switch (newState.HigherEmotion)
            {
                case EmotionalState.Emotion.Anger:
                    Anger = newState.Anger * 100;
                    break;
                case EmotionalState.Emotion.Admiration:
                    Admiration = newState.Admiration * 100;
                    break;
                case EmotionalState.Emotion.Disappointment:
                    Dissapointment = newState.Disappointment * 100;
                    break;
                case EmotionalState.Emotion.Fear:
                    Fear = newState.Fear * 100;
                    break;
                case EmotionalState.Emotion.Hope:
                    Hope = newState.Hope * 100;
                    break;
                case EmotionalState.Emotion.Joy:
                    Joy = newState.Joy * 100;
                    break;
                case EmotionalState.Emotion.Pride:
                    Pride = newState.Pride * 100;
                    break;
                case EmotionalState.Emotion.Relief:
                    Relief = newState.Relief * 100;
                    break;
                case EmotionalState.Emotion.Sadness:
                    Sadness = newState.Sadness * 100;
                    break;
                case EmotionalState.Emotion.Shame:
                    Shame = newState.Shame * 100;
                    break;
                // If HigherEmotion matches none of the ten cases, every shape stays at zero from
                // the reset.
                default:
                    break;
            }
        }

        /// <summary>
        /// Follows the same reset-then-single-shape rule as SetEmotion. The difference is that it
        /// reads from the character's Entity, which is fetched once into a local variable, and
        /// selects the shape by HigherTriggeredEmotion rather than HigherEmotion.
        /// </summary>
        public void UpdateEmotion(OWHAICharacter oWHAICharacter)
        {
            ResetEmotion();

            NPCBrain entity = oWHAICharacter.Entity;
            switch (entity.HigherTriggeredEmotion)
            {
                case EmotionalState.Emotion.Anger:
                    Anger = entity.Anger * 100;
                    break;
                case EmotionalState.Emotion.Admiration:
                    Admiration = entity.Admiration * 100;
                    break;
                case EmotionalState.Emotion.Disappointment:
                    Dissapointment = entity.Disappointment * 100;
                    break;
                case EmotionalState.Emotion.Fear:
                    Fear = entity.Fear * 100;
                    break;
                case EmotionalState.Emotion.Hope:
                    Hope = entity.Hope * 100;
                    break;
                case EmotionalState.Emotion.Joy:
                    Joy = entity.Joy * 100;
                    break;
                case EmotionalState.Emotion.Pride:
                    Pride = entity.Pride * 100;
                    break;
                case EmotionalState.Emotion.Relief:
                    Relief = entity.Relief * 100;
                    break;
                case EmotionalState.Emotion.Sadness:
                    Sadness = entity.Sadness * 100;
                    break;
                case EmotionalState.Emotion.Shame:
                    Shame = entity.Shame * 100;
                    break;
                // An unmatched value leaves the face neutral, just as in SetEmotion.
                default:
                    break;
            }
        }
    }
}
