/*
 * Starts capturing one sound card's input as soon as it is constructed. NAudio raises
 * DataAvailable about every 20 ms, the handler appends each buffer's samples to a shared list, and
 * GetNewAudio drains that list. Both sides lock the list, so each sample reaches exactly one
 * GetNewAudio call, in arrival order.
 */
using NAudio.Wave;

namespace StationMaster
{
    /// <summary>
    /// Records 16-bit mono audio from one sound card in 20 ms buffers and hands out the samples
    /// collected since the previous GetNewAudio call.
    /// </summary>
    public class Listener : IDisposable
    {
        private readonly WaveInEvent waveIn;
        private readonly List<double> audio = new List<double>();

        public Listener(int deviceIndex, int sampleRate)
        {
            waveIn = new WaveInEvent
            {
                DeviceNumber = deviceIndex,
                WaveFormat = new WaveFormat(sampleRate, 16, 1),
                BufferMilliseconds = 20
            };
            waveIn.DataAvailable += WaveIn_DataAvailable;
            waveIn.StartRecording();
        }

        private void WaveIn_DataAvailable(object sender, WaveInEventArgs e)
        {
            lock (audio)
            {
                // Two bytes make one sample, kept as a raw value from -32768 to 32767. The i + 1
                // bound skips a lone trailing byte.
                for (int i = 0; i + 1 < e.BytesRecorded; i += 2)
                {
                    audio.Add(BitConverter.ToInt16(e.Buffer, i));
                }
            }
        }

        public double[] GetNewAudio()
        {
            lock (audio)
            {
                double[] samples = audio.ToArray();
                audio.Clear();
                return samples;
            }
        }

        public void Dispose()
        {
            waveIn.StopRecording();
            waveIn.Dispose();
        }
    }
}
