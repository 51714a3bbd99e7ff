/*
 * Data-contract status record pairing an ItemStatu with an XError, starting as NotInstalled and
 * OK, that raises PropertyChanged with the property name whenever either value actually changes.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DaldaRen.Tools
{
    [DataContract]
    public class LUCItemStatu:INotifyPropertyChanged
    {
        private ItemStatu _statu = ItemStatu.NotInstalled;
        private XError _error = XError.OK;

        [DataMember]
        public ItemStatu Statu
        {
            get { return _statu; }
            set
            {
                // Assigning the current value raises nothing, so listeners such as LUCItem only
                // see real transitions.
                if (_statu != value)
                {
                    _statu = value;
                    NotifyPropertyChanged("Statu");
                }
            }
        }

        [DataMember]
        public XError Error
        {
            get { return _error; }
            set
            {
                if (_error != value)
                {
                    _error = value;
                    NotifyPropertyChanged("Error");
                }
            }
        }

        /// <summary>
        /// Goes through the setters, but no handler can be attached yet, so construction raises no
        /// events.
        /// </summary>
        public LUCItemStatu(ItemStatu initStatu, XError error = XError.OK)
        {
            Statu = initStatu;
            Error = error;
        }

        public LUCItemStatu()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(String name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
