// Stand-in for Unity's audio: AudioSource and AudioClip keep their state; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        AudioClip() { }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;

        // Nothing is heard, and nothing reads whether it plays.
        public void Play() { }
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }
}
