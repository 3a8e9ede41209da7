using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using StationMaster.Interfaces;
using System.Windows.Forms;

namespace StationMaster
{
    /// <summary>
    /// Map window that draws a line from the own station to each contacted station, with a pin at
    /// both ends.
    /// </summary>
    public class Globe : Form
    {
        /// <summary>
        /// Station master form to show stations worked on a world map using Google Maps
        /// </summary>
        /// 

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created in InitializeComponent; its zoom settings there are replaced in Globe_Load.
        /// </summary>
        private GMapControl gMapControl1;

        //global vars
        public bool autoZoom = true;
        internal QrzAPI.Callsign callData_A = new();


        public Globe()
        {
            InitializeComponent();
        }

        private void Globe_Load(object sender, EventArgs e)
        {
            //using google maps as overlay provider
            gMapControl1.MapProvider = GMap.NET.MapProviders.GoogleMapProvider.Instance;
            // Tiles are fetched from the server and stored in the local cache.
            GMap.NET.GMaps.Instance.Mode = GMap.NET.AccessMode.ServerAndCache;

            // Set the initial center position and zoom level
            gMapControl1.Position = new GMap.NET.PointLatLng(0, 0);
            // Replaces the designer's fixed zoom of 2. The range is set before Zoom so that 3 lies
            // within it.
            gMapControl1.MinZoom = 1;
            gMapControl1.MaxZoom = 8;
            gMapControl1.Zoom = 3;
            gMapControl1.DragButton = MouseButtons.Left;
        }

        /// <summary>
        /// With replaceLines every overlay is removed first; otherwise the new line is added to
        /// those already shown. Coordinates worked out from a grid locator are written back into
        /// the passed objects. The callData_A parameter hides the field of the same name.
        /// </summary>
        internal void AddLine(IOpSearch callData_A, IOpSearch callData_B, bool replaceLines = false)
        {
            //clear existing lines and pins if checked by user
            if (replaceLines)
            {
                gMapControl1.Overlays.Clear();
                autoZoom = true;
            }
            else
            {
                autoZoom = false;
            }

            // Any failure, such as a station with neither lat nor grid or text that does not
            // parse, is only logged. With replaceLines the old overlays are already gone by then.
            try
            {
               

                GMap.NET.PointLatLng start;
                GMap.NET.PointLatLng end;

                //calculate location for grid locator stations
                if (callData_A.lat == null && callData_A.grid != null)
                {
                    global::Classes.LatLng latLng = global::Classes.MaidenheadLocator.LocatorToLatLng(callData_A.grid);
                    // Written with the current culture, which double.Parse below also uses, so the
                    // text round-trips.
                    callData_A.lat = latLng.Lat.ToString();
                    callData_A.lon = latLng.Long.ToString();
                }

                if (callData_B.lat == null && callData_B.grid != null)
                {
                    global::Classes.LatLng latLng = global::Classes.MaidenheadLocator.LocatorToLatLng(callData_B.grid);
                    callData_B.lat = latLng.Lat.ToString();
                    callData_B.lon = latLng.Long.ToString();
                }


                // lat and lon must be set or derivable from grid by now; a null value throws and
                // ends in the catch.
                start = new GMap.NET.PointLatLng(double.Parse(callData_A.lat), double.Parse(callData_A.lon));   
                end = new GMap.NET.PointLatLng(double.Parse(callData_B.lat), double.Parse(callData_B.lon));

               

                DrawPolyline(callData_B, gMapControl1, start, end, Color.Red);
            }
            catch (Exception ex)
            {
                StationMaster.Classes.SMDebug.Log("Error adding line to globe: " + ex.Message);
            }
        }


