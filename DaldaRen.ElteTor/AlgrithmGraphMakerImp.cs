using System;
using System.Data.Linq;
using DaldaRen.Tools;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Draws the data of one algorithm on a LidarDataChartControl: MakeGraph attaches its graph to
    /// the chart, RemoveGraph detaches it, and the data methods fill it.
    /// </summary>
    public abstract class AlgrithmGraphMakerImp
    {
        protected AlgrithmGraphMakerImp(Algrithm algrithm)
        {
            AlgrithmMethod = algrithm;
        }

        public Algrithm AlgrithmMethod { get; private set; }

        public abstract void MakeGraph(LidarDataChartControl dataChart);
        public abstract void RemoveGraph(LidarDataChartControl dataChart);
        public abstract void AddData(object data);
        public abstract void AddData(Algrithm algrithm, Binary data, double pitch, double heading, double resolution, DateTime accquiredAt, GraphProjection prj);
        public abstract void ClearData();
        public abstract void SuspendeUpdate();
        public abstract void ResumeUpdate();
    }
}
