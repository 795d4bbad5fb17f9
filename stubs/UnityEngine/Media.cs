// Stand-in for Unity's cameras, lights, canvases, audio, particles and the Animator with its animation events.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public float depth;

        public static Camera main => EngineLoop.All<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");
    }

    public class Light : Behaviour
    {
        public Color color = Color.white;
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode;
    }

    public enum FFTWindow { Rectangular, BlackmanHarris }

    public class AudioClip : Object
    {
        [NonSerialized] float[] data = Array.Empty<float>();
        public int frequency { get; private set; }
        public int samples => data.Length;
        public float length => frequency == 0 ? 0 : (float)data.Length / frequency;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { objectName = name, data = new float[lengthSamples], frequency = frequency };

        public bool SetData(float[] values, int offsetSamples)
        {
            Array.Copy(values, 0, data, offsetSamples, Math.Min(values.Length, data.Length - offsetSamples));
            return true;
        }

        internal float Sample(int i) => i >= 0 && i < data.Length ? data[i] : 0;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool playOnAwake;
        [NonSerialized] float startedAt = float.NegativeInfinity;
        [NonSerialized] List<(AudioClip clip, float start)> oneShots = new List<(AudioClip, float)>();

        // What this source is sounding now: its clip and the one-shots not yet over.
        public IEnumerable<AudioClip> sounding => (isPlaying ? new[] { clip } : Array.Empty<AudioClip>())
            .Concat(oneShots.Where(s => Time.unscaledTime - s.start < s.clip.length).Select(s => s.clip));

        void OnEnable()
        {
            if (playOnAwake) Play();
        }

        public bool isPlaying => clip != null && Time.unscaledTime - startedAt < clip.length;
        public void Play() => startedAt = Time.unscaledTime;
        public void Stop() => startedAt = float.NegativeInfinity;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1)
        {
            if (clip == null) { Debug.LogWarning("PlayOneShot was called with a null AudioClip."); return; }
            oneShots.RemoveAll(s => Time.unscaledTime - s.start >= s.clip.length);
            oneShots.Add((clip, Time.unscaledTime));
        }

        // Magnitudes of a plain DFT of the playing clip's samples at the play position.
        public void GetSpectrumData(float[] samples, int channel, FFTWindow window)
        {
            Array.Clear(samples);
            if (!isPlaying) return;
            // The window and channel arguments are ignored here, while Unity applies the chosen
            // FFTWindow to the samples before transforming them.
            int n = samples.Length * 2, start = (int)((Time.unscaledTime - startedAt) * clip.frequency);
            for (int k = 0; k < samples.Length; k++)
            {
                double re = 0, im = 0;
                for (int i = 0; i < n; i++)
                {
                    double x = clip.Sample(start + i), a = -2 * Math.PI * k * i / n;
                    re += x * Math.Cos(a);
                    im += x * Math.Sin(a);
                }
                samples[k] = (float)(Math.Sqrt(re * re + im * im) / n);
            }
        }
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] internal bool playing = true;
        [NonSerialized] int emitted;
        public float startSpeed = 5;

        /// <summary>
        /// Emit only adds to a counter and particles never expire, so particleCount keeps growing,
        /// unlike Unity, where it counts live particles.
        /// </summary>
        public int particleCount => emitted;
        public bool isPlaying => playing;
        public void Play() => playing = true;
        public void Stop() => playing = false;
        public void Emit(int count) => emitted += count;
        public MainModule main => new MainModule(this);

        public struct MainModule
        {
            readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) => this.system = system;
            public float startSpeed { get => system.startSpeed; set => system.startSpeed = value; }
        }
    }

    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationEvent[] events = Array.Empty<AnimationEvent>();
    }

    public class Animator : Behaviour
    {
        public List<AnimationClip> clips = new List<AnimationClip>();
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [NonSerialized] List<(AnimationClip clip, float start, int next)> playing = new List<(AnimationClip, float, int)>();
        static List<Animator> active = new List<Animator>();

        /// <summary>
        /// Unity's SetBool only sets a controller parameter. Here a change from false to true
        /// starts the clip whose name equals the parameter name.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            bool was = bools.TryGetValue(name, out var v) && v;
            bools[name] = value;
            if (value && !was) Play(name);
        }

        public void SetTrigger(string name) => Play(name);

        public void StopPlayback() => playing.Clear();

        void Play(string name)
        {
            var clip = clips.FirstOrDefault(c => c.name == name);
            if (clip == null) return;
            playing.RemoveAll(p => p.clip == clip);
            playing.Add((clip, Time.time, 0));
            if (!active.Contains(this)) active.Add(this);
        }

        internal static void Step()
        {
            foreach (var animator in active.ToArray())
            {
                if (!animator || animator.playing.Count == 0) { active.Remove(animator); continue; }
                if (!animator.enabled || !animator.gameObject.activeInHierarchy) continue;
                for (int i = 0; i < animator.playing.Count; i++)
                {
                    var (clip, start, next) = animator.playing[i];
                    while (next < clip.events.Length && Time.time - start >= clip.events[next].time)
                    {
                        var e = clip.events[next++];
                        animator.playing[i] = (clip, start, next);
                        animator.SendMessage(e.functionName, e.stringParameter);
                        if (!animator || i >= animator.playing.Count) break;
                    }
                }
                if (animator) animator.playing.RemoveAll(p => p.next >= p.clip.events.Length);
            }
        }
    }
}
