using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenveZa.OfflineCyclicData.Adorners;
using FenveZa.OfflineCyclicData.Controls.Links.ViewModel;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.OfflineCyclicData.ViewModel;
using FenveZa.OfflineCyclicData.ViewModel.Tooltips;

namespace FenveZa.OfflineCyclicData.Controls.Links
{
	/// <summary>
	/// Control for managing cyclic device links.
	/// </summary>
	[System.Windows.TemplatePart(Name = "PART_MainCanvas", Type = typeof(System.Windows.Controls.Canvas))]
	[System.Windows.TemplatePart(Name = "PART_DeviceList", Type = typeof(System.Windows.Controls.ItemsControl))]
	[System.Windows.TemplatePart(Name = "PART_ScrollViewer", Type = typeof(System.Windows.Controls.ScrollViewer))]
	public class LinkControl:System.Windows.Controls.Control, System.IDisposable 
	{
		#region Link Guide Info
		
		public class LinkGuideInfo
		{
			public double Y;
			public double MaxX;
			public System.Windows.Shapes.Line GuideLine;
			public System.Windows.Shapes.Ellipse Blob;
		}

		#endregion Link Guide Info

		#region Dependency properties
		/// <summary>
		/// Devices property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty DevicesProperty =
			System.Windows.DependencyProperty.Register("Devices", typeof(System.Collections.ObjectModel.
				ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel
					>), typeof(LinkControl), new System.Windows.PropertyMetadata((object)(null), 
					OnDevicesChanged));
		/// <summary>
		/// ReadOnly property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty ReadOnlyProperty = System.Windows.DependencyProperty.Register
				("ReadOnly", typeof(bool), typeof(LinkControl), new System.Windows.PropertyMetadata(
					false));
		/// <summary>
		/// HideUnlinkedDevices property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty HideUnlinkedDevicesProperty =
			System.Windows.DependencyProperty.Register("HideUnlinkedDevices", typeof(bool), typeof
				(LinkControl), new System.Windows.PropertyMetadata(false));
		/// <summary>
		/// SelectedItem property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty SelectedItemProperty = System.Windows.DependencyProperty
			.Register("SelectedItem", typeof(object), typeof(LinkControl), new System.Windows.FrameworkPropertyMetadata((object)null
				, System.Windows.FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectionChanged));
		/// <summary>
		/// DriveMargin property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty DriveMarginProperty = System.Windows.DependencyProperty
			.Register("DriveMargin", typeof(System.Windows.Thickness), typeof(LinkControl), 
				new System.Windows.PropertyMetadata(new System.Windows.Thickness(2.0, 
				0.0, 2.0, 10.0)));
		/// <summary>
		/// LinkLineStroke property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty LinkLineStrokeProperty = 
			System.Windows.DependencyProperty.Register("LinkLineStroke", typeof(System.Windows.Media.Brush
				), typeof(LinkControl), new System.Windows.PropertyMetadata(System.Windows.Media.Brushes
					.Black));
		/// <summary>
		/// GuideLineStroke property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty GuideLineStrokeProperty = 
			System.Windows.DependencyProperty.Register("GuideLineStroke", typeof(System.Windows.Media.Brush
				), typeof(LinkControl), new System.Windows.PropertyMetadata(System.Windows.Media.Brushes
					.Black));
		/// <summary>
		/// LinkLineSelectedStroke property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty LinkLineSelectedStrokeProperty
			 = System.Windows.DependencyProperty.Register("LinkLineSelectedStroke", typeof(System.Windows.Media.Brush
				), typeof(LinkControl), new System.Windows.PropertyMetadata(System.Windows.SystemColors
					.HighlightBrush));
		/// <summary>
		/// GuildeLineSelectedStroke property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty GuideLineSelectedStrokeProperty
			 = System.Windows.DependencyProperty.Register("GuideLineSelectedStroke", typeof(
				System.Windows.Media.Brush), typeof(LinkControl), new System.Windows.PropertyMetadata
					(System.Windows.SystemColors.HighlightBrush));
		/// <summary>
		/// Not used.
		/// </summary>
		public static readonly System.Windows.DependencyProperty DeviceSelectedBackgroundProperty
			 = System.Windows.DependencyProperty.Register("DeviceSelectedBackground", typeof(
				System.Windows.Media.Brush), typeof(LinkControl), new System.Windows.PropertyMetadata
					(System.Windows.SystemColors.HighlightBrush));
		/// <summary>
		/// Not used.
		/// </summary>
		public static readonly System.Windows.DependencyProperty DeviceSelectedForegroundProperty
			 = System.Windows.DependencyProperty.Register("DeviceSelectedForeground", typeof(
				System.Windows.Media.Brush), typeof(LinkControl), new System.Windows.PropertyMetadata
					(System.Windows.SystemColors.HighlightTextBrush));
		/// <summary>
		/// LinkSeparation property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty LinkSeparationProperty = System.Windows.DependencyProperty
			.Register("LinkSeparation", typeof(double), typeof(LinkControl), new System.Windows.PropertyMetadata
				(30.0));
		/// <summary>
		/// PlaceholderText property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty PlaceholderTextProperty
			 = System.Windows.DependencyProperty.Register("PlaceholderText", typeof(string),
				 typeof(LinkControl), new System.Windows.PropertyMetadata(
				FenveZa.OfflineCyclicData.Properties.LinkControlResources.DefaultPlaceholderText
				));
		/// <summary>
		/// PlaceholderTextForeground property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty PlaceholderTextForegroundProperty
			 = System.Windows.DependencyProperty.Register("PlaceholderTextForeground", typeof(
				System.Windows.Media.Brush), typeof(LinkControl), new System.Windows.PropertyMetadata
					(System.Windows.Media.Brushes.Black));
		/// <summary>
		/// InternalDevices property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty InternalDevicesProperty
			 = System.Windows.DependencyProperty.Register("InternalDevices", typeof(System.Collections.ObjectModel.
				ObservableCollection<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
					>), typeof(LinkControl), new System.Windows.PropertyMetadata((object)null));
		/// <summary>
		/// HasLinks property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty HasLinksProperty = System.Windows.DependencyProperty
			.Register("HasLinks", typeof(bool), typeof(LinkControl), new System.Windows.PropertyMetadata
				(false));
		/// <summary>
		/// MonitoringEnabled property definition.
		/// </summary>
		public static readonly System.Windows.DependencyProperty MonitoringEnabledProperty
			 = System.Windows.DependencyProperty.Register("MonitoringEnabled", typeof(bool), 
				typeof(LinkControl), new System.Windows.UIPropertyMetadata(false, OnMonitoringEnabled
				));
		/// <summary>
		/// Network 
		/// </summary>
		public static readonly System.Windows.DependencyProperty NetworkProperty = System.Windows.DependencyProperty
			.Register("Network", typeof(FenveZa.OfflineCyclicData.ViewModel.NetworkViewModel),
				 typeof(LinkControl));

		#endregion Dependency properties
		#region Constants
		/// <summary>
		/// The opacity for unselected links or guide lines.
		/// </summary>
		private const double UnselectedOpacity = 0.6;
		/// <summary>
		/// The Z index of link lines.
		/// </summary>
		private const int LinkLineZIndex = 5;
		/// <summary>
		/// The scroll amount
		/// </summary>
		private const int AutoScrollDelta = 30;
		/// <summary>
		/// The height of the extra area that initiates the scrolling to make it easier to
		/// scroll.
		/// </summary>
		private const int AutoScrollEdgeThreshold = 10;
		#endregion Constants

		#region Fields
		/// <summary>
		/// The main canvas.
		/// </summary>
		private System.Windows.Controls.Canvas _canvas;
		/// <summary>
		/// Main ItemsControl storing the device controls.
		/// </summary>
		private System.Windows.Controls.ItemsControl _deviceListControl;
		/// <summary>
		/// The scrollViewer in the template
		/// </summary>
		private System.Windows.Controls.ScrollViewer _scrollViewer;
		/// <summary>
		/// Dictionary containing link lines.
		/// </summary>
		private System.Collections.Generic.Dictionary<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			, LinkLine> _linkLines = new System.Collections.Generic.Dictionary<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				, LinkLine>();
		/// <summary>
		/// Dictionary containing link guide info.
		/// </summary>
		private System.Collections.Generic.Dictionary<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			, LinkControl.LinkGuideInfo> _guides = new System.Collections.Generic.Dictionary
			<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
				, LinkControl.LinkGuideInfo>();
		/// <summary>
		/// The current selection.
		/// </summary>
		private object _currentSelection;
		/// <summary>
		/// True if the selection is currently being updated. (To stop recursive calls)
		/// </summary>
		private bool _suppressSelectionUpdate = false;
		/// <summary>
		/// True if links are changing.
		/// </summary>
		private bool _rebuilding = false;
		/// <summary>
		/// Flat list of all links.
		/// </summary>
		private System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			> _links;
		#region New Link Mode variables
		/// <summary>
		/// True if we are in link adding mode.
		/// </summary>
		private bool _creatingNewLink;
		/// <summary>
		/// The source of the new link.
		/// </summary>
		private FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			 _newLinkSource;
		/// <summary>
		/// The target of the new link.
		/// </summary>
		private FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			 _newLinkTarget;
		/// <summary>
		/// The adorner used for new links.
		/// </summary>
		private FenveZa.OfflineCyclicData.Adorners.NewLinkAdorner _newLinkAdorner;
		#endregion New Link Mode variables

