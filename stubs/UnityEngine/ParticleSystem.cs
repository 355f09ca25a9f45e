// Part of the stand-in for the Unity engine: a particle system. Nothing is drawn and nothing is
// emitted over time; particles emitted by Emit are counted until they die, after Unity's default
// lifetime of five seconds of game time.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        private const float Lifetime = 5f;

        private List<float> deaths = new List<float>();
        private bool emissionEnabled = true;

        public bool isPlaying { get; private set; }

        public int particleCount
        {
            get
            {
                deaths.RemoveAll(death => death <= Time.time);
                return deaths.Count;
            }
        }

        public EmissionModule emission
        {
            get { return new EmissionModule(this); }
        }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
            deaths.Clear();
        }

        public void Emit(int count)
        {
            for (int i = 0; i < count; i++)
            {
                deaths.Add(Time.time + Lifetime);
            }
        }

        internal override void ResetForClone(GameObject owner)
        {
            base.ResetForClone(owner);
            deaths = new List<float>();
        }

        public void Simulate(float t, bool withChildren = true, bool restart = true)
        {
        }

        /// <summary>The emission settings; a copy that writes through to its system, as in Unity.</summary>
        public struct EmissionModule
        {
            private readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }
        }
    }
}
