// Replacement for Spectrogram 1.x (SpectrogramGenerator and Colormap): columns computed with FftSharp, bitmap drawn with System.Drawing.
using System.Drawing.Imaging;
using System.Numerics;

namespace Spectrogram
{
    public class Colormap
    {
        public string Name { get; }
        private readonly Color[] anchors;

        private Colormap(string name, params Color[] anchors)
        {
            Name = name;
            this.anchors = anchors;
        }

        /// <summary>
        /// Only these four colormaps exist in this stub, far fewer than the library offers.
        /// </summary>
        public static Colormap[] GetColormaps() => new[]
        {
            new Colormap("Argo", Color.Black, Color.FromArgb(20, 30, 100), Color.FromArgb(30, 140, 180), Color.FromArgb(240, 220, 70), Color.White),
            new Colormap("Grayscale", Color.Black, Color.White),
            new Colormap("Grayscale Reversed", Color.White, Color.Black),
            new Colormap("Jet", Color.FromArgb(0, 0, 128), Color.Blue, Color.Cyan, Color.Yellow, Color.Red, Color.FromArgb(128, 0, 0)),
        };

        /// <summary>Piecewise-linear colour between the anchors for a value of 0 to 255.</summary>
        internal Color GetColor(byte value)
        {
            double pos = value / 255.0 * (anchors.Length - 1);
            int i = Math.Min((int)pos, anchors.Length - 2);
            double f = pos - i;
            Color a = anchors[i], b = anchors[i + 1];
            return Color.FromArgb((int)(a.R + (b.R - a.R) * f), (int)(a.G + (b.G - a.G) * f), (int)(a.B + (b.B - a.B) * f));
        }
    }

    public class SpectrogramGenerator
    {
        /// <summary>
        /// The default here is Argo, while the library's generator starts with Viridis.
        /// </summary>
        public Colormap Colormap = Colormap.GetColormaps()[0];
        public int Height => fftIndexMax - fftIndexMin;
        public int Width => ffts.Count;
        public int FftsToProcess => newAudio.Count < fftSize ? 0 : (newAudio.Count - fftSize) / stepSize + 1;
        /// <summary>Column that the next processed FFT takes in roll mode.</summary>
        public int NextColumnIndex => Width > 0 ? rollCount % Width : 0;

        private readonly int fftSize;
        private readonly int stepSize;
        private readonly int fftIndexMin;
        private readonly int fftIndexMax;
        private readonly double[] window;
        private readonly List<double> newAudio;
        private readonly List<double[]> ffts = new List<double[]>();
        private int? fixedWidth;
        private int rollCount;

        public SpectrogramGenerator(int sampleRate, int fftSize, int stepSize, double minFreq = 0, double maxFreq = double.PositiveInfinity,
            int? fixedWidth = null, int offsetHz = 0, List<double> initialAudioList = null)
        {
            this.fftSize = fftSize;
            this.stepSize = stepSize;
            this.fixedWidth = fixedWidth;
            double hzPerBin = (double)sampleRate / fftSize;
            fftIndexMin = (int)(Math.Max(minFreq, 0) / hzPerBin);
            fftIndexMax = (int)(Math.Min(maxFreq, sampleRate / 2.0) / hzPerBin);
            window = new FftSharp.Windows.Hanning().Create(fftSize);
            newAudio = initialAudioList ?? new List<double>();
        }

        public void Add(IEnumerable<double> audio)
        {
            if (audio != null)
                newAudio.AddRange(audio);
        }

        /// <summary>Turns every complete segment of new audio into a column of magnitudes, lowest frequency first.</summary>
        public void Process()
        {
            // Nothing is returned, while the library's Process returns the columns it has just
            // computed.
            int count = FftsToProcess;
            for (int n = 0; n < count; n++)
            {
                double[] segment = new double[fftSize];
                for (int i = 0; i < fftSize; i++)
                    segment[i] = newAudio[n * stepSize + i] * window[i];
                Complex[] spectrum = FftSharp.FFT.Forward(segment);
                double[] column = new double[Height];
                for (int i = 0; i < column.Length; i++)
                    column[i] = spectrum[fftIndexMin + i].Magnitude * 2 / fftSize;
                ffts.Add(column);
                rollCount++;
            }
            newAudio.RemoveRange(0, count * stepSize);
            TrimToFixedWidth();
        }

        public void SetFixedWidth(int width)
        {
            fixedWidth = width;
            TrimToFixedWidth();
        }

        public void RollReset() => rollCount = 0;

        private void TrimToFixedWidth()
        {
            // A width set here only trims old columns; the library also pads with blank columns up
            // to the fixed width.
            if (fixedWidth is int width && ffts.Count > width)
                ffts.RemoveRange(0, ffts.Count - width);
        }

        /// <summary>
        /// Draws one pixel per FFT bin, highest frequency at the top: value = magnitude (or 20*log10 of
        /// magnitude * dBScale) times intensity, clamped to 0-255 and coloured by Colormap. Without roll the
        /// newest column is on the right; with roll it sits just left of NextColumnIndex.
        /// </summary>
        public Bitmap GetBitmap(double intensity = 1, bool dB = false, double dBScale = 1, bool roll = false)
        {
            if (Width == 0)
                return new Bitmap(1, Math.Max(Height, 1));
            var bmp = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, bmp.PixelFormat);
            int[] pixels = new int[Width * Height];
            for (int k = 0; k < Width; k++)
            {
                double[] column = ffts[k];
                int x = roll ? ((NextColumnIndex - Width + k) % Width + Width) % Width : k;
                for (int y = 0; y < Height; y++)
                {
                    double value = column[Height - 1 - y];
                    if (dB)
                        value = 20 * Math.Log10(value * dBScale + 1);
                    value = Math.Max(0, Math.Min(255, value * intensity));
                    pixels[y * Width + x] = Colormap.GetColor((byte)value).ToArgb();
                }
            }
            for (int y = 0; y < Height; y++)
                System.Runtime.InteropServices.Marshal.Copy(pixels, y * Width, data.Scan0 + y * data.Stride, Width);
            bmp.UnlockBits(data);
            return bmp;
        }
    }
}
