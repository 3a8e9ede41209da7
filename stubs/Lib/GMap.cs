// Stand-in for GMap.NET (WinForms map control): no map tiles; draws overlay routes as lines and markers as dots on a blank background.
using GMap.NET;
using GMap.NET.MapProviders;

namespace GMap.NET
{
    public struct PointLatLng
    {
        public double Lat { get; set; }
        public double Lng { get; set; }

        public PointLatLng(double lat, double lng)
        {
            Lat = lat;
            Lng = lng;
        }
    }

    public enum AccessMode
    {
        ServerAndCache,
    }

    public enum MouseWheelZoomType
    {
        MousePositionAndCenter,
    }

    public class GMaps
    {
        public static GMaps Instance { get; } = new GMaps();
        public AccessMode Mode { get; set; }
    }
}

namespace GMap.NET.MapProviders
{
    public abstract class GMapProvider
    {
    }

    public class GoogleMapProvider : GMapProvider
    {
        public static GoogleMapProvider Instance { get; } = new GoogleMapProvider();
    }
}

namespace GMap.NET.WindowsForms
{
    public enum HelperLineOptions
    {
        DontShow,
    }

    public enum ScaleModes
    {
        Integer,
    }

    public enum MarkerTooltipMode
    {
        OnMouseOver,
        Always,
    }

    public class GMapRoute
    {
        public string Name { get; }
        public List<PointLatLng> Points { get; }
        public Pen Stroke { get; set; } = new Pen(Color.MidnightBlue, 2);

        public GMapRoute(IEnumerable<PointLatLng> points, string name)
        {
            Points = new List<PointLatLng>(points);
            Name = name;
        }
    }

    public abstract class GMapMarker
    {
        public PointLatLng Position { get; set; }
        public Size Size { get; set; }
        public Point Offset { get; set; }
        /// <summary>Top-left corner on the control, set by the control before OnRender.</summary>
        public Point LocalPosition { get; set; }
        public string ToolTipText { get; set; }
        public MarkerTooltipMode ToolTipMode { get; set; }
        public bool IsVisible { get; set; } = true;

        protected GMapMarker(PointLatLng pos)
        {
            Position = pos;
        }

        public virtual void OnRender(Graphics g)
        {
        }
    }

    public class GMapOverlay
    {
        public string Id { get; }
        public List<GMapRoute> Routes { get; } = new List<GMapRoute>();
        public List<GMapMarker> Markers { get; } = new List<GMapMarker>();

        public GMapOverlay(string id)
        {
            Id = id;
        }
    }

    public class GMapControl : UserControl
    {
        public GMapProvider MapProvider { get; set; }
        public PointLatLng Position { get; set; }
        public int MinZoom { get; set; }
        public int MaxZoom { get; set; }
        public double Zoom { get; set; }
        public MouseButtons DragButton { get; set; }
        public List<GMapOverlay> Overlays { get; } = new List<GMapOverlay>();
        /// <summary>
        /// Bearing, CanDragMap, DragButton, GrayScaleMode, NegativeMode, MouseWheelZoomEnabled and
        /// ShowTileGridLines are only stored in this stub, whereas GMap.NET rotates, drags, zooms
        /// and tints the map by them.
        /// </summary>
        public float Bearing { get; set; }
        public bool CanDragMap { get; set; }
        public Color EmptyTileColor { get; set; } = Color.Navy;
        public bool GrayScaleMode { get; set; }
        public HelperLineOptions HelperLineOption { get; set; }
        public int LevelsKeepInMemmory { get; set; }
        public bool MarkersEnabled { get; set; } = true;
        public bool MouseWheelZoomEnabled { get; set; }
        public MouseWheelZoomType MouseWheelZoomType { get; set; }
        public bool NegativeMode { get; set; }
        public bool PolygonsEnabled { get; set; }
        public int RetryLoadTile { get; set; }
        public bool RoutesEnabled { get; set; } = true;
        public ScaleModes ScaleMode { get; set; }
        public Color SelectedAreaFillColor { get; set; }
        public bool ShowTileGridLines { get; set; }

