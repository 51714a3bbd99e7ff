/*
 * Keeps one combined flags value of chosen algorithms in step with one item per available
 * algorithm. Items are rebuilt from AvaliableAlgrithms when the template is applied or the array
 * changes. A change to an item's IsSelected runs Item_PropertyChanged, which computes new flags
 * and sets SelectedAlgrithms. That property's callback pushes the flags back to every item and
 * raises SelectedAlgrithmsChanged, with _isUpdating stopping those pushed-back item changes from
 * re-entering Item_PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using DaldaRen.Tools;

namespace DaldaRen.ElteTor
{
    /// <summary>
    /// Offers the available algorithms by name, one check box each. An algorithm that gives a
    /// profile is exclusive: the chart has one heatmap, so checking one unchecks the others.
    /// </summary>
    [TemplatePart(Name = "selectorList", Type = typeof(ItemsControl))]
    public class AlgrithmSelector : Control
    {
        /// <summary>
        /// Changing this array rebuilds the items through OnAvaliableAlgrithmsChanged; a null array
        /// yields an empty list.
        /// </summary>
        public static readonly DependencyProperty AvaliableAlgrithmsProperty = DependencyProperty.Register("AvaliableAlgrithms", typeof(Algrithm[]), typeof(AlgrithmSelector),
            new FrameworkPropertyMetadata(null, OnAvaliableAlgrithmsPropertyChanged));

        /// <summary>
        /// Holds the selection as one flags value, so several algorithms can be chosen together;
        /// Algrithm.None means nothing is chosen, and bindings to it are two-way by default.
        /// </summary>
        public static readonly DependencyProperty SelectedAlgrithmsProperty = DependencyProperty.Register("SelectedAlgrithms", typeof(Algrithm), typeof(AlgrithmSelector),
            new FrameworkPropertyMetadata(Algrithm.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedAlgrithmsPropertyChanged));

        ItemsControl _selectorList;
        /// <summary>
        /// True while OnSelectedAlgrithmsChanged writes item states, so those writes are not taken
        /// back as user edits.
        /// </summary>
        bool _isUpdating;

        static AlgrithmSelector()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AlgrithmSelector), new FrameworkPropertyMetadata(typeof(AlgrithmSelector)));
        }

        public event EventHandler SelectedAlgrithmsChanged;

        public Algrithm[] AvaliableAlgrithms
        {
            get { return (Algrithm[])GetValue(AvaliableAlgrithmsProperty); }
            set { SetValue(AvaliableAlgrithmsProperty, value); }
        }

        public Algrithm SelectedAlgrithms
        {
            get { return (Algrithm)GetValue(SelectedAlgrithmsProperty); }
            set { SetValue(SelectedAlgrithmsProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Items can only be built once the template's list exists, so rebuilding here covers
            // an array that was set before the template was applied.
            _selectorList = Template.FindName("selectorList", this) as ItemsControl;
            OnAvaliableAlgrithmsChanged();
        }

        static void OnAvaliableAlgrithmsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((AlgrithmSelector)sender).OnAvaliableAlgrithmsChanged();
        }

        void OnAvaliableAlgrithmsChanged()
        {
            if (_selectorList == null)
                return;
            _selectorList.Items.Clear();
            foreach (Algrithm algrithm in AvaliableAlgrithms ?? new Algrithm[0])
            {
                // An item starts checked when any of its flag bits is set in the current
                // selection.
                var item = new AlgrithmSelectorItem(algrithm, (SelectedAlgrithms & algrithm) != 0);
                item.PropertyChanged += Item_PropertyChanged;
                _selectorList.Items.Add(item);
            }
        }

        static void OnSelectedAlgrithmsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((AlgrithmSelector)sender).OnSelectedAlgrithmsChanged();
        }

        void OnSelectedAlgrithmsChanged()
        {
            if (_selectorList != null)
            {
                // Each item setter raises PropertyChanged; without this flag Item_PropertyChanged
                // would recompute and reset SelectedAlgrithms in the middle of the sync.
                _isUpdating = true;
                foreach (AlgrithmSelectorItem item in _selectorList.Items)
                    item.IsSelected = (SelectedAlgrithms & item.Algrithm) != 0;
                _isUpdating = false;
            }
            // Raised on every change of the property, even before a template exists and no items
            // have been built.
            if (SelectedAlgrithmsChanged != null)
                SelectedAlgrithmsChanged(this, EventArgs.Empty);
        }

        void Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (_isUpdating)
                return;
            var changed = (AlgrithmSelectorItem)sender;
            // Starts from the selection without the changed item's bits, so unchecking simply
            // drops them. Example: with A|B selected and B exclusive, checking exclusive C clears
            // the bits of every exclusive item, leaving A, then adds C, giving A|C.
            Algrithm selected = SelectedAlgrithms & ~changed.Algrithm;
            if (changed.IsSelected)
            {
                if (changed.IsExclusive)
                {
                    foreach (AlgrithmSelectorItem item in _selectorList.Items)
                    {
                        if (item.IsExclusive)
                            selected &= ~item.Algrithm;
                    }
                }
                selected |= changed.Algrithm;
            }
            // Setting the property runs OnSelectedAlgrithmsChanged, which re-syncs every item and
            // so unchecks any exclusive item displaced above.
            SelectedAlgrithms = selected;
        }
    }

    /// <summary>One algorithm offered by AlgrithmSelector.</summary>
    public class AlgrithmSelectorItem : INotifyPropertyChanged
    {
        bool _isSelected;

        public AlgrithmSelectorItem(Algrithm algrithm, bool isSelected)
        {
            Algrithm = algrithm;
            _isSelected = isSelected;
        }

        public Algrithm Algrithm { get; private set; }

        public string DisplayName { get { return AlgrithmNameConverter.GetAlgrithmStringName(Algrithm); } }

        /// <summary>
        /// An algorithm counts as exclusive when none of its bits belong to the single-value
        /// algorithms.
        /// </summary>
        public bool IsExclusive { get { return (Algrithm & AlgrithmGraphMaker.SingleValueAlgrithms) == 0; } }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Raising only on a real change keeps the sync loop's assignments of an unchanged
                // state from firing events.
                if (_isSelected != value)
                {
                    _isSelected = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("IsSelected"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
