namespace SELVILIN.AI
{
    /// <summary>
    /// The levels of the ten emotions, five positive (Joy to Admiration) then five negative
    /// (Sadness to Anger), each between 0 and 1.
    /// </summary>
    [System.Serializable]
    public class EmotionalState
    {
        public float Joy;
        public float Hope;
        public float Relief;
        public float Pride;
        public float Admiration;
        public float Sadness;
        public float Fear;
        public float Disappointment;
        public float Shame;
        public float Anger;

        private float[] Levels => new[] { Joy, Hope, Relief, Pride, Admiration, Sadness, Fear, Disappointment, Shame, Anger };

        /// <summary>
        /// The emotion with the highest level above 0, the first in order on a tie; None when all
        /// are at 0.
        /// </summary>
        public Emotion HigherEmotion
        {
            get
            {
                float[] levels = Levels;
                Emotion higher = Emotion.None;
                float max = 0f;
                for (int i = 0; i < levels.Length; i++)
                {
                    if (levels[i] > max)
                    {
                        max = levels[i];
                        higher = (Emotion)(1 << i);
                    }
                }
                return higher;
            }
        }

        public override string ToString()
        {
            float[] levels = Levels;
            System.Text.StringBuilder text = new System.Text.StringBuilder();
            for (int i = 0; i < levels.Length; i++)
                text.Append((Emotion)(1 << i)).Append(": ").Append(levels[i].ToString("0.##")).Append('\n');
            return text.ToString();
        }

        /// <summary>
        /// One bit per emotion, in the order of the levels, so a set of emotions is an OR of them.
        /// </summary>
        [System.Flags]
        public enum Emotion
        {
            None = 0,
            NONE = None,
            Neutral = None,
            Joy = 1,
            Hope = 2,
            Relief = 4,
            Pride = 8,
            Admiration = 16,
            Sadness = 32,
            Fear = 64,
            Disappointment = 128,
            Shame = 256,
            Anger = 512
        }

        /// <summary>
        /// For each emotion a normal flag (level past the trigger value) and a saturated one.
        /// </summary>
        [System.Flags]
        public enum MentalEmotion
        {
            Normal = 0,
            Happy = 1,
            Joyful = 1 << 1,
            Hoping = 1 << 2,
            Hopeful = 1 << 3,
            Relief = 1 << 4,
            Peaceful = 1 << 5,
            Pride = 1 << 6,
            Arrogant = 1 << 7,
            Admiring = 1 << 8,
            Ecstatic = 1 << 9,
            Aggrieved = 1 << 10,
            Sorrowful = 1 << 11,
            Scared = 1 << 12,
            Terrorized = 1 << 13,
            Disappointed = 1 << 14,
            Frustrated = 1 << 15,
            Ashamed = 1 << 16,
            Shameful = 1 << 17,
            Angry = 1 << 18,
            Furious = 1 << 19
        }

        public enum EmotionalGeneralState
        {
            Normal,
            Neutral = Normal,
            Good,
            Positive = Good,
            Bad,
            Negative = Bad
        }
    }
}
