// Stand-in for Unity's audio: placeholder clips and sources that track play time (no sound).
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        /// <summary>
        /// The channels and stream arguments are ignored, and no sample data is kept; the clip
        /// holds only its name and a length in seconds.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool playOnAwake = true;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = clip != null;
        }

        public void Pause() { isPlaying = false; }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal override void EngineAwake()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        internal override void EngineFrame()
        {
            if (!isPlaying)
                return;
            time += Time.deltaTime;
            if (clip != null && time < clip.length)
                return;
            if (loop && clip != null && clip.length > 0)
                time %= clip.length;
            else
                Stop();
        }
    }
}
