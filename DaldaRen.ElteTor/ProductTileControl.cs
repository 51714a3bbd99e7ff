/*
 * A templated control that shows two text properties with fixed defaults and, once its template is
 * applied, writes the running program's version into the template as "V" plus major, minor and
 * build numbers.
 */
using System.Windows;
using System.Windows.Controls;

namespace DaldaRen.ElteTor
{
    public class ProductTileControl : Control
    {
        static ProductTileControl()
        {
            // Points the default style key at this type, so the control takes its look from a
            // theme style keyed by ProductTileControl.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ProductTileControl), new FrameworkPropertyMetadata(typeof(ProductTileControl)));
        }

        public static readonly DependencyProperty CompanyNameProperty = DependencyProperty.Register("CompanyName", typeof(string), typeof(ProductTileControl), new FrameworkPropertyMetadata("VELNONIA"));
        /// <summary>
        /// 公司名称
        /// </summary>
        public string CompanyName
        {
            get { return (string)GetValue(CompanyNameProperty); }
            set { SetValue(CompanyNameProperty, value); }
        }

        public static readonly DependencyProperty ProductNameProperty = DependencyProperty.Register("ProductName", typeof(string), typeof(ProductTileControl), new FrameworkPropertyMetadata("Product Name"));
        /// <summary>
        /// 产品名称
        /// </summary>
        public string ProductName
        {
            get { return (string)GetValue(ProductNameProperty); }
            set { SetValue(ProductNameProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            var txb = Template.FindName("tbxVersion", this) as TextBlock;
            var version = System.Reflection.Assembly.GetEntryAssembly().GetName().Version;
            txb.Text = string.Format("V{0}.{1}.{2}", version.Major, version.Minor, version.Build);
        }
    }
}
