using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

namespace StationMaster
{
    public partial class CreditsForm : Form
    {
        private List<string> _creditList;
        private int _scrollPosition = 0;
        private Timer _timer;

        /// <summary>
        /// The list must not be null, because the first tick or paint enumerates it. An empty list
        /// measures 0, so the form closes on the first tick.
        /// </summary>
        public CreditsForm(List<string> creditList)
        {
            InitializeComponent();
            Paint += new PaintEventHandler(CreditsForm_Paint);
            DoubleBuffered = true; // Set double buffering to true
            _creditList = creditList;
            BackColor = Color.Black; // Set the background color to black
            this.TopMost = true;
            _timer = new Timer();
            _timer.Interval = 30; // Set the interval to 30 milliseconds
            _timer.Tick += new EventHandler(Timer_Tick); // Add the Tick event handler
            _timer.Start(); // Start the timer
            FormClosed += (sender, e) => _timer.Stop(); // Closed before the scroll ends: no tick reaches the disposed form
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            _scrollPosition--; // Move the scroll position upwards

            // Closes once the scroll passes minus the full block height. For example, 10 lines
            // measuring 46 px give 10 × 66 = 660, which is about 661 ticks of 30 ms, near 20 s.
            if (_scrollPosition < -GetCreditsHeight())
            {
                // If the credits have scrolled off the top of the form, stop the timer and close the form
                _timer.Stop();
                this.Close();
            }

            this.Invalidate(); // Force the form to redraw itself
        }

        private void CreditsForm_Paint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;

            // Set text rendering hint to anti-alias text for improved text quality
            g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

            // Set the smoothing mode to anti-alias for improved line quality
            g.SmoothingMode = SmoothingMode.AntiAlias;

            // The font, the truncation to int and the 20 pixel gap must match GetCreditsHeight.
            // Otherwise the form closes before or after the last line leaves.
            Font font = new Font("Arial", 30, FontStyle.Bold); // Set a larger font size
            Brush brush = new SolidBrush(Color.White); // Set the color to white
            StringFormat format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            // A local copy, so painting never moves the scroll state.
            int _scrollY = _scrollPosition;
            foreach (string credit in _creditList)
            {
                // Full client width with centre alignment centres each line.
                RectangleF rect = new RectangleF(0, _scrollY, this.ClientSize.Width, g.MeasureString(credit, font).Height);
                g.DrawString(credit, font, brush, rect, format);
                _scrollY += (int)g.MeasureString(credit, font).Height + 20; // Add 20 pixels between each credit
            }

            font.Dispose();
            brush.Dispose();
            format.Dispose();
        }

        private int GetCreditsHeight()
        {
            int height = 0;
            using (Graphics g = this.CreateGraphics())
            {
                Font font = new Font("Arial", 30, FontStyle.Bold);
                foreach (string credit in _creditList)
                {
                    height += (int)g.MeasureString(credit, font).Height + 20; // Add 20 pixels between each credit
                }
                font.Dispose();
            }
            return height;
        }

        private void CreditsForm_Load(object sender, EventArgs e)
        {

        }
    }
}
