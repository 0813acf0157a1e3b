// STAND-IN, not the real library: a replacement for the FMOD audio wrapper (ChaiFoxes.FMODAudio),
// which is not served by any package registry and drives the proprietary FMOD engine. It holds only
// the members the game calls, keeps each channel's state (volume, looping, playing) and plays no
// sound. As in the wrapper, a channel is a handle value: a default channel that was never played
// takes and reports its settings without effect on anything.
namespace ChaiFoxes.FMODAudio
{
    public enum FMODMode
    {
        Core
    }

    public static class FMODManager
    {
        public static string RootDirectory { get; private set; }

        public static void Init(FMODMode mode, string rootDirectory, int maxChannels, int flags)
        {
            RootDirectory = rootDirectory;
        }
    }

    public static class CoreSystem
    {
        public static Sound LoadStreamedSound(string path)
        {
            return new Sound(path);
        }
    }

    public class Sound
    {
        public string Path { get; }

        public Sound(string path)
        {
            Path = path;
        }

        public Channel Play(bool paused)
        {
            return new Channel(this, !paused);
        }

        // The stand-in loads no audio data, so there is nothing to release.
        public void Dispose()
        {
        }
    }

    public struct Channel
    {
        public Sound Sound { get; }
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }
        public float Volume { get; set; }

        public Channel(Sound sound, bool playing)
        {
            Sound = sound;
            IsPlaying = playing;
            Looping = false;
            Volume = 1.0f;
        }

        public void Stop()
        {
            IsPlaying = false;
        }
    }
}
