/*
 * Shows a live audio spectrogram in a picture box, with the newest saved SSTV image drawn over it.
 * The constructor reads the capture device name from the registry and fills the FFT size and
 * colour lists. Setting the size selection fires StartListening, which builds the Listener and the
 * SpectrogramGenerator. The fast timer1 then feeds new audio into spec and redraws. A five-second
 * timer created on load rebuilds imageList, which timer1_Tick reads to choose the overlay.
 */
using NAudio.Wave;
using Timer = System.Windows.Forms.Timer;
using Spectrogram;
using BriveDex;

namespace StationMaster
{
    public partial class SSTVForm : Form
    {
        /// <summary>
        /// Filled in the same order as cbColormap's items, so a combo index picks its colormap
        /// directly.
        /// </summary>
        private Colormap[] cmaps;
        /// <summary>
        /// Product name of the capture device, compared exactly against each input device's name.
        /// </summary>
        private string sound_source;

        private WSJTXDataStream WSJTXDataStream = new();

        // ------------------------------------------------
      
        SpectrogramGenerator? spec;
        /// <summary>
        /// Replaced, with the old one disposed, each time StartListening finds the device; null
        /// until then.
        /// </summary>
        Listener? listener;

        //Image list to display image transmissions
        private List<string> imageList = new List<string>();
        public SSTVForm()
        {
            WSJTXDataStream.Start(); 

            InitializeComponent();
            Text = "Station Master Desktop - SSTV Data";

            // A missing setting becomes an empty string, so the length check below also catches
            // it.
            sound_source = (RegistrySettings.GetSetting(RegistrySettings.SettingName.spectrum_sound_source) ?? "").ToString();
            // Returning here leaves timer1 stopped and both lists empty, so this form never draws
            // a spectrogram.
            if (sound_source.Length < 3)
            {
                MessageBox.Show("Please select your spectrum sound recording source in the File>Settings>Visual Effects", "Station Master");
                return;
            }

            Text = Text + " - " + sound_source;

            timer1.Start();

            // Adds seven entries, from 2^9 (512) to 2^15 (32,768); entry k stands for 2^(k+9), the
            // same mapping StartListening uses.
            for (int i = 9; i < 16; i++)
                cbFftSize.Items.Add($"2^{i} ({1 << i:N0})");
            // Setting the index fires cbFftSize_SelectedIndexChanged, so the listener and
            // spectrogram are built here; index 1 gives a 1,024-point FFT.
            cbFftSize.SelectedIndex = 1;

            cmaps = Colormap.GetColormaps();
            foreach (Colormap cm in cmaps)
                cbColormap.Items.Add(cm.Name);
            // Comes after the size selection, so spec already exists and
            // cbColormap_SelectedIndexChanged applies the map instead of returning early.
            cbColormap.SelectedIndex = cbColormap.Items.IndexOf("Argo");

        }

        /// <summary>
        /// Collects up to 51 paths, newest creation time first. The counter is checked after each
        /// add, so the 51st file is still added before the break. Without the folder there are none.
        /// </summary>
        private async void loadImages()
        {
            DirectoryInfo di = new DirectoryInfo("C:\\Ham\\MMSSTV\\History\\");
            if (!di.Exists)
            {
                return;
            }
            IOrderedEnumerable<FileInfo> SortedList = di.EnumerateFiles("*.bmp").OrderByDescending(f => f.CreationTime);
            int i = 0;
            foreach (FileInfo fileInfo in SortedList)
            {
                i = i + 1;
                imageList.Add(fileInfo.FullName);
                if (i > 50)
                {
                    break;
                }
            }
        }

        private void SSTVForm_Load(object sender, EventArgs e)
        {
            // Separate from timer1: this timer only rebuilds the file list every 5,000 ms, while
            // timer1 redraws.
            Timer SSTVImageTimer = new Timer
            {
                Interval = 5000
            };
            SSTVImageTimer.Tick += new EventHandler(ImageTimer_Tick);
            SSTVImageTimer.Start();
            // Closing stops the image timer and the recording.
            FormClosed += (s, a) => { SSTVImageTimer.Dispose(); listener?.Dispose(); };
        }

        private async void ImageTimer_Tick(object? sender, EventArgs e)
        {
            // Cleared first so each refresh rebuilds the list rather than appending to the
            // previous one.
            imageList.Clear();
            loadImages();
        }

        private void cbDevice_SelectedIndexChanged(object sender, EventArgs e) { 
            
            StartListening();
        }

        private void cbFftSize_SelectedIndexChanged(object sender, EventArgs e) { 
            StartListening();
        }

