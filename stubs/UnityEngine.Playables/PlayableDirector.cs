// Stand-in for Unity's Timeline player: plays for its duration and raises stopped at the end or on Stop().
using System;

namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double duration;
        public double time;
        [NonSerialized] bool playing;
        public event Action<PlayableDirector> stopped;

        void OnEnable() => playing = true;

        void Update()
        {
            if (!playing) return;
            time += Time.deltaTime;
            if (time >= duration) Stop();
        }

        public void Stop()
        {
            if (!playing) return;
            playing = false;
            stopped?.Invoke(this);
        }
    }
}
