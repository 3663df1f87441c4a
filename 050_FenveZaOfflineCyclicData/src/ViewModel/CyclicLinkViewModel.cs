using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.DeviceObject;
using FenveZa.ElreVia.Comms.Address;
using FenveZa.OfflineCyclicData.Addresses;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Folders;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Objects;
using FenveZa.OfflineCyclicData.Utils;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.OfflineCyclicData.ViewModel
{
	public class CyclicLinkViewModel : WrappedObjectViewModelBase, IFolderItem
	{
		/// <summary>
		/// This is a common .Net object that contains a Read and a Write object.
		/// This object does not implement ICloneable but will generate clones when requested.
		/// </summary>
		protected FrameworkObjectWrapper<ICyclicLink> Link;

		private MappingCollectionViewModel _mappings;
		private LateDataHandlerViewModel _lateDataHandler;
		private TimeoutHandlerViewModel _timeoutHandler;
		private string _parentDeviceName;

		private static IMulticastAddressPool Pool { get { return CyclicSysInstances.MulticastAddressPool; } }

		// reduce verbosity by subscribing to the wrapper rather than view separately
		internal ICyclicLink ReadModel { get { return Link.ReadObject; } }
		internal ICyclicLink WriteModel { get { return Link.WriteObject; } }

		private SectionViewModel Section { get; set; }

		/// <summary>
		/// Reports whether the device is in Easy Mode - i.e., not a Cyclic Link Device
		/// </summary>
		public bool IsEasyMode => ReadModel.IsEasyModeLink;

		// The name of the device, not including the full path.
		public string ParentDeviceName
		{
			get { return _parentDeviceName; }
			private set
			{
				if (_parentDeviceName == value)
					return;

				_parentDeviceName = value;
				OnPropertyChanged("ParentDeviceName");
			}
		}

		public bool ParentIsNotIoCoupler => !DeviceTypeHelper.IsCoupler(FrameworkObjectHelper.GetParentToRead<IDeviceObject>(ReadModel)?.MetaObject);

		/// <summary>
		/// Gets the summary string
		/// </summary>
		public string SummaryString => BuildSummaryString();

		/// <summary>
		/// A full title string for use within the read-only links dialogue
		/// </summary>
		public string Title => String.Format("{0} : {1}", IsPublishing ? "Transmitter" : "Receiver", ParentDeviceName);

		/// <summary>
		/// A short title for use on the link editor tab
		/// </summary>
		public string ShortTitle => String.Format("{0} link {1}", IsSync ? "Synchronized" : "Cyclic", LinkId);

		/// <summary>
		/// Parent of the link - the device to which it is attached - eg, the MCM
		/// </summary>
		public LinkDeviceViewModel Parent { get; private set; }
		
		#region Link properties

		public virtual int LinkId
		{
			// Reads come from the read object and writes go to the write object; the guard avoids
			// writes and notifications when the value has not changed.
			get { return ReadModel.LinkId;}
			set
			{
				if (ReadModel.LinkId != value)
				{
					WriteModel.LinkId = value; 
					OnPropertyChanged("LinkId");
				}
			}
		}
		
		public virtual bool AutoConfigure
		{
			get
			{
				// no Write accessor since meta has the attribute and is read only
				return ReadModel.AutoConfigure;
			}
		}

		public virtual LinkType LinkType
		{
			get
			{
				// protect against new default values
				return ReadModel.LinkType;
			}
		}

		public virtual bool IsSync
		{
			get
			{
				return ReadModel.LinkType == LinkType.Synchronous;
			}
		}

		public virtual bool IsCyclic
		{
			get
			{
				return ReadModel.LinkType == LinkType.NonSynchronous;
			}
		}

		public virtual bool IsPublishing
		{
			get
			{
				return ReadModel.LinkDirection == LinkDirection.Publish;
			}
		}

		public virtual bool IsSubscribing
		{
			get
			{
				return ReadModel.LinkDirection == LinkDirection.Subscribe;
			}
		}

		public virtual IPAddress TransportAddress
		{
			get
			{
				return ReadModel.TransportAddress;
			}
			set
			{
				// IPAddress doesn't implement equality operators - so use Equals instead
				if (!Equals(ReadModel.TransportAddress, value))
				{
					WriteModel.TransportAddress = value;
					OnPropertyChanged("TransportAddress");
					OnPropertyChanged("TransportAddressStr");
				}
			}
		}

		public virtual string TransportAddressStr
		{
			get
			{
				if (TransportAddress != null)
				{
					// IPAddress.Any marks an address not yet assigned by a compile.
					if (Equals(TransportAddress, IPAddress.Any))
					{
						return "(please compile)";
					}
					else
					{
						return TransportAddress.ToString();
					}
				}
				else
				{
					return string.Empty;
				}
			}
		}

		public virtual long SamplePeriod
		{
			get
			{
				return ReadModel.SamplePeriod;
			}
			set
			{
				if (!Equals(ReadModel.SamplePeriod, value))
				{
					WriteModel.SamplePeriod = value;
					// A new sample period invalidates the delay computed by the build; zero makes
					// ActualMotionEngineDelayStr ask for a compile.
					WriteModel.ActualMotionEngineDelay = 0;
					OnPropertyChanged("SamplePeriod");
					OnPropertyChanged("SamplePeriodString");
					OnPropertyChanged("MinTimeout");
					OnPropertyChanged("DefaultTimeoutStr");
					OnPropertyChanged("ActualMotionEngineDelay");
					OnPropertyChanged("ActualMotionEngineDelayStr");
				}
			}
		}

		public virtual string SamplePeriodString
		{
			get
			{
				// manually convert to a user readable string, since using AdditionalCommonProperties approach will mean
				// changes elsewhere don't get fed through (TimeValueHelper has no OnPropertyChanged or supports INPC)
				String samplePeriodString = String.Format("{0} {1}", SamplePeriod, "μs");
				// Whole milliseconds only, by integer division: 1500 μs shows as "1 ms", 999 μs as
				// "999 μs".
				if (SamplePeriod >= 1000)
				{
					samplePeriodString = String.Format("{0} {1}", SamplePeriod / 1000, "ms");
				}

				return samplePeriodString;
			}
		}

		public virtual int SampleRateIncrement
		{
			get
			{
				if (ReadModel.LinkType == LinkType.Synchronous)
				{
					// Synchronous links step by the parent device's motion engine cycle time;
					// cyclic links step by 1000.
					return (int)FrameworkObjectHelper.GetParentToRead<ILinkDevice>(ReadModel).DeviceCapabilities.MotionEngineCycleTime;
				}
				else
				{
					return 1000;
				}
			}
		}

		public uint MotionEngineDelay
		{
			get { return ReadModel.MotionEngineDelay; }
			set
			{
				if (ReadModel.MotionEngineDelay != value)
				{
					WriteModel.MotionEngineDelay = value;
					// A new requested delay invalidates the computed value the same way a new
					// sample period does.
					WriteModel.ActualMotionEngineDelay = 0;
					OnPropertyChanged("MotionEngineDelay");
					OnPropertyChanged("ActualMotionEngineDelay");
					OnPropertyChanged("ActualMotionEngineDelayStr");
				}
			}
		}

		public uint ActualMotionEngineDelay
		{
			get { return ReadModel.ActualMotionEngineDelay; }
		}

		public string ActualMotionEngineDelayStr
		{
			get
			{
				if (ActualMotionEngineDelay == 0)
				{
					// this is only set in the build. need a compilation to update this.
					return "Please compile";
				}
				return new TimeValueHelper(TimeUnit.Nano, ActualMotionEngineDelay, RoundingMode.None).ToLongString();
			}
		}

		public virtual MappingMode MappingMode
		{
			get
			{
				// protect against new default values
				return ReadModel.MappingMode;
			}
			set
			{
				if (!Equals(ReadModel.MappingMode, value))
				{
					WriteModel.MappingMode = value;
					OnPropertyChanged("MappingMode");
				}
			}
		}

		public virtual bool IecObjectMappings
		{
			get
			{
				// protect against new default values
				return ReadModel.IecObjectMappings;
			}
			set
			{
				if (!Equals(ReadModel.IecObjectMappings, value))
				{
					WriteModel.IecObjectMappings = value;
					OnPropertyChanged("IecObjectMappings");
				}
			}
		}

		public virtual bool SupportsIecObjectMappings
		{
			get
			{
				// protect against new default values
				return Parent.Capabilities.SupportsIecObjectMappings;
			}
		}

		public virtual MappingCollectionViewModel Mappings
		{
			get { return _mappings ?? (_mappings = new MappingCollectionViewModel(this)); }
		}

		public virtual ILinkCapabilities LinkCapabilities
		{
			get
			{
				return FrameworkObjectHelper.GetCapabilities(ReadModel);
			}
		}

		public virtual Guid SectionId
		{
			get
			{
				return ReadModel.SectionId;
			}
			set
			{
				if (ReadModel.SectionId == value)
					return;

				WriteModel.SectionId = value;
				OnPropertyChanged("SectionId");
			}
		}

		#endregion
		
		/// <summary>
		/// Gets the LateDataHandler sub view model.
		/// </summary>
		/// <remarks>
		/// Defensive.
		/// </remarks>
		public virtual LateDataHandlerViewModel LateDataHandler 
		{ 
			get { return _lateDataHandler ?? (_lateDataHandler = new LateDataHandlerViewModel(this)); }
		}

		/// <summary>
		/// Gets the TimeoutHandler sub view model.
		/// </summary>
		/// <remarks>
		/// Defensive.
		/// </remarks>
		public virtual TimeoutHandlerViewModel TimeoutHandler
		{
			get { return _timeoutHandler ?? (_timeoutHandler = new TimeoutHandlerViewModel(this)); }
		}

		/// <summary>
		/// Gets the minimum timeout.
		/// </summary>
		/// <value>
		/// The minimum timeout.
		/// </value>
		public virtual uint MinTimeout
		{
			// Example: a 4000 μs sample period with a minimum addition of 1000 gives 5000; the sum
			// is cast to uint.
			get { return (uint)(SamplePeriod + LinkCapabilities.MinimumTimeoutAddition); }
		}

		/// <summary>
		/// Gets the default timeout - This is what should get written in the timeout fields on the MCM, and no longer updated by the CFG at net start-time.
		/// </summary>
		/// <value>
		/// The default timeout.
		/// </value>
		public virtual uint DefaultTimeout
		{
			get { return ReadModel.GetRecommendedTimeout();}
		}

		public virtual string DefaultTimeoutStr
		{
			get
			{
				return new TimeValueHelper(TimeUnit.Micro, DefaultTimeout, RoundingMode.None).ToLongString();
			}
		}


		public IEnumerable<IPAddress> MulticastAddresses
		{
			get
			{
				// if currently assigned an unrecognised address, return that as well
				if ((Pool.IsMulticastAddress(TransportAddress, false)) && 
					(!Pool.AvailableAddresses.Contains(TransportAddress)))
				{
					List<IPAddress> addresses = new List<IPAddress>();
					addresses.AddRange(Pool.AvailableAddresses);
					addresses.Add(TransportAddress);
					addresses.Sort(delegate(IPAddress a, IPAddress b)
					{
						return IPExtensions.Compare(a, b);
					});
					return addresses;
				}
				return Pool.AvailableAddresses;
			}
		}

		public bool EnableMutlicastCheckbox
		{
			get
			{
				// Only Easy Mode links can change multicast mode.
				if (!IsEasyMode)
					return false;
				bool multicastAddressesAvailable = Pool.AvailableAddresses.Any();
				// Broadcast can switch to multicast whenever at least one pool address is free.
				if (Equals(TransportAddress, IPAddress.Broadcast) && multicastAddressesAvailable)
				{
					return true;
				}
				if (Pool.IsMulticastAddress(TransportAddress, false) || multicastAddressesAvailable)
				{
					IEnumerable<ILinkDevice> devices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices(ReadModel.LinkId, LinkDirection.Subscribe);
					if (devices == null)
					{
						return false;
					}
					// Multicast is only offered while fewer than two devices subscribe to this
					// link ID; a null device list disables it.
					return devices.Count() < 2;
				}
				return false;
			}
		}

		public bool EnableBroadcastCheckbox
		{
			get
			{
				if (IsEasyMode)
				{
					// Broadcast is locked only for an Easy Mode link already on broadcast, with no
					// free multicast addresses and two or more subscribers, since multicast is
					// then unavailable.
					if (Equals(TransportAddress, IPAddress.Broadcast) && !Pool.AvailableAddresses.Any())
					{
						IEnumerable<ILinkDevice> devices = CyclicSysInstances.LinkManager.GetReadOnlyLinkDevices(ReadModel.LinkId, LinkDirection.Subscribe);
						if ((devices != null) && (devices.Count() >= 2))
						{
							return false;
						}
					}
				}
				return true;
			}
		}

		//A slightly hacky variable to store the address(this is not the actual transport address- just a bag), when changing between unicast and multicast modes.
		internal IPAddress PreferredMulticastIpAddress { get; set; }

		#region Constructor

		public CyclicLinkViewModel(FrameworkObjectWrapper<ICyclicLink> link, LinkDeviceViewModel parent, SectionViewModel section)
		{
			if (link == null)
				throw new ArgumentNullException("link");

			Link = link;
			Section = section;
			// Subscribed here and removed in Dispose so a reload re-raises every dependent
			// property.
			Link.Reloaded += OnLinkObjectReloaded;
			Parent = parent;
			// The parent link device is needed here; the name is taken once and not refreshed on
			// reload.
			ParentDeviceName = FrameworkObjectHelper.GetParentToRead<ILinkDevice>(ReadModel).FullDevicePathName;
		}

		#endregion

		#region Public Methods
		
		internal void Save()
		{
			Link.Save(true);
		}

		internal void LinkSettingsPanelReload()
		{
			OnPropertyChanged("TransportAddress");
			OnPropertyChanged("TransportAddressStr");
			OnPropertyChanged("IsEasyMode");
			OnPropertyChanged("MulticastAddresses");
			OnPropertyChanged("EnableMutlicastCheckbox");
			OnPropertyChanged("EnableBroadcastCheckbox");
		}

		#endregion

		#region Overrides

		public override IMetaObject MetaObject
		{
			get
			{
				return Link.MetaObject;
			}
		}

		public int SectionIndex
		{
			get
			{
				if ((Section != null) && (MetaObject != null))
				{
					// Only meaningful with both a section and a meta object; -1 means no position.
					return Section.GetPublishingLinkIndex(MetaObject.ObjectGuid);
				}
				else
				{
					return -1;
				}
			}
			set
			{
				if (Section == null)
					return;
				// Reading SectionIndex first skips a write when the position is unchanged.
				if (SectionIndex != value)
				{
					if (MetaObject != null)
					{
						Section.SetPublishingLinkIndex(MetaObject.ObjectGuid, value);
					}
				}
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			if (Link != null)
				Link.Reloaded -= OnLinkObjectReloaded;
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Gets a simple string to sum up the main points of a CyclicLink such as its type, mapping count and sample time
		/// For example: Synchronous link with 4 mappings running at 4 ms
		/// </summary>
		private string BuildSummaryString()
		{
			string linkTypeString = LinkType == LinkType.Synchronous ? "Synchronous" : "Cyclic";
			string sampleTime = string.Format("{0} {1}", SamplePeriod, "μs");
			if (SamplePeriod >= 1000)
			{
				sampleTime = string.Format("{0} {1}", SamplePeriod / 1000, "ms");
			}
			// Mapping slots of type Unused are not counted in the summary.
			return string.Format("{0} link with {1} mappings running at {2}", linkTypeString, Mappings.Count(m => m.Type != MappingType.Empty), sampleTime);
		}

		private void OnLinkObjectReloaded(object sender, EventArgs e)
		{
			OnPropertyChanged("SummaryString");
			OnPropertyChanged("Title");
			OnPropertyChanged("ShortTitle");
			OnPropertyChanged("LinkId");
			OnPropertyChanged("AutoConfigure");
			OnPropertyChanged("LinkType");
			OnPropertyChanged("IsSync");
			OnPropertyChanged("IsCyclic");
			OnPropertyChanged("IsPublishing");
			OnPropertyChanged("IsSubscribing");
			OnPropertyChanged("SamplePeriod");
			OnPropertyChanged("SamplePeriodString");
			OnPropertyChanged("MinTimeout");
			OnPropertyChanged("DefaultTimeoutStr");
			OnPropertyChanged("TransportAddress");
			OnPropertyChanged("TransportAddressStr");
			OnPropertyChanged("ActualMotionEngineDelay");
			OnPropertyChanged("ActualMotionEngineDelayStr");
		}

		#endregion
	}
}
