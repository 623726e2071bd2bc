/*
 * Models an NPC's emotions as ten values in an EmotionalState, plus bit flags that each value
 * switches on or off as it crosses two thresholds. Init fills per-emotion intensity and decrease
 * profiles that the other methods rely on. It builds them by averaging extraversion, neuroticism
 * and the personality traits' factors. ProcessEvent turns one emotional event into at most one
 * raised emotion: actions are judged through the moral code, and other happenings through the
 * NPC's attitude toward the object or character affected. ComputeTimeEmotionalDecrease rewrites
 * each emotion above a small floor from curves on each call. Every shown write goes through the
 * emotion properties, so the flags follow the values, and the Higher properties read those flags
 * to report the dominant emotion and whether it is good or bad.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SELVILIN.AI
{
    /// <summary>
    /// Created as an asset from the editor menu, so every SerializeField here, including the
    /// starting _state and _mentalEmotions, comes from the inspector; those two should agree,
    /// because TriggerMentalEmotion only edits flags when a value crosses a threshold.
    /// </summary>
    [CreateAssetMenu(fileName = "NPCBrain", menuName="Data/IA/Entity/NPCBrain")]
    public class NPCBrain : IntelligentEntity
    {
        /// <summary>
        /// ProcessEvent dereferences this for every judged action and for every object patient, so
        /// an asset has to be assigned before events arrive.
        /// </summary>
        [SerializeField]
        private NPCMoralCode _moralCode;

        /// <summary>
        /// ComputePersonalities averages these per emotion; each trait adds its intensity entries
        /// and decrease entries to whichever emotions their flags select.
        /// </summary>
        [Space(10f)]
        [Header("Personality")]
        [SerializeField]
        private List<PersonalityTrait> _personalityTraits;
        /// <summary>
        /// When non-zero, counts as one extra intensity entry for each of the five negative
        /// emotions, Sadness through Anger; at zero it neither adds nor counts, leaving those
        /// emotions to the traits alone.
        /// </summary>
        [SerializeField, Range(-1f, 1f)]
        private float _neuroticisme;
        /// <summary>
        /// Same role as neuroticism, but for the five positive emotions, Joy through Admiration.
        /// </summary>
        [SerializeField, Range(-1f, 1f)]
        private float _extraversion;

        /// <summary>
        /// Maps a personality profile value to a multiplier: the event handlers scale an event's
        /// strength by it, and the time decrease multiplies it in as well; with all inputs inside
        /// their inspector ranges, the profiles it receives lie in -1..1.
        /// </summary>
        [Space(10f)]
        [Header("MindSet")]
        [SerializeField]
        private AnimationCurve _influenceOnEmotion;
        /// <summary>
        /// Gives the next value of Joy, Hope, Relief, Pride and Admiration from their current value
        /// in ComputeTimeEmotionalDecrease.
        /// </summary>
        [SerializeField]
        private AnimationCurve _influenceOnPositiveEmotionDecrease;
        /// <summary>
        /// Same role as the positive curve, for Sadness, Fear, Disappointment, Shame and Anger.
        /// </summary>
        [SerializeField]
        private AnimationCurve _influenceOnNegativeEmotionDecrease;

        [Space(10f)]
        [Header("Actual State")]
        [SerializeField]
        private SocialRelation _relation;

        // emotions
        [SerializeField]
        private float _minEmoTrigVal = 0.4f;
        /// <summary>
        /// _minEmoTrigVal (0.4) and this value (0.85) split each emotion into three bands: below
        /// 0.4 no flag, from 0.4 up to 0.85 the normal flag, 0.85 and above the saturation flag;
        /// the middle band only exists while _minEmoTrigVal stays below this value.
        /// </summary>
        [SerializeField]
        private float _minSatTrigVal = 0.85f;
        /// <summary>
        /// Current value of each of the ten emotions; read directly anywhere, but written only
        /// through the emotion properties so the flags are updated too.
        /// </summary>
        [SerializeField]
        private EmotionalState _state = new EmotionalState();
        /// <summary>
        /// Two flags per emotion, a normal one and a saturated one; as long as it starts consistent
        /// with _state, TriggerMentalEmotion keeps at most one flag of each pair set.
        /// </summary>
        [SerializeField]
        private EmotionalState.MentalEmotion _mentalEmotions;

        /// <summary>
        /// Personality profiles filled by ComputePersonalities, averaged intensity factors here and
        /// averaged decrease factors in the next field; EmotionalState is reused as a ten-slot
        /// container, and readonly keeps the same instances while their values are rewritten.
        /// </summary>
        private readonly EmotionalState _personEmoIntens = new EmotionalState();
        private readonly EmotionalState _personEmoDecrease = new EmotionalState();

        /// <summary>
        /// Attitude toward each other character; ChangeCharacterAttitude keeps values it writes in
        /// -1..1, and InitialiseCharacterAttitudes replaces the whole dictionary.
        /// </summary>
        private Dictionary<IntelligentEntity, float> _characterAttitudes = new Dictionary<IntelligentEntity, float>();

        /// <summary>
        /// Emotions at or below this floor are left untouched by ComputeTimeEmotionalDecrease, so
        /// they stop changing once they sink this low.
        /// </summary>
        private static readonly float _minimalEmotionalValue = 0.02f;

        #region Properties
        /// <summary>
        /// Each emotion property follows this pattern: a write of the same value is ignored;
        /// otherwise the old value is passed to TriggerMentalEmotion before being overwritten,
        /// because the flag update needs both the old and the new band. The two flags passed are
        /// the normal and the saturated form of this emotion.
        /// </summary>
        public float Joy
        {
            get => _state.Joy;
            set
            {
                if(value != _state.Joy)
                {
                    TriggerMentalEmotion(_state.Joy, value, EmotionalState.MentalEmotion.Happy, EmotionalState.MentalEmotion.Joyful);
                    _state.Joy = value;
                }
            }
        }
        public float Hope
        {
            get => _state.Hope;
            set
            {
                if(value != _state.Hope)
                {
                    TriggerMentalEmotion(_state.Hope, value, EmotionalState.MentalEmotion.Hoping, EmotionalState.MentalEmotion.Hopeful);
                    _state.Hope = value;
                }
            }
        }
        public float Relief
        {
            get => _state.Relief;
            set
            {
                if (value != _state.Relief)
                {
                    TriggerMentalEmotion(_state.Relief, value, EmotionalState.MentalEmotion.Relief, EmotionalState.MentalEmotion.Peaceful);
                    _state.Relief = value;
                }
            }
        }
        public float Pride
        {
            get => _state.Pride;
            set
            {
                if(value != _state.Pride)
                {
                    TriggerMentalEmotion(_state.Pride, value, EmotionalState.MentalEmotion.Pride, EmotionalState.MentalEmotion.Arrogant);
                    _state.Pride = value;
                }
            }
        }
        public float Admiration
        {
            get => _state.Admiration;
            set
            {
                if(value != _state.Admiration)
                {
                    TriggerMentalEmotion(_state.Admiration, value, EmotionalState.MentalEmotion.Admiring, EmotionalState.MentalEmotion.Ecstatic);
                    _state.Admiration = value;
                }
            }
        }
        public float Sadness
        {
            get => _state.Sadness;
            set
            {
                if (value != _state.Sadness)
                {
                    TriggerMentalEmotion(_state.Sadness, value, EmotionalState.MentalEmotion.Aggrieved, EmotionalState.MentalEmotion.Sorrowful);
                    _state.Sadness = value;
                }
            }
        }
        public float Fear
        {
            get => _state.Fear;
            set
            {
                if(value != _state.Fear)
                {
                    TriggerMentalEmotion(_state.Fear, value, EmotionalState.MentalEmotion.Scared, EmotionalState.MentalEmotion.Terrorized); 
                    _state.Fear = value;
                }
            }
        }
        public float Disappointment
        {
            get => _state.Disappointment;
            set
            {
                if(value != _state.Disappointment)
                {
                    TriggerMentalEmotion(_state.Disappointment, value, EmotionalState.MentalEmotion.Disappointed, EmotionalState.MentalEmotion.Frustrated);
                    _state.Disappointment = value;
                }
            }
        }
        public float Shame
        {
            get => _state.Shame;
            set
            {
                if(value != _state.Shame)
                {
                    TriggerMentalEmotion(_state.Shame, value, EmotionalState.MentalEmotion.Ashamed, EmotionalState.MentalEmotion.Shameful);
                    _state.Shame = value;
                }
            }
        }
        public float Anger
        {
            get => _state.Anger;
            set
            {
                if (value != _state.Anger)
                {
                    TriggerMentalEmotion(_state.Anger, value, EmotionalState.MentalEmotion.Angry, EmotionalState.MentalEmotion.Furious);
                    _state.Anger = value;
                }
            }
        }
        /// <summary>
        /// Looks only at the emotion EmotionalState reports as highest and returns its saturated
        /// flag if set, else its normal flag, else Normal. For example, highest Joy with only Happy
        /// set gives Happy; a highest emotion below _minEmoTrigVal gives Normal even when other
        /// emotions have flags.
        /// </summary>
        public EmotionalState.MentalEmotion HigherMentalEmotion
        {
            get
            {
                switch (_state.HigherEmotion)
                {
                    case EmotionalState.Emotion.Joy:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Joyful) > 0) ? EmotionalState.MentalEmotion.Joyful :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Happy) > 0) ? EmotionalState.MentalEmotion.Happy : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Hope:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Hopeful) > 0) ? EmotionalState.MentalEmotion.Hopeful :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Hoping) > 0) ? EmotionalState.MentalEmotion.Hoping : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Relief:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Peaceful) > 0) ? EmotionalState.MentalEmotion.Peaceful :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Relief) > 0) ? EmotionalState.MentalEmotion.Relief : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Pride:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Arrogant) > 0) ? EmotionalState.MentalEmotion.Arrogant :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Pride) > 0) ? EmotionalState.MentalEmotion.Pride : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Admiration:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Ecstatic) > 0) ? EmotionalState.MentalEmotion.Ecstatic :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Admiring) > 0) ? EmotionalState.MentalEmotion.Admiring : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Sadness:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Sorrowful) > 0) ? EmotionalState.MentalEmotion.Sorrowful :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Aggrieved) > 0) ? EmotionalState.MentalEmotion.Aggrieved : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Fear:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Terrorized) > 0) ? EmotionalState.MentalEmotion.Terrorized :
                            ((_mentalEmotions & EmotionalState.MentalEmotion.Scared) > 0) ? EmotionalState.MentalEmotion.Scared : EmotionalState.MentalEmotion.Normal);

                    case EmotionalState.Emotion.Disappointment:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Frustrated) > 0) ? EmotionalState.MentalEmotion.Frustrated :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Disappointed) > 0) ? EmotionalState.MentalEmotion.Disappointed : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Shame:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Shameful) > 0) ? EmotionalState.MentalEmotion.Shameful :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Ashamed) > 0) ? EmotionalState.MentalEmotion.Ashamed : EmotionalState.MentalEmotion.Normal));

                    case EmotionalState.Emotion.Anger:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Furious) > 0) ? EmotionalState.MentalEmotion.Furious :
                            (((_mentalEmotions & EmotionalState.MentalEmotion.Angry) > 0) ? EmotionalState.MentalEmotion.Angry : EmotionalState.MentalEmotion.Normal));

                    default:
                        return EmotionalState.MentalEmotion.Normal;
                }
            }
        }
        /// <summary>
        /// Same lookup as HigherMentalEmotion, but returns the emotion itself when either of its
        /// two flags is set and None otherwise, so saturated and normal are not told apart.
        /// </summary>
        public EmotionalState.Emotion HigherTriggeredEmotion
        {
            get
            {
                switch (_state.HigherEmotion)
                {
                    case EmotionalState.Emotion.Joy:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Joyful) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Happy) > 0) ? EmotionalState.Emotion.Joy : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Hope:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Hopeful) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Hoping) > 0) ? EmotionalState.Emotion.Hope : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Relief:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Peaceful) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Relief) > 0) ? EmotionalState.Emotion.Relief : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Pride:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Arrogant) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Pride) > 0) ? EmotionalState.Emotion.Pride : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Admiration:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Ecstatic) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Admiring) > 0) ? EmotionalState.Emotion.Admiration : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Sadness:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Sorrowful) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Aggrieved) > 0) ? EmotionalState.Emotion.Sadness : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Fear:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Terrorized) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Scared) > 0) ? EmotionalState.Emotion.Fear : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Disappointment:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Frustrated) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Disappointed) > 0) ? EmotionalState.Emotion.Disappointment : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Shame:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Shameful) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Ashamed) > 0) ? EmotionalState.Emotion.Shame : EmotionalState.Emotion.None);
                    case EmotionalState.Emotion.Anger:
                        return (((_mentalEmotions & EmotionalState.MentalEmotion.Furious) > 0 || (_mentalEmotions & EmotionalState.MentalEmotion.Angry) > 0) ? EmotionalState.Emotion.Anger : EmotionalState.Emotion.None);
                    default:
                        return EmotionalState.Emotion.None;
                }
            }
        }
        public EmotionalState.EmotionalGeneralState EmotionalSimpleState
        {
            get
            {
                // None returns Normal before any flag test.
                EmotionalState.Emotion higherEmotion = HigherTriggeredEmotion;
                if (higherEmotion == EmotionalState.Emotion.None)
                    return EmotionalState.EmotionalGeneralState.Normal;
                // Emotion is tested as bit flags: Joy, Hope, Relief, Pride and Admiration count as
                // Good, and any other triggered emotion (Sadness, Fear, Disappointment, Shame,
                // Anger) falls through to Bad.
                if((int)(higherEmotion & EmotionalState.Emotion.Joy) >0 || (int)(higherEmotion & EmotionalState.Emotion.Hope) > 0 ||
                    (int)(higherEmotion & EmotionalState.Emotion.Relief) >0 || (int)(higherEmotion & EmotionalState.Emotion.Pride) >0 ||
                    (int)(higherEmotion & EmotionalState.Emotion.Admiration) > 0)
                    return EmotionalState.EmotionalGeneralState.Good;
                return EmotionalState.EmotionalGeneralState.Bad;
            }
        }
        public float MinEmoTrigVal => _minEmoTrigVal;
        #endregion

        #region Private Methods
        /// <summary>
        /// Compares the band of the old value with the band of the new one and edits only this
        /// emotion's two flags; a move within one band changes nothing. Trace with the defaults:
        /// Joy 0.3 to 0.9 sets Joyful, then 0.9 to 0.5 clears Joyful and sets Happy, then 0.5 to
        /// 0.1 clears Happy.
        /// </summary>
        private void TriggerMentalEmotion(float pActualVal, float pNewVal, EmotionalState.MentalEmotion pEmotion, EmotionalState.MentalEmotion pSaturation)
        {
            if(pActualVal < _minEmoTrigVal)
            {
                // From the lowest band, a jump straight to saturation sets only the saturation
                // flag, never the normal one, which keeps the pair exclusive.
                if(pNewVal >= _minSatTrigVal)
                {
                    // Saturation
                    _mentalEmotions |= pSaturation;
                }
                else if (pNewVal >= _minEmoTrigVal)
                {
                    // Normal Emotions
                    _mentalEmotions |= pEmotion;
                }
                _mentalEmotions &= (EmotionalState.MentalEmotion) ~0;
            }
            else if(_minEmoTrigVal <= pActualVal && pActualVal < _minSatTrigVal)
            {
                // Leaving the middle band downward clears the normal flag; leaving it upward
                // trades the normal flag for the saturation flag.
                if(pNewVal < _minEmoTrigVal)
                {
                    // Remove Emotion
                    _mentalEmotions &= ~pEmotion;
                    _mentalEmotions |= EmotionalState.MentalEmotion.Normal;
                }
                else if(pNewVal >= _minSatTrigVal)
                {
                    // Remove Emotion and add saturation
                    _mentalEmotions &= ~pEmotion;
                    _mentalEmotions |= pSaturation;
                }
            }
            else
            {
                // In the top band only the saturation flag is set, so clearing it is enough to
                // reach no flag; dropping into the middle band swaps it for the normal flag.
                if(pNewVal < _minEmoTrigVal)
                {
                    // Remove Everything
                    _mentalEmotions &= ~pSaturation;
                }
                else if(pNewVal < _minSatTrigVal)
                {
                    // Remove saturation and add emotion
                    _mentalEmotions &= ~pSaturation;
                    _mentalEmotions |= pEmotion;
                }
            }
        }

        /// <summary>
        /// Averages, for each emotion, every non-zero contribution aimed at it. Both arrays follow
        /// the EmotionalState order: 0 Joy, 1 Hope, 2 Relief, 3 Pride, 4 Admiration, 5 Sadness, 6
        /// Fear, 7 Disappointment, 8 Shame, 9 Anger.
        /// </summary>
        private void ComputePersonalities()
        {
            // newInt and newDec hold running sums, and intCounter and decCounter hold how many
            // entries fed each sum, so the final loop can turn sums into means.
            float[] newDec = new float[10];
            float[] newInt = new float[10];

            int[] decCounter = new int[10];
            int[] intCounter = new int[10];

            // Extraversion and neuroticism feed only the intensity sums, never the decrease sums,
            // and each counts as one entry.
            if (_extraversion != 0f)
            {
                for(int i=0; i<5; i++)
                {
                    newInt[i] = _extraversion;
                    intCounter[i]++;
                }
            }
            if (_neuroticisme != 0f)
            {
                for (int i = 5; i < 10; i++)
                {
                    newInt[i] = _neuroticisme;
                    intCounter[i]++;
                }
            }

            float val;
            EmotionalState.Emotion emoTemp;

            // A trait entry whose Emotion combines several flags adds its value to each selected
            // emotion; zero-valued entries are skipped, so they neither add to a sum nor raise a
            // count.
            for (int i=0; i< _personalityTraits.Count; i++)
            {
                for(int j=0; j<_personalityTraits[i].IntensityFactor.Length; j++)
                {
                    val = _personalityTraits[i].IntensityFactor[j].Value;
                    if (val != 0f)
                    {
                        emoTemp = _personalityTraits[i].IntensityFactor[j].Emotion;
                        if ((emoTemp & EmotionalState.Emotion.Joy) == EmotionalState.Emotion.Joy)
                        {
                            intCounter[0]++;
                            newInt[0] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Hope) == EmotionalState.Emotion.Hope)
                        {
                            intCounter[1]++;
                            newInt[1] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Relief) == EmotionalState.Emotion.Relief)
                        {
                            intCounter[2]++;
                            newInt[2] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Pride) == EmotionalState.Emotion.Pride)
                        {
                            intCounter[3]++;
                            newInt[3] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Admiration) == EmotionalState.Emotion.Admiration)
                        {
                            intCounter[4]++;
                            newInt[4] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Sadness) == EmotionalState.Emotion.Sadness)
                        {
                            intCounter[5]++;
                            newInt[5] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Fear) == EmotionalState.Emotion.Fear)
                        {
                            intCounter[6]++;
                            newInt[6] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Disappointment) == EmotionalState.Emotion.Disappointment)
                        {
                            intCounter[7]++;
                            newInt[7] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Shame) == EmotionalState.Emotion.Shame)
                        {
                            intCounter[8]++;
                            newInt[8] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Anger) == EmotionalState.Emotion.Anger)
                        {
                            intCounter[9]++;
                            newInt[9] += val;
                        }
                    }
                }

                // Decrease factors are summed the same way into newDec and decCounter.
                for (int j = 0; j < _personalityTraits[i].DecreaseFactor.Length; j++)
                {
                    val = _personalityTraits[i].DecreaseFactor[j].Value;
                    if (val != 0f)
                    {
                        emoTemp = _personalityTraits[i].DecreaseFactor[j].Emotion;
                        if ((emoTemp & EmotionalState.Emotion.Joy) == EmotionalState.Emotion.Joy)
                        {
                            decCounter[0]++;
                            newDec[0] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Hope) == EmotionalState.Emotion.Hope)
                        {
                            decCounter[1]++;
                            newDec[1] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Relief) == EmotionalState.Emotion.Relief)
                        {
                            decCounter[2]++;
                            newDec[2] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Pride) == EmotionalState.Emotion.Pride)
                        {
                            decCounter[3]++;
                            newDec[3] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Admiration) == EmotionalState.Emotion.Admiration)
                        {
                            decCounter[4]++;
                            newDec[4] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Sadness) == EmotionalState.Emotion.Sadness)
                        {
                            decCounter[5]++;
                            newDec[5] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Fear) == EmotionalState.Emotion.Fear)
                        {
                            decCounter[6]++;
                            newDec[6] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Disappointment) == EmotionalState.Emotion.Disappointment)
                        {
                            decCounter[7]++;
                            newDec[7] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Shame) == EmotionalState.Emotion.Shame)
                        {
                            decCounter[8]++;
                            newDec[8] += val;
                        }
                        if ((emoTemp & EmotionalState.Emotion.Anger) == EmotionalState.Emotion.Anger)
                        {
                            decCounter[9]++;
                            newDec[9] += val;
                        }
                    }
                }
            }
            // Division is skipped when a sum is zero, which covers emotions with no entries (count
            // 0) and entries that cancel out; both end at 0. Example: extraversion 0.5 and one
            // trait giving Joy 0.2 average to (0.5 + 0.2) / 2 = 0.35, while Hope with no trait
            // entry keeps 0.5.
            for (int i = 0; i < 10; i++)
            {
                if (newInt[i] != 0f)
                    newInt[i] /= intCounter[i];
                if (newDec[i] != 0f)
                    newDec[i] /= decCounter[i];
            }
            // Written straight into the profile fields rather than through properties, so no flags
            // are involved here.
            _personEmoIntens.Joy = newInt[0];
            _personEmoIntens.Hope = newInt[1];
            _personEmoIntens.Relief = newInt[2];
            _personEmoIntens.Pride = newInt[3];
            _personEmoIntens.Admiration = newInt[4];
            _personEmoIntens.Sadness = newInt[5];
            _personEmoIntens.Fear = newInt[6];
            _personEmoIntens.Disappointment = newInt[7];
            _personEmoIntens.Shame = newInt[8];
            _personEmoIntens.Anger = newInt[9];

            _personEmoDecrease.Joy = newDec[0];
            _personEmoDecrease.Hope = newDec[1];
            _personEmoDecrease.Relief = newDec[2];
            _personEmoDecrease.Pride = newDec[3];
            _personEmoDecrease.Admiration = newDec[4];
            _personEmoDecrease.Sadness = newDec[5];
            _personEmoDecrease.Fear = newDec[6];
            _personEmoDecrease.Disappointment = newDec[7];
            _personEmoDecrease.Shame = newDec[8];
            _personEmoDecrease.Anger = newDec[9];
        }

        #region Event Life and Emotions Computing
        /// <summary>
        /// Picks the emotion by exact certainty: 1 gives Sadness, 0 gives Relief, and anything
        /// else, including -1, gives Fear. The candidate value is the curve of the personality
        /// intensity times pCoef, and Mathf.Max keeps the current value when it is higher, so an
        /// event can only raise an emotion.
        /// </summary>
        private void ComputeBadEmotion(float pCertainty, float pCoef)
        {
            if(pCertainty == 1f)
            {
                Sadness = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Sadness) * pCoef, _state.Sadness);
            }
            else if(pCertainty == 0)
            {
                Relief = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Relief) * pCoef, _state.Relief);
            }
            else
            {
                Fear = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Fear) * pCoef, _state.Fear);
            }
        }
        /// <summary>
        /// Counterpart of ComputeBadEmotion for events good for the NPC: certainty 1 gives Joy, 0
        /// gives Disappointment, anything else gives Hope, and the value is again only ever raised.
        /// </summary>
        private void ComputeGoodEmotion(float pCertainty, float pCoef)
        {
            if (pCertainty == 1f)
            {
                Joy = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Joy) * pCoef, _state.Joy);
            }
            else if (pCertainty == 0)
            {
                Disappointment = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Disappointment) * pCoef, _state.Disappointment);
            }
            else
            {
                Hope = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Hope) * pCoef, _state.Hope);
            }
        }
        #endregion

#endregion

        #region Public Methods
        /// <summary>
        /// Should run before ProcessEvent and ComputeTimeEmotionalDecrease, which read the
        /// profiles; until then the profiles hold a freshly constructed EmotionalState. Calling it
        /// again rebuilds them from the current traits and sliders.
        /// </summary>
        public void Init()
        {
            ComputePersonalities();
        }
        /// <summary>
        /// Keeps a reference to the given dictionary, not a copy, so ChangeCharacterAttitude
        /// changes also show in the caller's dictionary and the caller's edits show here.
        /// </summary>
        public void InitialiseCharacterAttitudes(Dictionary<IntelligentEntity, float> pCharacterAttitudes)
        {
            _characterAttitudes = pCharacterAttitudes;
        }
        /// <summary>
        /// The character must already be a key, because reading a missing key through the indexer
        /// throws KeyNotFoundException; the sum is clamped, so 0.8 + 0.5 stores 1.
        /// </summary>
        public void ChangeCharacterAttitude(IntelligentEntity pIntelligent, float pValue)
        {
           _characterAttitudes[pIntelligent] = Mathf.Clamp(_characterAttitudes[pIntelligent] + pValue, -1f, 1f);
        }
        /// <summary>
        /// Throws KeyNotFoundException for an unknown character, while ProcessEvent treats an
        /// unknown character as 0.
        /// </summary>
        public float GetCharacterAttitude(IntelligentEntity pIntelligent)
        {
            return _characterAttitudes[pIntelligent];
        }
        /// <summary>
        /// Events with an Agent are judged as actions by their moral worth. Events without one are
        /// judged by how the NPC rates the patient and by the sign of the action's Effect. Either
        /// way, each call raises at most one emotion.
        /// </summary>
        public void ProcessEvent(EmotionalEvent pEvent)
        {
            // Stays 0 unless one of the branches below assigns it.
            float coef = 0f;

            // it is an action
            if (pEvent.Agent != null)
            {
                // Only certainty of exactly 1 or -1 is judged here; any other certainty, or a coef
                // of 0, leaves every emotion unchanged.
                if (pEvent.Certainty == 1f || pEvent.Certainty == -1f)
                {
                    // Returns the action's own Effect when the moral code has no entry for it.
                    coef = _moralCode.GetCommendableAttitude(pEvent.Action);
                    if (coef > 0)
                    {
                        // A good action by the NPC itself raises Pride, and one by someone else
                        // raises Admiration; in the blamable branch below, -coef makes the
                        // magnitude positive before it scales Shame or Anger.
                        if (pEvent.Agent == this)
                        {
                            Pride = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Pride) * coef, _state.Pride);
                        }
                        else
                        {
                            Admiration = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Admiration) * coef, _state.Admiration);
                        }
                    }
                    else if (coef < 0)
                    {
                        if (pEvent.Agent == this)
                        {
                            Shame = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Shame) * -coef, _state.Shame);
                        }
                        else
                        {
                            Anger = Mathf.Max(_influenceOnEmotion.Evaluate(_personEmoIntens.Anger) * -coef, _state.Anger);
                        }
                    }
                }
            }
            else
            {
                    // is ObjectEntity or IntelligentEntity
                    if (pEvent.Patient as ObjectEntity != null)
                {
                    // Objects missing from the moral code give 0, and so does a patient of neither
                    // type, since coef keeps its initial 0.
                    coef = _moralCode.GetObjectAttitude(pEvent.Patient as ObjectEntity);
                }
                else if (pEvent.Patient as IntelligentEntity)
                {
                    // The NPC rates itself at 1; an unknown character gets 0 from
                    // GetValueOrDefault instead of an exception.
                    coef = (pEvent.Patient == this) ? 1f : _characterAttitudes.GetValueOrDefault(pEvent.Patient as IntelligentEntity);
                }

                // is it Good or is it Bad for the NPC
                if((pEvent.Action.Effect >= 0f && coef >= 0f) || (pEvent.Action.Effect < 0f && coef < 0f))
                {
                    // Matching signs count as good for the NPC: a non-negative Effect on a patient
                    // rated zero or above, or a negative Effect on a disliked one. Strength is the
                    // mean of both magnitudes; for example, coef -0.6 and Effect -0.4 give (0.6 +
                    // 0.4) / 2 = 0.5, and with certainty 1, Joy rises to at least curve(Joy
                    // profile) * 0.5.
                    ComputeGoodEmotion(pEvent.Certainty, (Mathf.Abs(coef) + Mathf.Abs(pEvent.Action.Effect)) / 2);
                }
                else if((pEvent.Action.Effect >= 0f && coef < 0f) || (pEvent.Action.Effect < 0f && coef > 0f))
                {
                    // Opposite signs count as bad for the NPC and use the same strength formula.
                    ComputeBadEmotion(pEvent.Certainty, (Mathf.Abs(coef) + Mathf.Abs(pEvent.Action.Effect)) / 2);
                }
                else if(coef == 0)
                {
                    // A neutral patient (coef 0) with a negative Effect reaches this branch and is
                    // handled as a bad event of strength |Effect| / 2.
                    if (pEvent.Action.Effect >= 0f)
                    {
                        ComputeGoodEmotion(pEvent.Certainty, (Mathf.Abs(coef) + Mathf.Abs(pEvent.Action.Effect)) / 2);
                    }
                    else
                    {
                        ComputeBadEmotion(pEvent.Certainty, (Mathf.Abs(coef) + Mathf.Abs(pEvent.Action.Effect)) / 2);
                    }
                }
            }

        }
        /// <summary>
        /// Joy diminue si value superieur a 0,02f
        /// idem Hope Relief Pride Admiration Sadness Fear Disappointment Shame Anger
        /// </summary>
        public void ComputeTimeEmotionalDecrease()
        {
            // Each emotion above the floor is replaced rather than reduced by a fixed step: the
            // decrease curve of its current value times the influence curve of its decrease
            // profile. Whether it actually falls therefore depends on both curves. Writing through
            // the properties updates the flags; for example, if Joy goes from 0.9 to 0.8, Joyful
            // is cleared and Happy is set.
            if(_state.Joy > _minimalEmotionalValue)
            {
                Joy = _influenceOnPositiveEmotionDecrease.Evaluate(_state.Joy) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Joy);
            }
            if (_state.Hope > _minimalEmotionalValue)
            {
                Hope = _influenceOnPositiveEmotionDecrease.Evaluate(_state.Hope) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Hope);
            }
            if (_state.Relief > _minimalEmotionalValue)
            {
                Relief = _influenceOnPositiveEmotionDecrease.Evaluate(_state.Relief) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Relief);
            }
            if (_state.Pride > _minimalEmotionalValue)
            {
                Pride = _influenceOnPositiveEmotionDecrease.Evaluate(_state.Pride) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Pride);
            }
            if (_state.Admiration > _minimalEmotionalValue)
            {
                Admiration = _influenceOnPositiveEmotionDecrease.Evaluate(_state.Admiration) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Admiration);
            }

            // Negative emotions use their own decrease curve but the same influence curve on their
            // decrease profile.
            if(_state.Sadness > _minimalEmotionalValue)
            {
                Sadness = _influenceOnNegativeEmotionDecrease.Evaluate(_state.Sadness) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Sadness);
            }
            if (_state.Fear > _minimalEmotionalValue)
            {
                Fear = _influenceOnNegativeEmotionDecrease.Evaluate(_state.Fear) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Fear);
            }
            if (_state.Disappointment > _minimalEmotionalValue)
            {
                Disappointment = _influenceOnNegativeEmotionDecrease.Evaluate(_state.Disappointment) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Disappointment);
            }
            if (_state.Shame > _minimalEmotionalValue)
            {
                Shame = _influenceOnNegativeEmotionDecrease.Evaluate(_state.Shame) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Shame);
            }
            if (_state.Anger > _minimalEmotionalValue)
            {
                Anger = _influenceOnNegativeEmotionDecrease.Evaluate(_state.Anger) * _influenceOnEmotion.Evaluate(_personEmoDecrease.Anger);
            }
        }
#endregion
        /// <summary>
        /// The null-conditional means a null _state yields just the header line.
        /// </summary>
        public override string ToString()
        {
            return "NPC " + _name + " :\n" + _state?.ToString();
        }

        /// <summary>
        /// One inspector entry of a personality trait: an Emotion, possibly several flags combined,
        /// paired with a factor in -1..1 that ComputePersonalities adds to each selected emotion.
        /// </summary>
        [System.Serializable]
        public struct EmotionFloat
        {
            [SerializeField]
            private EmotionalState.Emotion _emotion;
            [SerializeField, Range(-1f, 1f)]
            private float _value;

            public EmotionalState.Emotion Emotion => _emotion;
            public float Value => _value;
        }
    }
}
