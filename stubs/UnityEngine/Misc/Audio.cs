// Stand-in for Unity's audio (UnityEngine.AudioSource, AudioClip, Animator): no sound is output. A playing
// source reports isPlaying until its clip's length has elapsed (or until Stop when looping). AudioClip is a
// blank placeholder with a length; Animator only keeps its enabled flag.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        [SerializeField] private float _length;
        public float length => _length;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, _length = lengthSamples / (float)frequency };
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip _clip;
        [SerializeField] private bool _loop;
        [SerializeField] private bool _playOnAwake = true;
        [System.NonSerialized] private float _startTime = -1;

        public AudioClip clip { get => _clip; set => _clip = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }
        public bool isPlaying => _startTime >= 0 && _clip != null && (_loop || Time.time - _startTime < _clip.length);

        public void Play() { if (_clip != null) _startTime = Time.time; }
        public void Stop() => _startTime = -1;

        void OnEnable() { if (_playOnAwake) Play(); }
        void OnDisable() => Stop();
    }

    public class Animator : Behaviour { }
}
