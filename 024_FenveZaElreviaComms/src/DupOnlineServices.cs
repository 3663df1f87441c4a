/*
 * Gives a tool one cached service object per online drive. Through that object the tool connects,
 * reads identity, application and trip status, starts and stops the user program, uploads and
 * downloads program files, and monitors or writes variables. Connect stores a protocol and address
 * pair, and that non-null pair is the only thing IsConnected checks. Each device exchange opens a
 * short-lived polling comms user and waits for its response. Variable writes use an asynchronous
 * user instead. Menu and parameter numbers come from the device's online parameter mapping when it
 * has one, and otherwise from fixed pairs chosen by the derivative flag. Trip state carries over
 * between ReadStatus calls, and the downloading and uploading flags stop file transfers from
 * overlapping.
 */
using _3S.ElreVia;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using static _3S.ElreVia.Core.SystemInstances;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Customisation;
using FenveZa.Elrevia.Customisation.MessageDialogs;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using static FenveZa.Elrevia.Plugins.ApplicationsProgramming.DeviceHelper;
using FenveZa.ElreVia.Comms;
using FenveZa.ElreVia.Comms.Gateway;
using FenveZa.ElreVia.Comms.Online_Services;
using FenveZa.ElreVia.Comms.Trips;
using FenveZa.ElreVia.Comms.UI;
using FenveZa.ElreVia.Plugins.Common;
using FenveZa.Comms.DupMessages;
using FenveZa.Comms.Discovery;
using FenveZa.ElreVia.Device;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;
using System;
using Properties = FenveZa.ElreVia.Comms.Properties;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace FenveZa.Elrevia.Comms
{
    [_3S.ElreVia.Core.Components.TypeGuid("{248BFFC3-0A6B-4229-B9CE-B1BBE52AA426}")]
    public partial class DupOnlineServices : IDupOnlineServices, IDisposable
    {

        /// <summary>
        /// The values 0, 1 and 2 are set explicitly, so each state keeps a fixed integer value.
        /// </summary>
        public enum DupApplicationState
        {
            Stopped = 0,
            Running = 1,
            Exception = 2,
        }
        /// <summary>
        /// Cache of one service per online device, compared with the device's own equality.
        /// GetOnlineService adds entries. Both ReleaseOnlineService overloads remove entries, and
        /// Dispose uses one of them.
        /// </summary>
        private static readonly Dictionary<IOnlineDevice, IDupOnlineServices> ExistingServices = new Dictionary<IOnlineDevice, IDupOnlineServices>();

        /// <summary>
        /// Path on the drive for the user program file, resolved once in the constructor. Delete,
        /// protection check and download all use it as the target file name.
        /// </summary>
        private string _programFilePath;
        /// <summary>
        /// Set only as a side effect of GetProgramPathKey. When no online parameter mapping exists,
        /// it chooses the fallback pairs from menu 98 instead of menu 11.
        /// </summary>
        private bool _isDerivative;
        /// <summary>
        /// Also filled by GetProgramPathKey. While it is null, GetDeviceOnlineParameter returns
        /// false and every caller uses its fixed fallback pair.
        /// </summary>
        private IOnlineParameters _onlineParameters;
        /// <summary>
        /// Limit in milliseconds for the reconnection loop after a download. Progress is elapsed
        /// time divided by this value times 100, so 15000 ms elapsed shows 50.
        /// </summary>
        private const int ColdResetTimeoutPeriod = 30000; // 30 Seconds
        /// <summary>
        /// Milliseconds that PostResetDelay blocks the calling thread. The delay runs after
        /// Ethernet downloads, after a confirmed parameter save, and in the pre-download delay
        /// check.
        /// </summary>
        private const int PostResetWaitPeriod = 4000;     // 4 Seconds
        // ReSharper disable once InconsistentNaming
        private const int TrippedEnum = 9;

        /// <summary>
        /// Connect and DisconnectFromDevice reset the state to Unknown, so a trip already active
        /// when the connection is made still gets logged on the first poll.
        /// </summary>
        private enum TripState
        {
            Unknown,
            Healthy,
            Tripped
        }

        /// <summary>
        /// Carried between ReadStatus polls so that each trip is logged once and each clearance
        /// once, rather than on every poll. Only ClearActiveTrip sets Healthy, and only
        /// LogNewDeviceTrip sets Tripped.
        /// </summary>
        private TripState _deviceHealthy;
        /// <summary>
        /// Protocol and address are set together by Connect and cleared together by
        /// DisconnectFromDevice.
        /// </summary>
        private Protocol _protocol;
        private CommsAddress _address;
        /// <summary>
        /// Busy flags. While downloading, ReadStatus reports the download state without touching
        /// the drive. While either flag is set, UploadFile and PerformPreDownloadCheck refuse to
        /// start.
        /// </summary>
        private bool _downloadingApplication;
        private bool _uploadingApplication;
        /// <summary>
        /// Fixed at construction. It is passed to every ValueMonitor, and when it is false the
        /// download path adds the post-reset delay.
        /// </summary>
        private readonly bool _isMotorolaByteOrder;
        /// <summary>
        /// A new monitor is created by each Connect to an address not already connected.
        /// ReadMonitoringValues throws while this is null.
        /// </summary>
        private ValueMonitor _valueMonitor;
        /// <summary>
        /// Serialises the asynchronous write-response handler, which can run on a comms thread.
        /// </summary>
        private readonly object _lockObject = new object();
        private IDUPCompatibilityHelper _dupCompataibilityHelper;

        /// <summary>
        /// Returns the cached service for the device if there is one. Otherwise it accepts only a
        /// CTOnlineDevice and builds a service from that device's object GUID, with the byte order
        /// taken from the device interpreter system instance. The new service is then cached. Any
        /// other device type throws. Building a service reads the primary project, so the first
        /// call for each device does the project lookups.
        /// </summary>
        public static IDupOnlineServices GetOnlineService(IOnlineDevice onlineDevice)
        {
            if (onlineDevice == null)
                throw new ArgumentNullException(nameof(onlineDevice));

            // Repeat calls for the same device return the same instance, so connection state, trip
            // state and event subscribers are shared by every caller.
            if (ExistingServices.ContainsKey(onlineDevice))
                return ExistingServices[onlineDevice];

            if (onlineDevice is CTOnlineDevice)
            {
                var ctService = onlineDevice as CTOnlineDevice;
                var devServices = new DupOnlineServices(
                    CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().IsMotorolaByteOrderDevice(ctService.DeviceObjectGuid),
                    ctService.DeviceObjectGuid);
                ExistingServices.Add(onlineDevice, devServices);

                return devServices;
            }
            else
            {
                throw new ArgumentNullException(nameof(onlineDevice), "This service is only compatible with DUP Online Device");
            }
        }

        /// <summary>
        /// Removes only the cache entry. The instance keeps its protocol, address and monitor, and
        /// a device that is not cached is ignored.
        /// </summary>
        public static void ReleaseOnlineService(IOnlineDevice onlineDevice)
        {
            if (ExistingServices.ContainsKey(onlineDevice))
            {
                ExistingServices.Remove(onlineDevice);
            }
        }

        /// <summary>
        /// Reverse lookup by service instance, used by Dispose. The interface == comparison is by
        /// reference, so only this exact instance matches.
        /// </summary>
        private static void ReleaseOnlineService(IDupOnlineServices onlineService)
        {

            if (ExistingServices.ContainsValue(onlineService))
            {
                IOnlineDevice onlineDevice = null;
                // The whole dictionary is scanned and the key is removed after the loop, because
                // removing from a Dictionary while enumerating it throws
                // InvalidOperationException. If several keys hold the same instance, only the last
                // one found is removed.
                foreach (var entry in ExistingServices)
                {
                    if (entry.Value == onlineService)
                    {
                        onlineDevice = entry.Key;
                    }
                }

                if (onlineDevice != null)
                {
                    ExistingServices.Remove(onlineDevice);
                }
            }
        }

        public static bool ServiceExists(IOnlineDevice onlineDevice)
        {
            return ExistingServices.ContainsKey(onlineDevice);
        }

        #region "Constructor"

        /// <summary>
        /// GetProgramPathKey must run here: besides returning the key, it is the only place that
        /// sets _isDerivative and _onlineParameters, which most later operations depend on.
        /// </summary>
        private DupOnlineServices(bool isMotorola, Guid deviceObjectGuid)
        {
            _isMotorolaByteOrder = isMotorola;
            ProgramPath ds = new ProgramPath();
            string projectPathKey = GetProgramPathKey(deviceObjectGuid);
            // ProgramPath maps the key to the drive-side path. When the project supplies no key,
            // the key passed is an empty string.
            _programFilePath = ds.GetProgramPath(projectPathKey);
            this._dupCompataibilityHelper = new DUPCompatibilityHelper();
        }

        #endregion


        #region events
        /// <summary>
        /// Raised synchronously by ReadStatus on the caller's thread. The area and offset arguments
        /// are always 0 on that path.
        /// </summary>
        public event ReadStatusEventHandler ReadStatusDone;
        public event FileDownloadDoneEventHandler FileDownloadDone;
        public event FileUploadDoneEventHandler FileUploadDone;

        /// <summary>
        /// The null-conditional invoke makes raising with no subscribers a no-op.
        /// </summary>
        protected virtual void OnReadStatusDone(ApplicationState applicationState, OperatingState operatingState, ushort area, int offset)
        {
            ReadStatusDone?.Invoke(applicationState, operatingState, area, offset);
        }

        protected virtual void OnFileDownloadDone()
        {
            FileDownloadDone?.Invoke();
        }

        protected virtual void OnFileUploadDone()
        {
            FileUploadDone?.Invoke();
        }
        #endregion


        #region IDspOnlineServices Members

        /// <summary>
        /// Only the device address is used. The gateway parameters are just checked for null. A
        /// fresh protocol and address are created from the address, logged, and given a new
        /// ValueMonitor, and the trip tracking is reset. Any exception along the way turns into a
        /// false result rather than propagating.
        /// </summary>
        public bool Connect(IGatewayParams gatewayParams, IDeviceAddress deviceAddress)
        {
            if (gatewayParams == null)
            {
                throw new ArgumentNullException(nameof(gatewayParams));
            }
            if (deviceAddress == null)
            {
                throw new ArgumentNullException(nameof(deviceAddress));
            }

            // Connecting again to the address already in use returns early, so the existing
            // monitor, its subscription and the trip state are kept.
            if (this.IsConnectedToAddress(deviceAddress))
            {
                return true;
            }

            bool reval = true;
            try
            {
                // An address that is not a DeviceAddress fails the cast and throws. The catch
                // below turns that into a false result.
                var ctDeviceAddress = deviceAddress as DeviceAddress;
                if (ctDeviceAddress == null)
                {
                    throw new ApplicationException("None CT Device Address passed into NGA Service");
                }

                this._protocol = ctDeviceAddress.CreateCommsProtocol();
                this._address = ctDeviceAddress.CreateCommsAddress();

                // Only RTU and Ethernet get a log line. Other protocol values connect without
                // logging.
                switch (this._protocol.Value)
                {
                    case Protocol.T_PROTOCOL.T_RTU:
                        NetworkHelper.LogMessage(String.Format(
                            Properties.Resources.DupOnlineServices_ConnectRTU, this._address.WholeAddressAsString,
                            this._protocol.ComPort,
                            this._protocol.BaudRate));
                        break;
                    case Protocol.T_PROTOCOL.T_ETHERNET:
                        NetworkHelper.LogMessage(String.Format(
                            Properties.Resources.DupOnlineServices_ConnectEthernet, this._address.WholeAddressAsString));
                        break;
                }

                this._valueMonitor = new ValueMonitor(this._protocol, this._address, _isMotorolaByteOrder);
                // Monitor completion is forwarded to ReadMonitoringValuesDone through
                // OnValueMonitorMonitoringComplete.
                this._valueMonitor.MonitoringComplete += this.OnValueMonitorMonitoringComplete;

                // Unknown rather than Healthy, so that a drive already tripped when connected is
                // logged by the next ReadStatus. The shared trip log is cleared for the same
                // reason.
                this._deviceHealthy = TripState.Unknown;
                MessageHelper.ClearTripLog();

            }
            catch (Exception)
            {
                reval = false;
            }

            return reval;
        }

        /// <summary>
        /// After a successful Connect, counts the project's devices that have a Compact program
        /// image and a configured address string equal to the connected whole address. For example,
        /// two such devices both at address "5" give a count of 2. That sets the out flag and logs
        /// a warning, but still returns true.
        /// </summary>
        public bool ConnectWithAddressCheck(IGatewayParams gatewayParams, IDeviceAddress deviceAddress, out bool duplicateAddresses)
        {
            duplicateAddresses = false;
            if (!this.Connect(gatewayParams, deviceAddress))
            {
                return false;
            }

            // The connected device itself is normally one of the matches, which is why only a
            // count above 1 counts as a duplicate.
            var duplicatedDevices =
                ProjectHelper.FindAllObjects<IDeviceObject>()
                    .Where(d =>  d.GetCTProgramImageType() == CTProgramImageType.Compact)
                    .Where(d => d.CommunicationSettings.Address.ToString() == this._address.WholeAddressAsString).Count();

            if (duplicatedDevices > 1)
            {
                duplicateAddresses = true;
                NetworkHelper.LogMessage(Properties.Resources.DuplicateAddressWarning, Severity.Warning);
            }
            return true;
        }

        /// <summary>
        /// A non-DeviceAddress argument becomes null through the as-cast, and PrimaryAddressMatch
        /// then returns false.
        /// </summary>
        public bool IsConnectedToAddress(IDeviceAddress address)
        {
            if (address == null)
            {
                return false;
            }
            return this.IsConnected && this.PrimaryAddressMatch(address as DeviceAddress, this._address);
        }

        /// <summary>
        /// Checks only the stored fields. No traffic is sent, so this stays true after the drive
        /// goes offline until DisconnectFromDevice runs.
        /// </summary>
        public bool IsConnected
        {
            get { return this._protocol != null && this._address != null; }
        }

        /// <summary>
        /// Sends nothing to the drive. It unhooks the monitor handler and clears the connection
        /// fields, but the monitor object itself is kept. Returns false unless currently connected
        /// to this exact address.
        /// </summary>
        public bool DisconnectFromDevice(IDeviceAddress address)
        {
            if (!IsConnectedToAddress(address))
            {
                return false;
            }

            if (this._valueMonitor != null)
            {
                this._valueMonitor.MonitoringComplete -= this.OnValueMonitorMonitoringComplete;
            }

            this._protocol = null;
            this._address = null;
            this._deviceHealthy = TripState.Unknown;

            return true;
        }

        /// <summary>
        /// No credentials are exchanged. When the program header cannot be read, the method still
        /// returns true with empty GUIDs and session 0. When the header is read, its code and data
        /// GUIDs come back with a fixed session id.
        /// </summary>
        public bool Login(out Guid guidCode, out Guid guidData, out uint sessionId)
        {
            guidCode = Guid.Empty;
            guidData = Guid.Empty;
            sessionId = 0;

            if (!this.IsConnected)
            {
                return false;
            }
            var response = this.GetApplicationIdData();
            if (response == null)
            {
                return true;
            }
            guidCode = response.CodeGuid;
            guidData = response.DataGuid;
            sessionId = 0x0011;
            return true;
        }

        /// <summary>
        /// Does nothing and always succeeds. There is no session to close on the drive.
        /// </summary>
        public bool Logout()
        {
            return true;
        }

        /// <summary>
        /// The device type is always the fixed identifier, even on failure. The first identify
        /// request gives a provisional node name. Network discovery then looks up catalogue
        /// details, and if an Id is found, those details overwrite the id, vendor, name and node
        /// name. A second identify request supplies the version. Either identify failing returns
        /// false, with whatever outputs were already set.
        /// </summary>
        public bool GetTargetIdent(out uint deviceType, out IDeviceId deviceId, out IDeviceVersion deviceVersion, out string deviceName, out string vendorName, out string nodeName)
        {
            deviceType = CTIdentifiers.DeviceTypeID;
            deviceId = null;
            deviceVersion = null;
            deviceName = string.Empty;
            vendorName = string.Empty;
            nodeName = string.Empty;

            if (!this.IsConnected)
            {
                return false;
            }

            ECMPIdentifyResponse identifyResponse;

            if ((identifyResponse = this.PerformIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IdentifyByte)) == null)
            {
                return false;
            }
            nodeName = identifyResponse.AttributeData;

            var nwe = new NetworkExplorer();

            // DiscoverNode's result is cast with as, so a node that is not a DiscoveredDrive is
            // passed on as null to GetDeviceDetails.
            var discoveredDrive = nwe.DiscoverNode(_protocol, _address) as DiscoveredDrive;

            var device = NetworkHelper.Singleton.GetDeviceDetails(discoveredDrive);
            if (device != null && device.Id != null)
            {
                    deviceId = device.Id;
                    vendorName = device.Vendor;
                    deviceName = device.Name;
                    nodeName = device.Name;
            }

            if ((identifyResponse = this.PerformIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IdentifyVersion)) == null)
            {
                return false;
            }
            deviceVersion = DeviceVersion.ParseVersionSummary(identifyResponse.AttributeData);

            return true;
        }


        /// <summary>
        /// Makes five separate info-string exchanges. Any string that fails falls back to the
        /// NotStoredInDrive resource, and Description always uses it. Returns true whenever
        /// connected, even if every read failed.
        /// </summary>
        public bool GetApplicationInformation(out IOnlineApplicationInfo info)
        {
            info = null;

            if (!this.IsConnected)
            {
                return false;
            }

            DupApplicationInfo appInfo = new DupApplicationInfo();
            string infoString;
            appInfo.Author = this.GetProgramInfoString(ProgramInfoStrings.Author, out infoString) ? infoString : Properties.Resources.NotStoredInDrive;
            appInfo.Version = this.GetProgramInfoString(ProgramInfoStrings.Version, out infoString) ? infoString : Properties.Resources.NotStoredInDrive;
            appInfo.Description = Properties.Resources.NotStoredInDrive;
            appInfo.Profile = this.GetProgramInfoString(ProgramInfoStrings.IdeNameAndVersion, out infoString) ? infoString : Properties.Resources.NotStoredInDrive;
            appInfo.ProjectName = this.GetProgramInfoString(ProgramInfoStrings.ProjectName, out infoString) ? infoString : Properties.Resources.NotStoredInDrive;
            // On failure the string is empty. TryParse then fails and leaves tempDate at
            // DateTime.MinValue, so LastModification is MinValue rather than an error.
            this.GetProgramInfoString(ProgramInfoStrings.LastModifiedDateTime, out infoString);
            DateTime tempDate;
            DateTime.TryParse(infoString, out tempDate);
            appInfo.LastModification = tempDate;
            info = appInfo;
            return true;
        }


        /// <summary>
        /// Asks the drive whether the program file is write-only. A failed or timed-out exchange
        /// returns true, so the program is treated as protected whenever the drive cannot be asked.
        /// </summary>
        public bool UserProgramIsProtected()
        {
            FileIsWriteOnlyCheckMessageRequest request = new FileIsWriteOnlyCheckMessageRequest(this._programFilePath);

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {

                commsUser.FileIsWriteOnly(this._address, request);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return true;
                }

                commsUser.Dispose();

                return ((FileIsWriteOnlyCheckMessageResponse)response).FileIsWriteOnly;
            }

        }


        /// <summary>
        /// Returns a new manager bound to the current protocol and address on each call, or null
        /// when not connected. Later disconnects do not update managers already handed out.
        /// </summary>
        public IParameterValueManager GetParameterValueManager()
        {
            if (!this.IsConnected)
            {
                return null;
            }
            ParameterValueManager _valueManager = new ParameterValueManager();
            _valueManager.Initialise(this._protocol, this._address);
            return _valueManager;
        }


        /// <summary>
        /// A failed exchange, or a delivered response with a non-OK file status, returns
        /// false.
        /// </summary>
        public bool DeleteUserProgram()
        {
            // The request targets the program file path resolved at construction.
            var request = new FileDeleteMessageRequest { TargetFileName = this._programFilePath };

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {
                commsUser.FileDelete(this._address, request);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }

                return ((FileDeleteMessageResponse)response).Status == T_FILE_STATUS.OK;
            }
        }


        /// <summary>
        /// The parameter is resolved in this order: the device's StartStop mapping, then menu 98
        /// parameter 35 for derivatives, otherwise menu 11 parameter 47. Start writes boolean true,
        /// and WarmStart writes the integer -1. The IsConnected check short-circuits the write, so
        /// nothing is sent when disconnected. Any other option throws.
        /// </summary>
        public bool StartApplication(ApplicationStartOption option)
        {
            switch (option)
            {
                case ApplicationStartOption.Start:
                    int startStopMenu;
                    int startStopParam;

                    if (this.GetDeviceOnlineParameter(CommonParameterTypes.StartStop, out startStopMenu, out startStopParam))
                    {
                        return this.IsConnected && this.WriteParameterBit(startStopMenu, startStopParam, true);
                    }

                    if (this._isDerivative) // (m98.35 == 1)
                    {
                        return this.IsConnected && this.WriteParameterBit(98, 35, true);
                    }
                    else // (m11.47 == 1)
                    {
                        return this.IsConnected && this.WriteParameterBit(11, 47, true);
                    }
                case ApplicationStartOption.WarmStart:
                    if (this.GetDeviceOnlineParameter(CommonParameterTypes.StartStop, out startStopMenu, out startStopParam))
                    {
                        return this.IsConnected && this.WriteParameterInt(startStopMenu, startStopParam, -1);
                    }

                    if (this._isDerivative) // (m98.35 == -1)
                    {
                        return this.IsConnected && this.WriteParameterInt(98, 35, -1);
                    }
                    else // (m11.47 == -1)
                    {
                        return this.IsConnected && this.WriteParameterInt(11, 47, -1);
                    }
                default:
                    throw new ArgumentOutOfRangeException("option", option, null);
            }
        }

        /// <summary>
        /// Writes boolean false to the same parameter that StartApplication resolves, using the
        /// same order of precedence.
        /// </summary>
        public bool StopApplication()
        {
            int startStopMenu;
            int startStopParam;

            if (this.GetDeviceOnlineParameter(CommonParameterTypes.StartStop, out startStopMenu, out startStopParam))
            {
                return this.IsConnected && this.WriteParameterBit(startStopMenu, startStopParam, false);
            }

            if (this._isDerivative) // (m98.35 == 0)
            {
                return this.IsConnected && this.WriteParameterBit(98, 35, false);
            }
            else // (m11.47 == 0)
            {
                return this.IsConnected && this.WriteParameterBit(11, 47, false);
            }
        }


        /// <summary>
        /// Sends a code-only reset. The result is true only when the exchange returns OK. No
        /// post-reset delay follows, unlike the download path.
        /// </summary>
        public bool ResetWarm()
        {
            if (!this.IsConnected)
            {
                return false;
            }

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {
                var resetRequest = new ECMPResetRequest { ResetType = ResetType.CodeOnly };
                commsUser.Reset(this._address, resetRequest);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }
            }
            return true;
        }

        //WriteVariables writes variables into target asynchronously
        public bool WriteVariables(Variable[] variablesToWrite)
        {
            // Every variable is queued on one asynchronous comms user, and responses go to
            // OnWriteVaribleCommsUserResponse. If the user cannot start, the method throws
            // InvalidDeviceAddress instead of returning false.
            var asynchComms = new ASynchronousCommsUser();
            asynchComms.Response += this.OnWriteVaribleCommsUserResponse;
            var status = asynchComms.Go(this._protocol);
            if (status != T_STATUS.OK)
            {
                throw new InvalidDeviceAddress("The device can not be contacted.");
            }
            try
            {
                foreach (var var in variablesToWrite)
                {
                    TunnelFrameRequest request = new TunnelFrameRequest
                    {
                        Bytes = DupMessaging.CreateWriteProgramHeapRequest((ushort) var.Offset, var.PreparedRawValue),
                        CheckOutput = true
                    };

                    asynchComms.TunnelFrame(this._address, request);
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Exceptions raised while queuing are swallowed, the user is always stopped and
                // disposed, and once Go has succeeded the method returns true however the frames
                // fared.
                asynchComms.Stop();
                asynchComms.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Returns true without raising the event when disconnected. During a download it reports
        /// stop and download without any traffic. Otherwise it reads the trip parameter, updates
        /// the trip state, and then reads program status only if the trip read worked.
        /// ReadStatusDone is raised in every case after the first two. Example: a trip value of 9
        /// while Healthy logs a new trip, then a status value of 1 reports run with program_loaded.
        /// </summary>
        public bool ReadStatus()
        {
            if (!this.IsConnected)
            {
                return true;
            }

            if (this._downloadingApplication)
            {
                this.OnReadStatusDone(ApplicationState.stop, OperatingState.download, 0, 0);
                return true;
            }

            var reval = true;

            uint reasonCodeFirst;
            // Default trip status parameter, used when there is no Trip mapping. LogNewDeviceTrip
            // reads the same mapping when it exists but falls back to 10.20 instead.
            int menu = 10;
            int param = 101;

            int tempMenu;
            int tempParam;
            if (this.GetDeviceOnlineParameter(CommonParameterTypes.Trip, out tempMenu, out tempParam))
            {
                menu = tempMenu;
                param = tempParam;
            }

            if (!this.ReadParameterUInt(menu, param, out reasonCodeFirst))
            {
                reval = false;
                MessageHelper.AddTripMessage(Properties.Resources.DupOnlineServices_ReadStatus_CommunicationLost, false);
            }
            else
            {
                // Only a Tripped state can clear. With Unknown and a non-tripped value, the state
                // stays Unknown until the first trip is seen.
                if (reasonCodeFirst != TrippedEnum && this._deviceHealthy == TripState.Tripped)
                {
                    this.ClearActiveTrip();
                }
                if (reasonCodeFirst == TrippedEnum && (this._deviceHealthy == TripState.Healthy || this._deviceHealthy == TripState.Unknown))
                {
                    LogNewDeviceTrip();
                }
            }

            // Stays 0 when the status read is skipped or fails, so the reported application state
            // becomes stop.
            int rvLoaded = 0;

            if (this.GetDeviceOnlineParameter(CommonParameterTypes.ProgramStatus, out menu, out param))
            {
                // The !reval test short-circuits, so after a failed trip read the status parameter
                // is not read at all.
                if (!reval || !this.ReadParameterInt32(menu, param, out rvLoaded))
                {
                    reval = false;
                }
            }
            else if (this._isDerivative)
            {
                if (!reval || !this.ReadParameterInt32(98, 36, out rvLoaded))
                {
                    reval = false;
                }
            }
            else
            {
                if (!reval || !this.ReadParameterInt32(11, 48, out rvLoaded))
                {
                    reval = false;
                }
            }

            // Only a status value of 1 means run. program_loaded is reported only when both reads
            // succeeded, and none otherwise.
            this.OnReadStatusDone(rvLoaded == 1 ? ApplicationState.run : ApplicationState.stop, reval ? OperatingState.program_loaded : OperatingState.none, 0, 0);

            return reval;
        }

        /// <summary>
        /// Reads a whole named drive file in one request and writes its bytes to the stream at the
        /// stream's current position. Returns false when disconnected, busy or the exchange fails.
        /// A response of an unexpected type leaves the stream untouched but still returns true.
        /// </summary>
        public bool UploadFile(Stream data, string stFileName)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Upload stream null");
            }

            if (!this.IsConnected || this._downloadingApplication || this._uploadingApplication)
            {
                return false;
            }

            FileReadBytesMessageRequest request = new FileReadBytesMessageRequest
            {
                TargetFileName = stFileName
            };

            PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0);
            if (commsUser == null)
            {
                return false;
            }

            lock (this)
            {
                // The flag is set before the request goes out, so a Download or upload started
                // meanwhile sees the service as busy.
                this._uploadingApplication = true;
            }

            commsUser.FileReadBytes(this._address, request);

            try
            {
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }

                if (response is FileReadBytesMessageResponse)
                {
                    FileReadBytesMessageResponse rootfsReadBytesMessgeResponse = response as FileReadBytesMessageResponse;

                    data.Write(rootfsReadBytesMessgeResponse.Bytes, 0, rootfsReadBytesMessgeResponse.Bytes.Length);
                }

            }
            finally
            {
                // The flag is cleared and the comms user disposed in finally, so the early false
                // return also releases the busy state.
                lock (this)
                {
                    this._uploadingApplication = false;
                }
                commsUser.Dispose();
            }
            return true;
        }

        /// <summary>
        /// Order matters. The pre-check runs first, so a disconnected, busy or active drive fails
        /// before the user is asked about saving. Then come the optional parameter save, the
        /// optional delay, and finally the transfer and reconnection.
        /// </summary>
        public bool Download(Stream data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("Can't download no data");
            }

            if (!this.PerformPreDownloadCheck())
            {
                return false;
            }

            this.CheckAndPromptDeviceParameterSave();
            this.CheckPreDownloadDelayAndDelayIfRequired();

            return this.PerformDownload(data);
        }

        #endregion


        #region Online Monitoring
        public event ReadMonitoringValuesEventHandler ReadMonitoringValuesDone;

        /// <summary>
        /// Starts an asynchronous monitoring run. The results arrive later through
        /// ReadMonitoringValuesDone. Returns false, and starts nothing, while an earlier run is
        /// still in progress. Throws before the first Connect has created a monitor.
        /// </summary>
        public bool ReadMonitoringValues(DupMonitoringExpressionsList monExList)
        {
            if (monExList == null)
            {
                throw new ArgumentNullException(nameof(monExList));
            }

            if (this._valueMonitor == null)
            {
                throw new InvalidOperationException("Not connected to target - monitoring not possible");
            }

            if (this._valueMonitor.InProgress)
            {
                return false;
            }

            this._valueMonitor.Start(monExList);
            return true;
        }


        /// <summary>
        /// Runs for each asynchronous write response, serialised by _lockObject. Non-OK statuses
        /// are dropped without any report. OK payloads are parsed as write-program-heap responses.
        /// </summary>
        void OnWriteVaribleCommsUserResponse(ASynchronousCommsUser user, object responseData, T_RESPONSE_STATUS status)
        {
            {
                lock (this._lockObject)
                {
                    if (status != T_RESPONSE_STATUS.OK)
                    {
                        return;
                    }

                    FenveZa.ElreVia.Comms.DUP_Messages.WriteProgramHeapResponse.Parse(((TunnelFrameResponse)responseData).Bytes);
                }
            }
        }

        /// <summary>
        /// Unwraps the monitor's event arguments and passes the evaluated expression list to
        /// ReadMonitoringValuesDone subscribers, if any.
        /// </summary>
        private void OnValueMonitorMonitoringComplete(object sender, MonitorCompleteEventArgs e)
        {
            this.OnReadMonitoringValuesDone(e.Expressions);
        }

        private void OnReadMonitoringValuesDone(DupMonitoringExpressionsList monExList)
        {
            this.ReadMonitoringValuesDone?.Invoke(monExList);
        }
        #endregion

        #region Low level tasks

        /// <summary>
        /// Called by ReadStatus only on a move from Tripped to a non-tripped value. It marks the
        /// drive Healthy and adds the trip-cleared message with its flag set to true.
        /// </summary>
        private void ClearActiveTrip()
        {
            this._deviceHealthy = TripState.Healthy;
            MessageHelper.AddTripMessage(Properties.Resources.DupOnlineServices_TripCleared, true);
        }

        /// <summary>
        /// Sets Tripped before reading, so even when the reads fail the state changes and a message
        /// is still logged, with reason code 0. A first code of 249 triggers a second read of the
        /// sub-trip id, and both codes go into the caption. For example, 249 with sub-trip 3 gives
        /// GetTripCaption with the fixed key, 249 and 3.
        /// </summary>
        private void LogNewDeviceTrip()
        {
            if (!this.IsConnected)
            {
                return;
            }

            this._deviceHealthy = TripState.Tripped;
            uint reasonCodeFirst = 0;
            uint reasonCodeSecond = 0;
            bool isTrip249 = false;
            int menu = 10;
            int param = 20;
            int tempMenu;
            int tempParam;

            if (this.GetDeviceOnlineParameter(CommonParameterTypes.Trip, out tempMenu, out tempParam))
            {
                menu = tempMenu;
                param = tempParam;
            }

            // The return value is ignored. A failed read leaves reasonCodeFirst at 0, which skips
            // the sub-trip branch.
            this.ReadParameterUInt(menu, param, out reasonCodeFirst);
            if (reasonCodeFirst == 249)
            {
                int subTripIdMenu = 10;
                int subTripIdParam = 70;

                int tempMenu2;
                int tempParam2;
                if (this.GetDeviceOnlineParameter(CommonParameterTypes.SubTripId, out tempMenu2, out tempParam2))
                {
                    subTripIdMenu = tempMenu2;
                    subTripIdParam = tempParam2;
                }

                this.ReadParameterUInt(subTripIdMenu, subTripIdParam, out reasonCodeSecond);
                isTrip249 = true;
            }
            MessageHelper.AddTripMessage(isTrip249 ? TripDataManager.GetTripCaption("1060 0000", (int)reasonCodeFirst, (int)reasonCodeSecond) :
                TripDataManager.GetTripCaption("1060 0000", (int)reasonCodeFirst), false);
        }


        /// <summary>
        /// Blocks the calling thread for PostResetWaitPeriod without pumping messages.
        /// </summary>
        private void PostResetDelay()
        {
            Thread.Sleep(PostResetWaitPeriod);
        }

        /// <summary>
        /// Walks from the device GUID down to its application object, then back up to the owning
        /// device, and reads the Path attribute of the first ProgramPath element in the device's
        /// custom info XML. If the project, application, metadata object, device or element is
        /// missing, it returns an empty string. On the way it sets the derivative flag and captures
        /// the online parameter mapping.
        /// </summary>
        private string GetProgramPathKey(Guid deviceObjectGuid)
        {
            var reval = "";
            var xmlDoc = new System.Xml.XmlDocument();

            if (Engine.Projects.PrimaryProject != null)
            {
                var appObject = deviceObjectGuid.FindObjectBelow<IApplicationObject>();
                // this assume that the application object found is an actual child of the device
                Guid guid = appObject?.ApplicationGuid ?? Guid.Empty;
                {
                    // An application with no GUID stops the walk here, so _isDerivative stays
                    // false and _onlineParameters stays null.
                    if (guid != Guid.Empty)
                    {
                        IMetaObject meta = ObjectMgr.GetObjectToRead(Engine.Projects.PrimaryProject.Handle, guid);
                        if (meta != null)
                        {
                            var ctApp = meta.Object as ICTApplication;
                            this._isDerivative = ctApp != null && ctApp.IsDerivative;
                            var device = meta.Object.FindObjectAbove<IDeviceObject>(); // get plc
                            if (device != null)
                            {
                                string deviceInfo = device.DeviceInfo.Custom;
                                // LoadXml runs outside the try block below, so its exceptions
                                // propagate to the constructor and then to GetOnlineService.
                                xmlDoc.LoadXml(deviceInfo);
                                if (xmlDoc.DocumentElement != null)
                                {
                                    try
                                    {
                                        // The descendant axis matches a ProgramPath element at any
                                        // depth below the root. Only the first one found is used.
                                        // GetAttribute returns an empty string when Path is
                                        // absent.
                                        var programPathElement = xmlDoc.DocumentElement.SelectSingleNode("descendant::ProgramPath") as System.Xml.XmlElement;
                                        if (programPathElement != null)
                                        {
                                            reval = programPathElement.GetAttribute("Path");
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        // no program path
                                    }
                                }
                                // Captured whenever the device is found, even if no program path
                                // was found.
                                this._onlineParameters = device.DeviceInfo.GetCTDeviceIdentifcationInfo()?.OnlineServiceParameters;
                            }
                        }
                    }
                }
            }
            return reval;
        }

        /// <summary>
        /// Reads the executable program header through a tunnel frame. Throws when there is no
        /// address. Returns null when there is no protocol, no comms user, a non-OK exchange or an
        /// empty payload. Login depends on that null to report success without GUIDs.
        /// </summary>
        private ReadExecutableProgramHeaderResponse GetApplicationIdData()
        {

            if (this._address == null)
            {
                throw new InvalidOperationException("No device address available for download");
            }

            if (this._protocol == null)
            {
                return null;
            }

            PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0);
            if (commsUser == null)
            {
                //To allow alternate upload polling is not supported
                return null;
            }
            TunnelFrameRequest request = new TunnelFrameRequest
            {
                Bytes = DupMessaging.CreateExecutableProgramHeaderRequest(),
                CheckOutput = true
            };
            commsUser.TunnelFrame(this._address, request);

            ReadExecutableProgramHeaderResponse retValue = null;
            try
            {
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) == T_RESPONSE_STATUS.OK)
                {
                    TunnelFrameResponse tRequest = (TunnelFrameResponse)response;
                    if (tRequest.Bytes != null && tRequest.Bytes.Length > 0)
                    {
                        retValue = ReadExecutableProgramHeaderResponse.Parse(tRequest.Bytes);
                    }
                }
            }
            finally
            {
                // Stop comes before Dispose in finally, so the user is released even when parsing
                // throws.
                commsUser.Stop();
                commsUser.Dispose();
            }
            return retValue;
        }


        /// <summary>
        /// Two addresses are the same when their whole-address strings are equal. A new
        /// CommsAddress is built from the DeviceAddress on every call.
        /// </summary>
        bool PrimaryAddressMatch(DeviceAddress deviceAddress, CommsAddress address)
        {
            if (deviceAddress == null || address == null)
            {
                return false;
            }
            return deviceAddress.CreateCommsAddress().WholeAddressAsString == address.WholeAddressAsString;
        }

        /// <summary>
        /// Returns true only when the exchange is OK and the parsed result is Success. Every other
        /// path leaves str empty. Callers rely on that empty string as the failure value.
        /// </summary>
        private bool GetProgramInfoString(ProgramInfoStrings infoString, out string str)
        {
            str = string.Empty;
            if (!this.IsConnected)
            {
                return false;
            }

            byte[] request = DupMessaging.CreateReadProgramInfoStringRequest(infoString);

            var drRequest = new TunnelFrameRequest
            {
                Bytes = request,
                CheckOutput = true
            };

            // The only polling comms user in this class that is created without the explicit 0
            // second argument.
            var commsUser = CommsHelper.NewPollingCommsUser(this._protocol);
            if (commsUser == null)
            {
                // To allow alternate upload, polling is not supported
                return false;
            }

            try
            {
                commsUser.TunnelFrame(this._address, drRequest);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }

                ReadProgramInfoStringResponse programInfoString = ReadProgramInfoStringResponse.Parse(((TunnelFrameResponse)response).Bytes);
                if (programInfoString.Result != ReadProgramInfoStringResponse.ReadResult.Success)
                {
                    return false;
                }

                str = programInfoString.String;
            }
            finally
            {
                commsUser.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Returns null on a failed exchange, and also through the as-cast when the response is not
        /// an identify response. Callers must check IsConnected first, because this method does
        /// not.
        /// </summary>
        private ECMPIdentifyResponse PerformIdentifyRequest(T_IDENTIFY_ATTRIBUTE attribute)
        {
            object response;

            PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0);
            if (commsUser == null)
            {
                //To allow alternate upload polling is not supported
                return null;
            }
            commsUser.Identify(this._address, new ECMPIdentifyRequest(attribute));
            try
            {
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return null;
                }
            }
            finally
            {
                commsUser.Dispose();
            }

            return response as ECMPIdentifyResponse;
        }

        /// <summary>
        /// Sends a single boolean write with 0 decimal places. Success means only that the exchange
        /// returned OK. The response body is not inspected.
        /// </summary>
        private bool WriteParameterBit(int menu, int parameter, bool value)
        {
            if (!this.IsConnected)
            {
                return false;
            }

            PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0);
            if (commsUser == null)
            {
                //To allow alternate upload polling is not supported
                return false;
            }

            var writeRequest = new ECMPWriteRequest();
            var pValue = new ParameterValue { BOOLEANData = value };
            writeRequest.Parameters.Add(new ParameterIDAndValueAndDPs(new ParameterID(menu, parameter), pValue, 0));
            commsUser.Write(this._address, writeRequest);
            try
            {
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }
            }
            finally
            {
                commsUser.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Same pattern as WriteParameterBit, but the data type is set explicitly to INT32.
        /// StartApplication's warm start and the parameter save both depend on this to send
        /// negative or large values.
        /// </summary>
        private bool WriteParameterInt(int menu, int parameter, int value)
        {
            if (!this.IsConnected)
            {
                return false;
            }

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {
                var writeRequest = new ECMPWriteRequest();

                var pValue = new ParameterValue { INTData = value, DataType = ParameterValue.T_PARAMETER_ACCESS_DATA.INT32 };
                writeRequest.Parameters.Add(new ParameterIDAndValueAndDPs(new ParameterID(menu, parameter), pValue, 0));
                commsUser.Write(this._address, writeRequest);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads one parameter with its type and takes the boolean field of the first returned
        /// value. On any failure the output stays false and the method returns false.
        /// </summary>
        private bool ReadParameterBool(int menu, int parameter, out bool value)
        {
            value = false;
            if (!this.IsConnected)
            {
                return false;
            }

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {
                var readRequest = new ECMPReadWithTypeRequest();
                readRequest.Parameters.Add(new ParameterID(menu, parameter));
                commsUser.ReadWithType(this._address, readRequest);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }

                ECMPReadWithTypeResponse readResponse = (ECMPReadWithTypeResponse)response;
                value = readResponse.ParameterValues[0].ValueAndStatus.Value.BOOLEANData;
            }
            return true;
        }

        /// <summary>
        /// Same read as ReadParameterBool, but it returns the integer field of the first value, or
        /// 0 on failure.
        /// </summary>
        private bool ReadParameterInt32(int menu, int parameter, out int value)
        {
            value = 0;
            if (!this.IsConnected)
            {
                return false;
            }

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {
                var readRequest = new ECMPReadWithTypeRequest();
                readRequest.Parameters.Add(new ParameterID(menu, parameter));
                commsUser.ReadWithType(this._address, readRequest);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }

                ECMPReadWithTypeResponse readResponse = (ECMPReadWithTypeResponse)response;
                value = readResponse.ParameterValues[0].ValueAndStatus.Value.INTData;
            }
            return true;
        }


        /// <summary>
        /// Same read again, returning the unsigned field, or 0 on failure. ReadStatus and
        /// LogNewDeviceTrip use it for trip codes.
        /// </summary>
        private bool ReadParameterUInt(int menu, int parameter, out uint value)
        {
            value = 0;
            if (!this.IsConnected)
            {
                return false;
            }

            using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
            {
                var readRequest = new ECMPReadWithTypeRequest();
                readRequest.Parameters.Add(new ParameterID(menu, parameter));
                commsUser.ReadWithType(this._address, readRequest);
                object response;
                if (CommsHelper.WaitForResponse(commsUser, out response) != T_RESPONSE_STATUS.OK)
                {
                    return false;
                }

                ECMPReadWithTypeResponse readResponse = (ECMPReadWithTypeResponse)response;
                value = readResponse.ParameterValues[0].ValueAndStatus.Value.UINTData;
            }
            return true;
        }

        /// <summary>
        /// Logs the first reason that applies, in this order: not connected, then downloading, then
        /// uploading. It then checks whether the drive is active. With an IsActive mapping, a
        /// failed read returns false without any message. Without a mapping it reads menu 10
        /// parameter 2 and logs a connection error when that read fails.
        /// </summary>
        private bool PerformPreDownloadCheck()
        {
            if (!this.IsConnected || this._downloadingApplication || this._uploadingApplication)
            {
                if (!this.IsConnected)
                {
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_DownloadFailed_NotLoggedIn, Severity.Error);
                }
                else if (this._downloadingApplication)
                {
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_DownloadFailed_Downloading, Severity.Error);
                }
                else if (this._uploadingApplication)
                {
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_DownloadFailed_Uploading, Severity.Error);
                }

                return false;
            }

            int isLiveMenu;
            int isLiveParam;
            if (this.GetDeviceOnlineParameter(CommonParameterTypes.IsActive, out isLiveMenu, out isLiveParam))
            {
                bool driveActive;
                if (!this.ReadParameterBool(isLiveMenu, isLiveParam, out driveActive))
                {
                    return false;
                }
                if (driveActive)
                {
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_DownloadFailed_DriveActive, Severity.Error);
                    return false;
                }
                // Rechecks IsConnected because the read above can take time, and a disconnect in
                // the meantime should still block the download.
                return this.IsConnected;
            }
            bool drLive;

            if (this.ReadParameterBool(10, 2, out drLive))
            {
                if (drLive)
                {
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_DownloadFailed_DriveActive, Severity.Error);
                    return false;
                }
            }
            else
            {
                MessageHelper.LogBuildMessage(Properties.Resources.ConnectionError_Unknown, Severity.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the whole stream as one file write to the program path, with a progress dialog
        /// that cannot be aborted. After an Ethernet delay, it polls a parameter until the drive
        /// answers or ColdResetTimeoutPeriod passes. The downloading flag covers the whole sequence
        /// and is cleared in finally. A non-OK transfer status returns false early, and in that
        /// case the cold-reset failure message is not logged.
        /// </summary>
        private bool PerformDownload(Stream data)
        {
            object commsUserResponse = default(object);
            T_RESPONSE_STATUS commsUserStatus = default(T_RESPONSE_STATUS);
            var fail = false;
            IProgressCallback2 progressCallback2 = Engine.StartLengthyOperation() as IProgressCallback2;
            if (progressCallback2 != null)
            {
                progressCallback2.Abortable = false;
                progressCallback2?.NextTask("Downloading onboard user program", 100, "%");
            }
            try
            {

                this._downloadingApplication = true;
                using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 0))
                {
                    var fileWriteBytesMessageRequest = new FileWriteBytesMessageRequest();
                    // The buffer is sized to the stream's full length, so the stream must support
                    // Length, and the whole program is held in memory.
                    fileWriteBytesMessageRequest.Bytes = new byte[data.Length];
                    data.Read(fileWriteBytesMessageRequest.Bytes, 0, fileWriteBytesMessageRequest.Bytes.Length);   // Read from Stream data
                    fileWriteBytesMessageRequest.TargetFileName = this._programFilePath;
                    commsUser.FileWriteBytes(this._address, fileWriteBytesMessageRequest);
                    // DoEvents keeps the UI responsive while polling for the response. Because of
                    // that, UI code can re-enter here, and the downloading flag makes ReadStatus
                    // and new transfers treat the service as busy meanwhile.
                    do
                    {
                        Application.DoEvents();
                        if (commsUser.FileTransferProgress != null)
                        {
                            progressCallback2?.TaskProgressAbsolute("Downloading", commsUser.FileTransferProgress.ProgressPercentage);
                        }
                    } while (!commsUser.ResponseWaiting(out commsUserResponse, out commsUserStatus));

                    if (commsUserStatus != T_RESPONSE_STATUS.OK)
                    {
                        MessageHelper.LogBuildMessage(string.Format(Properties.Resources.DupOnlineServices_DownloadFailed_Problem, commsUserStatus), Severity.Error);
                        return false;
                    }
                }

                progressCallback2?.NextTask("Post Download Reset", 100, "%");
                // Only Ethernet connections wait PostResetWaitPeriod before reconnecting. RTU goes
                // straight to polling.
                if (this._protocol?.Value == Protocol.T_PROTOCOL.T_ETHERNET)
                {
                    progressCallback2?.TaskProgressAbsolute("Ethernet interface reinitialization", 50);
                    this.PostResetDelay();
                }
                MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_ReconnectAfterDownload, Severity.Information);
                progressCallback2?.NextTask("Checking for reconnection...", 100, "%");

                int startStopMenu;
                int startStopParam;
                // With a StartStop mapping, that parameter is read. Otherwise the same fallback
                // pair that ReadStatus uses for program status is read, chosen by the derivative
                // flag.
                ECMPReadRequest readReq = this.GetDeviceOnlineParameter(CommonParameterTypes.StartStop, out startStopMenu, out startStopParam) ?
                    new ECMPReadRequest(startStopMenu, startStopParam) :
                    this._isDerivative ?
                        new ECMPReadRequest(98, 36) :
                        new ECMPReadRequest(11, 48);    // check for connection

                var time = DateTime.Now;
                do
                {
                    using (PollingCommsUser commsUser = CommsHelper.NewPollingCommsUser(this._protocol, 500))
                    {
                        commsUser.Read(this._address, readReq);
                        object response;
                        //Check to see if the usercomms has connected back
                        if (CommsHelper.WaitForResponse(commsUser, out response) == T_RESPONSE_STATUS.OK)
                        {
                            ECMPReadResponse readResponse = (ECMPReadResponse)response;
                            // The drive counts as back when exactly one value returns and its
                            // status is OK. Any other answer keeps polling.
                            if (readResponse.ParameterValues.Count == 1 && readResponse.ParameterValues[0].OK)
                            {
                                progressCallback2?.TaskProgressAbsolute("Reconnection successful", 100);
                                break;
                            }
                        }
                    }

                    // Elapsed time since polling began. For example, 7500 ms gives progress 25.
                    // The loop fails only once elapsed exceeds 30000 ms, and a success breaks out
                    // with fail still false.
                    double timeTaken = (DateTime.Now - time).TotalMilliseconds;
                    fail = timeTaken > ColdResetTimeoutPeriod;
                    progressCallback2?.TaskProgressAbsolute("attempting reconnect", (int)((timeTaken / ColdResetTimeoutPeriod) * 100));

                } while (!fail);
            }
            finally
            {
                if (fail)
                {
                    progressCallback2?.TaskProgressAbsolute(Properties.Resources.DupOnlineServices_DownloadColdResetFailed, 100);
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineServices_DownloadColdResetFailed, Severity.Error);
                }
                progressCallback2?.Finish();

                // Cleared in finally, so an exception or the early false return can never leave
                // the service stuck in the downloading state.
                this._downloadingApplication = false;
                APEnvironment.OperationManagerOrNull?.KillLenOpCtrl(false);

            }
            return !fail;
        }


        /// <summary>
        /// Waits PostResetWaitPeriod when the byte-order flag is false, when running without a UI,
        /// or in canary mode. Otherwise there is no delay.
        /// </summary>
        private void CheckPreDownloadDelayAndDelayIfRequired()
        {
            if (!this._isMotorolaByteOrder || CoreHelper.IsRunningNoUi() || APEnvironment.InCanaryMode)
            {
                this.PostResetDelay();
            }
        }

        /// <summary>
        /// Shows a modal dialog before every download. On Yes, it writes 1001 to menu 10 parameter
        /// 0. Only if that write succeeds does it write 100 to menu 10 parameter 38 and wait
        /// PostResetWaitPeriod, and the second write's result is ignored. If the first write fails,
        /// an error is logged and the download still continues.
        /// </summary>
        private void CheckAndPromptDeviceParameterSave()
        {
            if (APEnvironment.MessageDialogManager.ShowDialog(new AutoSaveMessageDialog()) == MessageDialogResult.Yes)
            {
                if (this.WriteParameterInt(10, 0, 1001))
                {
                    this.WriteParameterInt(10, 38, 100);
                    this.PostResetDelay();
                }
                else
                {
                    MessageHelper.LogBuildMessage(Properties.Resources.DupOnlineApplication_UnableToSave, Severity.Error);
                }
            }
        }

        /// <summary>
        /// Both outputs start at -1, and the result is true only when the mapping returns a pair
        /// with both numbers at or above zero. For example, a mapped pair of 98 and 35 gives true.
        /// A missing name or a null tuple gives false with -1 and -1. A pair of 0 and 0 counts as
        /// valid.
        /// </summary>
        private bool GetDeviceOnlineParameter(string name, out int menu, out int param)
        {
            param = menu = -1;
            if (this._onlineParameters?.HasDDFOnlineParameters == true &&
                this._onlineParameters.ContainsParameter(name))
            {
                var tupParam = this._onlineParameters.GetMenuAndParameter(name);
                if (tupParam != null)
                {
                    menu = tupParam.Item1;
                    param = tupParam.Item2;
                }
            }

            return menu >= 0 && param >= 0;
        }

        #endregion

        /// <summary>
        /// Only removes this instance from the static cache. It sends nothing, and it leaves the
        /// connection fields and the monitor as they are.
        /// </summary>
        public void Dispose()
        {
            DupOnlineServices.ReleaseOnlineService(this);
        }
    }
}
