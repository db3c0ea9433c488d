// A plain stand-in for the engine's API, written from what the scripts call: sprites, particles,
// sounds (printed) and animators.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = new Color(1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;
        float rate = 10;

        public EmissionModule emission => new EmissionModule(this);

        /// <summary>A struct that writes through to its system.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get => system.emitting; set => system.emitting = value; }
            public float rateOverTime { get => system.rate; set => system.rate = value; }
        }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip clip;

        public void Play() => Console.WriteLine($"sound {name}: {clip?.name}");
    }

    /// <summary>One state that lasts length seconds; when it has played, its behaviours' OnStateExit runs once.</summary>
    public class Animator : Behaviour
    {
        public float length;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        double played;
        bool exited;

        internal void Tick(double dt)
        {
            played += dt;
            if (exited || played < length - 1e-6) return;
            exited = true;
            foreach (var b in behaviours)
                b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }
}
