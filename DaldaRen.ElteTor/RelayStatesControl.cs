/*
 * Shows each bit of an integer as the on/off state of a list of relay items. The Nth item in
 * RelayItems gets bit N-1 of RelayStates, written into its Value property. Items are declared as
 * XAML content, because RelayItems is the content property. A change to the collection refreshes
 * every item at once. A change to RelayStates only does so once OnApplyTemplate has run, and that
 * call also does the first full refresh.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DaldaRen.ElteTor
{
    [ContentProperty("RelayItems")]
    public class RelayStatesControl : Control
    {
        /// <summary>
        /// Changes to RelayStates are ignored until this is true. Collection changes do not check
        /// it.
        /// </summary>
        private bool _templateApplied = false;

        static RelayStatesControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RelayStatesControl), new FrameworkPropertyMetadata(typeof(RelayStatesControl)));
        }

        public RelayStatesControl()
        {
            // The collection is made once per instance and never replaced, so the
            // CollectionChanged handler set up here covers every later add or remove.
            _relayItems = new ObservableCollection<RelayStatesItem>();
            _relayItems.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(_relayItems_CollectionChanged);
        }

        public int RelayStates
        {
            get { return (int)GetValue(RelayStatesProperty); }
            set { SetValue(RelayStatesProperty, value); }
        }
        public static readonly DependencyProperty RelayStatesProperty =
            DependencyProperty.Register("RelayStates", typeof(int), typeof(RelayStatesControl), new FrameworkPropertyMetadata(0, OnRelayStatesPropertyChanged));

        private static void OnRelayStatesPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            (sender as RelayStatesControl).OnRelayStatesChanged();
        }

        private void OnRelayStatesChanged()
        {
            if (_templateApplied)
            {
                UpdateRelayItemState();
            }
        }

        private readonly ObservableCollection<RelayStatesItem> _relayItems;
        public ObservableCollection<RelayStatesItem> RelayItems
        {
            get
            {
                return _relayItems;
            }
        }

        private void _relayItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateRelayItemState();
        }

        /// <summary>
        /// Gives bits to items in list order. Example: RelayStates = 5 (binary 101) makes items 1
        /// and 3 true and item 2 false. After the 32nd item the shifted mask overflows to 0, so any
        /// further items are always false.
        /// </summary>
        private void UpdateRelayItemState()
        {
            int index = 1;
            foreach (RelayStatesItem item in RelayItems)
            {
                item.Value = (RelayStates & index) != 0;
                index <<= 1;
            }
        }

        public override void OnApplyTemplate()
        {
            // Refreshes before setting the flag, so items show the current bits even though
            // earlier RelayStates changes were skipped.
            UpdateRelayItemState();
            _templateApplied = true;
        }
    }
}
