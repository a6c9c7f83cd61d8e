// Stand-in for the Unity engine: AudioSource and AudioClip. A source plays for its clip's length (nothing is
// heard), written from what the game's code calls.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private float playStartTime;
        private bool playing;
        private float pauseTime = -1f;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        /// <summary>True from Play until Stop, or until the clip has played through once when it does not loop; false while paused.</summary>
        public bool isPlaying =>
            playing && pauseTime < 0f && (loop || clip == null || Time.time - playStartTime < clip.length / Mathf.Abs(pitch == 0f ? 1f : pitch));

        public void Play()
        {
            playing = true;
            playStartTime = Time.time;
            pauseTime = -1f;
        }

        public void Stop()
        {
            playing = false;
            pauseTime = -1f;
        }

        public void Pause()
        {
            if (playing && pauseTime < 0f)
            {
                pauseTime = Time.time;
            }
        }

        /// <summary>Goes on from where Pause left the clip.</summary>
        public void UnPause()
        {
            if (pauseTime >= 0f)
            {
                playStartTime += Time.time - pauseTime;
                pauseTime = -1f;
            }
        }
    }
}
