/*
 * Abstract base for items with Enable and Disable actions and a replaceable LUCItemStatu. Both
 * edits to the current status and a swapped status object raise ItemStatuChanged.
 */
using System;
using System.ComponentModel;

namespace DaldaRen.Tools
{
    public abstract class LUCItem:INotifyPropertyChanged
    {
        public LUCItem()
        {
            _statu = new LUCItemStatu();
            _statu.PropertyChanged += new PropertyChangedEventHandler(_statu_PropertyChanged);
        }

        LUCItemStatu _statu = null;
        public LUCItemStatu Statu
        {
            get { return _statu; }
            set
            {
                // An object equal in Statu and Error is ignored, and the old one stays subscribed;
                // otherwise the handler moves to the new object, so edits to a discarded status
                // raise nothing.
                if (_statu.Statu != value.Statu || _statu.Error.CompareTo(value.Error) != 0)
                {
                    if (_statu != null)
                        _statu.PropertyChanged -= _statu_PropertyChanged;
                    _statu = value;
                    if (_statu != null)
                       _statu.PropertyChanged+=new PropertyChangedEventHandler(_statu_PropertyChanged);
                    NotifyPropertyChanged("Statu");
                    NotifyStatuChanged();
                }
            }
        }

        void _statu_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // In-place edits raise only ItemStatuChanged, while replacement also raises
            // PropertyChanged("Statu").
            NotifyStatuChanged();
        }

        public event EventHandler ItemStatuChanged;
        private void NotifyStatuChanged()
        {
            if (ItemStatuChanged != null)
                ItemStatuChanged(this, new EventArgs());
        }


        public abstract void Enable();

        public abstract void Disable();


        public event PropertyChangedEventHandler PropertyChanged;
        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
