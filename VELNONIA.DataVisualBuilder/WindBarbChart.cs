/*
 * Draws a column of wind barb symbols for each wind profile in an observable data source, placed
 * at the profile's time on X and each level's range on Y. Whenever the source or its contents
 * change, it rebuilds a cache of per-level draw elements. Each element gets a speed-band geometry,
 * a palette-colored pen, its size and its transforms. The chart then resets its content bounds and
 * asks for a redraw. A palette change only recolors the cached elements. At render time each
 * cached element is mapped to screen space, off-screen ones are skipped, and a symbol whose box
 * overlaps an already drawn one is dropped. Palette must be set before any data with real wind
 * speeds arrives, because building the cache reads colors from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using System.Windows;

namespace VELNONIA.DataVisualBuilder
{
    public class WindBarbChart : ViewportElement2D
    {
        #region dependency properties [[[
        /// <summary>
        /// The setter does nothing when the same instance is assigned again. Only a different
        /// instance moves the DataChanged subscription and rebuilds the cache, bounds and drawing.
        /// </summary>
        public Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Flux.Data.WindProfileData> DataSource
        {
            get { return _dataSource; }
            set
            {
                if (_dataSource != value)
                {
                    var oldValue = _dataSource;
                    _dataSource = value;
                    OnDataSourceChanged(oldValue, _dataSource);
                }
            }
        }

        /// <summary>
        /// Like DataSource, it reacts only to a different instance. It moves the Changed
        /// subscription and recolors the existing cache instead of rebuilding it.
        /// </summary>
        public DaldaRen.Controls.WPF.IRangePalette Palette
        {
            get { return _palette; }
            set
            {
                if (_palette != value)
                {
                    var oldValue = _palette;
                    _palette = value;
                    OnPaletteChanged(oldValue, value);
                }
            }
        }
        #endregion ]]]

        #region variables [[[
        private Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Flux.Data.WindProfileData> _dataSource;
        /// <summary>
        /// Fifteen symbol geometries ordered by ascending speed band; the speed-to-symbol lookup
        /// indexes them directly.
        /// </summary>
        private Geometry[] _symbols;
        private DaldaRen.Controls.WPF.IRangePalette _palette;
        /// <summary>
        /// One entry per profile, in the same order as DataSource.Collection, with Elements
        /// parallel to each profile's ProfileData. Levels with NaN speed are left as null slots,
        /// and the whole field is null when there is no data.
        /// </summary>
        private WindBarElementList[] _innerData = null;
        #endregion ]]]

        public WindBarbChart()
        {
            ManualTranslate = true;

            ResourceDictionary rd = new ResourceDictionary { Source = new Uri("/VELNONIA.DataVisualBuilder;component/WindLevels.xaml", UriKind.RelativeOrAbsolute) };
            // Slots are filled in ascending band order, so slot index and resource key differ:
            // slot 3 holds "level4" and slot 14 holds "level60". A key that is missing or not a
            // Geometry leaves its slot null, because of the as cast.
            _symbols = new Geometry[15];
            _symbols[0] = rd["level0"] as Geometry;
            _symbols[1] = rd["level1"] as Geometry;
            _symbols[2] = rd["level2"] as Geometry;
            _symbols[3] = rd["level4"] as Geometry;
            _symbols[4] = rd["level8"] as Geometry;
            _symbols[5] = rd["level12"] as Geometry;
            _symbols[6] = rd["level16"] as Geometry;
            _symbols[7] = rd["level20"] as Geometry;
            _symbols[8] = rd["level24"] as Geometry;
            _symbols[9] = rd["level28"] as Geometry;
            _symbols[10] = rd["level32"] as Geometry;
            _symbols[11] = rd["level36"] as Geometry;
            _symbols[12] = rd["level40"] as Geometry;
            _symbols[13] = rd["level50"] as Geometry;
            _symbols[14] = rd["level60"] as Geometry;
        }

        #region overrides [[[
        #region events [[[
        /// <summary>
        /// Unsubscribing the old palette stops a replaced palette from still recoloring this chart
        /// when it changes.
        /// </summary>
        private void OnPaletteChanged(DaldaRen.Controls.WPF.IRangePalette oldPalette, DaldaRen.Controls.WPF.IRangePalette newPalette)
        {
            if (oldPalette != null) oldPalette.Changed -= OnPalette_Changed;
            if (newPalette != null) newPalette.Changed += OnPalette_Changed;

            UpdateColors();
            Update();
        }

        private void OnPalette_Changed(object sender, EventArgs e)
        {
            UpdateColors();
            Update();
        }
        #endregion ]]]

        private void OnDataSourceChanged(Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Flux.Data.WindProfileData> oldValue, Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<Flux.Data.WindProfileData> newValue)
        {
            if (oldValue != null)
                oldValue.DataChanged -= OnDataChanged;
            if (newValue != null)
                newValue.DataChanged += OnDataChanged;

            // Rebuilds the cached elements, then the content bounds, then requests a redraw. This
            // runs whether the new source is null or populated, so a null source clears the cache.
            UpdateInnerData();
            UpdateBounds();
            Update();
        }

        private void OnDataChanged(object sender, EventArgs e)
        {
            UpdateInnerData();
            UpdateBounds();
            Update();
        }

        /// <summary>
        /// Bounds are set only when the chart is attached to a plotter and there is data. Otherwise
        /// they keep their previous value until the next data change. Height always comes from the
        /// last Range of the first profile only.
        /// </summary>
        private void UpdateBounds()
        {
            if (Plotter2D != null && DataSource != null && DataSource.Collection.Count > 0)
            {
                var bounds = DataRect.Create(0, 0, 1, 1);
                Flux.Data.WindProfileData firstData = DataSource.Collection[0];

                // A single profile has no time span of its own, so X runs from its acquisition
                // time to midnight of the next day. For example, a profile taken at 14:00 gets an
                // X range of 14:00 to 00:00 on the following day.
                if (DataSource.Collection.Count == 1)
                {
                    double xBase, xToShow;
                    const double yBase = 0.0;
                    double yToShow;

                    xBase = DaldaRen.Tools.Helper.ToPlotValue(firstData.AcquiredAt);
                    xToShow = DaldaRen.Tools.Helper.ToPlotValue(firstData.AcquiredAt.Date.AddDays(1.0));
                    yToShow = ((float)firstData.ProfileData[firstData.ProfileData.Length - 1].Range);
                    bounds = DataRect.Create(xBase, yBase, xToShow, yToShow);
                }
                else
                {
                    // With two or more profiles, X spans the first to the last profile's time in
                    // collection order, so the collection is expected to be time-ordered.
                    Flux.Data.WindProfileData lastData = DataSource.Collection[DataSource.Collection.Count - 1];
                    bounds = DataRect.Create(DaldaRen.Tools.Helper.ToPlotValue(firstData.AcquiredAt), 0, DaldaRen.Tools.Helper.ToPlotValue(lastData.AcquiredAt), (float)firstData.ProfileData[firstData.ProfileData.Length - 1].Range);
                }


                Viewport2D.SetContentBounds(this, bounds);
            }
        }

        /// <summary>
        /// Replaces the whole cache from DataSource. X comes from each profile's AcquiredAt. Each
        /// non-NaN level gets its range, its direction as the rotation angle, a pen from the
        /// palette, a cloned speed-band geometry, and its rendered size.
        /// </summary>
        private void UpdateInnerData()
        {
            _innerData = null;
            if (DataSource != null && DataSource.Collection.Count > 0)
            {
                _innerData = new WindBarElementList[DataSource.Collection.Count];
                for (int i = 0; i < DataSource.Collection.Count; i++)
                {
                    _innerData[i] = new WindBarElementList { X = DaldaRen.Tools.Helper.ToPlotValue(DataSource.Collection[i].AcquiredAt) };
                    _innerData[i].Elements = new WindBarbChartElement[DataSource.Collection[i].ProfileData.Length];

                    for (int j = 0; j < DataSource.Collection[i].ProfileData.Length; j++)
                    {
                        if (!float.IsNaN(DataSource.Collection[i].ProfileData[j].WindSpeed))
                        {
                            _innerData[i].Elements[j] = new WindBarbChartElement { Range = DataSource.Collection[i].ProfileData[j].Range, Rotate = DataSource.Collection[i].ProfileData[j].WindDirection, Color = GetColorBySpeed(DataSource.Collection[i].ProfileData[j].WindSpeed) };
                            _innerData[i].Elements[j].Geometry = GetSymbolByWindSpeed(DataSource.Collection[i].ProfileData[j].WindSpeed);
                            // The size is taken from render bounds with the element's own pen, so
                            // stroke thickness is included. It is later used to center the symbol
                            // on its data point.
                            _innerData[i].Elements[j].Size = _innerData[i].Elements[j].Geometry.GetRenderBounds(_innerData[i].Elements[j].Color).Size;
                            _innerData[i].Elements[j].TranslateTransform = new TranslateTransform();
                            // The raw WindDirection value in degrees is used as the rotation
                            // angle, with no offset applied.
                            _innerData[i].Elements[j].RotateTransform = new RotateTransform(_innerData[i].Elements[j].Rotate);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Left empty: all drawing happens in OnRenderCore from the cache built on data changes.
        /// </summary>
        protected override void UpdateCore()
        {
        }

        /// <summary>
        /// Walks DataSource.Collection by index and writes into _innerData at the same indices. It
        /// depends on the cache having been built from that same collection at the last data
        /// change. Null slots (NaN speeds) are skipped.
        /// </summary>
        private void UpdateColors()
        {
            if (_innerData != null && _innerData.Length > 0)
            {
                for (int i = 0; i < DataSource.Collection.Count; i++)
                {
                    for (int j = 0; j < DataSource.Collection[i].ProfileData.Length; j++)
                    {
                        if (_innerData[i].Elements[j] != null)
                            _innerData[i].Elements[j].Color = GetColorBySpeed(DataSource.Collection[i].ProfileData[j].WindSpeed);
                    }
                }
            }
        }

        /// <summary>
        /// Draws greedily. Profiles go in collection order, and within a profile levels go from the
        /// last index down. Each symbol whose unrotated box intersects an already drawn box is
        /// skipped, so earlier-drawn symbols win. For example, if two adjacent profiles' symbols
        /// overlap, only the one from the earlier profile appears.
        /// </summary>
        protected override void OnRenderCore(DrawingContext dc, RenderState state)
        {
            if (_innerData != null && _innerData.Length > 0)
            {
                List<Rect> listRects = new List<Rect>();
                for (int i = 0; i < _innerData.Length; i++)
                {
                    // A null profile entry ends drawing for it and for every profile after it.
                    if (_innerData[i] == null)
                    {
                        break;
                    }
                    for (int j = _innerData[i].Elements.Length - 1; j >= 0; j--)
                    {
                        if (_innerData[i].Elements[j] != null)
                        {
                            var pointData = new Point(_innerData[i].X, (float)(_innerData[i].Elements[j].Range));
                            var point = CoordinateTransformExtensions.DataToScreen(pointData, Viewport.Transform);
                            // Points outside the visible screen rectangle are neither drawn nor
                            // reserved in the overlap list.
                            if (Viewport.Transform.ScreenRect.Contains(point))
                            {
                                var drawing = _innerData[i].Elements[j].Geometry;
                                var size = _innerData[i].Elements[j].Size;
                                // Offsetting by half the size puts the symbol's center on the data
                                // point.
                                _innerData[i].Elements[j].TranslateTransform.X = point.X - size.Width / 2;
                                _innerData[i].Elements[j].TranslateTransform.Y = point.Y - size.Height / 2;

                                Rect rectSymbol = new Rect(_innerData[i].Elements[j].TranslateTransform.X, _innerData[i].Elements[j].TranslateTransform.Y, size.Width, size.Height);                                
                                bool bVisible = true;
                                // Overlap is tested against the unrotated box, so rotated symbols
                                // that visually touch may still both be drawn.
                                for (int k = 0; k < listRects.Count; k++)
                                {
                                    if (listRects[k].IntersectsWith(rectSymbol))
                                    {
                                        bVisible = false;
                                        break;
                                    }
                                }

                                if (bVisible)
                                {
                                    listRects.Add(rectSymbol);

                                    // The rotate transform is pushed first and the translate
                                    // second, so the geometry is first moved to center on the
                                    // point and then rotated about that same point.
                                    _innerData[i].Elements[j].RotateTransform.CenterX = point.X;
                                    _innerData[i].Elements[j].RotateTransform.CenterY = point.Y;
                                    dc.PushTransform(_innerData[i].Elements[j].RotateTransform);
                                    dc.PushTransform(_innerData[i].Elements[j].TranslateTransform);
                                    dc.DrawGeometry(null, _innerData[i].Elements[j].Color, drawing);

                                    // Two pops undo the two pushed transforms, so the next symbol
                                    // starts from an untouched drawing context.
                                    dc.Pop();
                                    dc.Pop();
                                }                                
                            }
                        }
                    }
                }
            }
        }
        #endregion ]]]

        /// <summary>
        /// Adds 180 and wraps into 0-360 for non-negative input, so 270 becomes 90 and 90 becomes
        /// 270. A negative input keeps a negative remainder.
        /// </summary>
        private double GetSymbolRotateByWindDirection(float windDirection)
        {
            return (windDirection + 180) % 360;
        }

        /// <summary>
        /// Picks the speed band by checking from the highest band down. For example, speed 10 falls
        /// in 8 to 12 and gets slot 4 (key "level8"), and 0.5 gets slot 0. NaN returns null. The
        /// result is a clone, so each element owns its own geometry instance.
        /// </summary>
        private Geometry GetSymbolByWindSpeed(float windSpeed)
        {
            Geometry gOut = null;
            if (!float.IsNaN(windSpeed))
            {
                if (windSpeed >= 60)
                    gOut = _symbols[14];
                else if (windSpeed >= 50 && windSpeed < 60)
                    gOut = _symbols[13];
                else if (windSpeed >= 40 && windSpeed < 50)
                    gOut = _symbols[12];
                else if (windSpeed >= 36 && windSpeed < 40)
                    gOut = _symbols[11];
                else if (windSpeed >= 32 && windSpeed < 36)
                    gOut = _symbols[10];
                else if (windSpeed >= 28 && windSpeed < 32)
                    gOut = _symbols[9];
                else if (windSpeed >= 24 && windSpeed < 28)
                    gOut = _symbols[8];
                else if (windSpeed >= 20 && windSpeed < 24)
                    gOut = _symbols[7];
                else if (windSpeed >= 16 && windSpeed < 20)
                    gOut = _symbols[6];
                else if (windSpeed >= 12 && windSpeed < 16)
                    gOut = _symbols[5];
                else if (windSpeed >= 8 && windSpeed < 12)
                    gOut = _symbols[4];
                else if (windSpeed >= 4 && windSpeed < 8)
                    gOut = _symbols[3];
                else if (windSpeed >= 2 && windSpeed < 4)
                    gOut = _symbols[2];
                else if (windSpeed >= 1)
                    gOut = _symbols[1];
                else
                    gOut = _symbols[0];
            }
            return gOut == null ? null : gOut.Clone();
        }

        /// <summary>
        /// Uses the same bands as GetSymbolByWindSpeed but returns the slot index. NaN fails every
        /// comparison and lands on 0.
        /// </summary>
        private int GetSymbolIndexByWindSpeed(float windSpeed)
        {
            int iIndex;
            if (windSpeed >= 60)
                iIndex = 14;
            else if (windSpeed >= 50 && windSpeed < 60)
                iIndex = 13;
            else if (windSpeed >= 40 && windSpeed < 50)
                iIndex = 12;
            else if (windSpeed >= 36 && windSpeed < 40)
                iIndex = 11;
            else if (windSpeed >= 32 && windSpeed < 36)
                iIndex = 10;
            else if (windSpeed >= 28 && windSpeed < 32)
                iIndex = 9;
            else if (windSpeed >= 24 && windSpeed < 28)
                iIndex = 8;
            else if (windSpeed >= 20 && windSpeed < 24)
                iIndex = 7;
            else if (windSpeed >= 16 && windSpeed < 20)
                iIndex = 6;
            else if (windSpeed >= 12 && windSpeed < 16)
                iIndex = 5;
            else if (windSpeed >= 8 && windSpeed < 12)
                iIndex = 4;
            else if (windSpeed >= 4 && windSpeed < 8)
                iIndex = 3;
            else if (windSpeed >= 2 && windSpeed < 4)
                iIndex = 2;
            else if (windSpeed >= 1)
                iIndex = 1;
            else
                iIndex = 0;

            return iIndex;
        }

        /// <summary>
        /// Turns the palette color for the speed into a 1-unit-wide pen. It is drawn with a null
        /// brush, so symbols are stroked only, never filled.
        /// </summary>
        private Pen GetColorBySpeed(float windSpeed)
        {
            Color color = Palette.GetColorByRange(windSpeed);
            SolidColorBrush brush = new SolidColorBrush(color);
            Pen pen1 = new Pen(brush, 1);
            return pen1;
        }
    }

    /// <summary>
    /// Cached draw data for one wind level. Color is the stroke pen, and the two transforms are
    /// created once and then updated in place on every render.
    /// </summary>
    class WindBarbChartElement
    {
        public float Range
        {
            get;
            set;
        }
        public Geometry Geometry
        {
            get;
            set;
        }
        public double Rotate
        {
            get;
            set;
        }
        public Pen Color
        {
            get;
            set;
        }
        public Size Size
        {
            get;
            set;
        }
        public TranslateTransform TranslateTransform
        {
            get;
            set;
        }
        public RotateTransform RotateTransform
        {
            get;
            set;
        }
    }
}
