// Stand-in for the maker's PMTracer.DataLoader, which fetches raw data from the lidar's host and
// computes the products from it. Neither the host nor the product algorithms are part of this
// repository: a load raises its begin and end events on a worker thread and delivers no data, and
// an export refuses with NotSupportedException.
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Threading;
using DaldaRen.Tools;

namespace PMTracer
{
    public class DateTimeRange
    {
        public DateTime Min { get; set; }
        public DateTime Max { get; set; }
    }

    public class NotifyCaculatedDataEventArgs : EventArgs
    {
        public Algrithm Algrithm { get; set; }
        public DateTime AccquiredAt { get; set; }
        public Binary Data { get; set; }
        public float Pitch { get; set; }
        public float Heading { get; set; }
        public float Resolution { get; set; }
    }

    public class DataLoader
    {
        public enum ExportFileType
        {
            TxtFile,
            CsvFile,
            CsvDailyFile,
            BinaryFile,
            WholeScanExcelFile
        }

        public event EventHandler DownloadingDataBegin;
        public event EventHandler DownloadingDataEnd;
        public event ProgressChangedEventHandler DownLoadingRawDataProgressChanged;
        public event EventHandler LoadingCaculatedDataBegin;
        public event EventHandler LoadingCaculatedDataEnd;
        public event EventHandler<NotifyCaculatedDataEventArgs> CaculatedDataLoaded;

        public AlgrithmParams AlgrithmParams { get; set; }

        /// <summary>True when the diagnostic products are offered too.</summary>
        public bool Dignostic { get; set; }

        /// <summary>Raises LoadingCaculatedDataBegin and LoadingCaculatedDataEnd on a worker thread.</summary>
        public void LoadCaculatedDataAsync(Algrithm algrithms, DateTimeRange range)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                LoadingCaculatedDataBegin?.Invoke(this, EventArgs.Empty);
                LoadingCaculatedDataEnd?.Invoke(this, EventArgs.Empty);
            });
        }

        public void ExportCaculatedData(Algrithm algrithms, DateTimeRange range, ExportFileType fileType, string path, Action<int> progress)
        {
            throw NoHost();
        }

        public void ExportSingleScanCaculatedDataInOneExcelFile(Scan scan, string path, string lidarName, Algrithm algrithms,
            float rangeLimitation, string comment, Action<int> progress)
        {
            throw NoHost();
        }

        public void ExportRawData(DateTimeRange range, Scan scan, string fileName, string comment, Action<int> progress)
        {
            throw NoHost();
        }

        static NotSupportedException NoHost()
        {
            return new NotSupportedException("The lidar host and its product algorithms are not part of this repository.");
        }
    }
}
