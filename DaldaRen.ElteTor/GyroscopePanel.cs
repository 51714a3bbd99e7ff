/*
 * WPF control that rotates a 3D transform in its template from two degree-valued properties,
 * Heading and Elevation. Applying the template and any change to either property rebuild the
 * matrix; changes made before a transform named RotateLaserTransform is found are skipped and
 * applied once the template arrives.
 */
namespace DaldaRen.ElteTor
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Windows.Media.Media3D;

    public class GyroscopePanel : Control
    {
        public static readonly DependencyProperty HeadingProperty =
            DependencyProperty.Register("Heading", typeof(double), typeof(GyroscopePanel),
                                        new FrameworkPropertyMetadata(0.0, OnDirectionPropertyChanged));

        public static readonly DependencyProperty ElevationProperty =
            DependencyProperty.Register("Elevation", typeof(double), typeof(GyroscopePanel),
                                        new FrameworkPropertyMetadata(0.0, OnDirectionPropertyChanged));

        static GyroscopePanel()
        {
            // The default style is keyed by this type, and that style's template must provide the
            // named transform.
            DefaultStyleKeyProperty.OverrideMetadata(
                    typeof(GyroscopePanel),
                    new FrameworkPropertyMetadata(typeof(GyroscopePanel)) );
        }
        private MatrixTransform3D transform;

        public double Heading
        {
            set { SetValue(HeadingProperty, value); }
            get { return (double)GetValue(HeadingProperty); }
        }
        public double Elevation
        {
            set { SetValue(ElevationProperty, value); }
            get { return (double)GetValue(ElevationProperty); }
        }

        public override void OnApplyTemplate()
        {
            transform = Template.FindName("RotateLaserTransform", this) as MatrixTransform3D;
            // Applies values that were set before the template existed.
            OnDirectionChanged();
        }
        static void OnDirectionPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as GyroscopePanel).OnDirectionChanged();
        }
        void OnDirectionChanged()
        {
            if (transform != null)
            {
                Matrix3D m = new Matrix3D();
                // Quaternion takes degrees, so an Elevation of 90 is a quarter turn about X.
                m.Rotate(new Quaternion(new Vector3D(1, 0, 0), Elevation));
                // The heading axis is multiplied by m first, so it turns with the elevation
                // rotation.
                m.Rotate(new Quaternion(new Vector3D(0, -1, 0) * m, Heading));
                m.Rotate(new Quaternion(new Vector3D(0, 0, -1) * m, 0));
                transform.Matrix = m;
            }
        }
    }
}
