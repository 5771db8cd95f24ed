// Stand-in for Unity's audio types (AudioSource, AudioClip, AudioListener, AudioMixer); the engine is not available here, nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float spatialBlend;
        public float maxDistance = 500f;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        public bool SetFloat(string name, float value) { return true; }
    }
}
