/*
 * Wraps the system's default playback endpoint for the multimedia role, looked up once at
 * construction, and exposes its master volume.
 */
namespace DranoRex
{
    public class CMasterVolume
    {
        CoreAudioApi.MMDevice device;

        public CMasterVolume()
        {
            CoreAudioApi.MMDeviceEnumerator DevEnum = new CoreAudioApi.MMDeviceEnumerator();
            device = DevEnum.GetDefaultAudioEndpoint(CoreAudioApi.EDataFlow.eRender, CoreAudioApi.ERole.eMultimedia);

        }

        /// <summary>
        /// A scalar from 0.0 (silent) to 1.0 (full), read and written directly on the device.
        /// </summary>
        public float volume {
            get {
                return device.AudioEndpointVolume.MasterVolumeLevelScalar;
            }
            set {
                device.AudioEndpointVolume.MasterVolumeLevelScalar = value;
            }
        }
    }
}
