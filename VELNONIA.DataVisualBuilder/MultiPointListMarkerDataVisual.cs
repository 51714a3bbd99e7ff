/*
 * Draws several parallel series, one PointBasedSqareGraph per color, and each series has its own
 * cursor-tracking legend entry. A sample arrives as an array whose element i goes to graph i: a
 * Binary via ToFloatArray, a float[] sharing one X, or a Point[]. Array lengths must match the
 * number of colors. Unlike the single-series visuals, InitGraph always re-registers the cursor
 * handler. The overloads taking a resolutions object are not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Linq;
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Common.Auxiliary;
using System.Diagnostics;
namespace VELNONIA.DataVisualBuilder
{
    public class MultiPointListMarkerDataVisual : DataVisual
    {
        /// <summary>
        /// One graph per entry of lineColors, in order; index i here is also the index into every
        /// incoming data array.
        /// </summary>
        private PointBasedSqareGraph[ ] _graphs;
        private string _valueStringFormat;
        public MultiPointListMarkerDataVisual(int dataType, string valueStringFormat,Color[] lineColors,string[] dataNames)
            :base(dataType)
        {
            _valueStringFormat = valueStringFormat;

            // The graph count comes from lineColors, so dataNames needs at least as many entries
            // or the loop throws IndexOutOfRangeException.
            _graphs = new PointBasedSqareGraph[lineColors.Length];

            for ( int i = 0; i < lineColors.Length; ++i ) 
            {
                _graphs[ i ] = new PointBasedSqareGraph() { LinePen = new Pen ( new SolidColorBrush ( lineColors[ i ] ), 1.0 ) };
                _graphs[ i ].DataSource = new ObservableDataSource<Point> ();
                Panel.SetZIndex ( _graphs[ i ], 9 );
                var item = new ShowValueLengendItem();
                // Each legend name carries its index: dataNames[1] = "A" gives "A : [1]".
                item.DisplayName = dataNames[ i ] + string.Format(" : [{0}]",i);
                NewLegend.SetDescription ( _graphs[ i ],item );
            }
        }
        public override void InitGraph ( Plotter2DEx plot )
        {
            // Graphs already on the plot are skipped, so a repeat call adds no duplicate children.
            for ( int i = 0; i < _graphs.Length; ++i ) {
                if ( !plot.Children.Contains ( _graphs[ i ] ) ) {
                    plot.Children.Add ( _graphs[ i ] );
                }
            }
            // Unsubscribing first keeps one handler however often InitGraph is called.
            plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
            plot.VerticalCursor.ValueChanged += VerticalCursor_ValueChanged;
        }

        public override void RemoveGraph ( Plotter2DEx plot )
        {
            for ( int i = 0; i < _graphs.Length; ++i ) {
                plot.Children.Remove ( _graphs[ i ] );
            }
            plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
        }

        private void VerticalCursor_ValueChanged ( object sender, CursorValueChangedEventArgs e )
        {
            // Runs the same nearest-point search as the single-series visuals, separately for each
            // graph. Each legend updates from its own points. A graph with no point at or past the
            // cursor keeps its previous text while the others still update.
            for ( int i = 0; i < _graphs.Length; ++i ) {
                var dataSource = (_graphs[ i ].DataSource as ObservableDataSource<Point>);
                var collection = dataSource.Collection;
                for ( int j = 0; j < collection.Count; ++j ) {
                    if ( collection[ j ].X >= e.Value ) {
                        double data = 0;
                        if ( j == 0 ) {
                            data = collection[ j ].Y;
                        } else {
                            data = ( collection[ j ].X - e.Value ) < ( e.Value - collection[ j - 1 ].X ) ? collection[ j ].Y : collection[ j - 1 ].Y;
                        }
                        ( NewLegend.GetDescription ( _graphs[ i ] ) as ShowValueLengendItem ).Value = double.IsNaN ( data ) ? "" : string.Format ( _valueStringFormat, data );
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// data must be a Point[] with at least one element per graph. Element i is appended to
        /// graph i unchanged, so unlike the other overloads each series keeps its own X.
        /// </summary>
        public override void AddData ( object data )
        {
            for ( int i = 0; i < _graphs.Length; ++i )
                (_graphs[i].DataSource as ObservableDataSource<Point>).Collection.Add ( ((Point [])data)[i] );
        }

        public override void AddData ( int dataType, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj )
        {
            var values = data.ToFloatArray ();
            var xValue = accquiredAt.ToPlotValue ();
            // Debug.Assert checks only in debug builds. In release, a shorter array throws
            // IndexOutOfRangeException after the earlier graphs have received their points, and
            // extra values are ignored.
            Debug.Assert ( values.Length == _graphs.Length );
            for ( int i = 0; i < _graphs.Length; ++i )
                ( _graphs[ i ].DataSource as ObservableDataSource<Point>).Collection.Add ( new Point ( xValue, values[ i ] ) );
        }

        public override void AddData ( int dataType, object data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj )
        {
            // data must be a float[]; the cast throws InvalidCastException for other arrays such
            // as double[].
            float[ ] values = ( float[ ] )data;
            var xValue = accquiredAt.ToPlotValue ();
            Debug.Assert ( values.Length == _graphs.Length );
            for ( int i = 0; i < _graphs.Length; ++i )
                (_graphs[i].DataSource as ObservableDataSource<Point>).Collection.Add ( new Point ( xValue, values[ i ] ) );
        }

        public override void ClearData ( )
        {
            for ( int i = 0; i < _graphs.Length; ++i )
                ( _graphs[ i ].DataSource as ObservableDataSource<Point>).Collection.Clear ( );
        }

        public override void SuspendeUpdate ( )
        {
            for ( int i = 0; i < _graphs.Length; ++i )
                ( _graphs[ i ].DataSource as ObservableDataSource<Point>).SuspendUpdate ( );
        }

        public override void ResumeUpdate ( )
        {
            for ( int i = 0; i < _graphs.Length; ++i )
                ( _graphs[ i ].DataSource as ObservableDataSource<Point>).ResumeUpdate ( );
        }

        /// <summary>
        /// The builder forwards these calls without checking the visual's type, so they reach the
        /// caller as NotSupportedException.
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