		#region Autoscroll variables
		/// <summary>
		/// The height of the scrolling area, cached at the beginning of the new link operation.
		/// </summary>
		private double _cachedScrollViewerHeight = 0;
		/// <summary>
		/// True if the mouse moves over the scroll areas.
		/// </summary>
		private bool _scrollTimerStarted = false;
		private System.Threading.Timer _scrollTimer;
		#endregion Autoscroll variables

		#endregion Fields

		#region Events
		/// <summary>
		/// Raised while a new link is dragged over a possible target.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkAddingEventArgs> PreviewLinkAdding;
		/// <summary>
		/// Raised when a new link is dropped on a target.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkAddingEventArgs> LinkAdding;
		/// <summary>
		/// Raised before the selection changes; can be cancelled.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.SelectionChangingEventArgs> SelectionChanging;
		/// <summary>
		/// Raised after the selection has changed.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.SelectionChangedEventArgs> SelectionChanged;
		/// <summary>
		/// Raised when the user deletes a link.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.DeletingLinkEventArgs> DeletingLink;
		/// <summary>
		/// Raised when a link line is double-clicked.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkLineEventArgs> LinkLineDoubleClicked;
		/// <summary>
		/// Raised when a device is double-clicked.
		/// </summary>
		public event System.EventHandler<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.DeviceEventArgs> DeviceDoubleClicked;
		#endregion Events

		#region General things
		/// <summary>
		/// True once a link line has been pressed, allowing it to be dragged beside other links.
		/// </summary>
		public bool IsDragging { get; set; }
		#endregion General things

		#region Cyclic things

