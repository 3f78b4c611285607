// Stand-in for the Unity engine (headless): sound, animation and particle components. Nothing is
// heard or drawn; each keeps the state its calls set so that a run can read it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying turns true even with no clip and never turns back to false. In Unity it goes
        /// false when the clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();

        /// <summary>The state last asked for by Play.</summary>
        public string State { get; private set; }

        public void Play(string stateName) { State = stateName; }
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }

        internal override void OnCloned() { bools = new Dictionary<string, bool>(bools); }
    }

    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// This always returns true. Unity's gives false when there is no animation to play.
        /// </summary>
        public bool Play() { isPlaying = true; return true; }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system) { this.system = system; }

            public Color startColor { get { return system.color; } set { system.color = value; } }
        }

        Color color = new Color(1, 1, 1);

        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule(this); } }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this }) ps.isPlaying = true;
        }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