        private async void StartListening()
        {
            // create audio listener
            int deviceNumber = 0;
            // Stops at the first device whose product name equals sound_source exactly; with no
            // match the loop ends with deviceNumber equal to DeviceCount.
            for(deviceNumber = 0;deviceNumber < WaveInEvent.DeviceCount; deviceNumber++)
            {
                if (WaveInEvent.GetCapabilities(deviceNumber).ProductName == this.sound_source)
                    break;
            }
            if (deviceNumber == WaveInEvent.DeviceCount)
            {
                MessageBox.Show("Please select your spectrum sound recording source in the File>Settings>Visual Effects", "Station Master");
                return;
            }
            
            int sampleRate = 6000;
            // Index 1 gives 1 << 10 = 1024 points, and the step below is 1024 / 20 = 51 samples in
            // integer division.
            int fftSize = 1 << (cbFftSize.SelectedIndex + 9);
            int stepSize = fftSize / 20;
            // The old image and listener are released before being replaced, so changing the FFT
            // size restarts capture on the same device.
            pbSpectrogram.Image?.Dispose();
            pbSpectrogram.Image = null;
            listener?.Dispose();
            listener = new Listener(deviceNumber, sampleRate);

            // create spectrogram
            spec = new SpectrogramGenerator(sampleRate, fftSize, stepSize, 
                minFreq: 0, maxFreq: double.PositiveInfinity, 
                fixedWidth: null, offsetHz: 0);                                    
            // StartListening does not set a colormap on the new spec, so the colour list's choice
            // is not carried over.
            pbSpectrogram.Height = spec.Height;
        }
        /// <summary>
        /// Scales by 3800/2600 and truncates toward zero, so 1300 gives 1900 and 1 gives 1.
        /// </summary>
        public static int RescaleNumber(double num)
        {
            return (int)(num/2600 * 3800);
        }
        private void timer1_Tick(object sender, EventArgs e)
        {
            
            // Slider value divided by 20, so the default of 60 passes 3.0 to GetBitmap.
            double threshold = (double)tbBrightness.Value / 20;

            // get newly collected audio
            double[]? audio = listener?.GetNewAudio();

            // While spec is null these calls are skipped and the null comparison below is false,
            // so nothing is drawn.
            spec?.Add(audio);
            
            // process new spectrogram
            if (spec?.FftsToProcess > 0)
            {
                var stopwatch = System.Diagnostics.Stopwatch.StartNew();

                // Compute the spectrogram as usual (draws to the offscreen surface)
                spec.Process();
                spec.SetFixedWidth(this.Width);

                // Create a 32-bit premultiplied ARGB bitmap
                Bitmap bmp = new Bitmap(spec.Width, spec.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

                using (Bitmap? sbmp = spec.GetBitmap(threshold, cbDecibels.Checked, 1, cbRoll.Checked))
                using (Graphics gfx = Graphics.FromImage(bmp))
                using (Pen penRoll = new(Color.White))
                {
                    gfx.DrawImage(sbmp, 0, 0);
                    // When Roll is checked, a white line at NextColumnIndex runs the full picture
                    // box height to mark the current column.
                    if (cbRoll.Checked) gfx.DrawLine(penRoll, spec.NextColumnIndex, 0, spec.NextColumnIndex, pbSpectrogram.Height);
                }

                // ** wxCpp Rotate picturebox content**
                bmp.RotateFlip(RotateFlipType.Rotate90FlipNone);

                // Draw the most recent received image
                using (Font fnt = new Font("Arial", 28))
                using (SolidBrush sld1 = new SolidBrush(Color.White))
                using (Graphics gtx = Graphics.FromImage(bmp))
                using (Pen penWhite = new(Color.White))
                {
                    // imageList is newest first, so the first path that still exists is drawn and
                    // the loop stops after it.
                    foreach (string fileName in imageList)
                    {
                        if (File.Exists(fileName))
                        {
                            using (Bitmap img = new Bitmap(fileName))
                            {
                                gtx.DrawImage(img, 100, 100);
                                break;
                            }                      
                        }
                    }
                }

                // The overlay was drawn after a 90° clockwise turn; turning back 270° here and
                // then turning the shown image another 90° is a net 90°, so the saved image
                // appears upright at (100, 100) while the spectrogram is shown turned 90°
                // clockwise.
                bmp.RotateFlip(RotateFlipType.Rotate270FlipNone);

                stopwatch.Stop();

                // Dispose the old image and assign the new one.
                pbSpectrogram.Image?.Dispose();
                // bmp is not disposed here because the picture box keeps showing it until the next
                // tick replaces it.
                pbSpectrogram.Image = bmp;
                
                pbSpectrogram.Image.RotateFlip(RotateFlipType.Rotate90FlipNone);

            }
        }

        private void cbColormap_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no spec yet the selection is not stored anywhere, so it takes effect only on a
            // later change.
            if (spec is null) return;
            Colormap newColormap = cmaps[cbColormap.SelectedIndex];
            spec.Colormap = newColormap;
        }
        private void btnResetRoll_Click(object sender, EventArgs e) => spec?.RollReset();

        private void cbRoll_CheckedChanged(object sender, EventArgs e)
        {
            // Reset Roll is usable only while Roll is checked.
            btnResetRoll.Enabled = cbRoll.Checked;
        }

        private void toggleSettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //toggle the settings panel. Used to display picture box without settings panel visible
            panel1.Visible = !panel1.Visible;
        }

        private void toggleFullScreenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            //if window not maximized, set form to maximized state
            if (this.WindowState != FormWindowState.Maximized)
            {
                // Borderless and maximized fills the screen; the settings panel is hidden so only
                // the spectrogram shows.
                this.FormBorderStyle = FormBorderStyle.None;
                this.WindowState = FormWindowState.Maximized;
                panel1.Visible = false;
            }
            //restore windowed state
            else
            {
                // Restores with a Fixed3D border and recentres; panel1 stays hidden until it is
                // toggled from the menu.
                this.FormBorderStyle = FormBorderStyle.Fixed3D;
                this.WindowState = FormWindowState.Normal;
                this.CenterToScreen();

            }
        }
    }
}