		/// <summary>
		/// The devices exposed from the consuming code.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel>
			 Devices
		{
			get { return (System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel
				>)GetValue(DevicesProperty); }
			set { SetValue(DevicesProperty, value); }
		}
		/// <summary>
		/// Returns a flat list of all the link devices in InternalDevices
		/// </summary>
		public System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
			> FlatDeviceList
		{
			get
			{
				return InternalDevices.SelectMany<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
					, FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					>((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive 
					device) => device.Options).Select<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					, FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					>((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice 
					slot) => slot).ToList<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					>();
			}
		}
		/// <summary>
		/// The device closest to the last right-click on a link line. Used for navigation.
		/// </summary>
		public FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			 ClosestDevice { get; private set; }
		/// <summary>
		/// Whether or not the links can be modified.
		/// </summary>
		public bool ReadOnly
		{
			get { return (bool)GetValue(ReadOnlyProperty); }
			set { SetValue(ReadOnlyProperty, value); }
		}
		/// <summary>
		/// Whether we are doing monitoring.
		/// </summary>
		public bool MonitoringEnabled
		{
			get { return (bool)GetValue(MonitoringEnabledProperty); }
			set { SetValue(MonitoringEnabledProperty, value); }
		}
		/// <summary>
		/// The network we are looking at.
		/// </summary>
		public FenveZa.OfflineCyclicData.ViewModel.NetworkViewModel Network
		{
			get { return (FenveZa.OfflineCyclicData.ViewModel.NetworkViewModel)GetValue(NetworkProperty); }
			set { SetValue(NetworkProperty, value); }
		}
		/// <summary>
		/// Refreshes the logical device list and redraws all links.
		/// Needed if connections are changed in the consuming code, or if monitoring is done.
		/// </summary>
		public void Refresh()
		{
			_links = BuildLogicalLinks();
			// The rebuild creates new link objects, so monitoring has to be switched on again for
			// them.
			if (MonitoringEnabled) EnableMonitoring(true);
			Draw();
		}
		/// <summary>
		/// Used to hide devices that are not linked to anything
		/// </summary>
		public bool HideUnlinkedDevices
		{
			get { return (bool)GetValue(HideUnlinkedDevicesProperty); }
			set { SetValue(HideUnlinkedDevicesProperty, value); }
		}
		/// <summary>
		/// Get the logical link that contains a specific cyclicLinkViewModel
		/// </summary>
		public FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 GetLogicalLink(FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel
			 link)
		{
			return _links.FirstOrDefault<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				>((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				 lnk) => lnk.PublishLink == link);
		}
		/// <summary>
		/// Handles the property changed event for Devices property
		/// </summary>
		private static void OnDevicesChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenveZa.OfflineCyclicData.Controls.Links.LinkControl ctrl = d as FenveZa.OfflineCyclicData.Controls.Links.LinkControl;
			if (ctrl != null)
			{
				// A handler is added every time a Devices collection is assigned, and removed from
				// the collection it replaces. Each change to that collection runs a full rebuild,
				// except while one is already in progress.
				System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel> oldDevices = e.OldValue as System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel>;
				if (oldDevices != null)
				{
					oldDevices.CollectionChanged -= ctrl.OnDevicesCollectionChanged;
				}
				if (ctrl.Devices != null)
				{
					ctrl.Devices.CollectionChanged += ctrl.OnDevicesCollectionChanged;
				}
				ctrl.RebuildInternalDeviceAndLinkList();
			}
		}
		/// <summary>
		/// Handles changes to the Devices collection.
		/// </summary>
		private void OnDevicesCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs args)
		{
			if (!_rebuilding)
			{
				RebuildInternalDeviceAndLinkList();
			}
		}
		/// <summary>
		/// Handles the MonitoringEnabled property changing.
		/// </summary>
		private static void OnMonitoringEnabled(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenveZa.OfflineCyclicData.Controls.Links.LinkControl ctrl = 
				d as FenveZa.OfflineCyclicData.Controls.Links.LinkControl;
			if (ctrl != null)
			{
				if (e.NewValue is bool)
				{
					ctrl.EnableMonitoring((bool)e.NewValue);
				}
			}
		}
		/// <summary>
		/// Handles the SelectedItem property being changed from outside.
		/// </summary>
		private static void OnSelectionChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
		{
			FenveZa.OfflineCyclicData.Controls.Links.LinkControl ctrl = 
				d as FenveZa.OfflineCyclicData.Controls.Links.LinkControl;
			if (ctrl != null)
			{
				if (e.NewValue is FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice)
				{
					// The value is used to look up the drive that is it or contains it among its
					// Options, and that drive is what gets passed on.
					ctrl.UpdateSelection(ctrl.InternalDevices.FirstOrDefault(
						(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive 
						dev) => (object)dev == e.NewValue || dev.Options.Contains<object>(e.NewValue)));
					return;
				}
				if (e.NewValue is FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel)
				{
					ctrl.UpdateSelection(e.NewValue);
					return;
				}
				if (e.NewValue is FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel)
				{
					FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 link = ctrl.GetLogicalLink((FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel)e.NewValue);
					if (link != null)
					{
						ctrl.UpdateSelection(link);
					}
				}
			}
		}
		/// <summary>
		/// Whether every device has a comms address that can be monitored.
		/// </summary>
		public bool CanMonitor()
		{
			//when we first start up the editor may not have the addresses to monitor.
			return InternalDevices.All(
				(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive 
				internalDevice) => internalDevice.Drive.CommsAddress != null);
		}
		/// <summary>
		/// Switch monitoring on/off on our logical device lists.
		/// </summary>
		private void EnableMonitoring(bool monitor)
		{
			foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
				 internalDevice in InternalDevices)
			{
				internalDevice.EnableMonitoring(monitor);
			}

			foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
				 d in InternalDevices)
			{
				if (d.FittedEthernet != null)
				{
					foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 link in d.FittedEthernet.LogicalLinks)
					{
						link.EnableMonitoring(monitor);
					}
				}

				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					 o in d.Options)
				{
					foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 optionLink in o.LogicalLinks)
					{
						optionLink.EnableMonitoring(monitor);
					}
				}
			}

			// Monitoring forces read-only. Turning monitoring off makes the control editable
			// again, whatever ReadOnly was before.
			ReadOnly = monitor;
			Draw();
		}

		#endregion Cyclic things

		#region Selectable things
		/// <summary>
		/// The (internal) selection state.
		/// </summary>
		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}
        #endregion Selectable things

        #region Appearance
        /// <summary>
        /// The margin to add between drives.
        /// </summary>
        [TypeConverter(typeof(ThicknessConverter))]
		public System.Windows.Thickness DriveMargin
		{
			get { return (System.Windows.Thickness)GetValue(DriveMarginProperty); }
			set { SetValue(DriveMarginProperty, value); }
		}
		/// <summary>
		/// The brush used to draw link lines.
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush LinkLineStroke
		{
			get { return (System.Windows.Media.Brush)GetValue(LinkLineStrokeProperty); }
			set { SetValue(LinkLineStrokeProperty, value); }
		}
		/// <summary>
		/// The brush used to draw the guide lines of the currently selected link.
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush GuideLineSelectedStroke
		{
			get { return (System.Windows.Media.Brush)GetValue(GuideLineSelectedStrokeProperty); }
			set { SetValue(GuideLineSelectedStrokeProperty, value); }
		}
		/// <summary>
		/// The brush used to draw the selected link line.
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush LinkLineSelectedStroke
		{
			get { return (System.Windows.Media.Brush)GetValue(LinkLineSelectedStrokeProperty); }
			set { SetValue(LinkLineSelectedStrokeProperty, value); }
		}
		/// <summary>
		/// The background used for selecting the device in the list (Currently not used as guide
		/// lines are only used selections).
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush DeviceSelectedBackground
		{
			get { return (System.Windows.Media.Brush)GetValue(DeviceSelectedBackgroundProperty); }
			set { SetValue(DeviceSelectedBackgroundProperty, value); }
		}
		/// <summary>
		/// The foreground used for selecting the device in the list (Currently not used as guide
		/// lines are only used selections).
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush DeviceSelectedForeground
		{
			get { return (System.Windows.Media.Brush)GetValue(DeviceSelectedForegroundProperty); }
			set { SetValue(DeviceSelectedForegroundProperty, value); }
		}
		/// <summary>
		/// The brush used to draw the guide lines of the currently selected link.
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush GuideLineStroke
		{
			get { return (System.Windows.Media.Brush)GetValue(GuideLineStrokeProperty); }
			set { SetValue(GuideLineStrokeProperty, value); }
		}
		/// <summary>
		/// The space to leave between links.
		/// </summary>
		[TypeConverter(typeof(LengthConverter))]
		public double LinkSeparation
		{
			get { return (double)GetValue(LinkSeparationProperty); }
			set { SetValue(LinkSeparationProperty, value); }
		}
		/// <summary>
		/// The placeholder text used to help users when there are no links to display.
		/// </summary>
		public string PlaceholderText
		{
			get { return (string)GetValue(PlaceholderTextProperty); }
			set { SetValue(PlaceholderTextProperty, value); }
		}
		/// <summary>
		/// The foreground of the placeholder text used to help users when there are no links to
		/// display.
		/// </summary>
		[TypeConverter(typeof(BrushConverter))]
		public System.Windows.Media.Brush PlaceholderTextForeground
		{
			get { return (System.Windows.Media.Brush)GetValue(PlaceholderTextForegroundProperty); }
			set { SetValue(PlaceholderTextForegroundProperty, value); }
		}
		/// <summary>
		/// Whether we are currently displaying any links.
		/// </summary>
		public bool HasLinks
		{
			get { return (bool)GetValue(HasLinksProperty); }
			private set { SetValue(HasLinksProperty, value); }
		}
		/// <summary>
		/// The beginning of our internal list of devices.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
			> InternalDevices
		{
			get { return (System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
				>)GetValue(InternalDevicesProperty); }
			set { SetValue(InternalDevicesProperty, value); }
		}
		#endregion Appearance

		#region Control logistics
		/// <summary>
		/// Sets up the default style and makes the control focusable.
		/// </summary>
		static LinkControl()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(LinkControl), new System.Windows.FrameworkPropertyMetadata(typeof(LinkControl)));
			FocusableProperty.OverrideMetadata(typeof(LinkControl), new System.Windows.FrameworkPropertyMetadata(true));
		}

		/// <summary>
		/// Construct.
		/// </summary>
		public LinkControl()
		{
			InternalDevices = new System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
			>();
            this.Loaded += (o, e) => Draw();
			this.Unloaded += (object sender, System.Windows.RoutedEventArgs args) =>
			{
			    // When unloaded, autoscroll stops and the shape maps and selection are dropped.
			    // Reloading runs Draw again and starts from an empty selection.
			    StopAutoScroll();
			    _linkLines.Clear();
			    _guides.Clear();
			    _currentSelection = null;
			};
		}

		/// <summary>
		/// If the link statuses update in monitoring mode we need to redraw the links.
		/// </summary>
		private void OnLinkPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// During a rebuild the lines still belong to the old link objects. State changes are
			// therefore ignored until Draw runs.
			if (_rebuilding) return;

			if (e.PropertyName == "OverallState")
			{
				FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
					 link = sender as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
				// Only the colour of the existing line is updated, with no full redraw. Links that
				// have no drawn line are skipped.
				if (link != null && _linkLines.ContainsKey(link))
				{
					FenveZa.OfflineCyclicData.Controls.Links.LinkLine lnkLine = _linkLines
						[link];
					System.Windows.Media.Brush newBrush = GetLinkDrawBrush(link);
					// Stroke and Fill always get the same brush, as they do in Draw and
					// SelectLink.
					lnkLine.Stroke = newBrush;
					lnkLine.Fill = newBrush;
				}
			}
		}

		/// <summary>
		/// When a new template is applied:
		/// 1) Get the main Canvas.
		/// 2) Get the Items control.
		/// 3) Add event handling for that control.
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			_scrollViewer = this.GetTemplateChild("PART_ScrollViewer") as System.Windows.Controls.ScrollViewer;
			if (_scrollViewer == null)
			{
				throw new System.ApplicationException("Cannot find PART_ScrollViewer in template."
					);
			}

			_canvas = this.GetTemplateChild("PART_MainCanvas") as System.Windows.Controls.Canvas;
			if (_canvas == null)
			{
				throw new System.ApplicationException("Cannot find PART_MainCanvas in template."
					);
			}
			_deviceListControl = this.GetTemplateChild("PART_DeviceList") as System.Windows.Controls.ItemsControl;
			if (_deviceListControl == null)
			{
				throw new System.ApplicationException("Cannot find PART_DeviceList in template."
					);
			}

			_deviceListControl.AddHandler(DeviceControl.SelectionChangedEvent, new DeviceControlEventHandler
				(OnDeviceControlSelectionChanged), true);
			_deviceListControl.AddHandler(DeviceControl.StartNewLinkOperationEvent, new DeviceControlEventHandler
				(OnDeviceControlStartNewLinkEvent), true);
			_deviceListControl.AddHandler(DeviceControl.DeviceDoubleClickedEvent, new DeviceControlEventHandler
				(OnDeviceControlDeviceDoubleClicked), true);
		}
		/// <summary>
		/// Main initialisation method for setting up the internal device and link lists.
		/// Called whenever the Devices collection changes.
		/// </summary>
		private void RebuildInternalDeviceAndLinkList()
		{
			if (Devices == null) return;
			// While this flag is set, CollectionChanged handlers and OnLinkPropertyChanged ignore
			// the changes caused by the rebuild. This stops recursive rebuilds and redraws of
			// half-built lists.
			_rebuilding = true;
			// Every LogicalDrive is recreated from Devices on each rebuild. Any reference held to
			// an older wrapper will not match the new ones.
			InternalDevices.Clear();
			foreach (FenveZa.OfflineCyclicData.ViewModel.TopLevelDeviceViewModel
				 device in Devices)
			{
				InternalDevices.Add(new FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
					(Network, device));
			}

			_links = BuildLogicalLinks();
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice selectedDevice
				 = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice;
			if (selectedDevice != null)
			{
				FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice d
					 = null;
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
					 drive in InternalDevices)
				{
					// Device wrappers are compared by reference here. A selected device that is
					// not part of the rebuilt list leaves d as null, which clears the selection.
					if (drive.FittedEthernet == selectedDevice)
					{
						d = drive.FittedEthernet;
						break;
					}
					else
					{
						foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
							 opt in drive.Options)
						{
							if (selectedDevice == opt)
							{
								d = opt;
								break;
							}
						}
					}
				}

				UpdateSelection(d);
			}
			else
			{
				if (_currentSelection is FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel)
				{
					// BuildLogicalLinks has just replaced every link object. The old selection is
					// therefore found again by LinkId, and stays null if that link no longer
					// exists.
					FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 link = _links.FirstOrDefault<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						>((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 l) => l.LinkId == ((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						)_currentSelection).LinkId);
					UpdateSelection(link);
				}
				else
				{
					UpdateSelection(null);
				}
			}
			_rebuilding = false;
		}

		/// <summary>
		/// Builds list of logical links from drive list.
		/// </summary>
		private System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			> BuildLogicalLinks()
		{
			System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				> links = new System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				>();
			foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
				 device in InternalDevices)
			{
				if (device.FittedEthernet != null)
				{
					BuildLogicalLinksFromDevice(device.FittedEthernet, ref links);
				}
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					 option in device.Options)
				{
					BuildLogicalLinksFromDevice(option, ref links);
				}
			}
			foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				 link in links)
			{
				// Each new link is watched for OverallState changes, so that monitoring can
				// recolour its line in place.
				link.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnLinkPropertyChanged
					);
			}
			// The order by Index sets the left-to-right column order, and SwitchLinks relies on it
			// to reorder lines.
			return links.OrderBy<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				, int>((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				 l) => l.Index).ToList();
		}
		/// <summary>
		/// Build the list of logical links from the list of devices and their links.
		/// </summary>
		private void BuildLogicalLinksFromDevice(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			 device, ref System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			> links)
		{
			// The device's LogicalLinks is cleared and rebuilt. Only publishing links create
			// logical links, so each one belongs to its publisher.
			device.LogicalLinks.Clear();
			if (device.LinkableDevice != null)
			{
				foreach (FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel link
					 in device.LinkableDevice.Links)
				{
					if (link.IsPublishing)
					{
						System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel
							> receivingLinks;
						System.Collections.Generic.IEnumerable<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
							> subscribers = GetSubscribingDevices(link, out receivingLinks);
						links.Add(new FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
							(link, receivingLinks, device, subscribers));
					}
				}
			}
		}

		/// <summary>
		/// Gets the devices that subscribe for the data on the specified link.
		/// <param name="link">The link associated with the publisher.</param>
		/// <param name="receivingLinks">The receiving links.</param>
		/// </summary>
		private System.Collections.Generic.IEnumerable<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
			> GetSubscribingDevices(FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel
			 link, out System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel
			> receivingLinks)
		{
			receivingLinks = new System.Collections.ObjectModel.ObservableCollection<FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel
				>();
			System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
				> subscribers = new System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
				>();
			foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
				 device in InternalDevices)
			{
				if (device.FittedEthernet != null && device.FittedEthernet.LinkableDevice != null
					)
				{
					foreach (FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel reLink
						 in device.FittedEthernet.LinkableDevice.Links)
					{
						// Each device adds at most one receiving link per LinkId. Later matches on
						// the same device are ignored.
						if (!reLink.IsPublishing && reLink.LinkId == link.LinkId)
						{
							receivingLinks.Add(reLink);
							subscribers.Add(device.FittedEthernet);
							break;
						}
					}
				}
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice
					 option in device.Options)
				{
					// This assumes every option has a LinkableDevice. The fitted Ethernet check
					// above is not repeated for options.
					foreach (FenveZa.OfflineCyclicData.ViewModel.CyclicLinkViewModel reLink
						 in option.LinkableDevice.Links)
					{
						if (!reLink.IsPublishing && reLink.LinkId == link.LinkId)
						{
							receivingLinks.Add(reLink);
							subscribers.Add(option);
							break;
						}
					}
				}
			}
			return subscribers;
		}
		#endregion Control logistics
		#region Drawing
		/// <summary>
		/// Main draw method.
		/// </summary>
		private void Draw()
		{
			if (_canvas == null) return;

			// Every redraw starts from empty canvas, guide and line collections. Shapes and
			// dictionary entries from an earlier pass are never reused.
			_canvas.Children.Clear();
			_guides.Clear();
			_linkLines.Clear();

			double elementHeadHeight = GetDeviceVerticalPositions();
			// Nothing more is drawn while devices are still loading. The canvas stays cleared
			// until the delayed Draw runs.
			if (elementHeadHeight < 0)
				return;
			_canvas.MinHeight = elementHeadHeight;
			// create the guide lines first so the link lines will draw over them
			System.Windows.Media.Brush guidelineStroke = GuideLineStroke;
			foreach (System.Collections.Generic.KeyValuePair<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
				, LinkControl.LinkGuideInfo> d in _guides)
			{
				// X2 here is only a first value. CurtailGuideLines sets the final length after all
				// link positions are known.
				System.Windows.Shapes.Line guideLine = new System.Windows.Shapes.Line
					() { X1 = 0, X2 = LinkSeparation / 2, Y1 = d.Value.Y, Y2 = d.Value.Y, Stroke = guidelineStroke, StrokeThickness = 1, SnapsToDevicePixels = true, Opacity = UnselectedOpacity };
				d.Value.GuideLine = guideLine;
				_canvas.Children.Add(guideLine);
			}
			// now draw the link lines - this will require link line -> device mapping, so device guide lines must
			// be drawn first.
			if (_links != null)
			{
				// Links are laid out in columns spaced LinkSeparation apart, in _links order,
				// which is sorted by Index. The first column is at LinkSeparation, not at 0.
				double linkOffset = LinkSeparation;
				double linkPosition = linkOffset;
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
					 link in _links)
				{
					System.Windows.Media.Brush lineBrush = GetLinkDrawBrush(link);
					LinkControl.LinkGuideInfo pubGuideInfo;
					LinkControl.LinkGuideInfo s;
					// A line is drawn only when both the publisher and the first subscriber have
					// guides. Links without subscribers, or to devices that are hidden or not
					// measured, get no LinkLine and no _linkLines entry.
					if (_guides.TryGetValue(link.Publisher, out pubGuideInfo) && link.Subscribers.Count > 0 && _guides.TryGetValue(link.Subscribers
						[0], out s))
					{
						FenveZa.OfflineCyclicData.Controls.Links.LinkLine linkLine = new FenveZa.OfflineCyclicData.Controls.Links.LinkLine
							() { Tag = link, SnapsToDevicePixels = true, StrokeThickness = 2, Stroke = lineBrush, Fill = lineBrush, Start = new System.Windows.Point(linkPosition, pubGuideInfo.Y), DataContext = link, Opacity = link.IsSelected ? 1 : UnselectedOpacity };
						linkLine.MouseDown += OnLinkLineOnMouseDown;
						linkLine.MouseMove += OnLinkLineMouseMove;
						linkLine.MouseEnter += OnLinkLineMouseEnter;
						linkLine.MouseLeave += OnLinkLinkMouseLeave;

						//hook up ends of the link line
						if (link.Subscribers.Count == 1)
						{
							linkLine.End = new System.Windows.Point(linkPosition, s.Y);
							// MaxX records the furthest column touching this guide, so that its
							// line can later be stretched to reach the link.
							s.MaxX = System.Math.Max(s.MaxX, linkPosition);
						}
						else
						{
							System.Collections.Generic.List<System.Windows.Point> ends = new System.Collections.Generic.List
								<System.Windows.Point>();
							foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
								 subscriber in link.Subscribers)
							{
								if (_guides.TryGetValue(subscriber, out s))
								{
									ends.Add(new System.Windows.Point(linkPosition, s.Y));
									s.MaxX = System.Math.Max(s.MaxX, linkPosition);
								}
							}
							linkLine.Ends = ends;
						}

						linkLine.ToolTip = GetLinkLineTooltip(link);
						_canvas.Children.Add(linkLine);
						_linkLines.Add(link
							, linkLine);
						// The Z index keeps link lines above guide lines, whatever order the
						// children were added in.
						Panel.SetZIndex(linkLine, LinkLineZIndex);
						pubGuideInfo.MaxX = System.Math.Max(pubGuideInfo.MaxX, linkPosition);
					}
					// The position advances even when a link is not drawn. This leaves an empty
					// column, so the remaining links keep their index-based places.
					linkPosition += linkOffset;
				}
				HasLinks = _links.Count > 0;
				// This leaves one spare column after the last link. Example: with three links and
				// a separation of 30, the columns are at 30, 60 and 90, linkPosition ends at 120,
				// and MinWidth is 150.
				_canvas.MinWidth = linkPosition + linkOffset;
			}
			else
			{
				HasLinks = false;
				_canvas.MinWidth = 0;
			}
			CurtailGuideLines();
			// Draw has just replaced every LinkLine and guide shape. Forcing the update re-applies
			// the selected brushes and opacity to the new shapes. Because the item is unchanged,
			// no selection events fire.
			UpdateSelection(_currentSelection, true);
		}
		
		private void OnLinkLinkMouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
		{
			LinkLine linkLine = sender as LinkLine;
			if (linkLine != null)
			{
				linkLine.Effect = null;
				CursorHelper.ClearCursorOverride();
			}
		}

		private void OnLinkLineMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			LinkLine linkLine = sender as LinkLine;
			if (linkLine != null)
			{
				linkLine.Effect = new System.Windows.Media.Effects.DropShadowEffect
				{
					BlurRadius = 1, ShadowDepth = 1, Color = Colors.LightGray, RenderingBias = System.Windows.Media.Effects.RenderingBias.Performance,
				};

				CursorHelper.SetCursorOverride();
			}
		}

		/// <summary>
		/// Gets the tooltip shown on a link line, depending on whether the link is online.
		/// </summary>
		private object GetLinkLineTooltip(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 link)
		{
			if (link.IsOnline)
				return new OnlineLinkMonitorOnlyTooltip(link);
			else
				return new TooltipFrame(new OfflineLinkLineTooltip(link));
		}

		/// <summary>
		/// Return the brush to be used for drawing a link according to its state.
		/// </summary>
		private System.Windows.Media.Brush GetLinkDrawBrush(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 link)
		{
			// Online links are coloured by OverallState using brushes from the resources.
			// Selection has no effect on their colour and is shown only through opacity.
			if (link.IsOnline)
			{
			    // If the state matches none of the cases, the empty key is looked up, and the
			    // result depends on TryFindResource for that key.
			    string colorKey = string.Empty;
				switch (link.OverallState)
				{
					case FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkState.Error:
						colorKey = "ErrorIndicatorBrush";
						break;
					case FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkState.Unknown:
						colorKey = "UnknownIndicatorBrush";
						break;
					case FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkState.Ok:
						colorKey = "GoodIndicatorBrush";
						break;
					case FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkState.Warning:
						colorKey = "WarningIndicatorBrush";
						break;
				}
				return this.TryFindResource(colorKey) as System.Windows.Media.Brush;
			}
			else
			{
				// Offline links show selection by switching between LinkLineStroke and
				// LinkLineSelectedStroke.
				if (!link.IsSelected)
					return LinkLineStroke;
				return LinkLineSelectedStroke;
			}
		}

		/// <summary>
		/// Goes from top to bottom on the list. For each device takes the distance between the
		/// top of the display and each of its connection points and records a guide entry for it.
		/// Returns the total height, or -1 if the devices are not loaded yet.
		/// </summary>
		private double GetDeviceVerticalPositions()
		{
			double deviceHeight = 0;

			// Containers are looked up by index. A container that has not been generated yet stops
			// the whole measurement, because partial positions would misplace every guide below
			// it.
			for (int d = 0; d < _deviceListControl.Items.Count; d++)
			{
				bool dataNotLoaded = false;
				System.Windows.FrameworkElement deviceElement = (System.Windows.FrameworkElement
					)_deviceListControl.ItemContainerGenerator.ContainerFromIndex(d);

				if (deviceElement != null)
				{
					try
					{
						// A container with no visual children has not applied its template yet.
						// Measuring is put off until it raises Loaded.
						if (System.Windows.Media.VisualTreeHelper.GetChildrenCount(deviceElement) == 0)
						{
							deviceElement.Loaded += OnDelayedGetDeviceVerticalPositions;
							return -1; // probably don't need to draw just yet.
						}
						else
						{
							// The first visual child is expected to be the DeviceControl. If it is
							// anything else, the device gives no guides, but its height still
							// counts.
							DeviceControl inner = System.Windows.Media.VisualTreeHelper.GetChild(deviceElement, 
								0) as DeviceControl;
							if (inner != null)
							{
								foreach (System.Collections.Generic.KeyValuePair<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
									, double> kvp in inner.ConnectionPoints)
								{
									// A guide's Y is the connection point's offset inside its
									// device plus the height of all devices above it. Example: if
									// the first device is 80 high and the second has a point at
									// 20, that guide sits at Y = 100. Adding a device whose
									// connection point is already a key throws, and that element
									// is then treated as not loaded.
									_guides.Add(kvp.Key, new LinkControl.LinkGuideInfo
										() { Y = kvp.Value + deviceHeight });
								}
							}
							// The running height is added after the connection points are read, so
							// each device's offsets are measured from its own top edge.
							deviceHeight += deviceElement.ActualHeight;
						}
					}
					catch (System.Exception)
					{
						dataNotLoaded = true;
					}
				}
				else
				{
					dataNotLoaded = true;
				}
				
				if (dataNotLoaded)
				{
					if (deviceElement != null)
						deviceElement.Loaded += OnDelayedGetDeviceVerticalPositions;
					// A result of -1 tells Draw to stop. The Loaded handler registered here runs
					// Draw again once the element is ready.
					return -1;
				}
			}
			return deviceHeight;
		}

		/// <summary>
		/// If the system has not yet finished loading the data we need we need to delay getting
		/// the device vertical positions.
		/// </summary>
		private void OnDelayedGetDeviceVerticalPositions(object sender, System.Windows.RoutedEventArgs e)
		{
			// The handler removes itself so that each element triggers only one delayed redraw.
			System.Windows.FrameworkElement dev = sender as System.Windows.FrameworkElement;
			if (dev != null)
				dev.Loaded -= OnDelayedGetDeviceVerticalPositions;

			Draw();
		}

		/// <summary>
		/// Goes through the link guide list. Adjusts the length of each guide line to be the distance
		/// between its starting point and the furthest link end plus half a space to allow spacing
		/// between links. Then draws a blob at the end of the line to indicate the connection
		/// point.
		/// </summary>
		private void CurtailGuideLines()
		{
			double space = LinkSeparation;
			foreach (System.Collections.Generic.KeyValuePair<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
				, LinkControl.LinkGuideInfo> link in _guides)
			{
				// A guide reaches half a separation past the furthest link on it. Example: with
				// MaxX 90 and a separation of 30, X2 is 105. A guide with no links gets 0 + 15 =
				// 15.
				link.Value.GuideLine.X2 = (link.Value.MaxX > 0 ? link.Value.MaxX : link.Value.GuideLine
					.X1) + (space / 2);
				System.Windows.Shapes.Ellipse blob = new System.Windows.Shapes.Ellipse()
				{
					Height = 6, Width = 6, Fill = link.Value.GuideLine.Stroke, Stroke = link.Value.GuideLine
						.Stroke,
					ToolTip = new TooltipFrame(new DeviceCapabilitiesToolTip(link.Key)),
					Opacity = 0.5
				};

				blob.MouseEnter += (object o, MouseEventArgs e) =>
					{
						CursorHelper.SetCursorOverride();
					};

				blob.MouseLeave += (object o, MouseEventArgs e) =>
				{
					CursorHelper.ClearCursorOverride();
				};

				blob.MouseDown += (object o, MouseButtonEventArgs e) =>
				{
					if (e.LeftButton == MouseButtonState.Pressed)
					{
						// The guide is found by matching the clicked ellipse by reference. For
						// that reason Blob must be stored on the guide info before any click can
						// arrive.
						var guide = _guides.FirstOrDefault(kvp => object.Equals(kvp.Value.Blob, o));
						if (guide.Key != null)
						{
							// Clicking a blob force-selects the device that owns the guide, which
							// highlights all of its links.
							UpdateSelection(guide.Key, true);
						}
					}
				};
                // Remember the ellipse for access by mouse event
                link.Value.Blob = blob;
				_canvas.Children.Add(blob);
				// The blob's left edge is placed at the end of the guide line. Its top is shifted
				// up by half its height, so it is centred vertically on the guide.
				System.Windows.Controls.Canvas.SetLeft(blob, link.Value.GuideLine.X2);
				System.Windows.Controls.Canvas.SetTop(blob, link.Value.Y - blob.Height / 2);
				// Blobs share the link line Z index, so they stay clickable above the guide lines.
				Panel.SetZIndex(blob, LinkLineZIndex);
			}
		}
		#endregion Drawing
		#region Selecting things
		/// <summary>
		/// Called when we've started the new link mode on a device.
		/// </summary>
		private void OnDeviceControlStartNewLinkEvent(object sender, DeviceControlEventArgs
			 args)
		{
			if (!(args.OriginalSource is DeviceControl)) return;
			if (ReadOnly) return;
			System.Windows.Documents.AdornerLayer layer = System.Windows.Documents.AdornerLayer
				.GetAdornerLayer(_canvas);
			if (layer != null)
			{
				// The adorner starts at the current horizontal scroll offset, at the Y of the
				// source's guide.
				System.Windows.Point pos = new System.Windows.Point(_scrollViewer.HorizontalOffset
					, GetDeviceVerticalPosition(args.LogicalLinkDevice));
				_newLinkAdorner = new FenveZa.OfflineCyclicData.Adorners.NewLinkAdorner(_canvas, pos);
				_newLinkSource = args.LogicalLinkDevice;
				_creatingNewLink = true;
				layer.Add(_newLinkAdorner);
				// Capturing the mouse sends moves and the release to this control even outside its
				// bounds, so OnMouseMove and OnMouseUp can finish the operation.
				CaptureMouse();
			}
			// The event is marked handled even when there is no adorner layer. In that case no new
			// link mode is started.
			args.Handled = true;
		}
		/// <summary>
		/// Called when selection changes inside a device control, not from our own code.
		/// </summary>
		private void OnDeviceControlSelectionChanged(object sender, DeviceControlEventArgs
			 args)
		{
			UpdateSelection(args.LogicalLinkDevice);
			args.Handled = true;
		}

		/// <summary>
		/// Called when a device has been double-clicked in the link list.
		/// </summary>
		private void OnDeviceControlDeviceDoubleClicked(object sender, DeviceControlEventArgs
			 args)
		{
			if (DeviceDoubleClicked != null)
			{
			    DeviceDoubleClicked(this, new DeviceEventArgs(args.LogicalLinkDevice));
			}
			args.Handled = true;
		}

		/// <summary>
		/// If a link line has been left-clicked, update our selection and fire off a message
		/// for the code that uses us.
		/// </summary>
		private void OnLinkLineOnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs mouseButtonEventArgs)
		{
            // Marking the press as handled stops OnMouseDown on the control from treating it as a
            // click on empty space and clearing the selection.
            mouseButtonEventArgs.Handled = true;
			LinkLine skewLine = sender as LinkLine;
			// The line is stored before the null check, so a press on something other than a
			// LinkLine clears the stored line.
			SelectedControlLine = skewLine;
			if (skewLine == null) return;
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				 dModel = (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				)skewLine.Tag;

			if (dModel == null) return;

			UpdateSelection(dModel);
			
			// The nearest device is measured only on Y, among this link's publisher and
			// subscribers.
			ClosestDevice = GetClosestDevice(mouseButtonEventArgs.GetPosition(_canvas), dModel);

			if (mouseButtonEventArgs.ClickCount == 2)
			{
				if (LinkLineDoubleClicked != null)
				{
				    LinkLineDoubleClicked(this, new LinkLineEventArgs(dModel));
				}
			}

			// Reordering by drag in OnLinkLineMouseMove only happens once this flag is set and the
			// left button is held down.
			IsDragging = true;
        }

        private LinkLine SelectedControlLine { get; set; }

		/// <summary>
		/// Switch links when they are dragged beside each other - this is still slightly buggy.
		/// </summary>
		private void OnLinkLineMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
		{
			 if ((e.LeftButton == System.Windows.Input.MouseButtonState.Pressed) && IsDragging && !ReadOnly && !MonitoringEnabled)
			 {
				 var mousePosition = e.GetPosition(_canvas);

				 if (SelectedControlLine != null)
				 {
					 // SelectedControlLine belongs to the last Draw. After a redraw it may be a
					 // line that is no longer on the canvas, but its Tag still gives the link.
					 var link = SelectedControlLine.Tag as LogicalLinkViewModel;
					 if (link != null)
					 {
						 foreach (var linkLineKey in _linkLines)
						 {
							 if (!object.Equals(SelectedControlLine, linkLineKey.Value))
							 {
								 double mX = mousePosition.X;
								 double lineX = linkLineKey.Value.Start.X;

								 // stops too many link switches from occuring
								 if (System.Math.Abs(mX - lineX) < LinkSeparation / 2 ||
								     System.Math.Abs(lineX - mX) < LinkSeparation / 2)
								 {
									 SwitchLinks(link, linkLineKey.Key);
									 // Draw inside SwitchLinks rebuilds _linkLines. The loop has
									 // to stop after the first swap, because the dictionary it is
									 // walking has been replaced.
									 return;
								 }
							 }
						 }
					 }
				 }
			 }
		}

		/// <summary>
		/// Switches the position of two links in the list (and on the boards)
		/// </summary>
		private void SwitchLinks(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 link1, FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 link2)
		{
			int ind1 = link1.Index;
			int ind2 = link2.Index;

			//only going to move if we are at least 1 index away
			if (ind1 > ind2 || ind1 < ind2)
			{
				try
				{
					// If the second assignment throws, link2 already has ind1, and the finally
					// block still re-sorts and redraws with whatever indices are set.
					link2.Index = ind1;
					link1.Index = ind2;
				}
				catch (ArgumentOutOfRangeException)
				{
					//if outside the ranges we can quietly skip
				}
				finally
				{
					// Re-sorting by Index and redrawing moves both lines into their new columns at
					// once.
					_links = _links.OrderBy<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						, int>((FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 l) => l.Index).ToList();
					Draw();
				}
			}
		}

		/// <summary>
		/// Updates the selection state and notifies the code that uses us.
		/// </summary>
		private void UpdateSelection(object selectedItem, bool force = false)
		{
			// This guard is needed because setting SelectedItem further down raises
			// OnSelectionChanged, which calls back into this method. The flag makes that nested
			// call return at once, so the selection is not applied twice.
			if (_suppressSelectionUpdate) return;

			// A change counts only when the new item differs by reference from the current one.
			// Without force, setting the same item again does nothing, and no events are raised.
			bool changed = selectedItem != _currentSelection;
			if (!force && !changed) return;

			_suppressSelectionUpdate = true;

			// do this part before changing the current selection.
			object oldExternalSelection = GetExternalSelectionObject(_currentSelection);
			object newExternalSelection = GetExternalSelectionObject(selectedItem);

			// SelectionChanging is raised only for a real change. A forced redraw that re-applies
			// the same selection can never be cancelled.
			if (changed)
			{
				if (SelectionChanging != null)
				{
					SelectionChangingEventArgs cancelArgs = new SelectionChangingEventArgs(oldExternalSelection
						, newExternalSelection);
					SelectionChanging(this, cancelArgs);
					if (cancelArgs.Cancel)
					{
						// A cancelled change leaves the old selection and its highlighting
						// untouched. The flag must be reset here, or every later selection update
						// would be ignored.
						_suppressSelectionUpdate = false;
						return;
					}
				}
			}

			// deselect
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel oldLink
			 = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
			// Deselect the old item before switching. For a device, this also clears every link it
			// owns, so no stale highlight is left on lines or guides.
			if (oldLink != null)
			{
				SelectLink(oldLink, false);
			}
			else
			{
				FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice oldDevice
					 = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice;
				if (oldDevice != null)
				{
					oldDevice.IsSelected = false;
					foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
						 lnk in oldDevice.LogicalLinks)
					{
						SelectLink(lnk, false);
					}
				}
			}
			_currentSelection = selectedItem;

			// select
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				 newLink = selectedItem as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice newDevice
				 = selectedItem as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice;
			if (newLink != null)
			{
				SelectLink(newLink, true);
			}
			else if (newDevice != null)
			{
				newDevice.IsSelected = true;
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
					 lnk in newDevice.LogicalLinks)
				{
					SelectLink(lnk, true);
				}
				// Selecting a device also makes it the navigation target, just as a right-click
				// near it on a link line would.
				ClosestDevice = newDevice;
			}
			// SelectedItem always holds the external object, meaning the device's LinkableDevice
			// or the link's PublishLink, never the internal wrapper. Code bound two-way to it
			// therefore sees consumer types.
			SelectedItem = newExternalSelection;

			// SelectionChanged is raised only for a real change. The forced re-apply that comes at
			// the end of Draw stays silent.
			if (changed && SelectionChanged != null)
			{
				SelectionChanged(this, new FenveZa.OfflineCyclicData.Controls.Links.ViewModel.SelectionChangedEventArgs(oldExternalSelection, newExternalSelection
					));
			}

			_suppressSelectionUpdate = false;
		}

		/// <summary>
		/// Gets a device given an internal device, or gets the link given an internal link.
		/// </summary>
		private object GetExternalSelectionObject(object internalSelection)
		{
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice device
				 = internalSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice;
			if (device != null)
			{
				return device.LinkableDevice;
			}
			else
			{
				FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
					 link = internalSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
				if (link != null)
				{
					return link.PublishLink;
				}
			}
			return internalSelection;
		}

		/// <summary>
		/// Gets the Y position in the current link list of a given link device.
		/// </summary>
		private double GetDeviceVerticalPosition(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			 device)
		{
			LinkControl.LinkGuideInfo info;
			if (_guides.TryGetValue(device, out info))
			{
				return info.Y;
			}
			// A device with no guide is reported at Y = 0, the top of the canvas.
			return 0.0;
		}

		/// <summary>
		/// Goes through each device attached to this link. Gets it's position and finds the
		/// difference between that number and the mouse click position. The shortest distance
		/// is the closest device.
		/// </summary>
		private FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
			 GetClosestDevice(System.Windows.Point pos, FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 link)
		{
			// The search starts above any possible distance, so the first device with a guide
			// always wins.
			double closestFigure = int.MaxValue;
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
				 closest = null;
			if (link != null)
			{
				System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
					> devices = new System.Collections.Generic.List<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
					>();
				devices.Add(link.Publisher);
				devices.AddRange(link.Subscribers);
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
					 device in devices)
				{
					LinkControl.LinkGuideInfo info;
					if (_guides.TryGetValue(device, out info))
					{
						double dist = System.Math.Abs(pos.Y - info.Y);
						if (dist < closestFigure)
						{
							closestFigure = dist;
							closest = device;
						}
					}
				}
			}
			else
			{
				foreach (System.Collections.Generic.KeyValuePair<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
					, LinkControl.LinkGuideInfo> kvp in _guides)
				{
					double dist = System.Math.Abs(pos.Y - kvp.Value.Y);
					if (dist < closestFigure)
					{
						closestFigure = dist;
						closest = kvp.Key;
					}
				}
			}
			return closest;
		}

		/// <summary>
		/// Handle the selection of a link, either from a mouse selecting a link or from a
		/// link guide blob.
		/// </summary>
		private void SelectLink(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 logicalLink, bool selected)
		{
			try
			{
				FenveZa.OfflineCyclicData.Controls.Links.LinkLine line = GetLinkLine(logicalLink);
				// A link with no drawn line is left completely unchanged, including its IsSelected
				// flag.
				if (line == null)
				{
					return;
				}
				// IsSelected is set before the brush is chosen, because GetLinkDrawBrush reads it
				// when the link is offline.
				logicalLink.IsSelected = selected;

				System.Windows.Media.Brush lineStroke = GetLinkDrawBrush(logicalLink);
				System.Windows.Media.Brush guidelineStroke = selected ? GuideLineSelectedStroke : GuideLineStroke;
				line.Stroke = lineStroke;
				line.Fill = lineStroke;
				line.Opacity = selected ? 1 : UnselectedOpacity;

				// The indexer throws if the publisher or a subscriber has no guide. The catch
				// below then clears _currentSelection, and shapes not yet restyled keep their
				// previous brushes.
				_guides[logicalLink.Publisher].GuideLine.Stroke = guidelineStroke;
				_guides[logicalLink.Publisher].Blob.Stroke = guidelineStroke;
				_guides[logicalLink.Publisher].Blob.Fill = guidelineStroke;
				foreach (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase
					 linkable in logicalLink.Subscribers)
				{
					_guides[linkable].GuideLine.Stroke = guidelineStroke;
					_guides[linkable].Blob.Stroke = guidelineStroke;
					_guides[linkable].Blob.Fill = guidelineStroke;
				}
			}
            catch (System.Exception)
            {
                _currentSelection = null;
            }
		}

		/// <summary>
		/// Get the LinkLine corresponding to a given LogicalLink.
		/// </summary>
		private FenveZa.OfflineCyclicData.Controls.Links.LinkLine GetLinkLine(FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
			 logicalLink)
		{
			// The dictionary lookup works by instance. After BuildLogicalLinks creates new
			// LogicalLinkViewModel objects, an older instance is matched by LinkId instead. If
			// several lines share a LinkId, the last match wins.
			LinkLine logLine = _linkLines.ContainsKey(logicalLink) ? _linkLines[logicalLink]
				 : null;
			if (logLine == null)
			{
				foreach (System.Collections.Generic.KeyValuePair<FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
					, LinkLine> lnk in _linkLines)
				{
					if (lnk.Key.LinkId == logicalLink.LinkId)
					{
						logLine = lnk.Value;
					}
				}
			}
			return logLine;
		}
        #endregion Selecting things
        #region Key handling
        /// <summary>
        /// When navigating to a new device, move down from all drives onto their first options.
		/// We use next/previous device if you are currently inside a device.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
		{
			base.OnKeyDown(e);
			object toSelect = null;
			switch (e.Key)
			{
				case System.Windows.Input.Key.Up:
				case System.Windows.Input.Key.Down:
					FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice dev = null;
					FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice cur = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice;
					// Up and Down move only through options. If no option is selected, these keys
					// do nothing unless the selection is empty.
					if (cur != null && cur.Parent != null)
					{
						int oldIndex = cur.Parent.Options.IndexOf(cur);
						if (e.Key == System.Windows.Input.Key.Up && oldIndex > 0)
						{
							dev = cur.Parent.Options[oldIndex - 1];
						}
						else if (e.Key == System.Windows.Input.Key.Down && oldIndex < cur.Parent.Options.Count - 1)
						{
							dev = cur.Parent.Options[oldIndex + 1];
						}
						else if (e.Key == System.Windows.Input.Key.Down)
						{
							// Moving Down past the last option jumps to the first option of the
							// next drive.
							int idx = InternalDevices.IndexOf(cur.Parent);
							if (InternalDevices.Count > idx + 1)
							{
								dev = InternalDevices[idx + 1].Options.FirstOrDefault();
							}
						}
						else if (e.Key == System.Windows.Input.Key.Up)
						{
							int idx = InternalDevices.IndexOf(cur.Parent);
							if (idx > 0)
							{
								// Moving Up past the first option also lands on the first option
								// of the previous drive, not its last.
								dev = InternalDevices[idx - 1].Options.FirstOrDefault();
							}
						}
					}
					toSelect = dev;
					e.Handled = true;
					break;
				case System.Windows.Input.Key.Left:
					e.Handled = true;
					if (_currentSelection == null)
					{
						if (_links != null && _links.Count > 0)
						{
							toSelect = _links[_links.Count - 1];
						}
					}
					else
					{
						FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel link = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
						if (link != null)
						{
							int idx = _links.IndexOf(link);
							if (idx == 0)
							{
								// Moving Left from the first link selects the first drive. The
								// conversion below then turns that into the drive's first option.
								toSelect = InternalDevices[0];
							}
							else
							{
								int newIdx = idx - 1;
								if (newIdx >= 0 && _links.Count > newIdx)
								{
									toSelect = _links[newIdx];
								}
							}
						}
					}
					ClosestDevice = null;
					break;
				case System.Windows.Input.Key.Right:
					e.Handled = true;
					if (_currentSelection == null)
					{
						if (_links != null && _links.Count > 0)
						{
							toSelect = _links[0];
						}
					}
					else
					{
						FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel link = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
						if (link != null)
						{
							int idx = _links.IndexOf(link);
							if (idx < _links.Count - 1)
							{
								toSelect = _links[idx + 1];
							}
						}
						else if (_currentSelection is FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkDevice)
						{
							if (_links.Count > 0) toSelect = _links[0];
						}
					}
					ClosestDevice = null;
					break;
				case System.Windows.Input.Key.Escape:
					EndCreatingNewLinkMode(true);
					break;
                case System.Windows.Input.Key.Delete:
                    OnDelete();
					break;
			}
			// A whole drive is never selected by key. Up takes its last option, and other keys
			// take the first. A drive without options stays selected as it is.
			if (toSelect is FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive)
			{
				FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive drive = (FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
					)toSelect;
				if (drive.Options.Count > 0)
				{
					toSelect = e.Key == System.Windows.Input.Key.Up ? drive.Options[drive.Options.Count
						 - 1] : drive.Options[0];
				}
			}

			if (toSelect == null && _currentSelection == null)
			{
				if (e.Key == System.Windows.Input.Key.Left || e.Key == System.Windows.Input.Key.Right ||
					e.Key == System.Windows.Input.Key.Up || e.Key == System.Windows.Input.Key.Down)
				{
					// With nothing selected, any arrow key starts at the first drive, and the
					// conversion above has already run.
					toSelect = InternalDevices.Count > 0 ? InternalDevices[0] : null;
				}
			}

			if (toSelect != null)
			{
				UpdateSelection(toSelect);
			}
		}
		#endregion Key handling

		#region Delete link
		/// <summary>
		/// Called when the user deletes a link to fire off the event to the code using us.
		/// </summary>
		private void OnDelete()
		{
			// In read-only mode, which includes monitoring, deletion is ignored.
			if (ReadOnly) return;
			FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel
				 link = _currentSelection as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalLinkViewModel;
			if (link != null)
			{
				if (DeletingLink != null)
				{
					DeletingLink(this, new DeletingLinkEventArgs(link));
					// The selection is cleared and the view refreshed only when a DeletingLink
					// handler exists. Clearing first stops Refresh from reselecting the deleted
					// link.
					_currentSelection = null;
					Refresh();
				}
			}
		}
		#endregion Delete link

		#region New link mode
		/// <summary>
		/// Gives the control focus when the left button is pressed on it.
		/// </summary>
		protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs
			 e)
		{
			base.OnPreviewMouseDown(e);
			// Each press ends any earlier drag; a press on a link line starts a new one.
			IsDragging = false;
			// Focus is taken on press so that the keys in OnKeyDown reach this control.
			if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && !IsFocused
				)
			{
				Focus();
			}
		}
		/// <summary>
		/// Called when the user clicks down on the main links control, useful for ending
		/// selection of things.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Input.MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
			// Only presses that no line or device handled reach here, so clicking empty space
			// clears the selection.
			if (!e.Handled && e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
			{
				UpdateSelection(null);
			}
		}
		protected override void OnMouseUp(System.Windows.Input.MouseButtonEventArgs e)
		{
			// Releasing the mouse while creating a link drops it on the current target, if there
			// is one.
			if (_creatingNewLink)
			{
				EndCreatingNewLinkMode(false);
				e.Handled = true;
			}
			base.OnMouseUp(e);
		}
		protected override void OnMouseMove(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (_creatingNewLink && _newLinkSource != null)
			{
				System.Windows.Point newDroppingPoint = e.GetPosition(_deviceListControl);
				bool likelyValidTarget = false;
				string toolTip = string.Empty;
				System.Windows.Media.HitTestResult hit = System.Windows.Media.VisualTreeHelper.HitTest(_deviceListControl, newDroppingPoint);
				if (hit != null && hit.VisualHit is System.Windows.FrameworkElement)
				{
					FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase target
						 = ((System.Windows.FrameworkElement)hit.VisualHit).DataContext as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LinkableDeviceBase;
					FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive log = target as FenveZa.OfflineCyclicData.Controls.Links.ViewModel.LogicalDrive
						;
					// Hovering over a drive is treated as targeting its fitted Ethernet device,
					// when it has one.
					if (log != null && log.FittedEthernet != null)
					{
						target = log.FittedEthernet;
					}
					// The source cannot be its own target. Hovering over it counts as no valid
					// target.
					if (target != null && target != _newLinkSource)
					{
						// The highlight moves off the previous target before a new one is checked,
						// so at most one device shows IsTargetting.
						if (_newLinkTarget != null)
						{
							_newLinkTarget.IsTargetting = false;
						}
						likelyValidTarget = true;
						if (PreviewLinkAdding != null)
						{
							LinkAddingEventArgs args = new LinkAddingEventArgs(_newLinkSource, target);
							PreviewLinkAdding(this, args);
							// A consumer can reject a target through Cancel. Its Tooltip is still
							// shown, for example to explain the rejection.
							if (args.Cancel)
							{
								likelyValidTarget = false;
							}
							toolTip = args.Tooltip;
						}
						if (likelyValidTarget)
						{
							_newLinkTarget = target;
							target.IsTargetting = true;
							_newLinkAdorner.IsGood = true;
							_newLinkAdorner.ToolTip = toolTip;
						}
					}
				}
				_newLinkAdorner.Update(new System.Windows.Point(_scrollViewer.HorizontalOffset, 
					newDroppingPoint.Y), toolTip);
				if (!likelyValidTarget)
				{
					if (_newLinkTarget != null)
					{
						_newLinkTarget.IsTargetting = false;
					}
					_newLinkAdorner.IsGood = false;
					_newLinkTarget = null;
				}
				if (_scrollViewer != null)
				{
					//autoscroll
					if (_cachedScrollViewerHeight < 1)
					{
						//cache at the beginning for faster drag operations
						_cachedScrollViewerHeight = _scrollViewer.ActualHeight;
					}
					double posY = e.GetPosition(_scrollViewer).Y;
					// The edge zones are 10 high. Example: with a height of 400, Y below 10
					// scrolls up and Y above 390 scrolls down.
					if (posY < AutoScrollEdgeThreshold || posY > _cachedScrollViewerHeight - AutoScrollEdgeThreshold)
					{
						//the scroll position is different than actual mouse position.
						StartAutoScroll(posY >= AutoScrollEdgeThreshold);
					}
					else
					{
						StopAutoScroll();
					}
				}
				e.Handled = true;
			}
		}
		/// <summary>
		/// Adds a new link if we have a new target, or just stops creating a new link.
		/// </summary>
		private void EndCreatingNewLinkMode(bool cancel)
		{
			// Escape and mouse-up both end up here. The guard makes a second call harmless.
			if (!_creatingNewLink) return;
			_creatingNewLink = false;
			ReleaseMouseCapture();
			System.Windows.Documents.AdornerLayer.GetAdornerLayer(_canvas).Remove(_newLinkAdorner
				);
			_newLinkAdorner = null;
			// A link is reported only when the drop was not cancelled and a valid target was
			// found. The control adds nothing itself; the LinkAdding handler does.
			if (!cancel && _newLinkTarget != null)
			{
				_newLinkTarget.IsTargetting = false;
				if (LinkAdding != null)
				{
					LinkAdding(this, new LinkAddingEventArgs(_newLinkSource, _newLinkTarget));
				}
			}
			_newLinkSource = null;
			_newLinkTarget = null;
			// The release of capture and the removal of the adorner must also end autoscrolling,
			// or the timer would keep scrolling.
			StopAutoScroll();
		}

		/// <summary>
		/// Creates and starts the timer.
		/// </summary>
		/// <param name="goingDown">
		/// true = scrolling down
		/// false = scrolling up
		/// </param>
		private void StartAutoScroll(bool goingDown)
		{
			// Only one timer runs at a time. Its direction is fixed until StopAutoScroll is
			// called, even if the pointer moves to the other edge.
			if (_scrollTimerStarted)
				return;
			_cachedScrollViewerHeight = _scrollViewer.ActualHeight;
			_scrollTimerStarted = true;
			// The timer starts at once and fires every 50 ms on a thread pool thread. The
			// Dispatcher is passed in so the callback can reach the UI thread.
			_scrollTimer = new System.Threading.Timer(OnScrollTimer, new object[] { Dispatcher, goingDown },
				0,
				50);
		}
		/// <summary>
		/// Stops and disposes of the timer.
		/// </summary>
		private void StopAutoScroll()
		{
			if (!_scrollTimerStarted)
				return;
			_scrollTimerStarted = false;
			_scrollTimer.Dispose();
			_scrollTimer = null;
			// Clearing the cached height makes the next drag measure the viewer again.
			_cachedScrollViewerHeight = 0;
		}
		/// <summary>
		/// Scrolls the viewer when reaching the end of the visible area during a drag operation.
		/// Uses asynchronous calls to scroll so it doesn't hang on a mouse move event.
		/// </summary>
		private void OnScrollTimer(object data)
		{
			// A callback already queued can still run after StopAutoScroll. This check makes it do
			// nothing.
			if (!_scrollTimerStarted)
				return;
			//running on seperate thread
			System.Windows.Threading.Dispatcher disp = (System.Windows.Threading.Dispatcher
				)((object[])data)[0];
			int delta = (bool)((object[])data)[1] ? AutoScrollDelta : -AutoScrollDelta;
			// ScrollViewer may only be used on its UI thread, so each step of AutoScrollDelta (30)
			// is marshalled there.
			disp.Invoke(new System.Action(() =>
			{
				_scrollViewer.ScrollToVerticalOffset(_scrollViewer.VerticalOffset + delta);
			}), System.Windows.Threading.DispatcherPriority.Normal);
		}
		#endregion New link mode

		#region IDisposable Members
		/// <summary>
		/// Dispose of the timer
		/// </summary>
		public void Dispose()
		{
			// The timer is disposed here without clearing _scrollTimerStarted.
			if (_scrollTimer != null)
				_scrollTimer.Dispose();
			InternalDevices.Clear();
		}
		#endregion IDisposable Members
	}
}
