using SELVILIN.Extensions;
using UnityEngine;

namespace SELVILIN.OWH
{
    /// <summary>
    /// Tells the player their credibility went up or down. The key is "Credibility_" plus the
    /// type, e.g. "Credibility_Increased"; the chapter is its argument.
    /// </summary>
    public class CredibilityNotification : INotification
    {
        private readonly StoryChapter _chapter;
        private readonly CredibilityNotificationType _type;

        private const string CREDIBILITY_PREFIX = "Credibility";

        public string NotificationKey => string.Format("{0}_{1}", CREDIBILITY_PREFIX, _type);

        public object[] NotificationArguments => new object[] { _chapter };

        public Sprite Sprite => null;

        public CredibilityNotification(StoryChapter pChapter, CredibilityNotificationType pType)
        {
            _chapter = pChapter;
            _type = pType;
        }

        public enum CredibilityNotificationType
        {
            Increased,
            Decreased
        }
    }
}
