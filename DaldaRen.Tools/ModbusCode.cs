using System;
using System.Linq;
using System.IO.Ports;
using System.ComponentModel;

namespace DaldaRen.Tools
{
    [Serializable]
    public class SerialPortConfiguration : INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Gets or sets the name of the port for COMx.  COMx range from 1 to 9
        /// </summary>
        public string PortName
        {
            get
            {
                return _portName;
            }
            set
            {
                if (_portName != value)
                {
                    _portName = value;
                    NotifyPropertyChanged("PortName");
                }
            }
        }

        /// <summary>
        /// Gets or sets the serial baud rate.
        /// </summary>
        /// <remarks>
        /// Common baud rater are 110, 300, 600, 1200, 2400, 4800, 9600, 14400, 
        /// 19200, 38400, 57600, 115200
        /// </remarks>
        public int BaudRate
        {
            get
            {
                return _baudRate;
            }
            set
            {
                if (_baudRate != value)
                {
                    _baudRate = value;
                    NotifyPropertyChanged("BaudRate");
                }
            }
        }

        /// <summary>
        /// Gets or sets the read timeout (in milliseconds).
        /// </summary>
        public int ReadTimeout
        {
            get
            {
                return _readTimeout;
            }
            set
            {
                if (_readTimeout != value)
                {
                    _readTimeout = value;
                    NotifyPropertyChanged("ReadTimeout");
                }
            }
        }

        /// <summary>
        /// Gets or sets the write timeout (in milliseconds).
        /// </summary>
        public int WriteTimeout
        {
            get
            {
                return _writeTimeout;
            }
            set
            {
                if (_writeTimeout != value)
                {
                    _writeTimeout = value;
                    NotifyPropertyChanged("WriteTimeout");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how many data bits  should use in communication port
        /// </summary>
        public int DataBits
        {
            get
            {
                return _dataBits;
            }
            set
            {
                if (_dataBits != value)
                {
                    _dataBits = value;
                    NotifyPropertyChanged("DataBits");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how many stop bits should use in communication port
        /// </summary>
        public StopBits StopBits
        {
            get
            {
                return _stopBits;
            }
            set
            {
                if (_stopBits != value)
                {
                    _stopBits = value;
                    NotifyPropertyChanged("StopBits");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how the parity bit should be handled
        /// </summary>
        public System.IO.Ports.Parity Parity
        {
            get
            {
                return _parity;
            }
            set
            {
                if (_parity != value)
                {
                    _parity = value;
                    NotifyPropertyChanged("Parity");
                }
            }
        }
        #endregion

        #region Data Members
        private string _portName = "COM1";
        private int _baudRate = 9600;
        private int _readTimeout = 2000;
        private int _writeTimeout = 1000;
        private int _dataBits = 8;
        private StopBits _stopBits = StopBits.One;
        private System.IO.Ports.Parity _parity = System.IO.Ports.Parity.None;
        #endregion

        #region Event
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion


    }

    [Serializable]
    public class ModBusBasicSetting
    {
        public ModBusBasicSetting()
        {
            ID = 1;
            SerialPortConfiguration = new SerialPortConfiguration();
        }
        /// <summary>
        /// 1~255
        /// </summary>
        public int ID { get; set; }
        public SerialPortConfiguration SerialPortConfiguration { get; set; }
    }
}
