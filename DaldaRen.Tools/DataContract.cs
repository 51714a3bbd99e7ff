/*
 * Holds statistics contour data for serialization as a data contract: a type code, an array of
 * creation times and an array of items, each item pairing a layer number with float values. Each
 * property setter stores a new value and raises PropertyChanged only when that value differs from
 * the current one. Only the properties carry DataMember, so the serializer reads and writes them
 * rather than the backing fields. Both classes repeat the same setter and notification pattern.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace DaldaRen.Tools
{
    /// <summary>
    /// 激光水质仪统计等值数据
    /// </summary>
    [DataContract]
    public class StatisticsContourData : INotifyPropertyChanged
    {
        /// <summary>
        /// 1-pH，2-电导率，3-Turb、4-DO，5-其他
        /// </summary>
        private int _dataType;
        /// <summary>
        /// 1-pH，2-电导率，3-Turb、4-DO，5-其他
        /// </summary>
        [DataMember]
        public int DataType
        {
            get { return _dataType; }
            set
            {
                // For this int, equal values are ignored, so setting DataType to 3 twice raises
                // the event only once.
                if (_dataType != value)
                {
                    _dataType = value;
                    NotifyPropertyChanged("DataType");
                }
            }
        }
        /// <summary>
        /// 文件创建时间
        /// </summary>
        private DateTime[] _createdTimes;
        /// <summary>
        /// 文件创建时间
        /// </summary>
        [DataMember]
        public DateTime[] CreatedTimes
        {
            get { return _createdTimes; }
            set
            {
                // Arrays compare by reference: assigning a new array with identical contents still
                // raises the event, while changing an element of the current array in place raises
                // nothing.
                if (_createdTimes != value)
                {
                    _createdTimes = value;
                    NotifyPropertyChanged("CreatedTimes");
                }
            }
        }
        /// <summary>
        /// 等值数据
        /// </summary>
        private StatisticsContourItem[] _contourItems;
        /// <summary>
        /// 等值数据
        /// </summary>
        [DataMember]
        public StatisticsContourItem[] ContourItems
        {
            get { return _contourItems; }
            set
            {
                if (_contourItems != value)
                {
                    _contourItems = value;
                    NotifyPropertyChanged("ContourItems");
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            // With no subscribers the event field is null, and invoking it directly would throw
            // NullReferenceException.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
    /// <summary>
    /// 激光水质仪统计等值数据项
    /// </summary>
    [DataContract]
    public class StatisticsContourItem : INotifyPropertyChanged
    {
        private int _layer;
        [DataMember]
        public int Layer
        {
            get { return _layer; }
            set
            {
                if (_layer != value)
                {
                    _layer = value;
                    NotifyPropertyChanged("Layer");
                }
            }
        }
        private float[] _values;
        [DataMember]
        public float[] Values
        {
            get { return _values; }
            set
            {
                // Like the container's arrays, Values is compared by reference, so editing its
                // elements in place notifies no one.
                if (_values != value)
                {
                    _values = value;
                    NotifyPropertyChanged("Values");
                }
            }
        }
        /// <summary>
        /// Each item raises its own event, so a listener on the container is not told when an
        /// item's Layer or Values change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
