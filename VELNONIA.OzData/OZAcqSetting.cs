/*
 * Holds the radar's acquisition settings (detect mode, resolution, acquisition time and total
 * acquisition time) as bindable properties. Each setter raises PropertyChanged with the property's
 * name only when the new value differs, so assigning the current value again notifies no one.
 */
using System.ComponentModel;


namespace VELNONIA.OzData
{
    /// <summary>
    /// 雷达的采集设置
    /// </summary>
    public class OZAcqSetting : INotifyPropertyChanged 
    {
        /// <summary>
        /// Starting values a new instance reports before any setter runs: resolution 15, both times
        /// 60, FixedSustained mode.
        /// </summary>
        float _resolution = 15.0f;
        int _acqTime = 60;
        int _totalAcqTime = 60;
        OzDetectMode _detectMode = OzDetectMode.FixedSustained;

        public OzDetectMode DetectMode
        {
            get { return _detectMode; }
            set
            {
                if (_detectMode != value)
                {
                    _detectMode = value;
                    NotifyPropertyChanged("DetectMode");
                }
            }
        }

        public float Resolution
        {
            get { return _resolution; }
            set
            {
                if (_resolution != value)
                {
                    _resolution = value;
                    NotifyPropertyChanged("Resolution");
                }
            }
        }

        public int TotalAcqTime
        {
            get { return _totalAcqTime; }
            set
            {
                if (_totalAcqTime != value)
                {
                    _totalAcqTime = value;
                    NotifyPropertyChanged("TotalAcqTime");
                }
            }

        }

        public int AcqTime
        {
            get { return _acqTime; }
            set
            {
                if (_acqTime != value)
                {
                    _acqTime = value;
                    NotifyPropertyChanged("AcqTime");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Does nothing when no handler is attached; the name passed must match the property name
        /// exactly for bindings to refresh.
        /// </summary>
        void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
