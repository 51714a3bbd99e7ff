/*
 * Sizes and places a map overlay for a scan on an ArcGIS ElementLayer by keeping the control's
 * attached envelope a square in Web Mercator meters, centred on Location. The square's half-width
 * shrinks as Pitch rises. Each dependency property change, and template application, reruns
 * UpdateScanView, which rebuilds the envelope from the current Pitch and Location. ScanFrom and
 * ScanTo also trigger it, though the envelope does not depend on them.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ESRI.ArcGIS.Client;
using DaldaRen.Tools;
using ESRI.ArcGIS.Client.Projection;
using ESRI.ArcGIS.Client.Geometry;
using System.Windows.Media.Animation;

namespace DaldaRen.ElteTor
{
    public class ScanViewControl : Control
    {
        public ScanViewControl()
        {
            // Gives the control a zero-size envelope at the origin so it has a placement on the
            // layer before UpdateScanView first runs.
            ESRI.ArcGIS.Client.ElementLayer.SetEnvelope(this, new Envelope(0, 0, 0, 0));
        }

        /// <summary>
        /// Default property values raise no change callback, so without this call the envelope
        /// would stay zero-sized until some property is set.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Update control
            UpdateScanView();
        }

        public double ScanFrom
        {
            get { return (double)GetValue(ScanFromProperty); }
            set { SetValue(ScanFromProperty, value); }
        }

        public double ScanTo
        {
            get { return (double)GetValue(ScanToProperty); }
            set { SetValue(ScanToProperty, value); }
        }

        public double Pitch
        {
            get { return (double)GetValue(PitchProperty); }
            set { SetValue(PitchProperty, value); }
        }

        public GeoLocation Location
        {
            get { return (GeoLocation)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        public static readonly DependencyProperty ScanFromProperty =
            DependencyProperty.Register("ScanFrom", typeof(double), typeof(ScanViewControl), new FrameworkPropertyMetadata(330.0, OnPropertyChanged));

        public static readonly DependencyProperty ScanToProperty =
            DependencyProperty.Register("ScanTo", typeof(double), typeof(ScanViewControl), new FrameworkPropertyMetadata(30.0, OnPropertyChanged));

        public static readonly DependencyProperty PitchProperty =
            DependencyProperty.Register("Pitch", typeof(double), typeof(ScanViewControl), new FrameworkPropertyMetadata(0.0, OnPropertyChanged));

        public static readonly DependencyProperty LocationProperty =
            DependencyProperty.Register("Location", typeof(GeoLocation), typeof(ScanViewControl), new FrameworkPropertyMetadata(null, OnPropertyChanged));

        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as ScanViewControl).UpdateScanView();
        }

        private void UpdateScanView()
        {
            double lng = 0;
            double lat = 0;

            // With no Location the centre falls back to longitude 0, latitude 0.
            if (Location != null)
            {
                lng = Location.Longitude;
                lat = Location.Latitude;
            }

            // Horizontal reach of the beam, e.g. Pitch 60 gives 30000 * 0.5 = 15000 m; Pitch 90
            // gives about zero, collapsing the envelope. Web Mercator stretches ground distances
            // by 1 / cos(latitude), so the reach is scaled the same way.
            double range = 30000 * Math.Cos(Pitch * Math.PI / 180) / Math.Cos(lat * Math.PI / 180);

            MapPoint sourcePoint = (MapPoint)prj.FromGeographic(new MapPoint(lng, lat));

            // A square of side 2 * range around the projected centre; at latitude 0 and Pitch 0
            // that is 60000 m across.
            ElementLayer.SetEnvelope(this, new Envelope(sourcePoint.X - range, sourcePoint.Y - range, sourcePoint.X + range, sourcePoint.Y + range));
        }

        /// <summary>
        /// Points the default style key at this type so a theme style keyed by ScanViewControl
        /// supplies the template.
        /// </summary>
        static ScanViewControl()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ScanViewControl), new FrameworkPropertyMetadata(typeof(ScanViewControl)));
        }

        /// <summary>
        /// Projection used by every UpdateScanView call on this instance.
        /// </summary>
        WebMercator prj = new WebMercator();
    }
}
