/*
 * A Button subclass whose default style is looked up by its own type. Its template override adds
 * no logic of its own.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaldaRen.ElteTor
{
    public class StopAcquisitionButton : Button
    {
        static StopAcquisitionButton()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(StopAcquisitionButton), new FrameworkPropertyMetadata(typeof(StopAcquisitionButton)));
        }

        public override void OnApplyTemplate()
        {
        }
    }
}
