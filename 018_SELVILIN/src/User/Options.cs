using System;

namespace SELVILIN.User
{
    /// <summary>
    /// The player's settings: the audio bus volumes (0 to 1) and the UI text scale. Kept in the
    /// user's save, sent to the server inside the settings JSON under "options", and set in the
    /// inspector as the settings menu's defaults.
    /// </summary>
    [Serializable]
    public class Options
    {
        public float MasterVolume = 1f;
        public float MusicVolume = 1f;
        public float AmbianceVolume = 1f;
        public float UIVolume = 1f;
        public float SFXVolume = 1f;
        public float VoicesVolume = 1f;
        public float UITextScale = 1f;

        public override string ToString()
        {
            return "Master : " + MasterVolume + " Music : " + MusicVolume + " Ambiance : " + AmbianceVolume
                   + " UI : " + UIVolume + " SFX : " + SFXVolume + " Voices : " + VoicesVolume + " UITextScale : " + UITextScale;
        }
    }
}
