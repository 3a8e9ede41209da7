/*
 * Plots the live waveform of the capture device named in the registry. On load the form looks up
 * the device, then Start opens a WaveInEvent. Its DataAvailable handler copies 16-bit samples into
 * AudioValues, the same array handed to the plot as a signal. A 100 ms timer widens the y axis to
 * the newest peak and requests a redraw, so the plot reads the array in place.
 */
using BriveDex;
using NAudio.Wave;
using Timer = System.Windows.Forms.Timer;


namespace StationMaster
{
    public partial class WaveForm : Form
    {
        private int SampleRate = 44100;
        private int BitDepth = 16;
        private int ChannelCount = 1;
        private int BufferMilliseconds = 20;
        private WaveInEvent? Wave;
        /// <summary>
        /// Holds 44100 × 20 / 1000 = 882 values, one 20 ms buffer; the plot keeps this array, so it
        /// is never reassigned.
        /// </summary>
        private readonly double[] AudioValues;
        private string sound_source = "";

        public WaveForm()
        {
            InitializeComponent();
            AudioValues = new double[SampleRate * BufferMilliseconds / 1000];
            // Points per x unit is 44100 / 1000 = 44 in integer division, so 882 samples span
            // about 20 on the millisecond axis.
            formsPlot2.Plot.AddSignal(AudioValues, SampleRate/1000, Color.LightBlue);
            formsPlot2.Plot.YLabel("Level");
            formsPlot2.Plot.XLabel("Time (milliseconds)");

            formsPlot2.Plot.Style(
                figureBackground: Color.Black,
                dataBackground: Color.Black,
                grid: Color.LightGray,
                tick: Color.LightGray,
                axisLabel: Color.LightGray,
                titleLabel: Color.LightGray
                );
            formsPlot2.Refresh();        

        }

        private void WaveForm_Load(object? sender, EventArgs e) 
        {
            Timer timer1;
            timer1 = new Timer();
            timer1.Tick += new EventHandler(timer1_Tick);
            timer1.Interval = 100;
            // Closing stops the timer and the recording.
            FormClosed += (s, a) => { timer1.Dispose(); Wave?.StopRecording(); Wave?.Dispose(); };

            Text = "Station Master Desktop - Audio Waveform";
            sound_source = (RegistrySettings.GetSetting(RegistrySettings.SettingName.spectrum_sound_source) ?? "").ToString();
            // With no usable name the timer is never started and nothing is recorded.
            if (sound_source.Length < 3)
            {
                MessageBox.Show("Please select your spectrum sound recording source in the File>Settings>Visual Effects", "Station Master");
                return;
            }

            Text = Text + " - " + sound_source;
            timer1.Start();
            Start();
        }

        private async void Start()
        {
            // create audio listener
            int deviceNumber = 0;
            for (deviceNumber = 0; deviceNumber < WaveInEvent.DeviceCount; deviceNumber++)
            {
                if (WaveInEvent.GetCapabilities(deviceNumber).ProductName == this.sound_source)
                    break;
            }
            if (deviceNumber == WaveInEvent.DeviceCount)
            {
                MessageBox.Show("Please select your spectrum sound recording source in the File>Settings>Visual Effects", "Station Master");
                return;
            }

            // Restarting releases the old recorder, zeroes the samples and re-autoscales so old
            // axis limits do not linger.
            if (Wave is not null)
            {
                Wave.StopRecording();
                Wave.Dispose();
                for (int i = 0; i < AudioValues.Length; i++)
                    AudioValues[i] = 0;
                formsPlot2.Plot.AxisAuto();
            }
            Wave = new WaveInEvent
            {
                DeviceNumber = deviceNumber,
                WaveFormat = new WaveFormat(SampleRate, BitDepth, ChannelCount),
                BufferMilliseconds = BufferMilliseconds
            };
            Wave.DataAvailable += WaveIn_DataAvailable;
            Wave.StartRecording();

            formsPlot2.Plot.Title("Audio");
        }

        private void WaveIn_DataAvailable(object? sender, WaveInEventArgs e)
        {
            // Each 16-bit sample takes two bytes, so sample i starts at byte 2i; a 20 ms buffer at
            // 44100 Hz holds 882 samples.
            for (int i = 0; i < e.Buffer.Length / 2; i++)
                AudioValues[i] = BitConverter.ToInt16(e.Buffer, i * 2);
        }

        private async void timer1_Tick(object? sender, EventArgs e)
        {
            // Only the highest value is used, mirrored to both sides: peak 3000 with limits
            // -1000..1000 gives -3000..3000, and the limits never shrink afterwards.
            int peak = (int)AudioValues.Max();
            var limits = formsPlot2.Plot.GetAxisLimits();
            
            formsPlot2.Plot.SetAxisLimits(xMin: null, xMax: null, yMin: Math.Min(limits.YMin, -peak), yMax: Math.Max(limits.YMax, peak));

            formsPlot2.RefreshRequest(ScottPlot.RenderType.LowQualityThenHighQualityDelayed);
        }
    }
}
