/*
 * Stores sound volumes as JSON and the language choice as an integer in PlayerPrefs. Sound
 * settings are read once in the static constructor and default to full volume. They are kept apart
 * from what the players currently use: ChangeSoundSetings applies without saving,
 * SaveSoundSettings saves without applying, and ApplySettings pushes the saved pair to the
 * players. AskLanguage picks a language from the system setting the first time and stores it.
 */
using UnityEngine;
using BriteVel;
using LitJson;
using EldeVio.Client;

namespace Root
{
    public static class UserSettings
    {
        private const Language defaultLanguage = Language.Japanese;
        private const string PREF_KEY_LANGUAGE = "language";

        public struct GameSettings
        {
            public float volumeSound;
            public float volumeMusic;
            public GameSettings(float volumeSound, float volumeMusic)
            {
                this.volumeSound = volumeSound;
                this.volumeMusic = volumeMusic;
            }
        }

        private const string PLAYER_PREF_GAME_SETTINGS_KEY = "gameSettings";

        public static GameSettings soundSettings { get; private set;}

        static UserSettings()
        {
            if(PlayerPrefs.HasKey(PLAYER_PREF_GAME_SETTINGS_KEY))
            {
                soundSettings = JsonMapper.ToObject<GameSettings>(PlayerPrefs.GetString(PLAYER_PREF_GAME_SETTINGS_KEY));
            }
            else
            {
                soundSettings = new GameSettings(1.0f, 1.0f);
            }
        }

        public static void ChangeSoundSetings(float volumeSound, float volumeMusic)
        {
            SoundPlayer.Volume = volumeSound;
            MusicPlayer.Volume = volumeMusic;
        }

        public static void SaveSoundSettings(float volumeSound, float volumeMusic)
        {
            soundSettings = new GameSettings(volumeSound, volumeMusic);
            PlayerPrefs.SetString(PLAYER_PREF_GAME_SETTINGS_KEY, JsonMapper.ToJson(soundSettings));
        }

        public static void ApplySettings()
        {
            ChangeSoundSetings(soundSettings.volumeSound, soundSettings.volumeMusic);
        }

        public static void SetLanguage(Language language)
        {
            // Save writes the preference out right away.
            PlayerPrefs.SetInt(PREF_KEY_LANGUAGE, (int)language);
            PlayerPrefs.Save();
        }

        public static bool IsLanguageSelected()
        {
            return PlayerPrefs.HasKey(PREF_KEY_LANGUAGE);
        }

        public static Language GetLanguage()
        {
            int defaultKey = (int)defaultLanguage;
            // With no stored value, this returns the default, Japanese.
            int languageKey = PlayerPrefs.GetInt(PREF_KEY_LANGUAGE, defaultKey);
            Language language = (Language)languageKey;

            return language;
        }

        public static void AskLanguage(System.Action callback)
        {
            // A stored choice is never replaced by the system language, and the callback runs
            // synchronously in both branches.
            if (IsLanguageSelected())
            {
                callback();
                return;
            }

            Language language = defaultLanguage;

            // Any of the three Chinese system languages gives Chinese, and every other language
            // keeps the default.
            switch(Application.systemLanguage)
            {
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseSimplified:
                case SystemLanguage.ChineseTraditional:
                    language = Language.Chinese;
                    break;  
            }

            SetLanguage(language);
            callback();
        }

        public static void DeleteLanguageSettings()
        {
            PlayerPrefs.DeleteKey(PREF_KEY_LANGUAGE);
        }

        public static void DeleteGameSettings()
        {
            // Removes only the stored key; soundSettings in memory keeps its values.
            PlayerPrefs.DeleteKey(PLAYER_PREF_GAME_SETTINGS_KEY);
        }

        public static LocalFile.Language GetLocalizationLanguage() 
        {
            Language language = GetLanguage();
            // Every language other than Chinese and Japanese maps to LocalFile.Language.en.
            switch(language)
            {
                case Language.Chinese:
                return LocalFile.Language.zh;
                case Language.Japanese:
                return LocalFile.Language.jp;
                default:
                return LocalFile.Language.en;
            }
        }
    }
}
