using System;
using UnityEngine;

namespace SELVILIN.User
{
    /// <summary>
    /// What is saved for the player in the user file: the chosen language and the options.
    /// </summary>
    [Serializable]
    public class UserPref
    {
        public SystemLanguage Language { get; set; }
        public Options Options { get; set; }

        public UserPref(SystemLanguage pLanguage)
        {
            Language = pLanguage;
            Options = new Options();
        }
    }
}
