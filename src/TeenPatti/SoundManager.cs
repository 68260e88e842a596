/*
 * Plays the game's sound effects and background music. Most effects are one-shot prefab instances
 * spawned at the origin and destroyed after their clip's length. The winning and timer sounds keep
 * a reference so a second copy cannot overlap and so they can be stopped early. Flag 2 of the
 * global settings gates all effects. Init runs 0.2 seconds after Awake to read clip lengths and
 * rewrite the settings. Until then every length is 0, so any sound played before Init is removed
 * as soon as its Destroy delay of 0 runs.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace TeenPatti
{
    public class SoundManager : MonoBehaviour
    {
        public static SoundManager instance;

        public AudioSource bgSound;
        public GameObject clickSoundPrefab;
        public GameObject cardMoveSoundPrefab;
        public GameObject winningSoundPrefab;
        public GameObject timerSoundPrefab;
        public GameObject cardDistributeSoundPrefab;
        public GameObject betSoundPrefab;
        /// <summary>
        /// Cached clip durations in seconds, used as the Destroy delay for each spawned sound.
        /// </summary>
        float clickSoundLength;
        float cardMoveSoundLength;
        float winningSoundLength;
        float timerSoundLength;
        float cardDistributeSoundLength;
        float betSoundLength;

        /// <summary>
        /// The currently spawned winning and timer sources. Unity's overloaded null check treats
        /// them as null once their timed Destroy has run.
        /// </summary>
        AudioSource winningAudioSource;
        AudioSource timerAudioSource;
        void Awake()
        {
            instance = this;
            Invoke("Init", 0.2f);
        }
        private void Start()
        {

        }
        void Init()
        {
            clickSoundLength = clickSoundPrefab.GetComponent<AudioSource>().clip.length;
            cardMoveSoundLength = cardMoveSoundPrefab.GetComponent<AudioSource>().clip.length;
            winningSoundLength = winningSoundPrefab.GetComponent<AudioSource>().clip.length;
            timerSoundLength = timerSoundPrefab.GetComponent<AudioSource>().clip.length;
            cardDistributeSoundLength = cardDistributeSoundPrefab.GetComponent<AudioSource>().clip.length;
            betSoundLength = betSoundPrefab.GetComponent<AudioSource>().clip.length;
            // The winning sound is cut off after at most 5 seconds; an 8-second clip is destroyed
            // at 5.
            winningSoundLength = Mathf.Clamp(winningSoundLength, 0, 5);

            // Flag 0 is forced to true while flags 1 to 4 are copied unchanged, and the result
            // replaces the global settings.
            bool[] settings = new bool[5] { true, GlobalGameManager.instance.GetSettingsData().settings[1], GlobalGameManager.instance.GetSettingsData().settings[2],
                GlobalGameManager.instance.GetSettingsData().settings[3],
               GlobalGameManager.instance.GetSettingsData().settings[4]
            };
            SettingsData settingsData = new SettingsData() { settings = settings };
            GlobalGameManager.instance.SetSettingsData(settingsData);

            bool isVibration = GlobalGameManager.instance.GetSettingsData().settings[0];

        }
        public void Vibrate()
        {
            bool isVibration = GlobalGameManager.instance.GetSettingsData().settings[1];
        }
        public void PlayCardMoveSound()
        {
            bool isSfxOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isSfxOn)
            {
                GameObject sound = Instantiate(cardMoveSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(sound, cardMoveSoundLength);
            }
        }
        public void PlayCardDistributeSound()
        {
            bool isSfxOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isSfxOn)
            {
                GameObject sound = Instantiate(cardDistributeSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(sound, cardDistributeSoundLength);
            }
        }
        public void PlayBetSound()
        {
            bool isSfxOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isSfxOn)
            {
                GameObject sound = Instantiate(betSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(sound, betSoundLength);
            }
        }
        public void PlayClickSound()
        {
            bool isSfxOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isSfxOn)
            {
                GameObject sound = Instantiate(clickSoundPrefab, Vector3.zero, Quaternion.identity);
                Destroy(sound, clickSoundLength);
            }
        }
        public void ToggleWinningSound(bool isShow)
        {
            bool isSfxOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isShow && isSfxOn)
            {

                // While a winning sound is still playing, the request is logged and ignored
                // instead of starting a second copy.
                if (winningAudioSource != null && winningAudioSource.isPlaying)
                {
                    Debug.LogError("Cannot play multiple times winning audio sound");
                    return;
                }
                GameObject sound = Instantiate(winningSoundPrefab, Vector3.zero, Quaternion.identity);
                winningAudioSource = sound.GetComponent<AudioSource>();
                Destroy(sound, winningSoundLength);
            }
            else
            {
                // Reached when hiding, or when showing with effects off. Either way, any live
                // winning sound is stopped and destroyed before its timer runs out.
                if (winningAudioSource != null)
                {
                    winningAudioSource.Stop();
                    Destroy(winningAudioSource.gameObject);
                }

            }
        }
        public void ToggleTimerSound(bool isShow)
        {
            bool isSfxOn = GlobalGameManager.instance.GetSettingsData().settings[2];
            if (isShow && isSfxOn)
            {

                // Unlike the winning sound, a repeat timer request while one is playing is ignored
                // silently.
                if (timerAudioSource != null && timerAudioSource.isPlaying)
                {
                    return;
                }
                GameObject sound = Instantiate(timerSoundPrefab, Vector3.zero, Quaternion.identity);
                timerAudioSource = sound.GetComponent<AudioSource>();
                Destroy(sound, timerSoundLength);
            }
            else
            {
                // As with the winning sound, this stops and destroys any live timer sound, whether
                // hiding or effects are off.
                if (timerAudioSource != null)
                {
                    timerAudioSource.Stop();
                    Destroy(timerAudioSource.gameObject);
                }

            }
        }

        /// <summary>
        /// Does not read the settings flags. The isPlaying checks mean repeated play calls don't
        /// restart the track from the beginning.
        /// </summary>
        public void ToggleBgMusic(bool isPlay)
        {
            if (isPlay)
            {
                if (!bgSound.isPlaying)
                {
                    bgSound.Play();
                }
            }
            else
            {
                if (bgSound.isPlaying)
                {
                    bgSound.Stop();
                }
            }
        }
    }
}
