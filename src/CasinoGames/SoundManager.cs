using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CasinoGames
{
    public class SoundManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recent SoundManager, so a second instance in a scene replaces
        /// the first as the shared reference.
        /// </summary>
        public static SoundManager instance;

        [SerializeField]  private bool _isSoundOn = true;
        private List <SoundData> _soundsList;
        private AudioClip[] _numberSounds;

        private GameObject lastNumberSound;
        private bool _isAvoidOnceAudio;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            // Start re-enables sound even if the serialized field was left off in the inspector.
            _isSoundOn = true;
        }

        /// <summary>
        /// Sets the list of sounds and the number sounds;
        /// </summary>
        public void SetSoundData(List<SoundData> m_soundData, AudioClip[] m_numberSound)
        {
            _soundsList = m_soundData;
            _numberSounds = m_numberSound;
        }

        /// <summary>
        /// If we have to avoid sound once. It will avoid this only once;
        /// </summary>
        public void AvoidOnceAudio()
        {
            _isAvoidOnceAudio = true;
        }

        /// <summary>
        /// Plays the given number sound.
        /// </summary>
        /// <param name="number"></param>
        public void PlayNumberSound(int number)
        {
            // Callouts are 1-based and the clip array 0-based, so number 1 plays _numberSounds[0];
            // zero or below gives a negative index that is not guarded here.
            number--;
            if (!_isSoundOn) { return; }
            if (_numberSounds != null && _numberSounds.Length > number && _numberSounds[number] != null)
            {
                // Each callout gets its own temporary object so overlapping numbers do not cut
                // each other off; it is destroyed once the clip length has elapsed.
                GameObject soundObj = new GameObject();
                soundObj.AddComponent<AudioSource>();
                if (soundObj.TryGetComponent(out AudioSource audio))
                {
                    audio.playOnAwake = false;
                    audio.loop = false;
                    audio.clip = _numberSounds[number];
                    audio.Play();
                    Destroy(soundObj, audio.clip.length);
                }
            }
        }

        /// <summary>
        /// Used to toggle audio sounds;
        /// </summary>
        /// <param name="isOn"></param>
        public void ToggleAudio(bool isOn)
        {
            _isSoundOn = isOn;
        }

        /// <summary>
        /// Plays the sound of given type;
        /// </summary>
        /// <param name="m_soundType"></param>
        public void PlaySound(SoundTypes m_soundType)
        {
            if (_soundsList == null || !_isSoundOn) { return; }
            // The skip flag is consumed only when sound is on and a list is set; while muted it
            // stays armed for the next played sound.
            if (_isAvoidOnceAudio) { _isAvoidOnceAudio = false; return; }
            // Only the first entry with a matching type is used; duplicates further down the list
            // are never played.
            SoundData soundData = _soundsList.Where(x => x.soundType == m_soundType).FirstOrDefault();
            if (soundData != null && soundData.soundSource != null && soundData.soundSource.clip != null)
            {
                // Chips are played from a fresh copy so rapid repeated bets overlap, while other
                // types restart their single shared source.
                if (m_soundType == SoundTypes.Chips)
                {
                    SpawnAndPlaySound(soundData);
                }
                else
                { 
                    soundData.soundSource.Play();
                }
            }
        }

        /// <summary>
        /// Spawns a copy of sound object and plays it;
        /// </summary>
        /// <param name="data"></param>
        private void SpawnAndPlaySound(SoundData data)
        {
            // The copy inherits the source's settings and clip; it is destroyed after one clip
            // length.
            var copyObject = Instantiate(data.soundSource.gameObject, Vector3.zero, Quaternion.identity);
            var soundSource = copyObject.GetComponent<AudioSource>();
            soundSource.Play();
            Destroy(copyObject, soundSource.clip.length);
        }

        /// <summary>
        /// Stops the sound of given type;
        /// </summary>
        /// <param name="m_soundType"></param>
        public void StopSound(SoundTypes m_soundType)
        {
            // Stopping only affects the shared source, not Chips copies already spawned.
            if (_soundsList == null) {  return; }
            SoundData soundData = _soundsList.Where(x => x.soundType == m_soundType).FirstOrDefault();
            if (soundData != null && soundData.soundSource != null)
            {
                soundData.soundSource.Stop();
            }
        }
    }

    [System.Serializable]
    public class SoundData
    {
        public AudioSource soundSource;
        public SoundTypes soundType;
    }
}
