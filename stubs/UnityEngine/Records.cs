// Stand-in for Unity's animation, audio, particle, camera and canvas components: plain records of
// what the scripts set. The Animator also plays the clip events the host gives it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();
        internal List<(string parameter, float seconds, string message)> clipEvents = new List<(string, float, string)>();
        List<(double at, bool unscaled, string message)> _pending = new List<(double, bool, string)>();

        public AnimatorUpdateMode updateMode;

        public void SetBool(string name, bool value)
        {
            _parameters[name] = value;
            if (value) Play(name);
        }

        public void SetTrigger(string name)
        {
            _parameters[name] = true;
            Play(name);
        }

        public void SetFloat(string name, float value) => _parameters[name] = value;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out object v) && v is bool b && b;

        internal override void OnCloned()
        {
            clipEvents = clipEvents.ToList();
            _pending = new List<(double, bool, string)>();
        }

        /// <summary>A clip that starts replaces a pending event of the same message.</summary>
        void Play(string parameter)
        {
            bool unscaled = updateMode == AnimatorUpdateMode.UnscaledTime;
            foreach (var e in clipEvents.Where(e => e.parameter == parameter))
            {
                _pending.RemoveAll(p => p.message == e.message);
                _pending.Add(((unscaled ? Host.unscaledTime : Host.time) + e.seconds, unscaled, e.message));
            }
        }

        /// <summary>The clip the animator starts with, when its object wakes.</summary>
        internal void Begin() => Play(null);

        internal void Tick()
        {
            foreach (var p in _pending.ToList())
            {
                if ((p.unscaled ? Host.unscaledTime : Host.time) < p.at - 1e-6) continue;
                _pending.Remove(p);
                gameObject.SendMessage(p.message);
            }
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool mute;
        public bool loop;
        bool _paused;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            _paused = false;
        }

        public void Stop()
        {
            isPlaying = false;
            _paused = false;
        }

        public void Pause()
        {
            _paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || _paused;
            _paused = false;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public bool isStopped => !isPlaying;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Material : Object { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
        public bool ignoreParentGroups;
    }
}

namespace UnityEngine.Audio
{
    /// <summary>Named floats; the host sets the exposed ones.</summary>
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> _values = new Dictionary<string, float>();

        public bool SetFloat(string name, float value)
        {
            _values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _values.TryGetValue(name, out value);
    }
}
