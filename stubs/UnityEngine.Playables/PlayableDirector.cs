// Stand-in for Unity's Timeline player: plays for its duration and raises stopped at the end or on Stop(); with
// wrap mode Hold it holds its last frame, still playing, until Stop().
using System;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode { Hold, None }

    public class PlayableDirector : Behaviour
    {
        public double duration;
        public double time;
        public DirectorWrapMode extrapolationMode = DirectorWrapMode.None;
        [NonSerialized] bool playing;
        public event Action<PlayableDirector> stopped;

        void OnEnable() => playing = true;

        void Update()
        {
            if (!playing) return;
            time = Math.Min(time + Time.deltaTime, duration);
            if (time >= duration && extrapolationMode != DirectorWrapMode.Hold) Stop();
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            stopped?.Invoke(this);
        }
    }
}