        /// <summary>
        /// The route has only the two end points, so it is drawn as a straight segment on the map.
        /// Each call adds a new overlay.
        /// </summary>
        private void DrawPolyline(IOpSearch callData_B, GMapControl mapControl, GMap.NET.PointLatLng startPoint, GMap.NET.PointLatLng endPoint, Color color, float width = 2.0f)
        {
            // Create the polyline (route)
            GMapRoute route = new GMapRoute(new List<GMap.NET.PointLatLng> { startPoint, endPoint }, "GeneratedRoute");
            route.Stroke = new Pen(color, width);

            // Create an overlay to add the route to
            GMapOverlay overlay = new GMapOverlay("GeneratedOverlay");

            overlay.Routes.Add(route);

            // Add markers at the start and end points

            GMarkerGoogle startMarker = new GMarkerGoogle(startPoint, GMarkerGoogleType.red);

            startMarker.ToolTipText = "ME";
            startMarker.ToolTipMode = MarkerTooltipMode.OnMouseOver;
            overlay.Markers.Add(startMarker);

            
            GMarkerGoogle endMarker = new GMarkerGoogle(endPoint, GMarkerGoogleType.blue);

            // Shows fname (call) - grid; a null part shows as empty text.
            endMarker.ToolTipText = callData_B.fname + " (" + callData_B.call + ") - " + callData_B.grid;
            endMarker.IsVisible = true;
            // The contacted station's label stays visible; the own station's shows only on hover.
            endMarker.ToolTipMode = MarkerTooltipMode.Always;
            overlay.Markers.Add(endMarker);



            // Add the overlay to the map control
            mapControl.Overlays.Add(overlay);

            // Force the map to refresh and display the new overlay
            mapControl.ZoomAndCenterRoutes("GeneratedOverlay");
            mapControl.Refresh();
        }

        /// <summary>
        /// Builds a bitmap with the image scaled to at most 50 px high and the name below it.
        /// Example: a 200x100 image gives aspect 2, a 100x50 picture and a 100x70 result. The
        /// caller owns the returned bitmap; profileImage is not disposed.
        /// </summary>
        private Bitmap GeneratePinImage(Bitmap profileImage, string name)
        {
            // Calculate the new size while maintaining aspect ratio
            float aspectRatio = (float)profileImage.Width / profileImage.Height;
            int targetHeight = profileImage.Height > 50 ? 50 : profileImage.Height; // Limit height to 50 pixels (adjust as needed)
            // Truncated to an int, so the width can be up to a pixel less than the exact ratio.
            int targetWidth = (int)(targetHeight * aspectRatio);

            // Create a new bitmap with the resized dimensions
            Bitmap iconWithAspectRatio = new Bitmap(profileImage, targetWidth, targetHeight);

            // Get the new width based on resized image
            int totalWidth = targetWidth;
            // The name starts at y = targetHeight in this 20 px strip; text taller or wider than
            // the strip is cut off.
            int totalHeight = targetHeight + 20; // Add space for the name text

            // Create a new bitmap to contain both the profile image and the name
            Bitmap combinedImage = new Bitmap(totalWidth, totalHeight);

            using (Graphics g = Graphics.FromImage(combinedImage))
            {
                // Draw the resized profile image
                g.DrawImage(iconWithAspectRatio, 0, 0);

                // Draw the name below the image
                using (Font nameFont = new Font("Arial", 16))
                {
                    g.DrawString(name, nameFont, Brushes.Red, new PointF(2, targetHeight));
                }
            }

            iconWithAspectRatio.Dispose(); // Clean up the resized icon bitmap
            return combinedImage; // Return the final pin image with profile and name
        }

        /// <summary>
        /// Returns null for an empty URL and for any download or image decoding failure, so callers
        /// must check for null.
        /// </summary>
        public Bitmap LoadBitmapFromUrl(string imageUrl)
        {
            if (imageUrl != "")
            {
                try
                {
                    using (WebClient webClient = new WebClient())
                    {
                        byte[] imageBytes = webClient.DownloadData(imageUrl);

                        using (MemoryStream ms = new MemoryStream(imageBytes))
                        using (Bitmap downloaded = new Bitmap(ms))
                        {
                            // A copy, which needs no stream: the one read from the stream needs
                            // it for as long as it lives.
                            return new Bitmap(downloaded);
                        }
                    }
                }
                catch (Exception)
                {
                    return null;
                }
            }
            else
            {
                return null;
            }

        }

