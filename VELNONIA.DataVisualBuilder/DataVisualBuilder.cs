/*
 * Coordinates a set of plot visuals, each keyed by an integer data type, on one Plotter2DEx. It
 * also provides a selectable list entry and a WPF template selector for picking data types. The
 * builder forwards each call either to every visual or to the one whose DataType matches. Callers
 * drive a fixed sequence: BegeinMakeGraph clears and suspends every visual, MakeGraph attaches the
 * requested visuals and detaches the rest, AddData feeds samples to the matching visual, and
 * EndMakeGraph resumes updates and fits the view. The plotter and the visual array are set once in
 * the constructor and shared by every call.
 */
using System;
using System.Linq;
using DaldaRen.Controls.WPF;
using DaldaRen.Tools;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.Charts.Shapes;
using Microsoft.Research.DynamicDataDisplay.Common.Auxiliary;
using System.Data.Linq;
using System.ComponentModel;
using System.Windows;
namespace VELNONIA.DataVisualBuilder
{
    /// <summary>
    /// A bindable entry for one data type. DisplayName and IsSelected raise PropertyChanged only
    /// when the value really changes. IsSelected then also raises IsSelectedChanged, so a handler
    /// reading IsSelected already sees the new value.
    /// </summary>
    internal class VisualDataTypeItem : INotifyPropertyChanged
    {
        private string _name;
        public event System.EventHandler IsSelectedChanged;
        public int DataType { get; set; }
        public bool IsExclusive { get; set; }
        private bool _isSelected = false;