        public GMapControl()
        {
            DoubleBuffered = true;
        }

        /// <summary>Pixels per degree: the whole world is 256 * 2^Zoom pixels wide.</summary>
        private double PixelsPerDegree => 256 * Math.Pow(2, Zoom) / 360;

        /// <summary>
        /// Maps degrees linearly to pixels around the centre, so away from the equator latitudes
        /// land where GMap.NET's Mercator projection would not put them. For example, at Zoom 0 one
        /// degree is 256/360 ≈ 0.71 px on both axes.
        /// </summary>
        private Point ToLocal(PointLatLng p) => new Point(
            (int)(Width / 2 + (p.Lng - Position.Lng) * PixelsPerDegree),
            (int)(Height / 2 - (p.Lat - Position.Lat) * PixelsPerDegree));

        /// <summary>Centres on the routes of the overlay with this id and takes the largest zoom from MinZoom to MaxZoom that shows them all.</summary>
        public bool ZoomAndCenterRoutes(string overlayId)
        {
            var points = Overlays.Where(o => o.Id == overlayId).SelectMany(o => o.Routes).SelectMany(r => r.Points).ToList();
            if (points.Count == 0)
                return false;
            double minLat = points.Min(p => p.Lat), maxLat = points.Max(p => p.Lat);
            double minLng = points.Min(p => p.Lng), maxLng = points.Max(p => p.Lng);
            Position = new PointLatLng((minLat + maxLat) / 2, (minLng + maxLng) / 2);
            int zoom = MaxZoom;
            while (zoom > MinZoom && ((maxLng - minLng) * 256 * Math.Pow(2, zoom) / 360 > Width || (maxLat - minLat) * 256 * Math.Pow(2, zoom) / 360 > Height))
                zoom--;
            Zoom = zoom;
            Invalidate();
            return true;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(EmptyTileColor);
            foreach (GMapOverlay overlay in Overlays)
            {
                if (RoutesEnabled)
                    foreach (GMapRoute route in overlay.Routes.Where(r => r.Points.Count > 1))
                        g.DrawLines(route.Stroke, route.Points.Select(ToLocal).ToArray());
                if (!MarkersEnabled)
                    continue;
                foreach (GMapMarker marker in overlay.Markers.Where(m => m.IsVisible))
                {
                    Point p = ToLocal(marker.Position);
                    marker.LocalPosition = new Point(p.X + marker.Offset.X, p.Y + marker.Offset.Y);
                    marker.OnRender(g);
                    // Only Always tooltips are drawn here, so OnMouseOver tooltips never appear,
                    // unlike GMap.NET, which shows them while the pointer is over the marker.
                    if (marker.ToolTipMode == MarkerTooltipMode.Always && !string.IsNullOrEmpty(marker.ToolTipText))
                        TextRenderer.DrawText(g, marker.ToolTipText, Font, new Point(p.X + 8, p.Y - 8), Color.White);
                }
            }
        }
    }
}

namespace GMap.NET.WindowsForms.Markers
{
    public enum GMarkerGoogleType
    {
        red,
        blue,
    }

    /// <summary>A coloured dot centred on its position.</summary>
    public class GMarkerGoogle : GMapMarker
    {
        private readonly Color color;

        public GMarkerGoogle(PointLatLng p, GMarkerGoogleType type) : base(p)
        {
            color = type == GMarkerGoogleType.red ? Color.Red : Color.DodgerBlue;
            Size = new Size(10, 10);
            Offset = new Point(-5, -5);
        }

        public override void OnRender(Graphics g)
        {
            using (var brush = new SolidBrush(color))
                g.FillEllipse(brush, LocalPosition.X, LocalPosition.Y, Size.Width, Size.Height);
        }
    }
}