        /// <summary>
        /// Returns numPoints + 1 points, for fractions from 0 to 1.
        /// </summary>
        public List<GMap.NET.PointLatLng> GenerateGeodesicPoints(GMap.NET.PointLatLng start, GMap.NET.PointLatLng end, int numPoints = 1)
        {
            List<GMap.NET.PointLatLng> points = new List<GMap.NET.PointLatLng>();

            // Convert latitude and longitude from degrees to radians
            double lat1 = start.Lat * Math.PI / 180.0;
            double lon1 = start.Lng * Math.PI / 180.0;
            double lat2 = end.Lat * Math.PI / 180.0;
            double lon2 = end.Lng * Math.PI / 180.0;
            // The angle between the two points, seen from the centre of the earth
            double d = Math.Acos(Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(lon2 - lon1));

            // Loop through numPoints and interpolate points along the great-circle route
            for (int i = 0; i <= numPoints; i++)
            {
                double fraction = (double)i / numPoints;

                // Great circle interpolation formulas
                double A = Math.Sin((1 - fraction) * d) / Math.Sin(d);
                double B = Math.Sin(fraction * d) / Math.Sin(d);

                double x = A * Math.Cos(lat1) * Math.Cos(lon1) + B * Math.Cos(lat2) * Math.Cos(lon2);
                double y = A * Math.Cos(lat1) * Math.Sin(lon1) + B * Math.Cos(lat2) * Math.Sin(lon2);
                double z = A * Math.Sin(lat1) + B * Math.Sin(lat2);

                double lat = Math.Atan2(z, Math.Sqrt(x * x + y * y));
                double lon = Math.Atan2(y, x);

                // Convert lat/long back to degrees and add to the list
                points.Add(new GMap.NET.PointLatLng(lat * 180.0 / Math.PI, lon * 180.0 / Math.PI));
            }

            return points;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            gMapControl1 = new GMapControl();
            SuspendLayout();
            // 
            // gMapControl1
            // 
            gMapControl1.Bearing = 0F;
            gMapControl1.CanDragMap = true;
            gMapControl1.Dock = DockStyle.Fill;
            gMapControl1.EmptyTileColor = Color.Navy;
            gMapControl1.GrayScaleMode = false;
            gMapControl1.HelperLineOption = HelperLineOptions.DontShow;
            gMapControl1.LevelsKeepInMemmory = 5;
            gMapControl1.Location = new Point(0, 0);
            gMapControl1.MarkersEnabled = true;
            gMapControl1.MaxZoom = 2;
            gMapControl1.MinZoom = 2;
            gMapControl1.MouseWheelZoomEnabled = true;
            gMapControl1.MouseWheelZoomType = GMap.NET.MouseWheelZoomType.MousePositionAndCenter;
            gMapControl1.Name = "gMapControl1";
            gMapControl1.NegativeMode = false;
            gMapControl1.PolygonsEnabled = true;
            gMapControl1.RetryLoadTile = 0;
            gMapControl1.RoutesEnabled = true;
            gMapControl1.ScaleMode = ScaleModes.Integer;
            gMapControl1.SelectedAreaFillColor = Color.FromArgb(33, 65, 105, 225);
            gMapControl1.ShowTileGridLines = false;
            gMapControl1.Size = new Size(800, 450);
            gMapControl1.TabIndex = 0;
            gMapControl1.Zoom = 0D;
            // 
            // Globe
            // 
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 450);
            Controls.Add(gMapControl1);
            Name = "Globe";
            Text = "Stations Worked";
            Load += new EventHandler(Globe_Load);
            ResumeLayout(false);
        }

    }


    /// <summary>
    /// Marker drawn as a bitmap whose bottom centre sits on the map position; e.g. a 100x70 bitmap
    /// gets offset (-50, -70).
    /// </summary>
    public class CustomMarker : GMapMarker
    {
        private Bitmap icon;

        public CustomMarker(GMap.NET.PointLatLng pos, Bitmap bmp)
            : base(pos)
        {
            icon = bmp; // Directly assign GUID image as the marker image
            // Keeps a reference to bmp, not a copy, so the bitmap must stay undisposed while the
            // marker is shown.
            Size = new Size(bmp.Width, bmp.Height); // Set the marker's size based on the bitmap

            // Set the offset so the marker is centered correctly on the map
            Offset = new Point(-bmp.Width / 2, -bmp.Height);
        }

        public override void OnRender(Graphics g)
        {
            // Draw the image at the position of the marker
            g.DrawImage(icon, LocalPosition.X, LocalPosition.Y);
        }
    }
}
