// Stand-in for the Unity engine: ParticleSystem (play state and emitted count kept, nothing drawn), written from
// what the game's code calls.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private float startLifetime = 5f;
        private float startSpeedMultiplier = 1f;

        public bool isPlaying { get; private set; }

        /// <summary>How many particles were emitted so far.</summary>
        public int particleCount { get; private set; }

        public MainModule main => new MainModule(this);

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;

        public void Emit(int count) => particleCount += count;

        /// <summary>The system's main settings; writing them writes the system's.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) => this.system = system;

            public MinMaxCurve startLifetime
            {
                get => system.startLifetime;
                set => system.startLifetime = value.constant;
            }

            public float startSpeedMultiplier => system.startSpeedMultiplier;
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) => this.constant = constant;

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }
    }
}
