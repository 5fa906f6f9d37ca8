// Stands in for CoreAudioApi.dll (MMDeviceEnumerator, MMDevice, AudioEndpointVolume): only the members the
// callers use. A plain stand-in of the sound device: each data flow has one default endpoint whose volume
// and mute are kept in memory for the process.
using System.Collections.Generic;

namespace CoreAudioApi
{
    public enum EDataFlow { eRender, eCapture, eAll }

    public enum ERole { eConsole, eMultimedia, eCommunications }

    public class AudioEndpointVolume
    {
        public float MasterVolumeLevelScalar { get; set; } = 1.0f;
        public bool Mute { get; set; }
    }

    public class MMDevice
    {
        internal MMDevice() { AudioEndpointVolume = new AudioEndpointVolume(); }
        public AudioEndpointVolume AudioEndpointVolume { get; private set; }
    }

    public class MMDeviceEnumerator
    {
        private static readonly Dictionary<EDataFlow, MMDevice> Defaults = new Dictionary<EDataFlow, MMDevice>();

        /// <summary>
        /// The role is ignored and the device lives only in memory, unlike Windows.
        /// </summary>
        public MMDevice GetDefaultAudioEndpoint(EDataFlow dataFlow, ERole role)
        {
            lock (Defaults)
            {
                MMDevice device;
                if (!Defaults.TryGetValue(dataFlow, out device))
                    Defaults[dataFlow] = device = new MMDevice();
                return device;
            }
        }
    }
}
