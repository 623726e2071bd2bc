/*
 * Defines a clue asset whose numeric ID produces its localization keys and its discovery
 * notification. Its name and description are read from the "Clues" table each time they are
 * accessed.
 */
namespace SELVILIN.Clues
{
    using SELVILIN.Localization;
    using UnityEngine;

    [System.Serializable]
    [CreateAssetMenu(fileName = "Clue", menuName = "Data/Clue")]
    public class Clue : ScriptableObject, INommable
    {
        private const string CLUES_TABLE_NAME = "Clues";
        private const string CLUES_DSC_SUFFIX = "_Dsc";

        public static string CLUE_PREFIX = "Clue_";

        [SerializeField]
        public uint ID;

        [SerializeField]
        public Sprite Sprite;

        [SerializeField]
        public Sprite DiarySprite;

        /// <summary>
        /// For ID 12 this gives "Clue_12", and the description key appends "_Dsc" to make
        /// "Clue_12_Dsc".
        /// </summary>
        public string KeyName { get { return string.Format("{0}{1}", CLUE_PREFIX, ID); } }

        public string LocalizedName { get { return LocalizationManager.Instance.GetLocalizedString(CLUES_TABLE_NAME, KeyName); } }

        public string LocalizedDescription { get { return LocalizationManager.Instance.GetLocalizedString(CLUES_TABLE_NAME, KeyName + CLUES_DSC_SUFFIX); } }

        public ClueNotification DiscoverClueNotification
        {
            // Builds a new notification on every access.
            get
            {
                return new ClueNotification(this, ClueNotification.ClueNotificationType.Discovered);
            }
        }
    }
}
