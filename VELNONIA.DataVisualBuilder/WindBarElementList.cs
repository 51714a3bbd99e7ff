/*
 * Groups one profile's plot X position with the wind barb elements drawn up its column.
 */
namespace VELNONIA.DataVisualBuilder
{
    class WindBarElementList
    {
        public double X
        {
            get;
            set;
        }
        public WindBarbChartElement[] Elements
        {
            get;
            set;
        }
    }
}
