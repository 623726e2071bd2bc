/*
 * Supplies the narrator as a story character with no face, whose name is looked up in the
 * localized Characters table under _nameKey. Awake waits until the localization manager exists and
 * reports ready, so Name and SpeakerName stay null until then.
 */
using SELVILIN.Async;
using SELVILIN.Localization;
using SELVILIN.Story;
using UnityEngine;
using UnityEngine.Localization.Settings;

namespace SELVILIN.Story
{
    public class Narrator : BaseStoryCharacter
    {
        [SerializeField] private string _nameKey = "Narrator";
        private string _name;

        public override string Name => _name;
        public override string SpeakerName => _name;
        public override UnityEngine.Sprite Face => null;

        public async void Awake()
        {
            await AsyncUtility.WaitUntil(()=> LocalizationManager.Instance != null && LocalizationManager.Instance.IsReady);
            _name = LocalizationManager.Instance.GetLocalizedString("Characters",_nameKey);
        }
    }
}
