/*
 * Groups a set of story characters under one actor name and keeps a grammatical gender for that
 * set in step with the selected locale's language. SetCharacters must be called first because it
 * supplies the set. AddCharacter and RemoveCharacter then change that same set and recompute the
 * gender only when the set actually changed.
 */
using SELVILIN.Extensions;
using System.Collections.Generic;
using UnityEngine.Localization.Settings;

namespace SELVILIN.Story
{
    public class Actor
    {
        public string Name => _name;
        public Gender Gender => _gender;
        public int Count => _characters.Count;
        /// <summary>
        /// This is the set passed to SetCharacters, held by reference, so outside changes show up
        /// in Count but not in Gender until the next update.
        /// </summary>
        private HashSet<StoryCharacter> _characters;
        private Gender _gender;
        private string _name;

        private void UpdateGender()
        {
            // English always gives Neutral. Any other language gives Female unless at least one
            // character is male, which gives Male. For example, a German actor with one male and
            // two female characters is Male.
            switch (LocalizationSettings.SelectedLocale.Identifier.CultureInfo.TwoLetterISOLanguageName)
            {
                case "de":
                    _gender = Gender.Female;
                    foreach (var item in _characters)
                    {
                        if (item.Male == true)
                        {
                            _gender = Gender.Male;
                            return;
                        }
                    }
                    break;

                case "en":
                    _gender = Gender.Neutral;
                    break;

                default:
                    _gender = Gender.Female;
                    foreach (var item in _characters)
                    {
                        if (item.Male == true)
                        {
                            _gender = Gender.Male;
                            return;
                        }
                    }
                    break;
            }

        }

        public void AddCharacter(StoryCharacter pCharacter)
        {
            if(_characters.Add(pCharacter))
            {
                UpdateGender();
            }
        }

        public void RemoveCharacter(StoryCharacter pCharacter)
        {
            if(_characters.Remove(pCharacter))
            {
                UpdateGender();
            }
        }


        public void SetCharacters(HashSet<StoryCharacter> pCharacters, string pActorName)
        {
            _characters = pCharacters;
            _name = pActorName;
            UpdateGender();
        }
    }
}
