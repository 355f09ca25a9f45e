// Part of the stand-in for the Unity engine: a player of a sound clip. Nothing is heard; it counts as
// playing from Play until the clip's length has passed in real time, Stop, or Pause (UnPause goes on
// from where it paused).
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private float playedBefore;
        private float resumedAt;
        private bool playing;

        public AudioClip clip;

        public bool isPlaying
        {
            get { return playing && clip != null && playedBefore + Time.unscaledTime - resumedAt < clip.length; }
        }

        public void Play()
        {
            playedBefore = 0f;
            UnPause();
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            if (playing)
            {
                playedBefore += Time.unscaledTime - resumedAt;
                playing = false;
            }
        }

        public void UnPause()
        {
            resumedAt = Time.unscaledTime;
            playing = true;
        }
    }
}