        public VisualDataTypeItem(int dataType, bool isExclusive,EventHandler onSelected)
        {
            DataType = dataType;
            IsExclusive = isExclusive;
            // The handler is attached at construction, so it fires on every later change of
            // IsSelected; assigning the current value raises nothing.
            IsSelectedChanged += onSelected;
        }
        /// <summary>
        /// Leaves DataType at 0, IsExclusive false and no IsSelectedChanged handler; these are set
        /// afterwards through the properties.
        /// </summary>
        public VisualDataTypeItem()
        {

        }
        public string DisplayName
        {
            get
            {
                return _name;
            }
            set
            {
                if ( _name != value ) {
                    _name = value;
                    NotifyPropertyChanged ( "DisplayName" );
                }
            }
        }
        public bool IsSelected 
        {
            get
            {
                return _isSelected;
            }
            set
            {
                if ( _isSelected != value) {
                    _isSelected = value;
                    NotifyPropertyChanged ( "IsSelected" );
                    // The null check skips the event when no handler was attached, as with the
                    // parameterless constructor.
                    if ( IsSelectedChanged != null )
                        IsSelectedChanged( this , new EventArgs() );
                }
            }
        }
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged ( string name )
        {
            if ( PropertyChanged != null )
                PropertyChanged ( this, new PropertyChangedEventArgs( name ) );
        }
    }
    /// <summary>
    /// Returns the Exclusive template for items whose IsExclusive is true and Normal otherwise;
    /// both templates come from the properties.
    /// </summary>
    internal class DataTypeItemDataTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        public System.Windows.DataTemplate Normal { get; set; }
        public System.Windows.DataTemplate Exclusive { get; set; }
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            var data = item as VisualDataTypeItem;
            if ( data.IsExclusive )
                return Exclusive;
            else return Normal;
        }
    }

    /// <summary>
    /// The contract the builder drives. InitGraph and RemoveGraph attach and detach the visual's
    /// plot elements, AddData appends samples, and SuspendeUpdate and ResumeUpdate bracket a batch.
    /// DataType is the key the builder matches, either by equality or by bit overlap.
    /// </summary>
    public abstract class DataVisual {

        public abstract void InitGraph ( Plotter2DEx plot );
        public abstract void RemoveGraph ( Plotter2DEx plot );
        public abstract void AddData ( object data );
        public abstract void AddData ( int dataType, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt ,GraphProjection prj ) ;
        public abstract void AddData ( int dataType,object data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj );
        public abstract void AddData ( int dataType, Binary data, double pitch, double heading, object resolutions, DateTime accquiredAt,GraphProjection prj );
        public abstract void AddData ( int dataType,object data, double pitch, double heading, object resolutions, DateTime accquiredAt,GraphProjection prj );
        public abstract void ClearData ( );
        public abstract void SuspendeUpdate ( );
        public abstract void ResumeUpdate ( );

        public DataVisual ( int dataType )
        {
            DataType = dataType;
        }

        public int DataType
        {
            get;
            set;
        }
    }

        /// <summary>
        /// 数据可视化对象的构造器
        /// </summary>
        public class DataVisualBuilder
        {
            /// <summary>
            /// Searched by DataType on every call; only the constructor assigns it.
            /// </summary>
            private DataVisual[ ] _makers;
            private Plotter2DEx _plot;
            /// <summary>
            /// makers defaults to null, which gives a builder with no visuals.
            /// </summary>
            public DataVisualBuilder (Plotter2DEx plot, DataVisual[] makers=null )
            {
                _plot = plot;
                _makers = makers ?? new DataVisual[0];
            }
            public void SuspendUpdate()
            {
                foreach ( var mk in _makers )
                    mk.SuspendeUpdate ();
            }
            public void ResumeUpdate ()
            {
                foreach ( var mk in _makers )
                    mk.ResumeUpdate ();
            }
            /// <summary>
            /// Starts a batch: each visual's old points are cleared and its updates suspended until
            /// EndMakeGraph resumes them.
            /// </summary>
            public void BegeinMakeGraph ( )
            {
                foreach ( var visual in _makers ) {
                    visual.ClearData ();
                    visual.SuspendeUpdate ();
                }
            }
            /// <summary>
            /// Shows exactly the visuals whose DataType appears in dataTypes. A null array leaves
            /// every visual as it is, while an empty array detaches them all. All detaching happens
            /// in a first pass and all attaching in a second.
            /// </summary>
            public void MakeGraph ( int[ ] dataTypes )
            {
                if ( dataTypes != null ) {
                    //释放图例
                    foreach ( var visual in _makers ) {
                        if ( !dataTypes.Contains ( visual.DataType ) )
                            visual.RemoveGraph ( _plot );
                    }
                    foreach ( var visual in _makers ) {
                        if ( dataTypes.Contains ( visual.DataType ) ) {
                            visual.InitGraph ( _plot );
                        }
                    }
                }
            }

            public void MakeGraph (int dataType )
            {
                foreach ( var visual in _makers ) {
                    // Bit-mask selection: a visual is shown when its DataType shares any bit with
                    // dataType. For dataType 6 (binary 110), visuals of type 2 or 4 stay; one of
                    // type 8 is removed since 6 & 8 is 0. A visual whose DataType is 0 is always
                    // removed.
                    if ( ( dataType & visual.DataType ) == 0 )
                        visual.RemoveGraph ( _plot );
                }
                foreach ( var visual in _makers ) {
                    if ( ( dataType & visual.DataType ) != 0 )
                        visual.InitGraph ( _plot );
                }
            }

            public void ClearData ( )
            {
                foreach ( var maker in _makers ) {
                    maker.ClearData ();
                }

            }

            /// <summary>
            /// Pairs dataTypes[i] with datas[i], so datas needs at least as many entries as
            /// dataTypes. An index with no matching visual, or with a null datum, is skipped. When
            /// several visuals share a DataType, FirstOrDefault gives the data to the first only.
            /// </summary>
            public void AddData ( int[ ] dataTypes, object [ ] datas )
            {
                if ( dataTypes != null ) {
                    for ( int i = 0; i < dataTypes.Length; i++ ) {
                        var mk = _makers.FirstOrDefault ( ( maker ) => maker.DataType == dataTypes[ i ] );
                        if(mk != null && datas[ i ] != null)
                        mk.AddData ( datas[ i ] );
                    }
                }
            }

            /// <summary>
            /// Sends the sample to the single visual with this DataType and drops it if none
            /// matches. SingleOrDefault throws InvalidOperationException when two visuals share the
            /// type. The three overloads below follow the same rule.
            /// </summary>
            public void AddData ( int dataType,Binary data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj )
            {
                var mk = _makers.SingleOrDefault ( ( maker ) => maker.DataType == dataType );
                if ( mk != null )
                    mk.AddData ( dataType, data, pitch, heading, resolution ,accquiredAt,prj );
            }

            public void AddData ( int dataType, object data, double pitch, double heading, double resolution, DateTime accquiredAt,GraphProjection prj )
            {
                var mk = _makers.SingleOrDefault ( ( maker ) => maker.DataType == dataType );
                if ( mk != null )
                    mk.AddData ( dataType, data, pitch, heading, resolution,accquiredAt,prj );
            }

            /// <summary>
            /// The point-marker visuals throw NotSupportedException for this overload and the next
            /// one; the line visual accepts both.
            /// </summary>
            public void AddData ( int dataType, Binary data, double pitch, double heading, object resolutions, DateTime accquiredAt,GraphProjection prj )
            {
                var mk = _makers.SingleOrDefault ( ( maker ) => maker.DataType == dataType );
                if ( mk != null )
                    mk.AddData ( dataType, data, pitch, heading, resolutions,accquiredAt,prj );
            }

            public void AddData ( int dataType, object data, double pitch, double heading, object resolutions, DateTime accquiredAt,GraphProjection prj )
            {
                var mk = _makers.SingleOrDefault ( ( maker ) => maker.DataType == dataType );
                if ( mk != null )
                    mk.AddData ( dataType, data, pitch, heading, resolutions ,accquiredAt,prj);
            }
            /// <summary>
            /// Closes the batch opened by BegeinMakeGraph. Updates resume on every visual before
            /// FitToView, so the view is fitted to the points just added.
            /// </summary>
            public void EndMakeGraph ()
            {
                foreach ( var mk in _makers ) {
                    mk.ResumeUpdate ();
                }
                _plot.FitToView ();
            }
        }
}
