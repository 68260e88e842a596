/*
 * Plays sound effects and background music by instantiating audio prefabs from PrefabsContainer,
 * destroying one-shot copies once their clip ends. LoadSounds runs once on demand, caching clip
 * lengths and the saved settings, which then decide whether music and effects play. A counter lets
 * callers suppress the next few PlaySound calls.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace Rummy
{
    public static class SoundController
    {
        private static PrefabsContainer.SoundData soundData = null;
        private static float[] soundLength = null;

        private static GameObject backgroundMusic;
        private static AudioSource _audio;

        public static void LoadSounds()
        {
            if (soundData == null)
            {
                soundData = PrefabsContainer.Prefabs.soundData;
                // Positions here must equal the SoundType values, since PlaySound reads
                // soundLength[(int)type]. For example, Click must be 0 and MainMenuClick must be
                // 7.
                soundLength = new float[8];
                soundLength[0] = soundData.click.GetComponent<AudioSource>().clip.length;
                soundLength[1] = soundData.cardPick.GetComponent<AudioSource>().clip.length;
                soundLength[2] = soundData.cardShuffle.GetComponent<AudioSource>().clip.length;
                soundLength[3] = soundData.TurnStart.GetComponent<AudioSource>().clip.length;
                soundLength[4] = soundData.timeEnd.GetComponent<AudioSource>().clip.length;
                soundLength[5] = soundData.bgMusic.GetComponent<AudioSource>().clip.length;
                soundLength[6] = soundData.cardDiscard.GetComponent<AudioSource>().clip.length;
                soundLength[7] = soundData.mainMenuClick.GetComponent<AudioSource>().clip.length;
                // Settings come from JSON stored in PlayerPrefs. Only this first load reads them,
                // so any settings given to UpdateSoundSettings before it are replaced.
                if (PlayerPrefs.HasKey(PrefsKeys.Settings.ToString()))
                {
                    _settingsData = JsonConvert.DeserializeObject<SettingsData>(PlayerPrefs.GetString(PrefsKeys.Settings.ToString()));
                }
                else
                {
                    _settingsData = new SettingsData();
                }
            }
        }

        /// <summary>
        /// Holds defaults until LoadSounds or UpdateSoundSettings replaces them.
        /// </summary>
        static SettingsData _settingsData = new SettingsData();

        public static void UpdateSoundSettings(SettingsData settingData)
        {
            _settingsData = settingData;
        }

        public static void Vibrate()
        {
            if (_settingsData.vibrations)
            {
            }
        }

        public static void ToggleBgMusic(bool isPlaying)
        {
            // Needs LoadSounds to have run, because soundData is null until then. Only one music
            // instance is kept. A destroyed instance compares equal to null, so the next enable
            // creates a new copy.
            if (_settingsData.music && isPlaying)
            {
                if (backgroundMusic == null)
                {
                    backgroundMusic = GameObject.Instantiate(soundData.bgMusic, Vector3.zero, Quaternion.identity);
                }
            }
            else
            {
                GameObject.Destroy(backgroundMusic);
            }
        }

        /// <summary>
        /// Number of upcoming PlaySound calls to swallow. Each call consumes one count whatever its
        /// SoundType, and the check happens before anything loads. For example, after
        /// IgnoreClickSound(2) the next two calls play nothing and the third plays.
        /// </summary>
        static int ignoreClickSound = 0;

        public static void IgnoreClickSound(int numberOfTimes = 1)
        {
            ignoreClickSound += numberOfTimes;
        }

        public static void PlaySound(SoundType type)
        {
            if (ignoreClickSound > 0)
            {
                ignoreClickSound--;
                return;
            }
            LoadSounds();
            if (_settingsData.sfx)
            {
                switch (type)
                {
                    case SoundType.Click:
                        // Each sound is a fresh instance destroyed after its clip length, so
                        // overlapping sounds play side by side. Any SoundType without a case here
                        // plays nothing.
                        GameObject.Destroy(GameObject.Instantiate(soundData.click, Vector3.zero, Quaternion.identity), soundLength[(int)type]);
                        break;
                    case SoundType.CardMove:
                        GameObject.Destroy(GameObject.Instantiate(soundData.cardPick, Vector3.zero, Quaternion.identity), soundLength[(int)type]);
                        break;
                    case SoundType.CardShuffle:
                        GameObject.Destroy(GameObject.Instantiate(soundData.cardShuffle, Vector3.zero, Quaternion.identity), soundLength[(int)type]);
                        break;
                    case SoundType.TurnStart:
                        GameObject.Destroy(GameObject.Instantiate(soundData.TurnStart, Vector3.zero, Quaternion.identity), soundLength[(int)type]);
                        break;
                    case SoundType.CardDiscard:
                        GameObject.Destroy(GameObject.Instantiate(soundData.cardDiscard, Vector3.zero, Quaternion.identity), soundLength[(int)type]);
                        break;
                    case SoundType.MainMenuClick:
                        GameObject.Destroy(GameObject.Instantiate(soundData.mainMenuClick, Vector3.zero, Quaternion.identity), soundLength[(int)type]);
                        break;
                }
            }
        }
    }
}
