// Stand-in for Unity's AudioClip and AudioSource (UnityEngine): no sound; the source keeps its state
// (clip, loop, volume, time, playing) and remembers the last one-shot clip for inspection.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot;

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; time = 0; }
        public void PlayOneShot(AudioClip clip) { lastOneShot = clip; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { lastOneShot = clip; }
    }
}
