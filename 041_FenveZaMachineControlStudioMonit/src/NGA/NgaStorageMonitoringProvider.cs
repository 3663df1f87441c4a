/*
 * Reports how the device's file storage is used, as one consolidated "Storage" entry split into
 * items. While the device is connected, GetUsage polls it for diagnostics and file sizes, then
 * saves each mount point's capacity. While the device is disconnected, it reuses that saved
 * capacity and takes the application size from the code memory area of the compiled application,
 * cached until the next compile or code change. Initialise must run first: it sets the device Guid
 * and hooks the download, compile and login events. Those handlers keep the compiling and
 * downloading flags and raise StorageUsageUpdated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.ApplicationObject;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.ElreVia.Comms;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common;
using FenveZa.MachineControlStudio.Common.Helpers;

namespace FenveZa.MachineControlStudio.MonitoringProviders.NGA
{
    [TypeGuid("{19C96ABB-4879-434F-8A3E-33064C3783C2}")]
    public class NgaStorageMonitoringProvider : MonitoringProviderBase, IStorageMonitoringProvider
    {
        private const long _mci_pre_1_8_capacity = 3932160; //3840KB.  Hardcoded due to difficulty of extracting from device description.
        private const string _consolidated_storage_name = "Storage";

        /// <summary>
        /// Set only by Initialise; every event handler compares against it to ignore other devices.
        /// </summary>
        private Guid _deviceId;
        private bool _isCompiling;
        private bool _isDownloading;
        /// <summary>
        /// Cached application size for the disconnected view; null means it must be recomputed.
        /// </summary>
        private long? _disconnectedAppSize;

        public NgaStorageMonitoringProvider()
        {
        }

        /// <summary>
        /// Reads the Guid from this class's TypeGuid attribute.
        /// </summary>
        public static Guid TypeGuid
        {
            get
            {
                var o = (TypeGuidAttribute)typeof(NgaStorageMonitoringProvider).GetCustomAttributes(typeof(TypeGuidAttribute), false).GetValue(0);
                return o == null ? Guid.Empty : o.Guid;
            }
        }

        /// <summary>
        /// True only when a primary project exists and the online device for this Guid reports a
        /// connection.
        /// </summary>
        private bool IsConnected
        {
            get
            {
                if (APEnvironment.PrimaryProject != null)
                {
                    var onlineDevice = APEnvironment.OnlineMgrOrNull?.GetOnlineDevice(_deviceId);
                    return onlineDevice != null && onlineDevice.IsConnected;
                }
                return false;
            }
        }

        public override OnlineRequirement OnlineRequirement => OnlineRequirement.Offline;

        #region Events
        /// <summary>
        /// Raised after login or logout so listeners call GetUsage again and get the view for the
        /// new state.
        /// </summary>
        public event EventHandler StorageUsageUpdated;
        #endregion

        #region Methods
        /// <summary>
        /// Removes the compile and code-generation handlers added in Initialise; the
        /// AfterGenerateCode handler is removed only when the manager implements the newer
        /// interface.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SystemInstances.LanguageModelMgr.AfterCompile -= LanguageModelMgr_AfterBuildCompileGenerateCode;
            SystemInstances.LanguageModelMgr.BeforeCompile -= LanguageModelMgr_BeforeCompile;
            SystemInstances.LanguageModelMgr.CodeChanged -= LanguageModelMgr_AfterBuildCompileGenerateCode;
            if (SystemInstances.LanguageModelMgr is ILanguageModelManager15)
            {
                ((ILanguageModelManager15)SystemInstances.LanguageModelMgr).AfterGenerateCode -= LanguageModelMgr_AfterBuildCompileGenerateCode;
            }
        }

        private void OnAfterDeviceLogoutOrOut(object sender, OnlineEventArgs e)
        {
            if (!IsDisposed && StorageUsageUpdated != null)
            {
                StorageUsageUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Succeeds only for a device object whose program image type is the next-generation
        /// applications module; mciDevice may be set even when false is returned.
        /// </summary>
        private bool TryGetMCiDevice(out IDeviceObject mciDevice)
        {
            mciDevice = null;
            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                return false;
            }
            var metaObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, _deviceId);
            if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                var metaObject = SystemInstances.ObjectMgr.GetObjectToRead(metaObjectStub.ProjectHandle, metaObjectStub.ObjectGuid);
                mciDevice = metaObject.Object as IDeviceObject;

                if (mciDevice != null)
                {
                    return CoreHelper.GetSystemInstance<ICTDeviceInterpreter>().GetCTProgramImageType(mciDevice) == CTProgramImageType.NextGenApplicationsModule;
                }
            }
            return false;
        }

        /// <summary>
        /// The timeouts are set through the static PollingCommsUser.SetTimeouts before the instance
        /// is created; a timeout of 0 selects the drive connection timeout. Returns null when Go
        /// does not report OK.
        /// </summary>
        internal static PollingCommsUser NewPollingCommsUser(Protocol protocol, int timeout = 0)
        {
            CommunicationsTimeouts timeouts = PollingCommsUser.Timeouts();
            timeouts.DefaultTimeout = (timeout == 0) ? ExternalTimeoutValues.DriveConnectionTimeout : timeout;
            PollingCommsUser.SetTimeouts(timeouts);

            var commsUser = new PollingCommsUser();
            if (commsUser.Go(protocol) == T_STATUS.OK)
            {
                return commsUser;
            }
            return null;
        }

        /// <summary>
        /// Polls until a response is waiting and pumps pending Windows messages on each pass so the
        /// UI stays responsive; the loop has no timeout of its own.
        /// </summary>
        private static T_RESPONSE_STATUS WaitForResponse(PollingCommsUser commsUser, out Object responseData)
        {
            // Wait for the response with DoEvents to ensure no lockup
            T_RESPONSE_STATUS status;
            do
            {
                Application.DoEvents();
            } while (!commsUser.ResponseWaiting(out responseData, out status));
            return status;
        }

        /// <summary>
        /// Sends one file-info request and reports the length from the first file attribute entry;
        /// any failed status or wrong response type gives false with length -1.
        /// </summary>
        private static bool TryGetFileSize(PollingCommsUser commsUser, CommsAddress address, string fileName, out long length)
        {
            object o;
            var request = new FileInfoRequest(fileName, FenveZa.CommsServer.T_FILE_ATTRIBUTE_TYPE.FILE_ATTRIB);
            commsUser.FileInfo(address, request);
            if (WaitForResponse(commsUser, out o) == T_RESPONSE_STATUS.OK)
            {
                if (o is FileInfoResponse)
                {
                    FileInfoResponse fileInfoResponse = (FileInfoResponse)o;
                    if (fileInfoResponse.Status == FenveZa.CommsServer.T_FILE_STATUS.FILE_SUCCESSFUL)
                    {
                        foreach (var attribute in fileInfoResponse.FileAttributes)
                        {
                            if (attribute.AttribType == FenveZa.CommsServer.T_FILE_ATTRIBUTE_TYPE.FILE_ATTRIB)
                            {
                                length = attribute.FileLength;
                                return true;
                            }
                        }
                    }
                }
            }
            length = -1;
            return false;
        }

        /// <summary>
        /// Handles after-compile, code-changed and after-generate-code events; for this device it
        /// clears the compiling flag and drops the cached size so the disconnected view recomputes
        /// it.
        /// </summary>
        private void LanguageModelMgr_AfterBuildCompileGenerateCode(object sender, CompileEventArgs e)
        {
            var compiledDeviceId = ProjectHelper.FindObjectAbove<IDeviceObject>(e.ApplicationGuid)?.MetaObject.ObjectGuid;
            if (compiledDeviceId == _deviceId)
            {
                _isCompiling = false;
                // Free memory if disconnected
                _disconnectedAppSize = null;
            }
        }

        /// <summary>
        /// While this flag is set, GetDisconnectedUsage does not compute a size from a compile that
        /// is still in progress.
        /// </summary>
        private void LanguageModelMgr_BeforeCompile(object sender, CompileEventArgs e)
        {
            if (ProjectHelper.FindObjectAbove<IDeviceObject>(e.ApplicationGuid)?.MetaObject.ObjectGuid == _deviceId)
            {
                _isCompiling = true;
            }
        }

        /// <summary>
        /// Adds nothing during a download or for an unsupported device, so GetUsage then returns an
        /// empty list.
        /// </summary>
        private void GetConnectedUsage(List<StorageDeviceUsage> mountPointUsage)
        {
            if (!_isDownloading && TryGetMCiDevice(out var mciDevice))
            {
                var ctDeviceAddress = mciDevice.CommunicationSettings.Address as ICTDeviceAddress;
                using (var commsUser = NewPollingCommsUser(ctDeviceAddress.CreateCommsProtocol()))
                {
                    if (commsUser == null)
                    {
                        return;
                    }
                    // Peeks total file-system usage and system status in one request.
                    var request = new ECMPDiagnosticRequest(T_DIAGNOSTIC_MODE.DIAGNOSTIC_PEEK, new T_DIAGNOSTIC_ATTRIBUTE[] { T_DIAGNOSTIC_ATTRIBUTE.FILE_SYSTEM_TOTAL_USAGE, T_DIAGNOSTIC_ATTRIBUTE.SYSTEM_STATUS });
                    var address = ctDeviceAddress.CreateCommsAddress();
                    commsUser.GetDiagnostics(address, request);

                    object o;
                    if (WaitForResponse(commsUser, out o) == T_RESPONSE_STATUS.OK)
                    {
                        var diagnosticResponse = o as ECMPDiagnosticResponse;
                        if (diagnosticResponse != null)
                        {
                            StorageDeviceUsage s = null;
                            long freeSize;
                            // A missing FileSystemSpace marks older firmware, where SystemStatus
                            // is read as a percentage of the fixed capacity: 25 gives used 983040
                            // and free 2949120 of 3932160.
                            if (diagnosticResponse.FileSystemSpace == null)
                            {
                                // MCi ver < 1.8
                                var usedSpace = (long)(diagnosticResponse.SystemStatus * (ulong)_mci_pre_1_8_capacity) / 100;
                                freeSize = _mci_pre_1_8_capacity - usedSpace;
                                s = new StorageDeviceUsage(_consolidated_storage_name, _mci_pre_1_8_capacity);
                            }
                            else
                            {
                                freeSize = 0;
                                long space = 0;
                                bool found = false;
                                var originalCapacities = new Dictionary<string, long>();
                                // Totals and free sizes are summed over all mount points; with no
                                // mount points, s stays null and nothing is added.
                                foreach (var mount in diagnosticResponse.FileSystemSpace)
                                {
                                    found = true;
                                    space += mount.TotalSize;
                                    freeSize += mount.FreeSize;
                                    originalCapacities[mount.MountPoint] = mount.TotalSize;
                                }

                                if (found)
                                {
                                    s = new StorageDeviceUsage(_consolidated_storage_name, space);
                                    // The per-mount capacities are saved so the disconnected view
                                    // can show the same total later.
                                    MonitoringPropertyManager.UpdateDeviceStorageCapacity(_deviceId, originalCapacities);
                                }
                            }
                            if (s != null)
                            {
                                long fileSize;
                                // Used space is capacity minus free; the known files are then
                                // subtracted from it, e.g. capacity 1000, free 400, app 250,
                                // archive 100 leaves 250 for "Other".
                                var remainingSize = s.Capacity - freeSize;
                                
                                // A file whose size cannot be read is left out, and its bytes stay
                                // inside "Other".
                                if (TryGetFileSize(commsUser, address, "/fs/uf/Application.app", out fileSize))
                                {
                                    s.Usage.Add(new StorageDeviceUsageItem("Application.app", fileSize));
                                    remainingSize -= fileSize;
                                }
                                if (TryGetFileSize(commsUser, address, "/fs/uf/Archive.prj", out fileSize))
                                {
                                    s.Usage.Add(new StorageDeviceUsageItem("Archive.prj", fileSize));
                                    remainingSize -= fileSize;
                                }

                                // "Other" is added only when positive, so file sizes at or above
                                // the used space produce no such item.
                                if (remainingSize > 0)
                                {
                                    s.Usage.Add(new StorageDeviceUsageItem("Other", remainingSize));
                                }
                                
                                mountPointUsage.Add(s);
                            }
                        }
                    }
                }
            }
        }

        private void GetDisconnectedUsage(List<StorageDeviceUsage> mountPointUsage)
        {
            var storageSize = _mci_pre_1_8_capacity; // should be max possible size when connected to MCi <=1.8
            // The saved per-mount capacities from the last connected query replace the default,
            // summed into one total.
            if (MonitoringPropertyManager.TryGetDeviceStorageCapacity(_deviceId, out var storage))
            {
                storageSize = 0;
                foreach (var mountCapacity in storage.Values)
                {
                    storageSize += mountCapacity;
                }
            }

            StorageDeviceUsage s = null;
            // The size is computed only when nothing is cached, no compile is running and an
            // online manager exists.
            if (_disconnectedAppSize == null && !_isCompiling && SystemInstances.OnlineMgrOrNull != null)
            {
                var applicationID = ProjectHelper.FindObjectIdBelow<IApplicationObject>(_deviceId);
                if (applicationID != Guid.Empty && SystemInstances.LanguageModelMgr.GetCompileContext(applicationID) != null)
                {
                    using (var mp = new MonitoringProviderFactory().CreateMemoryMonitoringProvider(_deviceId, true))
                    {
                        // The first memory area flagged as code is taken as the application's
                        // size.
                        var processAreaType = mp.GetAllMemoryAreas().FirstOrDefault(m => mp.GetMemoryAreaType(m.Key).HasFlag(DataSegmentFlags.Code));
                        // FirstOrDefault on key-value pairs yields a default pair when nothing
                        // matches, so it is compared with that default.
                        if (!processAreaType.Equals(default(KeyValuePair<int, string>)))
                        {
                            _disconnectedAppSize = mp.GetTotalUsage(processAreaType.Key);
                        }
                    }
                }
            }
            // With no size known, nothing is added and the result is empty.
            if (_disconnectedAppSize != null)
            {
                s = new StorageDeviceUsage(_consolidated_storage_name, storageSize);
                s.Usage.Add(new StorageDeviceUsageItem("Application.app", _disconnectedAppSize.Value));
                mountPointUsage.Add(s);
            }
        }

        public void Initialise(Guid deviceId)
        {
            _deviceId = deviceId;
            var onlineMgr = SystemInstances.OnlineMgrOrNull;
            if (onlineMgr != null)
            {
                var onlineDevice = onlineMgr.GetOnlineDevice(_deviceId);
                if (onlineDevice != null)
                {
                    // Login and logout handlers are attached only if the online device exists at
                    // this point.
                    onlineDevice.AfterDeviceLogin += OnAfterDeviceLogoutOrOut;
                    onlineDevice.AfterDeviceLogout += OnAfterDeviceLogoutOrOut;
                }

                if (onlineMgr is IOnlineManager2)
                {
                    var onlineMgr2 = (IOnlineManager2)onlineMgr;
                    // Download events exist only on IOnlineManager2, so without it the downloading
                    // flag is never set.
                    onlineMgr2.BeforeApplicationDownload += OnlineManager_BeforeApplicationDownload;
                    onlineMgr2.AfterApplicationDownload += OnlineManager_AfterApplicationDownload;
                }
            }
            
            SystemInstances.LanguageModelMgr.AfterCompile += LanguageModelMgr_AfterBuildCompileGenerateCode;
            SystemInstances.LanguageModelMgr.BeforeCompile += LanguageModelMgr_BeforeCompile;
            SystemInstances.LanguageModelMgr.CodeChanged += LanguageModelMgr_AfterBuildCompileGenerateCode;
            if (SystemInstances.LanguageModelMgr is ILanguageModelManager15)
            {
                ((ILanguageModelManager15)SystemInstances.LanguageModelMgr).AfterGenerateCode += LanguageModelMgr_AfterBuildCompileGenerateCode;
            }
        }

        /// <summary>
        /// The downloaded object is walked up to its owning device, and only this provider's device
        /// sets the flag.
        /// </summary>
        private void OnlineManager_BeforeApplicationDownload(object sender, OnlineCancelEventArgs e)
        {
            var downloadingDeviceId = ProjectHelper.FindObjectAbove<IDeviceObject>(e.ObjectGuid)?.MetaObject.ObjectGuid;
            if (!IsDisposed && downloadingDeviceId == _deviceId)
            {
                _isDownloading = true;
            }
        }

        private void OnlineManager_AfterApplicationDownload(object sender, OnlineEventArgs e)
        {
            var downloadedDevice = ProjectHelper.FindObjectAbove<IDeviceObject>(e.GuidObject)?.MetaObject.ObjectGuid;
            if (!IsDisposed && downloadedDevice == _deviceId)
            {
                _isDownloading = false;
            }
        }

        /// <summary>
        /// Chooses the live device query or the offline estimate from the current connection state;
        /// the list can be empty.
        /// </summary>
        public IEnumerable<StorageDeviceUsage> GetUsage()
        {
            var mountPointUsage = new List<StorageDeviceUsage>();
            if (IsConnected)
            {
                GetConnectedUsage(mountPointUsage);
            }
            else
            {
                GetDisconnectedUsage(mountPointUsage);
            }
            return mountPointUsage;
        }
        #endregion
    }
}
