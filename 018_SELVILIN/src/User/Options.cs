using System;
using System.Runtime.Serialization;

namespace SELVILIN.User
{
    /// <summary>
    /// The player's settings: the volumes (0..1) and the UI text scale. Saved with UserPref, and sent
    /// to the game server as the "options" object of the user settings, under the keys below.
    /// </summary>
    [Serializable]
    public class Options : ISerializable
    {
        public float MasterVolume { get; set; } = 1f;
        public float MusicVolume { get; set; } = 1f;
        public float AmbianceVolume { get; set; } = 1f;
        public float UIVolume { get; set; } = 1f;
        public float SFXVolume { get; set; } = 1f;
        public float VoicesVolume { get; set; } = 1f;
        public float UITextScale { get; set; } = 1f;

        private const string MASTER_VOLUME_KEY = "masterVolume";
        private const string MUSIC_VOLUME_KEY = "musicVolume";
        private const string AMBIANCE_VOLUME_KEY = "ambianceVolume";
        private const string UI_VOLUME_KEY = "uiVolume";
        private const string SFX_VOLUME_KEY = "sfxVolume";
        private const string VOICES_VOLUME_KEY = "voicesVolume";
        private const string UI_TEXT_SCALE_KEY = "uiTextScale";

        public Options() { }

        public Options(SerializationInfo pInfo, StreamingContext pContext)
        {
            MasterVolume = pInfo.GetSingle(MASTER_VOLUME_KEY);
            MusicVolume = pInfo.GetSingle(MUSIC_VOLUME_KEY);
            AmbianceVolume = pInfo.GetSingle(AMBIANCE_VOLUME_KEY);
            UIVolume = pInfo.GetSingle(UI_VOLUME_KEY);
            SFXVolume = pInfo.GetSingle(SFX_VOLUME_KEY);
            VoicesVolume = pInfo.GetSingle(VOICES_VOLUME_KEY);
            UITextScale = pInfo.GetSingle(UI_TEXT_SCALE_KEY);
        }

        public void GetObjectData(SerializationInfo pInfo, StreamingContext pContext)
        {
            pInfo.AddValue(MASTER_VOLUME_KEY, MasterVolume);
            pInfo.AddValue(MUSIC_VOLUME_KEY, MusicVolume);
            pInfo.AddValue(AMBIANCE_VOLUME_KEY, AmbianceVolume);
            pInfo.AddValue(UI_VOLUME_KEY, UIVolume);
            pInfo.AddValue(SFX_VOLUME_KEY, SFXVolume);
            pInfo.AddValue(VOICES_VOLUME_KEY, VoicesVolume);
            pInfo.AddValue(UI_TEXT_SCALE_KEY, UITextScale);
        }

        public override string ToString()
        {
            return $"Master {MasterVolume}, Music {MusicVolume}, Ambiance {AmbianceVolume}, UI {UIVolume}, SFX {SFXVolume}, Voices {VoicesVolume}, Text scale {UITextScale}";
        }
    }
}
