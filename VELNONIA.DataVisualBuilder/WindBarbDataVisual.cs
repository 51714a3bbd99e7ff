/*
 * Connects a wind barb chart to the DataVisual host and to the plotter's cursors. The constructor
 * creates the chart with its palette. InitGraph gives the chart a fresh empty data source, adds it
 * to the plotter and hooks both cursors once. AddData then appends profiles to that source, and
 * RemoveGraph unhooks and clears everything. On cursor moves the handlers pick the nearest profile
 * by time (vertical cursor) or the nearest level in each profile by range (horizontal cursor).
 * They pass a reused list to the matching callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Flux.Data;
using System.Windows;

namespace VELNONIA.DataVisualBuilder
{
    public class WindBarbDataVisual : DataVisual
    {
        #region delegates and event defines [[[
        /// <summary>
        /// Callbacks receive the visual's internal list instance, which is cleared and refilled on
        /// the next cursor move, so a callback that keeps the list must copy it.
        /// </summary>
        public delegate void OnCursorChangedDelegate(List<Flux.Data.WindSimpleData> datas);
		public OnCursorChangedDelegate OnVerticalCursorChangedCallback;
		public OnCursorChangedDelegate OnHorizonCursorChangedCallback;

        public delegate void OnWindBarbDataInitializedDelegate(int dataType);
        public OnWindBarbDataInitializedDelegate OnHeatmapDataInitializedCallback;

        public delegate void OnWindBarbDataRemovingDelegate(int dataType);
        public OnWindBarbDataRemovingDelegate OnHeatmapDataRemovingCallback;
        #endregion ]]]

        #region variables [[[
        private List<Flux.Data.WindSimpleData> _lstVerticalDatas = new List<WindSimpleData>();
        private List<Flux.Data.WindSimpleData> _lstHorizonDatas = new List<WindSimpleData>();
        private string _valueStringFormat;
        private WindBarbChart _graph;
        #endregion ]]]

        /// <summary>
        /// The palette is assigned while the chart has no data source, which satisfies the chart's
        /// rule that a palette must exist before profiles are cached.
        /// </summary>
        public WindBarbDataVisual(int dataType, string valueStringFormat, DaldaRen.Controls.WPF.IRangePalette palette, OnCursorChangedDelegate cbOnVerticalCursorChanged = null, OnCursorChangedDelegate cbOnHorizonCursorChanged = null, OnWindBarbDataInitializedDelegate cbOnWindBarbDataInitialized = null, OnWindBarbDataRemovingDelegate cbOnWindBarbDataRemoving = null)
            : base(dataType)
        {
            _valueStringFormat = valueStringFormat;

            _graph = new WindBarbChart();
            _graph.Palette = palette;

            OnVerticalCursorChangedCallback = cbOnVerticalCursorChanged;
            OnHorizonCursorChangedCallback = cbOnHorizonCursorChanged;
            OnHeatmapDataInitializedCallback = cbOnWindBarbDataInitialized;
            OnHeatmapDataRemovingCallback = cbOnWindBarbDataRemoving;
        }

        #region properties [[[
        public string ValueStringFormat
        {
            get
            {
                return _valueStringFormat;
            }
        }

        public WindBarbChart Graph
        {
            get { return _graph; }
        }
        #endregion ]]]

        #region overrides [[[
        /// <summary>
        /// Before InitGraph the chart has no data source, so data passed here is silently dropped.
        /// Anything other than WindProfileData makes the cast throw. Each add changes the
        /// observable collection and so triggers a chart rebuild unless updates are suspended.
        /// </summary>
        public override void AddData(object data)
        {
            if (Graph != null && Graph.DataSource != null)
                Graph.DataSource.Collection.Add((Flux.Data.WindProfileData)data);
        }
        #endregion ]]]

        #region overrides [[[
        public override void InitGraph(DaldaRen.Controls.WPF.Plotter2DEx plot)
        {
            // Assigning null and then a new source leaves the chart subscribed only to the new,
            // empty source, so data from earlier runs is not shown.
            _graph.DataSource = null;
            _graph.DataSource = new Microsoft.Research.DynamicDataDisplay.DataSources.ObservableDataSource<WindProfileData>();
            // The Contains check keeps a repeated InitGraph from adding the chart twice or
            // subscribing the cursor handlers again.
            if (!plot.Children.Contains(_graph))
            {
                plot.Children.Add(_graph);

                plot.VerticalCursor.ValueChanged += VerticalCursor_ValueChanged;
                plot.HorizontalCursor.ValueChanged += HorizontalCursor_ValueChanged;
            }

            if (OnHeatmapDataInitializedCallback != null)
                OnHeatmapDataInitializedCallback(base.DataType);
        }

        public override void RemoveGraph(DaldaRen.Controls.WPF.Plotter2DEx plot)
        {
            // The removing callback runs before anything is detached, so the callback still sees
            // the chart's data.
            if(OnHeatmapDataRemovingCallback != null)
                OnHeatmapDataRemovingCallback(base.DataType);

            plot.VerticalCursor.ValueChanged -= VerticalCursor_ValueChanged;
            plot.HorizontalCursor.ValueChanged -= HorizontalCursor_ValueChanged;

            plot.Children.Remove(_graph);

            if (Graph != null && Graph.DataSource != null)
                Graph.DataSource.Collection.Clear();
        }

        public override void ClearData()
        {
            if (Graph != null && Graph.DataSource != null)
                Graph.DataSource.Collection.Clear();
        }

        /// <summary>
        /// Pairs with ResumeUpdate to bracket a batch of AddData calls; both are no-ops before
        /// InitGraph.
        /// </summary>
        public override void SuspendeUpdate()
        {
            if (Graph != null && Graph.DataSource != null)
                Graph.DataSource.SuspendUpdate();
        }

        public override void ResumeUpdate()
        {
            if (Graph != null && Graph.DataSource != null)
                Graph.DataSource.ResumeUpdate();
        }
        #endregion ]]]

        #region events [[[
        /// <summary>
        /// e.Value is in the same plot X units as ToPlotValue(AcquiredAt). Values before the first
        /// or after the last profile clamp to that profile. Otherwise the first profile at or after
        /// the cursor is compared with its predecessor, and ties go to the earlier one. For
        /// example, with profiles at 10 and 20, a cursor at 14 picks 10 (4 &lt;= 6) and a cursor at
        /// 16 picks 20. This expects the collection to be time-ordered.
        /// </summary>
        private void VerticalCursor_ValueChanged(object sender, DaldaRen.Controls.WPF.CursorValueChangedEventArgs e)
        {
            if(OnVerticalCursorChangedCallback == null)
                return;

            _lstVerticalDatas.Clear();
            if (Graph.DataSource != null)
            {
                // No profile yields an empty list.
                if (Graph.DataSource.Collection.Count < 1)
                {
                }
                else if (e.Value <= DaldaRen.Tools.Helper.ToPlotValue(Graph.DataSource.Collection[0].AcquiredAt))
                {
                    foreach (var item in Graph.DataSource.Collection[0].ProfileData)
                        _lstVerticalDatas.Add(item);
                }
                else if (e.Value >= DaldaRen.Tools.Helper.ToPlotValue(Graph.DataSource.Collection[Graph.DataSource.Collection.Count - 1].AcquiredAt))
                {
                    foreach (var item in Graph.DataSource.Collection[Graph.DataSource.Collection.Count - 1].ProfileData)
                        _lstVerticalDatas.Add(item);
                }
                else
                {
                    for (int i = 1; i < Graph.DataSource.Collection.Count; i++)
                    {
                        if (e.Value <= DaldaRen.Tools.Helper.ToPlotValue(Graph.DataSource.Collection[i].AcquiredAt))
                        {
                            WindProfileData d;
                            if (e.Value - DaldaRen.Tools.Helper.ToPlotValue(Graph.DataSource.Collection[i - 1].AcquiredAt) <= DaldaRen.Tools.Helper.ToPlotValue(Graph.DataSource.Collection[i].AcquiredAt) - e.Value)
                                d = Graph.DataSource.Collection[i - 1];
                            else
                                d = Graph.DataSource.Collection[i];

                            foreach (var item in d.ProfileData)
                                _lstVerticalDatas.Add(item);
                            break;
                        }
                    }
                }
            }

            // The callback is invoked even when the list is empty, so listeners can clear their
            // display.
            OnVerticalCursorChangedCallback(_lstVerticalDatas);
        }

        /// <summary>
        /// Each profile contributes exactly one level: clamped to its first or last Range, or
        /// otherwise the nearer of the two levels around the cursor, with ties going to the lower
        /// one. For example, with ranges 100 and 200, a cursor at 160 picks 200 (60 &gt; 40). This
        /// expects DataSource to be set, every profile to have at least one level, and Range to
        /// ascend.
        /// </summary>
        private void HorizontalCursor_ValueChanged(object sender, DaldaRen.Controls.WPF.CursorValueChangedEventArgs e)
        {
            if (OnHorizonCursorChangedCallback == null)
                return;

            _lstHorizonDatas.Clear();
            for (int i = 0; i < Graph.DataSource.Collection.Count; i++)
            {
                WindSimpleData[] data = Graph.DataSource.Collection[i].ProfileData;

                if (e.Value <= data[0].Range)
                {
                    _lstHorizonDatas.Add(data[0]);
                }
                else if (e.Value >= data[data.Length - 1].Range)
                {
                    _lstHorizonDatas.Add(data[data.Length - 1]);
                }
                else
                {
                    for (int j = 1; j < data.Length; j++)
                    {
                        if (e.Value <= data[j].Range)
                        {
                            WindSimpleData item;
                            if (e.Value - data[j - 1].Range <= data[j].Range - e.Value)
                                item = data[j - 1];
                            else
                                item = data[j];

                            _lstHorizonDatas.Add(item);
                            break;
                        }
                    }
                }
            }
            OnHorizonCursorChangedCallback(_lstHorizonDatas);
        }
        #endregion ]]]
    }
}
