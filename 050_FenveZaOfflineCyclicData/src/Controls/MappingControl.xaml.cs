/*
 * Shows the mappings of a cyclic link in a templated WPF data grid, taking them from the
 * Subscriber link when one is set and otherwise from the Publisher. Whenever Publisher, Subscriber
 * or Mappings change, OnMappingsChanged copies the link's mapping collection into Mappings, raises
 * change notifications for the derived properties such as AvailableSlots and MappingMode, and
 * scrolls the grid to the top. OnApplyTemplate attaches keyboard, selection, editing and
 * dispatcher exception handlers to the grid that GetGrid finds in the template, which is the CAN
 * or the parameter grid depending on the link's mapping mode. SelectedMappingIndex and the grid's
 * SelectedIndex are kept in step in both directions, and the _updatingSelection flag stops a
 * change from bouncing from grid to property and back to grid.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.UICommon.WPFCustomControls.Extensions;
using FenveZa.ElreVia.Common.ViewModel;
using FenveZa.MachineControlStudio.Common.WPF;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.OfflineCyclicData.Tabs.Sections;
using FenveZa.OfflineCyclicData.Devices;
using System.Windows.Threading;

namespace FenveZa.OfflineCyclicData.Controls
{
    public class MappingControl : Control, INotifyPropertyChanged
    {
        #region Private Fields

        /// <summary>
        /// True while a grid event is pushing its index into SelectedMappingIndex or the current
        /// cell into SelectedIndex. While it is set, ChangeSelectedMappingIndex returns at once, so
        /// that change is not written back to the grid.
        /// </summary>
        private bool _updatingSelection;
        /// <summary>
        /// Created on the first read of NullMappingCommand and reused after that.
        /// </summary>
        private DelegateCommand _nullMappingsCommand;

        #endregion

        #region Class Members

        /// <summary>
        /// Pairs a slot number with its display name for the list built by AvailableSlots. Equality
        /// compares Number only, so two entries with the same number and different names count as
        /// equal.
        /// </summary>
        public class SlotViewModel : ViewModelBase, IEquatable<SlotViewModel>
        {
            #region Properties

            public int Number { get; private set; }
            public string Name { get; private set; }

            #endregion

            #region Constructor

            public SlotViewModel(int number, string name)
            {
                Number = number;
                Name = name;
            }

            #endregion

            #region IEquatable

            public bool Equals(SlotViewModel other)
            {
                return other.Number == this.Number;
            }

            #endregion
        }


        #endregion

        #region Constans

        /// <summary>
        /// Compared with the control's Name in GetGrid to decide whether the control shows the
        /// publishing link or the subscribing link of a SubscribingDevice.
        /// </summary>
        private const string PublisherMappingCtrlName = "PublisherMappingsControl";

        private const string SubscriberMappingCtrlName = "SubscriberMappingControl";

        #endregion

        #region Static Members

        public static readonly DependencyProperty MaxMappingCharProperty =
            DependencyProperty.Register(nameof(MaxMappingChar), typeof(int), typeof(MappingControl), new PropertyMetadata(32));

        /// <summary>
        /// A change runs OnSelectedMappingIndexChanged, which moves the grid selection to the new
        /// index and scrolls to it.
        /// </summary>
        public static readonly DependencyProperty SelectedMappingIndexProperty =
            DependencyProperty.Register(nameof(SelectedMappingIndex), typeof(int), 
                typeof(MappingControl), new PropertyMetadata(0, 
                (d,e) => OnSelectedMappingIndexChanged(d,e)));

        /// <summary>
        /// Publisher, Subscriber and Mappings share the OnMappingsChanged callback, so setting any
        /// one of them derives Mappings from the links again.
        /// </summary>
        public static readonly DependencyProperty PublisherProperty =
            DependencyProperty.Register(nameof(Publisher), typeof(CyclicLinkViewModel),
                typeof(MappingControl), new PropertyMetadata(null, 
                (d, e) => OnMappingsChanged(d,e)));

        public static readonly DependencyProperty SubscriberProperty =
            DependencyProperty.Register(nameof(Subscriber), typeof(CyclicLinkViewModel),
                typeof(MappingControl), new PropertyMetadata(null,
                (d,e) => OnMappingsChanged(d,e)));

        /// <summary>
        /// Registered under the name Mappings. A value set from outside is replaced by the link's
        /// own collection whenever Publisher is set and the link check in OnMappingsChanged passes.
        /// </summary>
        public static readonly DependencyProperty MappingCollectionViewModelProperty =
            DependencyProperty.Register(nameof(Mappings), typeof(MappingCollectionViewModel), 
                typeof(MappingControl), new PropertyMetadata(null,
                (d,e) => OnMappingsChanged(d,e)));

        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register(nameof(ReadOnly), typeof(bool),
                typeof(MappingControl), new PropertyMetadata(false));

        #endregion

        #region Public Members

        /// <summary>
        /// The equality check only guards this wrapper; bindings and styles call SetValue directly
        /// and do not pass through it.
        /// </summary>
        public int SelectedMappingIndex
        {
            get { return (int)GetValue(SelectedMappingIndexProperty); }
            set
            {
                if (SelectedMappingIndex == value) return;
                SetValue(SelectedMappingIndexProperty, value);
            }
        }

        public int MaxMappingChar
        {
            get
            {
                return (int)GetValue(MaxMappingCharProperty);
            }
            set
            {
                SetValue(MaxMappingCharProperty, value);
            }
        }

        public CyclicLinkViewModel Publisher
        {
            get { return (CyclicLinkViewModel)GetValue(PublisherProperty); }
            set
            {
                SetValue(PublisherProperty, value);
            }
        }

        public CyclicLinkViewModel Subscriber
        {
            get { return (CyclicLinkViewModel)GetValue(SubscriberProperty); }
            set
            {
                SetValue(SubscriberProperty, value);
            }
        }

        public MappingCollectionViewModel Mappings
        {
            get { return (MappingCollectionViewModel)GetValue(MappingCollectionViewModelProperty); }
            set
            {
                SetValue(MappingCollectionViewModelProperty, value);
            }
        }

        public bool ReadOnly
        {
            get { return (bool)GetValue(ReadOnlyProperty); }
            set
            {
                SetValue(ReadOnlyProperty, value);
            }
        }

        public ICommand NullMappingCommand
        {
            get
            {
                return _nullMappingsCommand ?? (_nullMappingsCommand = new DelegateCommand(OnExecuteNullMappingCommand));
            }
        }

        /// <summary>
        /// Three-state summary of the selected mappings. It is true when all of them are null
        /// mappings, false when none are, and null when they are mixed or Mappings is null. For
        /// example, three selected mappings with one null mapping give null. With nothing selected,
        /// All holds on the empty list, so the result is true.
        /// </summary>
        public bool? IsNullMappings
        {
            get
            {
                if (Mappings != null)
                {
                    var selectedMappings = Mappings.Where(m => m.IsSelected).ToList();

                    if (selectedMappings.All(m => m.IsNullMapping))
                        return true;

                    if (selectedMappings.All(m => !m.IsNullMapping))
                        return false;
                }
                
                return null;
            }
            // A null value, the indeterminate state of a three-state check box, changes no mapping
            // but still raises the notification, so the view reads the mixed state again.
            set
            {
                foreach (var mapping in Mappings.Where(m => m.IsSelected))
                {
                    if (value.HasValue)
                    {
                        mapping.IsNullMapping = value.Value;
                    }
                }

                RaisePropertyChanged(nameof(IsNullMappings));
            }
        }

        private object _selectedMapping;
        /// <summary>
        /// Setting it only stores the object. It also notifies IsNullMappings, because that summary
        /// depends on which mappings are selected.
        /// </summary>
        public object SelectedMapping
        {
            get
            {
                return _selectedMapping;
            }
            set
            {
                _selectedMapping = value;
                RaisePropertyChanged(nameof(IsNullMappings));
                RaisePropertyChanged(nameof(SelectedMapping));
            }
        }

        private void OnExecuteNullMappingCommand(object obj)
        {
        }

        /// <summary>
        /// Returns null when there is no link. A sync link gets only Drive (0) and Self (255). Any
        /// other link gets its numbered slots, plus optional Onboard MCi and Ethernet entries,
        /// placed between those two. For example, with GetDriveSlotsAndFFE returning (3, true) and
        /// no FFMCi, the list is Drive, Slot 1, Slot 2, Slot 3, Ethernet (4), Self.
        /// </summary>
        public IEnumerable<SlotViewModel> AvailableSlots
        {
            get
            {
                if(CurrentLink == null)
                {
                    return null;
                }

                var result = new List<SlotViewModel>()
                {
                    new SlotViewModel(0, "Drive"),
                    new SlotViewModel(255, "Self"),
                };

                if (CurrentLink.IsSync)
                    return result;

                var list = new List<SlotViewModel>();
                var driveSlotsAndFfe = GetDriveSlotsAndFFE();
                // Slots are numbered from 1 up to the slot count, so a count of 0 adds no numbered
                // slots.
                for (int i = 1; i <= driveSlotsAndFfe.Item1; i++)
                {
                    list.Add(new SlotViewModel(i, $"Slot {i}"));
                }
                var foundMci = HasFFMCiWithSlot;
                if (foundMci.Item1)
                {
                    list.Add(new SlotViewModel(driveSlotsAndFfe.Item1 + 1, $"Onboard MCi"));
                }

                if (driveSlotsAndFfe.Item2)
                {
                    list.Add(new SlotViewModel(driveSlotsAndFfe.Item1 + 1, "Ethernet"));
                }

                // Inserting at index 1 puts the list after Drive and before Self.
                result.InsertRange(1, list);

                return result;
            }
        }

        /// <summary>
        /// False when there is no current link or no ILinkDevice above the link's meta object.
        /// Otherwise the value is that device's capability flag.
        /// </summary>
        public bool IsBlockMappingSupported
        {
            get
            {
                if (CurrentLink != null)
                {
                    var device = ViewModelObjectHelper.GetReadOnlyParent<ILinkDevice>(CurrentLink.MetaObject);
                    if (device != null)
                    {
                        return device.DeviceCapabilities.SupportBlockParameterMappings;
                    }
                }
                return false;
            }
        }

        public bool IsSubscriber
        {
            get { return Subscriber != null; }
        }

        /// <summary>
        /// Follows the subscriber when one is set, otherwise the publisher, and is false when
        /// neither is set.
        /// </summary>
        public bool IsEasyMode
        {
            get
            {
                if (IsSubscriber)
                {
                    return Subscriber.IsEasyMode;
                }

                return Publisher != null && Publisher.IsEasyMode;
            }
        }

        /// <summary>
        /// Subscriber takes precedence over Publisher, the same choice OnMappingsChanged makes for
        /// Mappings.
        /// </summary>
        public CyclicLinkViewModel CurrentLink
        {
            get
            {
                return Subscriber != null ? Subscriber : Publisher;
            }
        }

        /// <summary>
        /// Reads as Parameter when there is no link. A set without a link is ignored and raises no
        /// notification. GetGrid uses this same mode of the link to pick which grid is live.
        /// </summary>
        public MappingMode MappingMode
        {
            get
            {
                if (CurrentLink != null)
                {
                    return CurrentLink.MappingMode;
                }

                return MappingMode.Parameter;
            }
            set
            {
                if (CurrentLink != null)
                {
                    CurrentLink.MappingMode = value;
                    RaisePropertyChanged(nameof(MappingMode));
                }
            }
        }

        /// <summary>
        /// Walks up from the current link's meta object to its ILinkDevice and then to the
        /// enclosing IDeviceObject. It looks further up for a drive only when that device is not
        /// itself an FFMCi. If the drive found is a drive with FFMCi, the result is (true, slot
        /// count + 1); a drive with 3 slots gives (true, 4). Every other case gives (false, 0).
        /// </summary>
        public Tuple<bool, int> HasFFMCiWithSlot
        {
            get
            {
                var currentLink = CurrentLink;
                ILinkDevice linkDevice = currentLink == null ? null : ViewModelObjectHelper.GetReadOnlyParent<ILinkDevice>(currentLink.MetaObject);
                IDeviceObject deviceObject = linkDevice == null ? null : FrameworkObjectHelper.GetParentToRead<IDeviceObject>((IObject)linkDevice);

                if (deviceObject != null && !DeviceTypeHelper.IsFFMCi(deviceObject))
                {
                    // Now find the drive device if there is a one
                    IDeviceObject driveDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(((IObject)deviceObject).MetaObject.ObjectGuid);
                    if (driveDevice != null && DeviceHelper.IsDriveWithFFMCi(driveDevice))
                    {
                        return new Tuple<bool, int>(true, DeviceHelper.DriveSlotCount(driveDevice) + 1);
                    }
                }

                return new Tuple<bool, int>(false, 0);
            }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Points the default style key at this type so the theme template applies. DataGridColumn
        /// is made an owner of DataContext, and DataContext is made inheritable on DataGrid with a
        /// callback. Columns are not in the visual tree, so this lets them receive the grid's
        /// DataContext. The override affects every DataGrid in the application, not only the one in
        /// this template.
        /// </summary>
        static MappingControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MappingControl), new FrameworkPropertyMetadata(typeof(MappingControl)));
            FrameworkElement.DataContextProperty.AddOwner(typeof(DataGridColumn));
            FrameworkElement.DataContextProperty.OverrideMetadata(typeof(DataGrid), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, new PropertyChangedCallback(OnDataContextChanged)));
        }

        /// <summary>
        /// Copies the grid's new DataContext onto each of its current columns so column bindings
        /// can use it. A column added later gets it only when the DataContext changes again.
        /// </summary>
        private static void OnDataContextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var grid = d as DataGrid;
            if (grid != null)
            {
                foreach (DataGridColumn c in grid.Columns)
                {
                    c.SetValue(FrameworkElement.DataContextProperty, e.NewValue);
                }
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Return always starts editing, and so does a digit key on a template column. Either way
        /// the selected cell is focused and the key is marked handled, but only when a cell is
        /// selected and the grid is editable.
        /// </summary>
        void OnDataGridPreviewKeyDown(object sender, KeyEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid != null)
            {
                // Get the selected cell
                DataGridCell cell = grid.GetSelectedCell();

                if (cell != null && !grid.IsReadOnly)
                {
                    if (e.Key == Key.Return ||
                        (cell.Column is DataGridTemplateColumn && ((e.Key >= Key.D0 && e.Key <= Key.D9) || (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))))
                    {
                        cell.Focus();
                        grid.BeginEdit();

                        e.Handled = true;
                    }
                }

                // Handle tab so that the same cell (sometimes) cell differs is not navigated to
                // e.g tab from 2nd cell will usually jump to the second cell in the next row.
                // This extension method makes navigation colums and then rows - choosing the correct cell
                // to navigate to - but requires a form of ListBoxItem in order to set focus.
                if (e.Key == Key.Tab)
                {
                    if (cell == null && grid.CurrentCell.Column != null)
                    {
                        // With no selected cell, fall back to the cell in the selected row and
                        // current column, when there is one.
                        cell = grid.GetCell(grid.SelectedIndex, grid.CurrentCell.Column.DisplayIndex);
                    }
                    if (cell != null)
                    {
                        if (cell.IsEditing)
                        {
                            grid.CommitEdit();
                        }

                        DataGridCell nextCell = null;

                        // Picks the first column, in Columns order, whose DisplayIndex is greater
                        // and that is visible. If there is none, 0 means wrapping to the first
                        // column of the next row. For example, with display indexes 0, 1 and 2,
                        // column 2 hidden and the current cell in column 1, the result is 0.
                        int nextColIndex = grid.Columns.FirstOrDefault(c => c.DisplayIndex > cell.Column.DisplayIndex && c.Visibility == Visibility.Visible)?.DisplayIndex ?? 0;

                        if (nextColIndex > cell.Column.DisplayIndex)
                        {
                            nextCell = grid.GetCell(grid.SelectedIndex, nextColIndex);
                        }
                        else
                        {
                            // GetNextRowIndex skips rows whose mapping type is Empty and wraps to
                            // the top. If it finds no row, the current row is used again.
                            nextCell = grid.GetCell(GetNextRowIndex(grid, grid.SelectedIndex), 0);
                        }

                        if (nextCell != null && !nextCell.IsFocused)
                        {
                            nextCell.Focus();
                        }
                    }
                    // Tab is marked handled even when no cell could be found, so the DataGrid's
                    // own Tab navigation never runs.
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Only an editable grid pushes its index into SelectedMappingIndex, so a read-only grid
        /// never updates the property. The flag stops ChangeSelectedMappingIndex from writing the
        /// same index straight back to the grid.
        /// </summary>
        void OnDataGridSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var grid = sender as DataGrid;
            if (grid != null && !grid.IsReadOnly)
            {
                _updatingSelection = true;
                if (SelectedMappingIndex != grid.SelectedIndex)
                {
                    SelectedMappingIndex = grid.SelectedIndex;
                }
                _updatingSelection = false;
            }
        }

        /// <summary>
        /// Does nothing until Publisher is set. When both links are set, both need a meta object
        /// and the same LinkId. If not, the method returns and leaves Mappings and the
        /// notifications as they were, so a pair of links caught halfway through a change is not
        /// shown.
        /// </summary>
        private static void OnMappingsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MappingControl;
            if (control != null && control.Publisher != null)
            {
                // Need to check for subscriber binding here, which is used when a link is changed.
                if (control.Subscriber != null)
                {
                    if (control.Publisher.MetaObject == null || control.Subscriber.MetaObject == null || control.Publisher.LinkId != control.Subscriber.LinkId)
                    {
                        return;
                    }
                }

                // Setting Mappings runs this callback again. The nested pass assigns the same
                // instance, which WPF does not report as a change, so the nesting stops there.
                control.Mappings = control.Subscriber != null ? control.Subscriber.Mappings : control.Publisher.Mappings;
                control.RaisePropertyChanged(nameof(Mappings));
                control.RaisePropertyChanged(nameof(IsNullMappings));
                control.RaisePropertyChanged(nameof(MappingMode));
                control.RaisePropertyChanged(nameof(IsSubscriber));
                control.RaisePropertyChanged(nameof(IsBlockMappingSupported));
                control.RaisePropertyChanged(nameof(AvailableSlots));
                control.RaisePropertyChanged(nameof(IsEasyMode));

                // ScrollToTop finds the grid through GetGrid, so the link's mapping mode decides
                // which grid is scrolled.
                control.ScrollToTop();
            }
        }

        private static void OnSelectedMappingIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as MappingControl;
            if (control != null)
            {
                control.ChangeSelectedMappingIndex((int)e.NewValue);
            }
        }

        /// <summary>
        /// Attached to the grid's whole Dispatcher, so it sees exceptions from anywhere on that
        /// thread. Only an InvalidOperationException thrown by an items view or item container
        /// generator is marked handled, after trying to refresh the grid's items; any other is left
        /// to the application.
        /// </summary>
        private void OnDatagridDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            // TargetSite can be null. Then thrower is null, IsAssignableFrom(null) is false, and
            // the exception is left unhandled.
            Type thrower = e.Exception.TargetSite?.DeclaringType;
            if (e.Exception is System.InvalidOperationException && (typeof(ICollectionView).IsAssignableFrom(thrower) || thrower == typeof(ItemContainerGenerator)))
            {
                DataGrid grid = GetGrid();
                if (grid != null)
                {
                    try
                    {
                        // Rebuilds the grid's view from its source collection. Any exception from
                        // the refresh is swallowed so this handler never throws.
                        grid.Items.Refresh();
                    }
                    catch (System.Exception)
                    {
                        //ignore here
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits the pending row edit and leaves edit mode when the grid is unloaded, so an edit
        /// in progress is kept and not left open.
        /// </summary>
        private void Dg_Unloaded(object sender, RoutedEventArgs e)
        {
            var grid = sender as DataGrid;
            if(grid != null)
            {
                grid.CommitEdit(DataGridEditingUnit.Row, true);
            }
        }

        #endregion

        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        private void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Handlers go only to the grid GetGrid returns at this moment, the one for the current
        /// mapping mode. If the DataContext is not yet a SubscribingDevice, or Name matches neither
        /// constant, no grid is found and no handler is attached.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            DataGrid grid = GetGrid();
            if (grid != null)
            {
                grid.PreviewKeyDown += OnDataGridPreviewKeyDown;
                grid.SelectionChanged += OnDataGridSelectionChanged;
                grid.Unloaded += Dg_Unloaded;
                grid.Dispatcher.UnhandledException += OnDatagridDispatcherUnhandledException;
                grid.CellEditEnding += Dg_CellEditEnding;
                grid.CurrentCellChanged += Dg_CurrentCellChanged;
            }
        }

        /// <summary>
        /// Runs for every TextBox editor in any column. An invalid object name, or a name Mappings
        /// already contains, puts the selected row's current name back into the text before the
        /// edit is committed. If the grid has no selected row, the typed text stays.
        /// </summary>
        private void Dg_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditingElement is TextBox textBox)
            {
                if(!ProjectHelper.IsValidObjectName(textBox.Text)  || Mappings.ContainsName(textBox.Text, out string currentName))
                {
                    if(sender is DataGrid grid)
                    {
                        var name = ((MappingItemViewModel)grid.SelectedItem)?.Name;
                        if(name != null)
                        {
                            textBox.Text = name;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moving the current cell to another row also selects that row. This relies on a mapping's
        /// Index being the same as its row position in the grid. The flag stops the resulting
        /// SelectionChanged from being applied back through ChangeSelectedMappingIndex.
        /// </summary>
        private void Dg_CurrentCellChanged(object sender, EventArgs e)
        {
            var grid = GetGrid();
            if(grid != null)
            {
                var mapping = grid.CurrentCell.Item as MappingItemViewModel;
                if(mapping != null)
                {
                    _updatingSelection = true;
                    if (grid.SelectedIndex != mapping.Index)
                    {
                        grid.SelectedIndex = mapping.Index;
                    }
                    _updatingSelection = false;
                }
            }
        }

        /// <summary>
        /// Applies an index that came from the bound property to the grid: it selects the row, lays
        /// out the grid, and then scrolls the selected row into view. The SelectionChanged raised
        /// by the assignment may store the grid's index in the property under the flag. The closing
        /// assignment puts the requested index back if that differs; otherwise the wrapper sees no
        /// change and returns.
        /// </summary>
        private void ChangeSelectedMappingIndex(int index)
        {
            if (_updatingSelection) return;

            DataGrid grid = GetGrid();
            if (grid != null)
            {
                if (grid.SelectedIndex != index)
                {
                    grid.SelectedIndex = index;

                    // Lays the grid out so that the newly selected row is ready before
                    // ScrollIntoView runs.
                    grid.UpdateLayout();
                    
                    if(grid.SelectedItem != null)
                    {
                        grid.ScrollIntoView(grid.SelectedItem);             
                    }

                    // Just to make sure UI update
                    SelectedMappingIndex = index;
                }
            }
        }

        /// <summary>
        /// Expects the grid's first visual child to be a Decorator whose Child is the ScrollViewer,
        /// which is how the default DataGrid template is built (a Border around a ScrollViewer).
        /// With any other structure, or before the template has produced children, it does nothing.
        /// </summary>
        private void ScrollToTop()
        {
            var grid = GetGrid();
            if (grid != null)
            {
                if (VisualTreeHelper.GetChildrenCount(grid)== 0)
                {
                    return;
                }

                var decorator = VisualTreeHelper.GetChild(grid, 0) as Decorator;
                if (decorator != null)
                {
                    var scrollViewer = decorator.Child as ScrollViewer;
                    if (scrollViewer != null)
                    {
                        scrollViewer.ScrollToTop();
                    }
                }
            }
        }

        /// <summary>
        /// Returns a grid only when DataContext is a SubscribingDevice. The control's Name picks
        /// the device's PublishingLink or SubscribingLink, not the Publisher and Subscriber
        /// properties. That link's MappingMode then picks the CAN grid for CanOpen and the
        /// parameter grid for any other mode. Any other DataContext or Name gives null.
        /// </summary>
        private DataGrid GetGrid()
        {
            DataGrid grid = null;

            if (DataContext is SubscribingDevice subDevice)
            {               
                CyclicLinkViewModel link = Name == PublisherMappingCtrlName ? subDevice.PublishingLink :
                                        (Name == SubscriberMappingCtrlName ? subDevice.SubscribingLink : null);

                if (link != null)
                {
                    grid = GetCANOrParamMappingGrid(link.MappingMode == MappingMode.CanOpen);
                }
            }

            return grid;
        }

        /// <summary>
        /// Returns null when the template has no part with that name or the part is not a DataGrid.
        /// </summary>
        private DataGrid GetCANOrParamMappingGrid(bool CANMappingGrid)
        {
            return CANMappingGrid
                ? GetTemplateChild("CanMappingGridView") as DataGrid
                : GetTemplateChild("ParameterMappingGridView") as DataGrid;
        }

        /// <summary>
        /// Searches forward from the row after currentIndex for the first row whose item is a
        /// mapping with a Type other than Empty. If none is found, it wraps and searches from row 0
        /// up to currentIndex. For example, with 5 rows, current row 3, and rows 4 and 0 empty, it
        /// returns 1. If no row is found or the scan throws, it returns currentIndex.
        /// </summary>
        private int GetNextRowIndex(DataGrid grid, int currentIndex)
        {
            try
            {
                for (int i = currentIndex + 1; i < grid.Items.Count; i++)
                {
                    if (grid.Items[i] is MappingItemViewModel itemView &&
                        itemView.Type != MappingType.Empty)
                    {
                        return i;
                    }
                }

                for (int i = 0; i < currentIndex; i++)
                {
                    if (grid.Items[i] is MappingItemViewModel itemView &&
                        itemView.Type != MappingType.Empty)
                    {
                        return i;
                    }
                }
            }
            catch
            {
            }

            return currentIndex;
        }

        /// <summary>
        /// Defaults to 3 slots with FFE support, and returns those defaults when there is no
        /// current link. Only when the enclosing device passes IsMciGreaterThan1Point6 and a drive
        /// is found above it are both values read from that drive.
        /// </summary>
        private Tuple<int, bool> GetDriveSlotsAndFFE()
        {
            int numberOfSlots = 3;
            bool bSupportsFFE = true;

            var currentLink = CurrentLink;
            ILinkDevice linkDevice = currentLink == null ? null : ViewModelObjectHelper.GetReadOnlyParent<ILinkDevice>(currentLink.MetaObject);
            IDeviceObject deviceObject = linkDevice == null ? null : FrameworkObjectHelper.GetParentToRead<IDeviceObject>((IObject)linkDevice);


            if (deviceObject != null && DeviceHelper.IsMciGreaterThan1Point6(deviceObject))
            {
                //continue down asa mci greater than 1.06 has a option board above it.
                IDeviceObject driveDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(((IObject)deviceObject).MetaObject.ObjectGuid);
                if (driveDevice != null)
                {
                    numberOfSlots = DeviceHelper.DriveSlotCount(driveDevice);
                    bSupportsFFE = DeviceHelper.IsFFEthernetDevice(driveDevice);
                }
            }
            return new Tuple<int, bool>(numberOfSlots, bSupportsFFE);
        }

        #endregion
    }
}
