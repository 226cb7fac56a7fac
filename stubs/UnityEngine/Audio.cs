// Stand-in for UnityEngine.AudioClip and AudioSource (the Unity engine is not here, and there is no audio
// output): a clip is a named object; a source keeps its settings, and what it plays is not heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public bool loop;
        public bool mute;

        /// <summary>No device: the clip is not heard.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }
    }
}
