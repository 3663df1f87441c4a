/*
 * Builds an SML byte image of one device's configuration and cyclic links, writes it to the device
 * as a file, and interprets the status file the device returns. CreateSmlByteArray drives the
 * SmlCommsUser held in _fileUser. Go binds it to a memory stream, then a static configuration
 * write, the startup-parameter sections and one section per active link are added in that order,
 * and Stop runs before the CRC is read. DownloadToDevice saves that image beside the primary
 * project, checks the firmware with an identify request and sends the bytes. DeleteFile and
 * FirmwareSupported use short-lived polling users that pump Windows messages while they wait.
 * GetStatusFileDownloadResult fetches the status file and passes each section response to write or
 * cyclic-link handlers that log each parameter and each link.
 */
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using FenveZa.ElreVia.Comms.Exceptions;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicData.Devices;
using FenveZa.OfflineCyclicData.Files.Exceptions;
using FenveZa.OfflineCyclicData.Links;
using FenveZa.OfflineCyclicData.Links.Mappings;
using FenveZa.OfflineCyclicData.Meta;
using FenveZa.OfflineCyclicData.Networks;
using FenveZa.OfflineCyclicData.Options;
using FenveZa.OfflineCyclicData.Properties;
using FenveZa.OfflineCyclicData.Sections;
using FenveZa.OfflineCyclicData.StartupParameters;
using FenveZa.OfflineCyclicData.Utils;
using System;
using System.Collections.Generic;
// using System.Data; // nothing here uses it (its MappingType would hide the links' one)
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FenveZa.OfflineCyclicData.Files
{
	/// <summary>
	/// Holds one device and one SmlCommsUser; the same file user both writes the SML image and
	/// parses the returned status file.
	/// </summary>
	internal class SmlFileHandler : ISmlFileHandler, IDisposable
	{
		/// <summary>
		/// Read on each access, so logging goes through whatever message service CyclicSysInstances
		/// holds at that moment.
		/// </summary>
		private static Messages.ICyclicMessageService Msg => CyclicSysInstances.MessageService;

		private const string SmlFileExtension = "sml";
		private const string StatusFileExtension = "status";

		/// <summary>
		/// Size passed to ParameterAddress.Null for mappings flagged IsNullMapping in
		/// CreateParameterAddress.
		/// </summary>
		private const byte NullMappingSize = 4;

		/// <summary>
		/// Created once per handler and shared by CreateSmlByteArray, the section builders and
		/// ProcessRawStatusFile; Dispose sets it to null.
		/// </summary>
		private SmlCommsUser _fileUser;

		private bool _disposed;

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="SmlFileHandler"/> class.
		/// </summary>
		/// <param name="device">The device.</param>
		/// <exception cref="System.ArgumentNullException">device</exception>
		public SmlFileHandler(ILinkDevice device)
		{
			// A null device throws at once. OwnerGuid is taken from the device's meta object here
			// and is the log target when status-file results are reported.
			Device = device ?? throw new ArgumentNullException("device");
			OwnerGuid = device.MetaObject.ObjectGuid;
			_fileUser = new SmlCommsUser();
		}
		#endregion

		#region Properties
		public Guid OwnerGuid { get; private set; }

		/// <inheritdoc />
		public ILinkDevice Device { get; private set; }

		/// <inheritdoc />
		public bool IsStatusFileUploaded { get; private set; }
		#endregion

		#region Methods
		/// <inheritdoc />
		public byte[] CreateSmlByteArray(out uint crc, bool saveToDisk = false)
		{
			using var memoryStream = new MemoryStream();

			crc = 0;
			// If Go does not return STATUS_OK, no section is added, Stop is not called and crc
			// stays 0.
			var status = _fileUser.Go(memoryStream);
			if (status == T_STATUS.STATUS_OK)
			{
				// Sections go in a fixed order: static device parameters first, then
				// startup-parameter sections, then one section per link.
				if (Device.DeviceCapabilities.SupportsParameterMappings)
				{
					AddStaticDeviceConfigurationParameters();
				}

				if (Device.DeviceCapabilities.SupportsStartupLists)
				{
					AddStartupParametersFromProviders();
				}
				// Inactive links are left out of the image.
				foreach (var cyclicLink in CyclicLinkHelper.GetLinks(Device).Where(l => l.Active))
				{
					AddLinkSection(cyclicLink);
				}

				// DataCrc is read only after Stop, once every section has been written.
				_fileUser.Stop();
				crc = _fileUser.DataCrc;
			}

			var byteArray = memoryStream.ToArray();
			// The disk copy goes through CopyToFile directly, so it overwrites via File.Create
			// without the attribute reset that CreateFileFromBytes does.
			if (saveToDisk)
				CopyToFile(byteArray, GenerateFilename(SmlFileExtension));

			return byteArray;
		}

		/// <inheritdoc />
		public SmlProcessingResult? GetStatusFileDownloadResult(ISmlFileSettings settings)
		{
			var statusFileReader = new StatusFileReader(settings, Device.Protocol, Device.Address);
			var bytes = statusFileReader.GetStatusFileResult();

			// Recomputed on every call, so a later call that gets no bytes resets it to false and
			// returns null.
			IsStatusFileUploaded = (bytes != null);
			if (IsStatusFileUploaded)
			{
				return ProcessRawStatusFile(bytes);
			}

			return null;
		}

		/// <inheritdoc />
		public bool DeleteFile(ISmlFileSettings settings)
		{
			var request = new FileDeleteMessageRequest
			{
				TargetFileName = settings.TargetFilePath
			};

			object body = null;
			T_RESPONSE_STATUS status = default;

			using (PollingCommsUser user = CreateActiveUser())
			{
				if (user.FileDelete(Device.Address, request) == T_STATUS.STATUS_OK)
				{
					// Polls until the reply arrives, pumping the Windows message queue between
					// polls so the UI keeps responding.
					while (!user.ResponseWaiting(out body, out status))
					{
						Application.DoEvents();
					}

					// True only when the response status is OK and the body is a delete response
					// reporting a successful delete; a body of any other type makes the comparison
					// false.
					return status == T_RESPONSE_STATUS.RESPONSE_STATUS_OK && (body as FileDeleteMessageResponse)?.Status == T_FILE_STATUS.FILE_STATUS_DELETE_FILE_SUCCESSFUL;
				}
			}

			// Reached when the delete request itself is not accepted by the polling user.
			return false;
		}

		/// <inheritdoc />
		public FileDownloadStatus DownloadToDevice(ISmlFileSettings settings)
		{
			// put file onto PC from Object
			var data = CreateSmlByteArray(out var _);
			// The local copy is written before any device traffic, so a failure to write it throws
			// FileSmlCreateException and nothing is sent.
			CreateFileFromBytes(data, GenerateFilename(SmlFileExtension));

			// check firmware version supported
			try
			{
				// FirmwareSupported throws GeneralCommsStatusException only for a non-OK identify
				// reply, which maps to Timeout here. If the identify request cannot be sent, or
				// the body is not an identify response, it returns false and the result is
				// FirmwareTooOld.
				if (!FirmwareSupported())
					return FileDownloadStatus.FirmwareTooOld;
			}
			catch (GeneralCommsStatusException ex)
			{
				if (ex.Status != T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
					return FileDownloadStatus.Timeout;
			}

			// copy into the drive
			var request = new FileWriteBytesMessageRequest { Bytes = data, TargetFileName = settings.TargetFilePath };

			object body = null;
			T_RESPONSE_STATUS status = default;

			using (PollingCommsUser user = CreateActiveUser())
			{
				if (user.FileWriteBytes(Device.Address, request) == T_STATUS.STATUS_OK)
				{
					while (!user.ResponseWaiting(out body, out status))
					{
						Application.DoEvents();
					}

					// Success needs all three: an OK response status, a
					// FileWriteBytesMessageResponse body and a FILE_COPY_OK file status.
					if (status == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
					{
						if (body is FileWriteBytesMessageResponse response)
						{
							if (response.Status == T_FILE_STATUS.FILE_COPY_OK)
							{
								return FileDownloadStatus.Ok;
							}
						}

						switch (status)
						{
							// An OK answer whose file status is not copy OK: the device did not
							// write the file.
							case T_RESPONSE_STATUS.RESPONSE_STATUS_OK:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_MEMORY_WRITE_BLOCKED:
								return FileDownloadStatus.FileNotOpened;

							case T_RESPONSE_STATUS.RESPONSE_STATUS_SERVER_NOT_READY:
								return FileDownloadStatus.Timeout;

							case T_RESPONSE_STATUS.RESPONSE_STATUS_MESSAGE_NOT_RECOGNISED:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_MESSAGE_SWITCH:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_READ_ONLY:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_NON_SENSE:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_MESSAGE_BUSY:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_CRC_MISMATCH:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_CANT_DO_NOW:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_WAKE_UP:
							case T_RESPONSE_STATUS.RESPONSE_STATUS_IDENTIFIER_NOT_RECOGNISED:
								return FileDownloadStatus.DeviceNotAvailable;

							default:
								throw new ArgumentOutOfRangeException();
						}
					}
					else if (status == T_RESPONSE_STATUS.RESPONSE_STATUS_SERVER_NOT_READY)
					{
						// Among non-OK replies only SERVER_NOT_READY maps to Timeout; every other
						// one falls through to DeviceNotAvailable below.
						return FileDownloadStatus.Timeout;
					}
				}
			}

			// Also the result when FileWriteBytes is not accepted by the polling user.
			return FileDownloadStatus.DeviceNotAvailable;
		}

		/// <summary>
		/// Queries the device for its firmware version to ensure it's supported
		/// </summary>
		private bool FirmwareSupported()
		{
			// Asks for the date, version and serial attribute, whose text the code below splits on
			// semicolons.
			var request = new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IDENTIFY_ATTRIBUTE_DATE_VERSION_SERIAL);

			object body = null;
			T_RESPONSE_STATUS status = default;

			using (PollingCommsUser user = CreateActiveUser())
			{
				if (user.Identify(Device.Address, request) == T_STATUS.STATUS_OK)
				{
					while (!user.ResponseWaiting(out body, out status))
					{
						Application.DoEvents();
					}

					if (status == T_RESPONSE_STATUS.RESPONSE_STATUS_OK)
					{
						if (body is ECMPIdentifyResponse response)
						{
							var eCtInfoData = response.AttributeData;

							// Any attribute text containing "@Internal" passes without a version
							// check.
							if (eCtInfoData.Contains("@Internal"))
								return true;

							// Starts at 0.0, so a reply with no usable FW entry compares as 0.0
							// against MinFirmwareVersion.
							var version = new Version();

							foreach (var param in eCtInfoData.Split(';'))
							{
								const int skip = 4;
								// Matching entries lose their four-character prefix: FW=V01.02.03
								// becomes 01.02.03, which Version.Parse reads as 1.2.3. A later
								// matching entry overwrites an earlier one.
								if (param.StartsWith("FW=V") || param.StartsWith("FW=#"))
								{
									var substring = param.Substring(skip);

									if (substring.Length > 0)
									{
										version = Version.Parse(substring);
									}
								}
							}

							return version >= Device.DeviceCapabilities.MinFirmwareVersion;
						}
					}
					else
					{
						// A non-OK reply becomes an exception so DownloadToDevice can report it as
						// Timeout rather than as old firmware.
						throw new GeneralCommsStatusException(status);
					}
				}
			}
			// Reached when the identify request is not accepted or the reply body is not an
			// identify response.
			return false;
		}

		/// <summary>
		/// Writes data to path, replacing any existing file; null data writes nothing and raises
		/// nothing.
		/// </summary>
		private static void CreateFileFromBytes(byte[] data, string path)
		{
			var filePath = path;

			if (data != null)
			{
				try
				{
					if (File.Exists(filePath))
					{
						try
						{
							// The attributes are reset to Normal first because File.Delete fails
							// on a read-only file.
							File.SetAttributes(filePath, FileAttributes.Normal);
							File.Delete(filePath);
						}
						catch (IOException exception)
						{
							throw new FileSmlCreateException(CreateError.FileInUse, exception);
						}
					}

					CopyToFile(data, filePath);
				}
				catch (Exception exception)
				{
					throw new FileSmlCreateException(CreateError.UnknownError, exception);
				}
			}
		}

		private string GenerateFilename(string extension)
		{
			var primaryProjectFile = new FileInfo(SystemInstances.Engine.Projects.PrimaryProject.Path);
			var directory = primaryProjectFile.Directory;
			// When FileInfo reports no parent directory, an empty string is returned instead of a
			// path.
			return directory == null
				? string.Empty
				: Path.Combine(directory.FullName,
					$"{Device.FullDevicePathName.Replace(':', '_')}({Device.RtInterfaceAddress}).{extension}");
		}

		/// <summary>
		/// Creates or truncates the file and writes the bytes as they are;
		/// BinaryWriter.Write(byte[]) adds no length prefix.
		/// </summary>
		private static void CopyToFile(byte[] data, string path)
		{
			using (FileStream stream = File.Create(path))
			using (var writer = new BinaryWriter(stream))
			{
				writer.Write(data);
			}
		}

		/// <summary>
		/// Emits one section per link holding three requests in order: create, set (mappings) and
		/// finalise. Each request carries a MetaIdentifier of the link in its Tag so
		/// ProcessCyclicResponse can find the link again when the status file comes back.
		/// </summary>
		private void AddLinkSection(ICyclicLink link)
		{
			// convert up to three mapping structures from link to the mapping items needed for comms lib
			var linkGuid = link.MetaObject.ObjectGuid;

			// A link whose mappings all have type value 0 gets a warning and no section. An empty
			// mapping list also takes this path, because All is true when there are no elements.
			if (link.Mappings.All(m => m.Type == 0))
			{
				Msg.LogWarning(linkGuid, Resources.NoMappingsInLinkWarning_Format, link.LinkName, link.LinkId);
				return;
			}

			// If NewSection is not accepted, nothing is added for this link.
			if (_fileUser.NewSection() == T_STATUS.STATUS_OK)
			{
				// Subscribe links are written with LINK_DIRECTION_TX and every other direction
				// with LINK_DIRECTION_RX.
				T_CYCLIC_LINK_LINK_DIRECTION direction = link.LinkDirection == LinkDirection.Subscribe
					? T_CYCLIC_LINK_LINK_DIRECTION.LINK_DIRECTION_TX
					: T_CYCLIC_LINK_LINK_DIRECTION.LINK_DIRECTION_RX;

				// SamplePeriod is cast to uint and read as microseconds.
				var request = new ECMPCyclicLinkCreateRequest(link.LinkId, direction)
				{
					TransportAddress = link.TransportAddress,
					SamplePeriod = Time64.FromMicroseconds((uint)link.SamplePeriod),
					Tag = new MetaIdentifier(link.MetaObject),
					LinkTag = link.Tag
				};

				Msg.LogEnhanced(linkGuid, "Transport Address set to {0}", request.TransportAddress);
				Msg.LogEnhanced(linkGuid, "Sample Period set to {0}", request.SamplePeriod);

				// Only synchronous publish links get a motion engine cycle delay. Subscribe links
				// get a receive timeout handler, and synchronous subscribe links get a late-data
				// handler as well.
				if(link.LinkDirection == LinkDirection.Publish)
				{
					if (link.LinkType == LinkType.Synchronous)
					{
						request.MotionEngineCycleDelay = new Time64(0, link.ActualMotionEngineDelay);
						Msg.LogEnhanced(linkGuid, "Actual Motion Engine Cycle Delay set to {0}", request.MotionEngineCycleDelay);
					}
				}
				else if (link.LinkDirection == LinkDirection.Subscribe)
				{
					// The action enums are converted through int, so the link's action values have
					// to line up with the comms library's numbering.
					var timeoutAction = (int)link.TimeoutHandler.Action;
					var drvixEventDestination = link.TimeoutHandler.EventDestination;
					var drvixEventType = link.TimeoutHandler.EventType;
					var timeout = link.TimeoutHandler.Timeout;

					request.RxTimeoutHandler = new ECMPCyclicLinkRxTimeout((T_CYCLIC_LINK_TIMEOUT_ACTION)timeoutAction, timeout, drvixEventDestination, drvixEventType);

					if (link.LinkType == LinkType.Synchronous)
					{
						var lateDataAction = (int)link.LateDataHandler.Action;
						var outAction = link.LateDataHandler.EventDestination;
						var id = link.LateDataHandler.EventType;

						request.RxLateDataHandler = new ECMPCyclicLinkRxLateData((T_CYCLIC_LINK_LATE_DATA_ACTION)lateDataAction, outAction, id);
					}
				}

				// A rejected request throws and ends CreateSmlByteArray before Stop is called.
				if (_fileUser.CyclicLink(request) != T_STATUS.STATUS_OK)
				{
					throw new Exception("Error sending command into comms file user");
				}

				var setRequest = new ECMPCyclicLinkSetRequest(link.LinkId, direction)
				{
					Tag = new MetaIdentifier(link.MetaObject)
				};

				// The list is built once so that logging and ProcessMappings see the same order;
				// that order sets each item's ProcessImageOffset.
				var mappings = link.Mappings.ToList();
				LogMappingMessages(linkGuid, mappings);
				setRequest.MappingItems = ProcessMappings(mappings);

				if (_fileUser.CyclicLink(setRequest) != T_STATUS.STATUS_OK)
				{
					throw new Exception("Error sending command into comms file user");
				}

				if (link.Active)
				{
					var finaliseRequest = new ECMPCyclicLinkFinaliseRequest(link.LinkId, direction)
					{
						Tag = new MetaIdentifier(link.MetaObject)
					};

					if (_fileUser.CyclicLink(finaliseRequest) != T_STATUS.STATUS_OK)
					{
						throw new Exception("Error sending command into comms file user");
					}
				}
			}
		}

		/// <summary>
		/// Turns the link's mappings into comms items. Empty mappings produce no item but still use
		/// up their index, so ProcessImageOffset is the mapping's position in the original list. A
		/// run of consecutive PLC registers becomes one block: slot 0xFF, menu 70, params 5, 6 and
		/// 7 at indexes 2 to 4 give one ParameterBlock(70, 5, 3) at offset 2, and the loop resumes
		/// at index 5.
		/// </summary>
		private static IEnumerable<ECMPCyclicLinkMappingItem> ProcessMappings(List<IMapping> mappings)
		{
			var list = new List<ECMPCyclicLinkMappingItem>();

			for (int i = 0; i < mappings.Count; i++)
			{
				var mapping = mappings[i];

				if (mapping.Type != MappingType.Empty)
				{
					if (IsPlcRegister(mapping) && !mapping.IsNullMapping)
					{
						var count = GetContinuousCount(mappings, i);
						ParameterAddress parameterAddress = count > 1
							? ParameterAddress.ParameterBlock(mapping.Menu, mapping.Param, count)
							: new ParameterAddress(mapping.Slot, mapping.Menu, mapping.Param);

						list.Add(new ECMPCyclicLinkMappingItem
						{
							Name = mapping.Name,
							ParameterAddress = parameterAddress,
							ProcessImageOffset = i
						});

						// Skips the mappings the block already covers; with count 1 this adds
						// nothing.
						i += (count - 1);
					}
					else
					{
						// Null mappings and non-register mappings are converted one by one.
						var parameterAddress = CreateParameterAddress(mapping);
						list.Add(new ECMPCyclicLinkMappingItem
						{
							Name = mapping.Name,
							ParameterAddress = parameterAddress,
							ProcessImageOffset = i
						});
					}
				}
			}

			return list;
		}

		/// <summary>
		/// The null flag takes priority over the type. Single uses slot, menu and param, Can401
		/// uses the CANopen index and sub-index, and any other type returns null.
		/// </summary>
		private static ParameterAddress CreateParameterAddress(IMapping mapping)
		{
			if (mapping.IsNullMapping)
			{
				return ParameterAddress.Null(NullMappingSize);
			}

			switch (mapping.Type)
			{
				case MappingType.Single:
					return new ParameterAddress(mapping.Slot, mapping.Menu, mapping.Param);
				case MappingType.Can401:
					return ParameterAddress.CANOpenDictionaryObject(mapping.CanIndex, mapping.CanSubIndex);
			}

			return null;
		}

		private static bool IsPlcRegister(IMapping m)
		{
			return m.Slot == 0xFF && (m.Menu >= 70 && m.Menu <= 79);
		}

		/// <summary>
		/// Counts how many mappings from start onward share its slot and menu with param numbers
		/// rising by one, so params 5, 6, 7, 9 give 3. The run stops at a null or empty mapping or
		/// at any gap. start must be a valid index, and the start mapping itself is always counted.
		/// </summary>
		private static int GetContinuousCount(IEnumerable<IMapping> mappings, int start)
		{
			// Copies the sequence on each call, so ProcessMappings builds a fresh array for every
			// register run.
			var mappingArray = mappings.ToArray();
			int slot = mappingArray[start].Slot;
			int menu = mappingArray[start].Menu;

			int param = mappingArray[start].Param;
			start++;

			int count = 1;

			for (int i = start; i < mappingArray.Length; i++)
			{
				IMapping next = mappingArray[i];
				if (next.IsNullMapping || (next.Type == MappingType.Empty) || next.Slot != slot || next.Menu != menu || next.Param != param + 1)
				{
					break;
				}

				count++;
				param++;
			}

			return count;
		}

		/// <summary>
		/// Logs how many mappings are neither empty nor null, followed by their ToString texts
		/// joined with no separator.
		/// </summary>
		private static void LogMappingMessages(Guid linkGuid, IEnumerable<IMapping> mappings)
		{
			var messageText = string.Empty;
			var recognisedMappings = mappings.Where(m => ((m.Type != MappingType.Empty) && (!m.IsNullMapping))).ToList();

			messageText = recognisedMappings.Aggregate(messageText, (current, m) => current + m);

			Msg.LogEnhanced(linkGuid, "{0} mappings added : {1}", recognisedMappings.Count, messageText);
		}

		/// <summary>
		/// Puts the device-wide settings into one write request tagged with the section name from
		/// resources. It is written into the file user's current section with no NewSection call,
		/// as the first data after Go.
		/// </summary>
		private void AddStaticDeviceConfigurationParameters()
		{
			var guid = Device.MetaObject.ObjectGuid;
			var request = new ECMPWriteRequest
			{
				Tag = Resources.SmlFileHandler_1588ParameterSectionName
			};

			if (Device.DeviceCapabilities.SupportsGatewayConfiguration)
			{
				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.GatewayMode,
					Parameters.CreateInt8((byte)Device.GatewayMode), 0));
				Msg.LogEnhanced(guid, "Gateway set to {0}", Device.GatewayMode);
			}

			// The sync settings are written only when the device reports at least one synchronous
			// link.
			if (Device.DeviceCapabilities.SyncCapabilities.NumberOfLinks > 0)
			{
				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.VLanEnabled,
					Parameters.CreateBool(Device.VlanEnabled), 0));
				Msg.LogEnhanced(guid, "VLAN Enabled set to {0}", Device.VlanEnabled);

				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.PreferedSyncMaster,
					Parameters.CreateInt8((byte)Device.PreferedSyncMaster), 0));
				Msg.LogEnhanced(guid, "Prefered Sync Master set to {0}", Device.PreferedSyncMaster);

				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.MasterClockDomain,
					Parameters.CreateUInt32(Device.MasterClockDomain), 0));
				Msg.LogEnhanced(guid, "Master Clock Domain set to {0}", Device.MasterClockDomain);

				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.JitterThreshold,
					Parameters.CreateUInt32(Device.JitterThreshold), 0));
				Msg.LogEnhanced(guid, "Jitter Threshold set to {0} nano seconds", Device.JitterThreshold);

				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.SyncStableWindow,
					Parameters.CreateUInt32(Device.SyncStableWindow), 0));
				Msg.LogEnhanced(guid, "Sync Stable Window set to {0} seconds", Device.SyncStableWindow);
			}

			// When an interface address is set, DHCP is disabled and the address is written as one
			// unsigned 32-bit value.
			if (Device.RtInterfaceAddress != null)
			{
				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.DhcpEnabled, Parameters.CreateBool(false),
					0));
				Msg.LogEnhanced(guid, "Module DHCP Disabled");

				var address = Device.RtInterfaceAddress.GetAddressBytes();
				Array.Reverse(address);

				request.Parameters.Add(new ParameterIDAndValueAndDPs(Parameters.IpAddress,
					Parameters.CreateUInt32(BitConverter.ToUInt32(address, 0)), 0));

				Msg.LogEnhanced(guid, "RTEthernet Address set to {0}", Device.RtInterfaceAddress);
			}
			else
			{
				Msg.LogInfo(guid, "No interface address specified");
			}


			// A rejected write throws and ends the build before any startup or link section is
			// added.
			if (_fileUser.Write(request) != T_STATUS.STATUS_OK)
			{
				throw new Exception("Error sending command into comms file user");
			}
		}

		/// <summary>
		/// Gets and adds start-up parameters from all providers
		/// </summary>
		private void AddStartupParametersFromProviders()
		{
			// GetStartupParameters maps each startup parameter to its section name. Every name in
			// the section list is passed to AddSection, which writes the section only if some
			// parameter belongs to it.
			var deviceGuid = Device.MetaObject.ObjectGuid;
			var startupParams = StartupListExtensions.GetStartupParameters(Device, "CT_Startup_Parameters");
			var sectionNames = StartupListExtensions.GetStartupParameterSections(Device);

			foreach (var section in sectionNames)
			{
				AddSection(startupParams, deviceGuid, section);
			}
		}

		/// <summary>
		/// Adds the startup parameters for a section
		/// </summary>
		/// <param name="startupParams">The startup parameters.</param>
		/// <param name="objectGuid">The object unique identifier.</param>
		/// <param name="section">The section name.</param>
		private void AddSection(IDictionary<IStartupParameter, string> startupParams, Guid objectGuid, string section)
		{
			// A section with no parameters returns before NewSection, so no empty section is
			// written.
			if (startupParams.All(k => k.Value != section))
			{
				return;
			}

			// Each section starts a new file section, and all of its write requests are tagged
			// with the section name.
			_fileUser.NewSection();
			var request = CreateRequest(section);
			Msg.LogEnhanced(objectGuid, "Adding section : " + section);

			foreach (var parameter in startupParams.Where(k => k.Value == section).Select(k => k.Key))
			{
				try
				{
					var parameterIdAndValue = StartupListExtensions.GetParameterIdAndValue(parameter);
					// A parameter whose id-and-value or value is null is left out and not logged.
					if ((parameterIdAndValue != null) && (parameterIdAndValue.Value != null))
					{
						request.Parameters.Add(parameterIdAndValue);
						Msg.LogEnhanced(objectGuid, "     {0} ({1}) : {2}", parameter.Title, parameter.GetParameterAddressString(), parameter.Value);
					}

					//Max request.Parameters per request = 10.
					if (request.Parameters.Count == 10)
					{
						// A full request is written and replaced by a fresh one with the same tag,
						// so 23 added parameters go out as writes of 10, 10 and 3.
						_fileUser.Write(request);
						request = CreateRequest(section);
					}
				}
				catch (Exception e)
				{
					// A failing parameter is logged and skipped, and the rest of the section is
					// still written.
					Msg.LogEnhanced(objectGuid, $"Error adding {parameter} to section {section} :: {e.Message}");
					continue;
				}
			}

			// Writes the remainder; nothing is written here when the count ended on an exact
			// multiple of 10.
			if (request.Parameters.Any())
			{
				_fileUser.Write(request);
			}
		}

		private static ECMPWriteRequest CreateRequest(string tag)
		{
			return new ECMPWriteRequest
			{
				Tag = tag
			};
		}

		/// <summary>
		/// Opens a polling user on the device's protocol. A failed Go is logged but the user is
		/// still returned, and callers dispose it through using.
		/// </summary>
		private PollingCommsUser CreateActiveUser()
		{
			var user = new PollingCommsUser();

			var status = user.Go(Device.Protocol);

			if (status != T_STATUS.STATUS_OK)
			{
				Msg.LogError(Device.MetaObject.ObjectGuid, $"Error creating communication objects.");
			}

			return user;
		}

		/// <summary>
		/// Processes the status file
		/// </summary>
		/// <param name="bytes">The bytes.</param>
		private SmlProcessingResult ProcessRawStatusFile(byte[] bytes)
		{
			// _fileUser is null only after Dispose, and then the result is ChunkFail without the
			// bytes being read.
			if (_fileUser != null)
			{
				// if output file desired then create it
				if (OptionManager.GetOutputSmlFileOnDownload())
				{
					// The raw status bytes are saved beside the project under the same
					// device-based name with the status extension.
					CreateFileFromBytes(bytes, GenerateFilename(StatusFileExtension));
				}

				// ProcessResponse splits the bytes into section responses. They are inspected only
				// when the result is OK, and any other result is returned unchanged.
				var result = _fileUser.ProcessResponse(bytes, out var responses);
				if (result == SmlProcessingResult.OK)
				{
					// All per-response logging runs first. If any section was not fully processed,
					// a warning is logged and an exception replaces the result.
					if (!ProcessStatusFile(responses))
					{
						Msg.LogWarning(OwnerGuid, Resources.StatusFileContainsErrors);
						throw new Exception(Resources.StatusFileContainsErrors);
					}
				}

				return result;
			}

			return SmlProcessingResult.ChunkFail;
		}

		/// <summary>
		/// Processes the response from a status file.
		/// </summary>
		/// <param name="responses">The responses from the sml sections.</param>
		/// <returns>True if all responses are successful.</returns>
		private bool ProcessStatusFile(IEnumerable<SmlSectionResponse> responses)
		{
			// Only each section's FullyProcessed flag decides the result; failures inside write or
			// link responses are logged but do not make it false.
			var anyErrors = false;

			foreach (var sectionResponse in responses)
			{
				if (!sectionResponse.FullyProcessed)
				{
					anyErrors = true;
				}

				foreach (var response in sectionResponse.Responses)
				{
					if (response is ECMPWriteResponse writeResponse)
					{
						ProcessWriteResponse(writeResponse);
					}
					else if (response is ECMPCyclicLinkResponse cyclicResponse)
					{
						ProcessCyclicResponse(cyclicResponse);
					}
					else
					{
						Msg.LogError(OwnerGuid, "Unhandled response type: {0}", response);
					}

				}
			}

			return !anyErrors;
		}

		/// <summary>
		/// Finds the link through the MetaIdentifier that AddLinkSection put in each request's Tag.
		/// A tag of another type, or an object that is not an ICyclicLink, logs nothing.
		/// </summary>
		private static void ProcessCyclicResponse(ECMPCyclicLinkResponse response)
		{
			if (response.Request.Tag is MetaIdentifier metaIdentifier)
			{
				if (SystemInstances.ObjectMgr.GetObjectToRead(metaIdentifier.Handle, metaIdentifier.ObjectGuid).Object is ICyclicLink link)
				{
					var linkGuid = link.MetaObject.ObjectGuid;
					var linkName = link.LinkName;
					var linkId = link.LinkId;
					var baseString = $"Link {link.LinkId} ({link.LinkDirection}) ";


					// OK and INFORMATION both count as success; in either branch the message is
					// chosen by the type of request that produced the response.
					if ((response.Status != T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_OK) && (response.Status != T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_INFORMATION))
					{
						if (response.Request is ECMPCyclicLinkCreateRequest)
						{
							Msg.LogError(linkGuid, Resources.ECMPCreate_Error_Format, baseString, response.Status);
						}
						else
						{
							if (response.Request is ECMPCyclicLinkSetRequest mappingsRequest)
							{
								if ((response.Status != T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_OK) || (response.Status != T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_INFORMATION))
								{
									if (response.ErrorIndex != null)
									{
										// ErrorIndex is read as a 1-based position in the
										// request's MappingItems, where a collapsed block is one
										// item. With items for A, a three-parameter block and E,
										// an ErrorIndex of 3 points at E. An index past the end
										// logs the generic set error.
										int mappingIndex = (int)response.ErrorIndex - 1;
										var mapping = mappingsRequest.MappingItems.ElementAtOrDefault(mappingIndex);
										if (mapping == null)
										{
											Msg.LogError(linkGuid, Resources.ECMPSet_Error_Format, baseString, response.Status);
										}
										else
										{
											var paramString = mapping.ParameterAddress.GetParameterAddressString();
											string deviceName;

											switch (mapping.ParameterAddress.AddressingScheme)
											{
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_SLOT_MENU_POSITION:
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_SLOT_MENU_BLOCK:
													// Slot 0 is reported as Drive, slots 1 to 3 as Slot
													// n, and any other slot as MCi (Self).
													switch (mapping.ParameterAddress.Slot)
													{
														case 0:
															deviceName = "Drive";
															break;
														case 1:
														case 2:
														case 3:
															deviceName = $"Slot {mapping.ParameterAddress.Slot}";
															break;
														default:
															deviceName = $"MCi (Self)";
															break;
													}
													break;
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_SLOT_MENU_POSITION_TYPE:
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_EXTENDED_SLOT_MENU_POSITION:
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CONTROLNET_SELECTOR_MENU_PARAMETER:
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_ETHERNETIP_SELECTOR_MENU_PARAMETER:
													deviceName = $"MCi (Self)";
													break;
												case T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_CANOPEN_DICTIONARY_INDEX_SUB_INDEX:
													deviceName = "CANOpen";
													break;
												default:
													// Any addressing scheme not listed throws
													// ArgumentOutOfRangeException out of status
													// processing.
													throw new ArgumentOutOfRangeException();
											}
											if (response.Status == T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_MAPPING_DOES_NOT_EXIST)
											{
												// For a missing mapping, the Mappings tab of the
												// section below the first link network in the
												// project is selected, and the error is reported
												// against that network object instead of the link.
												var mdpActive = ProjectHelper.FindAllObjects<IObject>().FirstOrDefault(o => o is ILinkNetwork);
												var section = ProjectHelper.FindObjectBelow<Section>(mdpActive.MetaObject.ObjectGuid);
												if (section != null)
													OptionManager.SetSelectedTab(section.MetaObject.ObjectGuid, "TAB_Mappings");
												if (false == mdpActive?.MetaObject.ObjectGuid.Equals(null))
													linkGuid = (Guid)mdpActive?.MetaObject.ObjectGuid;
											}
											Msg.LogError(linkGuid, Resources.ECMPSet_Error, baseString, deviceName, paramString, MappingStatusToString(response.Status));
										}
									}
									else
									{
										Msg.LogError(linkGuid, Resources.ECMPSet_Error_Format, baseString, response.Status);
									}
								}
								else
								{
									Msg.LogError(linkGuid, Resources.ECMPSet_Error_Format, baseString, response.Status);
								}
							}
							else
							{
								if (response.Request is ECMPCyclicLinkFinaliseRequest)
								{
									Msg.LogError(linkGuid, Resources.ECMPFinalise_Error_Format, baseString, response.Status);
								}
								else
								{
									Msg.LogEnhanced(linkGuid, "TODO:: {0} link {1} (ID {2}) - Unhandled response for {3} type: {4}",
										baseString, linkName, linkId, linkName, response);
								}
							}
						}
					}
					else
					{
						if (response.Request is ECMPCyclicLinkCreateRequest)
						{
							Msg.LogEnhanced(linkGuid, Resources.ECMPCreate_OK_Format, baseString);
						}
						else
						{
							if (response.Request is ECMPCyclicLinkSetRequest)
							{
								Msg.LogEnhanced(linkGuid, Resources.ECMPSet_OK_Format, baseString);
							}
							else
							{
								if (response.Request is ECMPCyclicLinkFinaliseRequest)
								{
									Msg.LogEnhanced(linkGuid, Resources.ECMPFinalise_OK_Format, baseString);
								}
								else
								{
									Msg.LogEnhanced(linkGuid, "TODO:: Unhandled response for {0} type: {1}", linkName, response);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Gives readable text for three mapping statuses and falls back to the enum name for the
		/// rest.
		/// </summary>
		private static string MappingStatusToString(T_CYCLIC_LINK_STATUS status)
		{
			switch (status)
			{
				case T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_MAX_MAPPINGS_FULLY_EXCEEDED:
					return "too many mappings";
				case T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_MAPPING_DOES_NOT_EXIST:
					return "mapping does not exist";
				case T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_MAPPING_IS_READ_ONLY:
					return "mapping read only";
			}

			return status.ToString();
		}

		/// <summary>
		/// Logs a write request's outcome. When not all parameters were OK, each access status is
		/// paired with the request parameter at the same position, so the third status describes
		/// Parameters[2]. Failed parameters go to the error log and OK ones to the enhanced log.
		/// </summary>
		private void ProcessWriteResponse(ECMPWriteResponse response)
		{
			if (response.OverallStatus == T_PARAMETER_ACCESS_STATUS.PARAMETER_ACCESS_ALL_OK)
			{
				Msg.LogInfo(OwnerGuid, Resources.WriteResponseSuccess_Format, response.Request.Tag);
			}
			else
			{
				Msg.LogInfo(OwnerGuid, "{0} contains errors :", response.Request.Tag);

				var counter = 0;
				foreach (T_PARAMETER_ACCESS_STATUS accessStatus in response.ParameterAccessStatuses)
				{
					var param = response.Request.Parameters[counter];
					var sev = (accessStatus == T_PARAMETER_ACCESS_STATUS.PARAMETER_ACCESS_ALL_OK)
						? SeverityType.Enhanced
						: SeverityType.Error;

					if (sev == SeverityType.Error)
					{
						Msg.LogError(OwnerGuid, "    Write : {0} : {1}", param.ParameterID.GetParameterIdString(), accessStatus);
					}
					else
					{
						Msg.LogEnhanced(OwnerGuid, "    Write : {0} : {1}", param.ParameterID.GetParameterIdString(), accessStatus);
					}

					counter++;
				}
			}
		}

		#endregion


		#region IDispose
		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		public void Dispose()
		{
			// Clearing _fileUser makes later status processing return ChunkFail; HandlerDisposed
			// is raised on every call.
			_fileUser = null;

			_disposed = true;

			HandlerDisposed?.Invoke(this, EventArgs.Empty);
		}
		#endregion

		#region Events
		/// <summary>
		/// Occurs when the handler has been disposed.
		/// </summary>
		internal event EventHandler HandlerDisposed;
		#endregion
	}
}
