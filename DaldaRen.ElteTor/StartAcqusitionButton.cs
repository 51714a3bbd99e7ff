/*
 * Button whose static constructor points its default style key at its own type, so a theme style
 * keyed by StartAcqusitionButton supplies its look.
 */
using System.Windows.Controls;
using System.Windows;

namespace DaldaRen.ElteTor
{
    public class StartAcqusitionButton : Button
    {
        static StartAcqusitionButton()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(StartAcqusitionButton), new FrameworkPropertyMetadata(typeof(StartAcqusitionButton)));

        }
    }
}
