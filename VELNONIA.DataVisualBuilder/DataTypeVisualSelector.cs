/*
 * A WPF templated control that lists checkable data-type items and keeps them in step with one
 * integer bit mask, SelectedDataType. Once the template is applied, it finds the ItemsControl
 * named "selectorList" and rebuilds one VisualDataTypeItem per entry in DataTypes, each given
 * OnSelectedChanged as its callback. Checking or unchecking an item ORs its bits into the mask or
 * clears them from it, and checking an exclusive item unchecks the other exclusive items. Writing
 * the mask re-checks every item from it and raises SelectedDataTypeChanged. The _isUpdating flag
 * makes OnSelectedChanged return early while the control itself is setting items, and an optional
 * IDataTypeNameConvertor supplies the item names.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using VELNONIA.DataVisualBuilder;
using DaldaRen.Tools;

namespace VELNONIA.DataVisualBuilder
{
    /// <summary>
    /// Visual data type.
    /// </summary>
    public class VisualDataType
    {
        /// <summary>
        /// The default constructor leaves DataType at 0 and the option non-exclusive.
        /// </summary>
        public VisualDataType()
        {
            IsExclusive = false;
        }

        public VisualDataType(int dataType, bool isExclusive)
        {
            DataType = dataType;
            IsExclusive = isExclusive;
        }
        /// <summary>
        /// 数据类型
        /// </summary>
        public int DataType { get; set; }
        /// <summary>
        /// 是否为互斥选项
        /// </summary>
        public bool IsExclusive { get; set; }
    }

    /// <summary>
    /// SelectedDataTypeChangedEventArgs class.
    /// </summary>
    public class SelectedDataTypeChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Carries the whole mask after the change, not only the bit that was toggled.
        /// </summary>
        public int DataType { get; set; }
    }

    /// <summary>
    /// User control for algrithm selection.
    /// </summary>
    public class DataTypeVisualSelector : Control
    {
        /// <summary>
        /// Set while the control itself writes item states or the mask, so that OnSelectedChanged
        /// ignores the notifications those writes cause.
        /// </summary>
        bool _isUpdating = false;
        /// <summary>
        /// Stays false until OnApplyTemplate runs; both change handlers return early before then,
        /// because _selectorList has not been looked up yet.
        /// </summary>
        bool _templated = false;
        ItemsControl _selectorList;
        IDataTypeNameConvertor _nameConvertor;

        public static readonly DependencyProperty DataTypesProperty =
            DependencyProperty.Register("DataTypes", typeof(VisualDataType[]), typeof(DataTypeVisualSelector), new FrameworkPropertyMetadata(null, OnDataTypesPropertyChanged));

        /// <summary>
        /// The default of 0 means nothing is selected; WPF calls the change handler only when the
        /// effective value changes, so setting the same mask again raises no event.
        /// </summary>
        static readonly DependencyProperty SelectedDataTypeProperty =
            DependencyProperty.Register("SelectedDataType", typeof(int), typeof(DataTypeVisualSelector), new PropertyMetadata(0, OnSelectedDataTypePropertyChanged));

        static DataTypeVisualSelector()
        {
            // Makes the control take its default style, and so the template holding
            // "selectorList", from the style keyed by its own type.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DataTypeVisualSelector), new FrameworkPropertyMetadata(typeof(DataTypeVisualSelector)));
        }

        public event EventHandler<SelectedDataTypeChangedEventArgs> SelectedDataTypeChanged;

        public IDataTypeNameConvertor NameConvertor
        {
            get { return _nameConvertor; }
            // The names are refreshed only when a different converter reference is set.
            set
            {
                if (_nameConvertor != value)
                {
                    _nameConvertor = value;
                    UpdateDataTypeNames();
                }
            }
        }

        private void SuspendChange()
        {
            _isUpdating = true;
        }

        private void ResumeChange()
        {
            _isUpdating = false;
        }

        public VisualDataType[] DataTypes
        {
            get { return (VisualDataType[])GetValue(DataTypesProperty); }
            set { SetValue(DataTypesProperty, value); }
        }

        static void OnDataTypesPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((DataTypeVisualSelector)sender).OnDataTypesChanged();
        }

        /// <summary>
        /// Rebuilds the item list from DataTypes. A nonzero mask is applied to the new items again;
        /// otherwise the first item is checked so that something is selected. For example, with
        /// DataTypes 1, 2 and 4 and a mask of 0, only item 1 is checked.
        /// </summary>
        void OnDataTypesChanged()
        {
            if (!_templated) return;

            // The list is cleared even when DataTypes is null, so setting null empties it.
            _selectorList.Items.Clear();

            if (DataTypes != null)
            {
                foreach (var item in DataTypes)
                {
                    _selectorList.Items.Add(new VisualDataTypeItem(item.DataType, item.IsExclusive, OnSelectedChanged));
                }

                UpdateDataTypeNames();

                if (_selectorList.Items.Count != 0)
                {
                    if (SelectedDataType != 0)
                        OnSelectedDataTypeChanged();
                    else
                        ((VisualDataTypeItem)_selectorList.Items[0]).IsSelected = true;
                }
            }
        }

        public int SelectedDataType
        {
            get { return (int)GetValue(SelectedDataTypeProperty); }
            set { SetValue(SelectedDataTypeProperty, value); }
        }

        static void OnSelectedDataTypePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ((DataTypeVisualSelector)sender).OnSelectedDataTypeChanged();
        }

        void OnSelectedDataTypeChanged()
        {
            if (!_templated) return;

            SuspendChange();

            // Each item is checked exactly when its bits are in SelectedDataType, so an item whose
            // bit was removed is cleared.
            foreach (VisualDataTypeItem item in _selectorList.Items)
            {
                // An item that holds several bits is checked if any of them are in the mask: item
                // 6 against mask 2 gives 6 & 2 = 2, so it is checked.
                item.IsSelected = (item.DataType & SelectedDataType) != 0;
            }

            ResumeChange();

            // The event is raised after ResumeChange, so a handler that sets SelectedDataType
            // again is processed normally.
            if (SelectedDataTypeChanged != null)
                SelectedDataTypeChanged(this, new SelectedDataTypeChangedEventArgs
                {
                    DataType = SelectedDataType
                });
        }

        /// <summary>
        /// Apply visual template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The template must hold an ItemsControl named "selectorList"; the later steps work on
            // it.
            _selectorList = Template.FindName("selectorList", this) as ItemsControl;

            _templated = true;
            // The mask is applied first to the fresh, still empty list, which in effect just
            // raises SelectedDataTypeChanged for the current mask. The rebuild that follows
            // applies a nonzero mask to the new items.
            OnSelectedDataTypeChanged();
            OnDataTypesChanged();
        }

        void UpdateDataTypeNames()
        {
            // Without a converter or a list, the names are left unchanged.
            if (_nameConvertor == null || _selectorList == null || _selectorList.Items == null) return;

            foreach (VisualDataTypeItem item in _selectorList.Items)
                item.DisplayName = _nameConvertor.GetNameFromDataType(item.DataType);
        }

        /// <summary>
        /// Works out the new mask from the current one and the item that changed. For example, with
        /// exclusive items 1 and 2, non-exclusive item 4 and mask 5, checking item 2 clears bit 1,
        /// unchecks item 1 and gives a mask of 6, while item 4 is left alone.
        /// </summary>
        void OnSelectedChanged(object sender, EventArgs args)
        {
            if (_isUpdating) return;

            // Suspending before other exclusive items are unchecked makes the notifications they
            // raise return early at the _isUpdating check.
            SuspendChange();

            int dataType = SelectedDataType;

            VisualDataTypeItem changedItem = sender as VisualDataTypeItem;
            if (changedItem.IsExclusive)
            {
                if (changedItem.IsSelected)
                {
                    foreach (VisualDataTypeItem item in _selectorList.Items)
                    {
                        if (item.IsExclusive)
                        {
                            if (changedItem == item)
                            {
                                dataType |= changedItem.DataType;
                            }
                            else
                            {
                                dataType &= ~item.DataType;
                                item.IsSelected = false;
                            }
                        }
                    }
                }
                else
                    dataType &= ~changedItem.DataType;
            }
            else
            {
                if (changedItem.IsSelected)
                {
                    dataType |= changedItem.DataType;
                }
                else
                    dataType &= ~changedItem.DataType;
            }

            // If the value differs, this runs OnSelectedDataTypeChanged, which re-syncs every
            // item, clears _isUpdating itself and raises the event; if it is equal, nothing more
            // happens.
            SelectedDataType = dataType;

            ResumeChange();
        }
    }
}
