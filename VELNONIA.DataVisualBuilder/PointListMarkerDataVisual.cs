/*
 * Draws one series as a PointBasedSqareGraph on the plotter, with a legend entry showing the value
 * nearest the vertical cursor. It mirrors the line visual: each point is the acquisition time
 * through ToPlotValue paired with the float value, stored in an ObservableDataSource. Attaching
 * and detaching move the graph and the cursor subscription together. The overloads taking a
 * resolutions object throw NotSupportedException.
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
    public class PointListMarkerDataVisual : DataVisual
    {
        private PointBasedSqareGraph _graph;
        private string _stringValueFormat;
        public PointListMarkerDataVisual ( int dataType, Color lineColor, string stringFormat, string dataName )
            : base ( dataType )
        {
            _graph = new PointBasedSqareGraph {
                LinePen = new Pen ( new SolidColorBrush ( lineColor ), 1.0 ) };
            _graph.DataSource = new ObservableDataSource<Point>();
            _stringValueFormat = stringFormat;

            var item = new ShowValueLengendItem();
            item.DisplayName = dataName;

            NewLegend.SetDescription ( _graph, item );
            Panel.SetZIndex ( _graph, 9 );

        }
        public override void InitGraph ( Plotter2DEx plot )
        {
            // The handler is added only when the graph is not yet a child, so repeated InitGraph
            // calls keep a single subscription; RemoveGraph undoes both.
            if ( !plot.Children.Contains ( _graph ) ) {
                plot.VerticalCursor.ValueChanged += VerticalCursor_ValueChanged;
                plot.Children.Add ( _graph );
            }

        }

        public override void RemoveGraph ( Plotter2DEx plot )
        {
            plot.Children.Remove ( _graph );
            plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
        }
        /// <summary>
        /// data must be a boxed Point, appended as-is; the builder's array-based AddData reaches
        /// visuals through this overload.
        /// </summary>
        public override void AddData ( object data )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( (Point)data );
        }

        public override void AddData ( int dataType, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj )
        {
            (_graph.DataSource as ObservableDataSource<Point>).Collection.Add ( new Point ( accquiredAt.ToPlotValue (), data.ToFloat() ) );

        }

        /// <summary>
        /// The unbox cast needs exactly a boxed float; a boxed double or int throws
        /// InvalidCastException.
        /// </summary>
        public override void AddData ( int dataType, object data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj )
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
        /// Shows the Y of whichever is nearer: the first point at or past the cursor, or its
        /// predecessor, with ties going to the predecessor. For a cursor at 12 between points at X
        /// 10 and 20, 20 - 12 = 8 is not less than 12 - 10 = 2, so the Y at 10 is shown. A cursor
        /// beyond the last point changes nothing.
        /// </summary>
        private void VerticalCursor_ValueChanged ( object sender, CursorValueChangedEventArgs e )
        {
            var dataSource = (_graph.DataSource as ObservableDataSource<Point>);
            var collection = dataSource.Collection;
            for ( int i = 0; i < collection.Count; ++i ) {
                if ( collection[ i ].X >= e.Value ) {
                    double data = 0;
                    if ( i == 0 ) {
                        data = collection[ i ].Y;
                    } else {
                        data = ( collection[ i ].X - e.Value ) < ( e.Value - collection[ i - 1 ].X ) ? collection[ i ].Y : collection[ i - 1 ].Y;
                    }
                    ( NewLegend.GetDescription ( _graph ) as ShowValueLengendItem ).Value = double.IsNaN ( data ) ? "" : string.Format ( _stringValueFormat, data );
                    break;
                }
            }
        }

        /// <summary>
        /// Both resolutions-object overloads reject the call; this visual accepts samples only
        /// through the single-resolution and plain overloads.
        /// </summary>
        public override void AddData ( int dataType, Binary data, double pitch, double heading, object resolutions, DateTime accquiredAt, GraphProjection prj )
        {
            throw new NotSupportedException ();
        }

        public override void AddData ( int dataType, object data, double pitch, double heading, object resolutions, DateTime accquiredAt, GraphProjection prj )
        {
            throw new NotSupportedException ();
        }
    }
}
