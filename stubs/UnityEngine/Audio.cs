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

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float pitch { get; set; } = 1f;
        public float volume { get; set; } = 1f;

        /// <summary>True from Play until Stop, or until the clip has played through once when it does not loop.</summary>
        public bool isPlaying =>
            playing && (loop || clip == null || Time.time - playStartTime < clip.length / Mathf.Abs(pitch == 0f ? 1f : pitch));

        public void Play()
        {
            playing = true;
            playStartTime = Time.time;
        }

        public void Stop() => playing = false;
    }
}
