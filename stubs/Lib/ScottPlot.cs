// Stand-in for ScottPlot 4.1's WinForms FormsPlot and Plot: keeps the signal and axis settings and draws the signal as a plain line.
namespace ScottPlot
{
    public enum RenderType
    {
        LowQualityThenHighQualityDelayed,
    }

    public struct AxisLimits
    {
        public double XMin, XMax, YMin, YMax;

        public AxisLimits(double xMin, double xMax, double yMin, double yMax)
        {
            XMin = xMin; XMax = xMax; YMin = yMin; YMax = yMax;
        }
    }

    public class Plot
    {
        private double[] ys = new double[0];
        private double sampleRate = 1;
        private Color signalColor = Color.Blue;
        private string xLabel = "", yLabel = "", title = "";
        private Color figureBackground = Color.White, dataBackground = Color.White, grid = Color.LightGray, tick = Color.Black, axisLabel = Color.Black, titleLabel = Color.Black;
        private AxisLimits? limits;

        /// <summary>Plots ys at x = index / sampleRate; the array is kept, not copied, so later changes show.</summary>
        public void AddSignal(double[] ys, double sampleRate = 1, Color? color = null)
        {
            // Each call replaces the one signal this stub holds, while ScottPlot adds a further
            // plottable on every AddSignal call and returns it.
            this.ys = ys;
            this.sampleRate = sampleRate;
            signalColor = color ?? signalColor;
        }

        public void XLabel(string label) => xLabel = label;
        public void YLabel(string label) => yLabel = label;
        public void Title(string label) => title = label;

        public void Style(Color? figureBackground = null, Color? dataBackground = null, Color? grid = null, Color? tick = null, Color? axisLabel = null, Color? titleLabel = null)
        {
            this.figureBackground = figureBackground ?? this.figureBackground;
            this.dataBackground = dataBackground ?? this.dataBackground;
            this.grid = grid ?? this.grid;
            this.tick = tick ?? this.tick;
            this.axisLabel = axisLabel ?? this.axisLabel;
            this.titleLabel = titleLabel ?? this.titleLabel;
        }

        /// <summary>Fits the limits to the signal; a flat signal gets a range of ±1 around its value.</summary>
        public void AxisAuto()
        {
            // No margin is added around the data, while ScottPlot's AxisAuto pads the limits by
            // default.
            double min = ys.Length > 0 ? ys.Min() : -1, max = ys.Length > 0 ? ys.Max() : 1;
            if (min == max) { min -= 1; max += 1; }
            limits = new AxisLimits(0, Math.Max(ys.Length - 1, 1) / sampleRate, min, max);
        }

        public AxisLimits GetAxisLimits()
        {
            if (limits == null)
                AxisAuto();
            return limits.Value;
        }

        public void SetAxisLimits(double? xMin = null, double? xMax = null, double? yMin = null, double? yMax = null)
        {
            AxisLimits l = GetAxisLimits();
            limits = new AxisLimits(xMin ?? l.XMin, xMax ?? l.XMax, yMin ?? l.YMin, yMax ?? l.YMax);
        }

        internal void Render(Graphics g, Rectangle area, Font font)
        {
            AxisLimits l = GetAxisLimits();
            g.Clear(figureBackground);
            // Only a frame and a zero line are drawn here, with no tick labels or grid lines,
            // unlike ScottPlot's render.
            var data = Rectangle.FromLTRB(area.Left + 40, area.Top + 30, area.Right - 10, area.Bottom - 30);
            if (data.Width < 2 || data.Height < 2)
                return;
            using (var brush = new SolidBrush(dataBackground)) g.FillRectangle(brush, data);
            using (var pen = new Pen(tick)) g.DrawRectangle(pen, data);
            float Y(double y) => (float)(data.Bottom - (y - l.YMin) / (l.YMax - l.YMin) * data.Height);
            if (l.YMin < 0 && l.YMax > 0)
                using (var pen = new Pen(grid)) g.DrawLine(pen, data.Left, Y(0), data.Right, Y(0));
            var points = new List<PointF>();
            for (int i = 0; i < ys.Length; i++)
            {
                double x = i / sampleRate;
                if (x >= l.XMin && x <= l.XMax)
                    points.Add(new PointF((float)(data.Left + (x - l.XMin) / (l.XMax - l.XMin) * data.Width), Math.Max(data.Top, Math.Min(data.Bottom, Y(ys[i])))));
            }
            if (points.Count > 1)
                using (var pen = new Pen(signalColor)) g.DrawLines(pen, points.ToArray());
            TextRenderer.DrawText(g, title, font, new Rectangle(area.Left, area.Top, area.Width, 30), titleLabel, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(g, xLabel, font, new Rectangle(area.Left, data.Bottom, area.Width, 30), axisLabel, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            TextRenderer.DrawText(g, yLabel, font, new Point(area.Left + 2, data.Top - 18), axisLabel);
        }
    }

    public class FormsPlot : UserControl
    {
        public Plot Plot { get; } = new Plot();

        public FormsPlot()
        {
            DoubleBuffered = true;
        }

        /// <summary>
        /// The render type is ignored: the control is simply invalidated, with no low-quality pass
        /// followed by a delayed high-quality one as in ScottPlot.
        /// </summary>
        public void RefreshRequest(RenderType renderType = RenderType.LowQualityThenHighQualityDelayed) => Invalidate();

        protected override void OnPaint(PaintEventArgs e) => Plot.Render(e.Graphics, ClientRectangle, Font);
    }
}
