/*
 * Draws one series as a line on the plotter, with a legend entry that shows the series value
 * nearest the plotter's vertical cursor. Each sample becomes a point whose X is the acquisition
 * time passed through ToPlotValue and whose Y is the float value. Points go into an
 * ObservableDataSource that the batch calls suspend and resume. InitGraph and RemoveGraph add and
 * remove the graph and the cursor subscription together, so the legend follows the cursor only
 * while the line is on the plot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using System.Data.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.Common.Auxiliary;
namespace VELNONIA.DataVisualBuilder
{
    public class LineDataVisual : DataVisual
    {
        private LineGraphEx _graph;
        private string _valueStringFormat;
        public LineDataVisual(int dataType, Color lineColor, string stringFormat,string dataName)
            : base ( dataType )
            
        {
            _graph = new LineGraphEx {
                LinePen = new Pen( new SolidColorBrush( lineColor ), 1.0 ) };
            _graph.DataSource = new ObservableDataSource<Point>();
            _valueStringFormat = stringFormat;

            // The legend item is attached to the graph itself, and the cursor handler reads it
            // back through NewLegend.GetDescription instead of keeping a field.
            var item = new ShowValueLengendItem();
            item.DisplayName = dataName;

            NewLegend.SetDescription( _graph, item );
            Panel.SetZIndex( _graph, 9 );
        }
        public override void InitGraph( Plotter2DEx plot )
        {
            // The containment check also guards the subscription: calling InitGraph again while
            // attached adds neither a second child nor a second handler.
            if ( !plot.Children.Contains( _graph ) ) 
            {
                plot.VerticalCursor.ValueChanged += VerticalCursor_ValueChanged;
                plot.Children.Add( _graph );
            }

        }

        public override void RemoveGraph( Plotter2DEx plot )
        {
            plot.Children.Remove( _graph );
            // Removing a handler that was never added has no effect, so this unsubscribe is
            // harmless on a visual that was never attached.
            plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
        }
        public override void AddData ( object data )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( (Point)data );
        }

        public override void AddData ( int dataType, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( new Point( accquiredAt.ToPlotValue (), data.ToFloat() ) );

        }

        /// <summary>
        /// data must be a boxed float; any other boxed type, even a double, makes the unbox cast
        /// throw InvalidCastException.
        /// </summary>
        public override void AddData ( int dataType, object data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( new Point ( accquiredAt.ToPlotValue (), (float)data ) );

        }

        /// <summary>
        /// In every overload here, pitch, heading, the resolution argument, dataType and prj are
        /// ignored; only time and value are plotted.
        /// </summary>
        public override void AddData ( int dataType, Binary data, double pitch, double heading, object resolutions, DateTime accquiredAt,GraphProjection prj )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( new Point ( accquiredAt.ToPlotValue (), data.ToFloat() ) );
        }

        public override void AddData ( int dataType, object data, double pitch, double heading, object resolutions, DateTime accquiredAt,GraphProjection prj )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( new Point ( accquiredAt.ToPlotValue (), (float)data ) );
        }

        public override void ClearData ( )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Clear ( );
        }

        public override void SuspendeUpdate ( )
        {
            (_graph.DataSource as ObservableDataSource<Point>).SuspendUpdate ( );
        }

        public override void ResumeUpdate ( )
        {
            (_graph.DataSource as ObservableDataSource<Point>).ResumeUpdate ( );
        }

        /// <summary>
        /// Takes the first point whose X is at or past the cursor and shows whichever of it and its
        /// predecessor is nearer; this is the nearest point only if X values ascend. Ties go to the
        /// earlier point: with points at X 10 and 20 and the cursor at 15, 5 &lt; 5 is false, so
        /// the Y at 10 is shown; at 16 the Y at 20 is. Past the last point nothing matches and the
        /// legend keeps its old text.
        /// </summary>
        private void VerticalCursor_ValueChanged ( object sender, CursorValueChangedEventArgs e )
        {
            var dataSource = (_graph.DataSource as ObservableDataSource<Point>);
            var collection = dataSource.Collection;
            for ( int i = 0; i < collection.Count; ++i )
            {
                if ( collection[ i ].X >= e.Value )
                {
                    double data = 0;
                    // At the first point there is no earlier neighbour to choose from, so its Y is
                    // taken.
                    if ( i == 0 ) {
                        data = collection[ i ].Y;
                    } else {
                        data = ( collection[ i ].X - e.Value ) < ( e.Value - collection[ i - 1 ].X ) ? collection[ i ].Y : collection[ i - 1 ].Y;
                    }
                    ( NewLegend.GetDescription( _graph ) as ShowValueLengendItem ).Value = double.IsNaN ( data ) ? "" : string.Format ( _valueStringFormat, data );
                    break;
                }
            }
        }
    }
}
