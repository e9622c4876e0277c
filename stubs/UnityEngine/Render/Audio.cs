// Stands in for Unity's sound, Animator and ParticleSystem: they keep state for tests and play nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }
        // Read by tests: how many times Play was called.
        public int playCount { get; private set; }

        public void Play() { isPlaying = true; playCount++; }
    }

    // Parameters are not serialized: an instantiated copy starts from the defaults, as in Unity.
    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

        T Get<T>(string name) { object v; return m_params.TryGetValue(name, out v) ? (T)v : default(T); }

        public void SetInteger(string name, int value) { m_params[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        // A trigger is a bool that stays set until reset (no state machine consumes it here).
        public void SetTrigger(string name) { m_params[name] = true; }
        public void ResetTrigger(string name) { m_params[name] = false; }
        public void SetLayerWeight(int layer, float weight) { m_params["layer" + layer] = weight; }
        public float GetLayerWeight(int layer) { return Get<float>("layer" + layer); }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}
