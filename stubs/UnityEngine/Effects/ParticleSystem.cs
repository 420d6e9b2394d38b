// Stand-in for the Unity engine's ParticleSystem: playing or not, the particles emitted (up to
// main.maxParticles), and the module values the project sets. The modules are views on the
// system, as in the engine. Nothing is drawn.
namespace UnityEngine
{
    /// <summary>A particle emitter; Emit adds particles at once, up to the maximum.</summary>
    public class ParticleSystem : Component
    {
        internal bool playing;
        internal int particles;
        internal int maxParticles = 1000;
        internal bool emissionEnabled = true;
        internal Vector3 shapeRotation;

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public int particleCount { get { return particles; } }
        public void Play() { playing = true; }
        public void Emit(int count) { particles = Mathf.Min(particles + Mathf.Max(count, 0), maxParticles); }

        /// <summary>The system's main values.</summary>
        public struct MainModule
        {
            readonly ParticleSystem _system;
            internal MainModule(ParticleSystem system) { _system = system; }
            public int maxParticles { get { return _system.maxParticles; } set { _system.maxParticles = value; } }
        }

        /// <summary>Whether the system emits over time.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem _system;
            internal EmissionModule(ParticleSystem system) { _system = system; }
            public bool enabled { get { return _system.emissionEnabled; } set { _system.emissionEnabled = value; } }
        }

        /// <summary>The shape particles leave from.</summary>
        public struct ShapeModule
        {
            readonly ParticleSystem _system;
            internal ShapeModule(ParticleSystem system) { _system = system; }
            public Vector3 rotation { get { return _system.shapeRotation; } set { _system.shapeRotation = value; } }
        }
    }
}
