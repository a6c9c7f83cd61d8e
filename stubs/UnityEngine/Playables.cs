// Stand-in for the Unity engine: PlayableDirector (its settings kept; the timeline is an editor asset, and nothing
// plays), written from what the game's code calls.
namespace UnityEngine.Playables
{
    public enum DirectorUpdateMode
    {
        GameTime
    }

    public class PlayableDirector : Behaviour
    {
        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;
        public double initialTime { get; set; }
        public double duration { get; }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
