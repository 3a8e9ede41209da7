// Stand-in for System.Speech.Synthesis (Mono has no System.Speech): one installed voice that speaks nowhere.
using System.Collections.ObjectModel;

namespace System.Speech.Synthesis
{
    public class VoiceInfo
    {
        internal VoiceInfo(string name) => Name = name;

        public string Name { get; }
    }

    public class InstalledVoice
    {
        internal InstalledVoice(VoiceInfo voiceInfo) => VoiceInfo = voiceInfo;

        public VoiceInfo VoiceInfo { get; }
    }

    public class SpeechSynthesizer : IDisposable
    {
        private static readonly InstalledVoice[] Voices = { new InstalledVoice(new VoiceInfo("Stand-in voice")) };

        public ReadOnlyCollection<InstalledVoice> GetInstalledVoices() => Array.AsReadOnly(Voices);

        public void SelectVoice(string name)
        {
            if (!Voices.Any(v => v.VoiceInfo.Name == name))
                throw new ArgumentException("Cannot set voice. No matching voice is installed or the voice was disabled.", nameof(name));
        }

        public void SetOutputToDefaultAudioDevice()
        {
        }

        /// <summary>
        /// Returns at once and makes no sound, while System.Speech speaks the text and blocks until
        /// it is done.
        /// </summary>
        public void Speak(string textToSpeak)
        {
        }

        public void Dispose()
        {
        }
    }
}
