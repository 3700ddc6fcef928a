// Stand-in for CoreAudioApi, the wrapper of the Windows audio device, which this machine lacks:
// the default endpoint keeps its master volume in memory for the process.
namespace CoreAudioApi
{
    public enum EDataFlow
    {
        eRender
    }

    public enum ERole
    {
        eMultimedia = 1
    }

    public class AudioEndpointVolume
    {
        private static float m_fMasterVolume = 1.0f;

        /// <summary>
        /// From 0.0 to 1.0, shared by every device object.
        /// </summary>
        public float MasterVolumeLevelScalar { get { return m_fMasterVolume; } set { m_fMasterVolume = value; } }
    }

    public class MMDevice
    {
        private AudioEndpointVolume m_volume = new AudioEndpointVolume();

        public AudioEndpointVolume AudioEndpointVolume { get { return m_volume; } }
    }

    public class MMDeviceEnumerator
    {
        public MMDevice GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role)
        {
            return (new MMDevice());
        }
    }
}
