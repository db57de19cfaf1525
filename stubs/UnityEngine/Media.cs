// Stand-in for the engine's particles, audio and Android bridge: ParticleSystem, AudioSource, AudioClip, AudioListener, AndroidJava*.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Plain: keeps its settings and whether it is playing. A non-looping system stops once its duration and
    /// the particles' lifetime have passed (scaled time); activating the object plays it when playOnAwake.</summary>
    public sealed class ParticleSystem : Component
    {
        public float startSize = 1, startLifetime = 5, duration = 5;
        public Color startColor = Color.white;
        public int maxParticles = 1000;
        public bool loop = true, playOnAwake = true;
        float emissionRate = 10;
        bool emissionEnabled = true;
        [NonSerialized] bool playing;
        [NonSerialized] float elapsed;

        public bool isPlaying => playing;
        public EmissionModule emission => new EmissionModule(this);

        /// <summary>Plays this system and the ones on its children.</summary>
        public void Play()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.playing = true;
                p.elapsed = 0;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.playing = false;
            }
        }

        internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                playing = true;
                elapsed = 0;
            }
        }

        internal override void EngineDisable() => playing = false;

        internal void Tick(float dt)
        {
            if (playing && !loop && (elapsed += dt) >= duration + startLifetime) playing = false;
        }

        /// <summary>A handle onto the system's emission settings.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;
            internal EmissionModule(ParticleSystem system) { this.system = system; }
            public bool enabled { get => system.emissionEnabled; set => system.emissionEnabled = value; }
            public MinMaxCurve rate { get => new MinMaxCurve(system.emissionRate); set => system.emissionRate = value.constantMax; }
        }

        public struct MinMaxCurve
        {
            public float constantMax;
            public MinMaxCurve(float constant) { constantMax = constant; }
        }
    }

    /// <summary>Stand-in constructor: a clip is a name and a length in seconds.</summary>
    public sealed class AudioClip : Object
    {
        public AudioClip(string name, float length)
        {
            objName = name;
            this.length = length;
        }

        public float length { get; }
    }

    /// <summary>Plays until the clip's length (divided by pitch) has passed in real time, or for ever when looping.
    /// Only an enabled source on an active object plays; playOnAwake plays the clip when it becomes so.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        [NonSerialized] bool playing;
        [NonSerialized] float delay, position;

        public bool isPlaying => playing;
        public void Play() => PlayDelayed(0);

        public void PlayDelayed(float delay)
        {
            if (!isLive)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = clip != null;
            this.delay = delay;
            position = 0;
        }

        public void Stop() => playing = false;

        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        internal override void EngineDisable() => playing = false;

        internal void Tick(float dt)
        {
            if (!playing) return;
            if (delay > 0)
            {
                delay -= dt;
                return;
            }
            position += dt * pitch;
            if (position >= clip.length)
            {
                if (loop && clip.length > 0) position %= clip.length; else playing = false;
            }
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    /// <summary>Device stand-in: logs each call ("Android: ...") and returns an empty value ("" for strings) or a new empty object.</summary>
    public class AndroidJavaObject : IDisposable
    {
        readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Log("new " + className, args);
        }

        AndroidJavaObject(string className, bool quiet) { this.className = className; }

        static void Log(string what, object[] args) =>
            Debug.Log("Android: " + what + "(" + string.Join(", ", (args ?? new object[0]).Select(a => a?.ToString() ?? "null")) + ")");

        T Empty<T>(string member)
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(T))) return (T)(object)new AndroidJavaObject(className + "." + member, true);
            return default(T);
        }

        public void Call(string methodName, params object[] args) => Log(className + "." + methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            Log(className + "." + methodName, args);
            return Empty<T>(methodName);
        }

        public void CallStatic(string methodName, params object[] args) => Log(className + "." + methodName, args);

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Log(className + "." + methodName, args);
            return Empty<T>(methodName);
        }

        public T GetStatic<T>(string fieldName)
        {
            Log(className + "." + fieldName, null);
            return Empty<T>(fieldName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public class AndroidJavaException : Exception { }
}
