using NAudio.CoreAudioApi;

namespace StationMaster.Classes
{
    internal static class ComputerAudio
    {
        /// <summary>
        /// Mutes or unmutes the computer's default playback device.
        /// </summary>
        public static void MuteSounds(bool mute)
        {
            using (var enumerator = new MMDeviceEnumerator())
            using (var device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
            {
                device.AudioEndpointVolume.Mute = mute;
            }
        }
    }
}
