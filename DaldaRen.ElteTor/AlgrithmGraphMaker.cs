using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using System.Windows.Media;
using DaldaRen.Tools;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Builds the graphs of a LidarDataChartControl: one maker per algorithm shown, a heatmap for
    /// an algorithm whose datum is a profile and a line for one whose datum is a single value. It
    /// shows the selected ones and hands each datum to its maker with the chart's projection.
    /// </summary>
    public class AlgrithmGraphMaker
    {
        /// <summary>
        /// Algorithms whose datum is one value per acquisition; the others give a profile.
        /// </summary>
        public const Algrithm SingleValueAlgrithms = Algrithm.PBL | Algrithm.Bottomnb | Algrithm.AerosolOpdeth | Algrithm.Visibility | Algrithm.RMax;

        readonly LidarDataChartControl _dataChart;
        readonly Dictionary<Algrithm, AlgrithmGraphMakerImp> _makers = new Dictionary<Algrithm, AlgrithmGraphMakerImp>();
        Algrithm _shownAlgrithms;

        public AlgrithmGraphMaker(LidarDataChartControl dataChart)
        {
            _dataChart = dataChart;
        }

        /// <summary>
        /// Removes the shown graphs of the algorithms not in the flags, then shows those in them.
        /// </summary>
        public void MakeGraph(Algrithm algrithms)
        {
            foreach (var maker in _makers.Values.Where(m => (m.AlgrithmMethod & _shownAlgrithms & ~algrithms) != 0))
                maker.RemoveGraph(_dataChart);
            _shownAlgrithms = algrithms;
            foreach (Algrithm algrithm in Enum.GetValues(typeof(Algrithm)))
            {
                if (algrithm != Algrithm.None && (algrithm & algrithms) == algrithm)
                    GetMaker(algrithm).MakeGraph(_dataChart);
            }
        }

        AlgrithmGraphMakerImp GetMaker(Algrithm algrithm)
        {
            AlgrithmGraphMakerImp maker;
            if (!_makers.TryGetValue(algrithm, out maker))
            {
                if ((algrithm & SingleValueAlgrithms) != 0)
                    maker = new SingleLineBasedMaker(algrithm, Colors.Red, 1, "{0:F2}");
                else
                    maker = new HeatmapBasedMaker(algrithm, "{0:F3}");
                _makers.Add(algrithm, maker);
            }
            return maker;
        }

        public void ClearData()
        {
            foreach (var maker in _makers.Values)
                maker.ClearData();
        }

        /// <summary>
        /// Clears and suspends every graph so a batch is added without redrawing; pair with
        /// EndMakeGraph.
        /// </summary>
        public void BegeinMakeGraph()
        {
            foreach (var maker in _makers.Values)
            {
                maker.ClearData();
                maker.SuspendeUpdate();
            }
        }

        public void EndMakeGraph()
        {
            foreach (var maker in _makers.Values)
                maker.ResumeUpdate();
        }

        /// <summary>
        /// Data of an algorithm that was never shown is dropped.
        /// </summary>
        public void AddData(Algrithm algrithm, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt)
        {
            AlgrithmGraphMakerImp maker;
            if (_makers.TryGetValue(algrithm, out maker))
                maker.AddData(algrithm, data, pitch, heading, resolution, accquiredAt, _dataChart.Projection);
        }
    }
}
