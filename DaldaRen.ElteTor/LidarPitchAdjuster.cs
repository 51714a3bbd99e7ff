/*
 * Lets the user pick a pitch angle by dragging. A left-button press on the template's adjuster
 * element captures the mouse. Moving the pointer turns its direction from the control's centre
 * into a pitch stored in NewPitch, and releasing the button ends the drag and raises
 * NewPitchRequested with that value. Escape during a drag ends it without raising the event.
 * GeoToMathPitchAngleConverter maps between pitch and the direction angle, and can also serve as a
 * binding converter.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Data;
using System.Globalization;

namespace DaldaRen.ElteTor
{
    public class LidarPitchAdjuster : Control
    {
        /// <summary>
        /// True only between a left-button press on an enabled control and the matching release or
        /// Escape; outside that span the move and key handlers do nothing.
        /// </summary>
        private bool _isAdjusterDragging = false;
        private UIElement _adjuster = null;

        public static readonly DependencyProperty PitchProperty = DependencyProperty.Register("Pitch", typeof(double), typeof(LidarPitchAdjuster), new UIPropertyMetadata(0.0));

        public static readonly DependencyProperty NewPitchProperty = DependencyProperty.Register("NewPitch", typeof(double), typeof(LidarPitchAdjuster), new UIPropertyMetadata(0.0));

        static LidarPitchAdjuster()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LidarPitchAdjuster), new FrameworkPropertyMetadata(typeof(LidarPitchAdjuster)));
        }

        /// <summary>
        /// 调俯仰角事件
        /// </summary>
        public event EventHandler<NewPitchRequestedEventArgs> NewPitchRequested;

        /// <summary>
        /// 当前俯仰角属性
        /// </summary>
        public double Pitch
        {
            get { return (double)this.GetValue(PitchProperty); }
            set { this.SetValue(PitchProperty, value); }
        }

        /// <summary>
        /// 新的俯仰角属性
        /// </summary>
        public double NewPitch
        {
            get { return (double)this.GetValue(NewPitchProperty); }
            set { this.SetValue(NewPitchProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            _adjuster = Template.FindName("adjuster", this) as UIElement;
            _adjuster.MouseLeftButtonDown += new MouseButtonEventHandler(_adjuster_MouseLeftButtonDown);
            _adjuster.MouseMove += new MouseEventHandler(_adjuster_MouseMove);
            _adjuster.MouseLeftButtonUp += new MouseButtonEventHandler(_adjuster_MouseLeftButtonUp);
            _adjuster.KeyDown += new KeyEventHandler(_adjuster_KeyDown);
        }

        void _adjuster_KeyDown(object sender, KeyEventArgs e)
        {
            if (_isAdjusterDragging && e.Key == Key.Escape)
            {
                // Escape only releases the capture; NewPitch keeps the last dragged value and no
                // request is raised.
                CancelAdjusting();
            }
        }

        void _adjuster_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isAdjusterDragging)
            {
                e.Handled = true;
                // The drag is ended before the event is raised, so any handler already sees the
                // mouse capture released.
                CancelAdjusting();
                if (NewPitchRequested != null)
                    NewPitchRequested(this,new NewPitchRequestedEventArgs(){NewPitch = NewPitch});

            }
        }

        void _adjuster_MouseMove(object sender, MouseEventArgs e)
        {
            if (_isAdjusterDragging)
            {
                Point dragEndPoint = e.GetPosition(this);
                double cx = this.ActualWidth / 2.0;
                double cy = this.ActualHeight / 2.0;

                // The horizontal offset is passed first and the upward offset second, so the angle
                // runs clockwise from straight up: right of centre gives 90 and straight down
                // gives 180. Left gives -90, which is shifted to 270.
                double newPitch = Math.Atan2(dragEndPoint.X - cx, cy - dragEndPoint.Y) * 180 /Math.PI;
                if (newPitch < 0) newPitch = newPitch + 360;

                NewPitch = GeoToMathPitchAngleConverter.ToGeoAngle(newPitch);
            }

        }

        void _adjuster_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (this.IsEnabled==true)
            {
                e.Handled = true;
                _isAdjusterDragging = true;
                // Capturing keeps MouseMove and MouseLeftButtonUp arriving at the adjuster even
                // after the pointer leaves it.
                _adjuster.CaptureMouse();
            }


        }

        private void CancelAdjusting()
        {
            _isAdjusterDragging = false;
            _adjuster.ReleaseMouseCapture();
        }



    }
    public class GeoToMathPitchAngleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToMathAngle((double)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ToGeoAngle((double)value);
        }

        public static double ToMathAngle(double geoAngle)
        {

            // Inverse of ToGeoAngle for angles 0 to 180: pitch 0 gives 90 (right), 90 gives 0
            // (up), and -90 gives 180 (down).
            return 90 - geoAngle;
        }
        public static double ToGeoAngle(double mathAngle)
        {
            double newPitch = 0;
            // Left-half angles clamp by quarter: 300 (upper left) gives 90 and 200 (lower left)
            // gives -90, with exactly 270 falling into the -90 branch. Angles from 0 to 180 give
            // 90 minus the angle.
            if (mathAngle > 270) newPitch = 90;
            else if (mathAngle > 180) newPitch = -90;
            else newPitch = 90 - mathAngle;
            return newPitch;
        }
    }



}
