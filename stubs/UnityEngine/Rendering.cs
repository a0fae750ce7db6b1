// Stand-in for the engine's Animator (parameters only) and ParticleSystem (start colour and
// emission switch through the module handle structs).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Holds animation parameters; the host sets them (no animation is played).</summary>
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public float GetFloat(string name)
        {
            return _floats.TryGetValue(name, out float value) ? value : 0f;
        }

        /// <summary>Host: sets a float parameter.</summary>
        public void SetFloat(string name, float value)
        {
            _floats[name] = value;
        }
    }

    /// <summary>A particle emitter; its modules are handles that read and write the system itself.</summary>
    public class ParticleSystem : Component
    {
        [SerializeField]
        private Color _startColor = Color.white;
        [SerializeField]
        private bool _emissionEnabled = true;

        public MainModule main { get { return new MainModule(this); } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>Handle to the main settings of a system.</summary>
        public struct MainModule
        {
            private readonly ParticleSystem _system;

            internal MainModule(ParticleSystem system)
            {
                _system = system;
            }

            public MinMaxGradient startColor
            {
                get { return new MinMaxGradient(_system._startColor); }
                set { _system._startColor = value.color; }
            }
        }

        /// <summary>Handle to the emission settings of a system.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem _system;

            internal EmissionModule(ParticleSystem system)
            {
                _system = system;
            }

            public bool enabled
            {
                get { return _system._emissionEnabled; }
                set { _system._emissionEnabled = value; }
            }
        }

        /// <summary>A colour setting; a plain Color converts to it.</summary>
        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }
    }
}
