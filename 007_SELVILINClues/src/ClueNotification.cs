/*
 * Wraps a clue and an event type as a notification: the key combines "Clue" with the enum name,
 * the only argument is the clue's localized name, and the sprite is the clue's Sprite rather than
 * its DiarySprite.
 */
namespace SELVILIN.Clues
{
    using UnityEngine;

    public class ClueNotification : INotification
    {
        private Clue _clue;
        private ClueNotificationType _type;

        /// <summary>
        /// The value Discovered yields "Clue_Discovered".
        /// </summary>
        public string NotificationKey { get { return string.Format("{0}_{1}", CLUES_PREFIX, _type); } }

        public object[] NotificationArguments { get { object[] args = new string[] { _clue.LocalizedName }; return args; } }

        Sprite INotification.Sprite { get { return _clue.Sprite; } }

        private const string CLUES_PREFIX = "Clue";

        public ClueNotification(Clue pClue, ClueNotificationType pType)
        {
            _clue = pClue;
            _type = pType;
        }

        public enum ClueNotificationType
        {
            Discovered
        }
    }
}
