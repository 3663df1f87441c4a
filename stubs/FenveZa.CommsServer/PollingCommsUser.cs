// Stand-in for the maker's comms server library: a comms user that sends requests to a device and
// is polled for the answers. The devices are those of the network stand-in (StandInNetwork); a
// drive (StandInDrive) answers from the parameters and files it keeps. A request to an address
// where no device is answers CS_TIMED_OUT. Nothing is sent anywhere.
using System;
using System.IO;
using System.Linq;

namespace FenveZa.CommsServer
{
    public class PollingCommsUser : IDisposable
    {
        private static CommunicationsTimeouts _timeouts = new CommunicationsTimeouts();
        private Protocol _protocol;
        private object _response;
        private T_RESPONSE_STATUS _status = T_RESPONSE_STATUS.CS_TIMED_OUT;

        public static CommunicationsTimeouts Timeouts() => _timeouts;

        public static void SetTimeouts(CommunicationsTimeouts timeouts) => _timeouts = timeouts;

        public T_STATUS Go(Protocol protocol)
        {
            _protocol = protocol;
            return T_STATUS.OK;
        }

        public void Stop()
        {
        }

        public T_STATUS GetDiagnostics(CommsAddress address, ECMPDiagnosticRequest request) =>
            Answer(address, (device, drive) =>
            {
                // The drive's file system: its capacity (the entry's Capacity, in bytes) less the files it keeps.
                long capacity = (long?)device.Entry.Attribute("Capacity") ?? 0;
                long used;
                // The application's core usage (the entry's CoreUsage, in percent); a reset starts its worst case again.
                uint usage = (uint?)device.Entry.Attribute("CoreUsage") ?? 0, worst;
                lock (drive)
                {
                    used = drive.Files.Values.Sum(f => (long)f.Length);
                    worst = drive.CoreUsageWorstCase = request.Mode == T_DIAGNOSTIC_MODE.DIAGNOSTIC_RESET ? usage : Math.Max(drive.CoreUsageWorstCase, usage);
                }
                return new ECMPDiagnosticResponse
                {
                    FileSystemSpace = new[] { new MountSpace { MountPoint = "/fs", TotalSize = capacity, FreeSize = capacity - used } },
                    SystemStatus = capacity == 0 ? 0 : (uint)(used * 100 / capacity),
                    AppCoreUsagePercentage = usage,
                    AppCoreUsagePercentageWorstCase = worst,
                };
            });

        public void FileInfo(CommsAddress address, FileInfoRequest request) =>
            Answer(address, (device, drive) =>
            {
                byte[] content;
                lock (drive)
                    drive.Files.TryGetValue(request.FileName, out content);
                return content == null ? new FileInfoResponse { Status = T_FILE_STATUS.FILE_NOT_FOUND, FileAttributes = new FileAttribute[0] }
                    : new FileInfoResponse { Status = T_FILE_STATUS.FILE_SUCCESSFUL, FileAttributes = new[] { new FileAttribute { AttribType = request.AttributeType, FileLength = content.Length, CRC32 = Crc32(content) } } };
            });

        public T_STATUS Identify(CommsAddress address, ECMPIdentifyRequest request) =>
            Answer(address, (device, drive) => device.Option(address.OptionAddressAsInteger) is System.Xml.Linq.XElement option
                ? Identified(request, new ECMPIdentifyResponse { AttributeData = (string)option.Attribute("Version"), OptionID = (int?)option.Attribute("Id") ?? 0 })
                : Identified(request, new ECMPIdentifyResponse
            {
                // The product string, or for a version the version summary (the entry's Version, e.g. "fw=V01020304;DDF=1060 2004").
                AttributeData = request.Attribute == T_IDENTIFY_ATTRIBUTE.PRODUCT_STRING ? device.ProductString : (string)device.Entry.Attribute("Version"),
                CANopenProfileId = device.CANopenProfileId,
                ProductType = device.ProductId,
                DriveDerivative = device.DerivativeId,
                Category = Enum.TryParse(device.Kind, true, out T_IDENTIFY_CATEGORY category) ? category : T_IDENTIFY_CATEGORY.Unknown,
            }));

        /// <summary>A parameter asked of an option module (the network file's Option at the address's option): one of its slot.</summary>
        private static ParameterID At(StandInNetwork.Device device, CommsAddress address, ParameterID id) =>
            id.Slot == 0 && id.AddressingScheme != T_PARAMETER_ADDRESSING_SCHEME.CanOpen && device.Option(address.OptionAddressAsInteger) != null
                ? new ParameterID(address.OptionAddressAsInteger, id.Menu, id.Parameter) : id;

        /// <summary>The CRC-32 (IEEE 802.3) of the bytes.</summary>
        private static int Crc32(byte[] bytes)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                crc ^= b;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        private static ECMPIdentifyResponse Identified(ECMPIdentifyRequest request, ECMPIdentifyResponse response)
        {
            response.Attributes.Add(request.Attribute);
            response.AttributesData.Add(response.AttributeData);
            return response;
        }

        public T_STATUS Read(CommsAddress address, int menu, int parameter) => Read(address, new ECMPReadRequest(menu, parameter));

        public T_STATUS Read(CommsAddress address, ECMPReadRequest request) =>
            Answer(address, (device, drive) =>
            {
                var response = new ECMPReadResponse();
                foreach (ParameterID id in request.Parameters)
                {
                    ParameterValue value = drive.Read(At(device, address, id));
                    ParameterValue answered = value ?? new ParameterValue();
                    response.ParameterValues.Add(new ParameterValueAndStatus { Value = answered, Status = value == null ? T_PARAMETER_ACCESS_STATUS.PAS_DOES_NOT_EXIST : T_PARAMETER_ACCESS_STATUS.OK });
                }
                return response;
            });

        public T_STATUS ReadWithType(CommsAddress address, ECMPReadWithTypeRequest request) =>
            Answer(address, (device, drive) =>
            {
                var response = new ECMPReadWithTypeResponse { Request = request };
                foreach (ParameterID id in request.Parameters)
                {
                    ParameterValue value = drive.Read(At(device, address, id));
                    ParameterValue answered = value ?? new ParameterValue();
                    response.ParameterValues.Add(new ParameterWithType
                    {
                        DecimalValue = value?.INTData ?? 0,
                        ValueAndStatus = new ParameterValueAndStatus { Value = answered, Status = value == null ? T_PARAMETER_ACCESS_STATUS.PAS_DOES_NOT_EXIST : T_PARAMETER_ACCESS_STATUS.OK },
                    });
                }
                response.OverallStatus = response.ParameterValues.Select(p => p.ValueAndStatus.Status).FirstOrDefault(s => s != T_PARAMETER_ACCESS_STATUS.OK);
                return response;
            });

        public T_STATUS Write(CommsAddress address, ECMPWriteRequest request) =>
            Answer(address, (device, drive) =>
            {
                var response = new ECMPWriteResponse();
                foreach (ParameterIDAndValueAndDPs p in request.Parameters)
                    response.ParameterAccessStatuses.Add(drive.Write(At(device, address, p.ParameterID), p.Value) ? T_PARAMETER_ACCESS_STATUS.OK : T_PARAMETER_ACCESS_STATUS.PAS_DOES_NOT_EXIST);
                return response;
            });

        public T_STATUS Reset(CommsAddress address, ECMPResetRequest request) =>
            Answer(address, (device, drive) =>
            {
                drive.Reset();
                return new ECMPResetResponse();
            });

        // A parameter the drive does not have is answered with an empty value and the status PAS_DOES_NOT_EXIST.

        /// <summary>A tunnelled DUP frame: the drive's user program answers it (StandInDupProgram).</summary>
        public T_STATUS TunnelFrame(CommsAddress address, TunnelFrameRequest request) =>
            Answer(address, (device, drive) => new TunnelFrameResponse { Bytes = StandInDupProgram.Answer(drive, device.Entry, request.Bytes) });

        public T_STATUS GetProgramStatus(CommsAddress address, ECMPProgramStatusRequest request) =>
            Answer(address, (device, drive) => new ECMPProgramStatusResponse());

        /// <summary>Writes the local file into the folder on the device; a missing local file is not sent.</summary>
        public T_STATUS FileWriteDisk(CommsAddress address, FileWriteDiskMessageRequest request)
        {
            if (!File.Exists(request.LocalPath))
            {
                _response = null;
                _status = T_RESPONSE_STATUS.RESPONSE_STATUS_FILE_UNABLE_TO_READ_FROM_DISK;
                return T_STATUS.NOT_STARTED;
            }
            byte[] content = File.ReadAllBytes(request.LocalPath);
            return Answer(address, (device, drive) =>
            {
                lock (drive)
                    drive.Files[request.DevicePath.TrimEnd('/') + "/" + Path.GetFileName(request.LocalPath)] = content;
                return new FileWriteDiskMessageResponse { Status = T_FILE_STATUS.FILE_SUCCESSFUL };
            });
        }

        public T_STATUS FileDelete(CommsAddress address, FileDeleteMessageRequest request) =>
            Answer(address, (device, drive) =>
            {
                bool deleted;
                lock (drive)
                    deleted = drive.Files.Remove(request.TargetFileName);
                return new FileDeleteMessageResponse { Status = deleted ? T_FILE_STATUS.FILE_STATUS_DELETE_FILE_SUCCESSFUL : T_FILE_STATUS.FILE_NOT_FOUND };
            });

        /// <summary>
        /// Writes the bytes to the file on the device. An SML file (".sml") is run by the drive at
        /// once, as at its start: it writes its answers to status.sml in the same folder.
        /// </summary>
        public T_STATUS FileWriteBytes(CommsAddress address, FileWriteBytesMessageRequest request) =>
            Answer(address, (device, drive) =>
            {
                string path = request.TargetFileName;
                lock (drive)
                    drive.Files[path] = request.Bytes;
                if (path.EndsWith(".sml", StringComparison.OrdinalIgnoreCase) && !path.EndsWith("/status.sml", StringComparison.OrdinalIgnoreCase))
                {
                    byte[] status = SmlCommsUser.Run(request.Bytes, drive);
                    lock (drive)
                        drive.Files[path.Substring(0, path.LastIndexOf('/') + 1) + "status.sml"] = status;
                }
                return new FileWriteBytesMessageResponse { Status = T_FILE_STATUS.FILE_COPY_OK };
            });

        public T_STATUS FileReadBytes(CommsAddress address, FileReadBytesMessageRequest request) =>
            Answer(address, (device, drive) =>
            {
                byte[] content;
                lock (drive)
                    drive.Files.TryGetValue(request.TargetFileName, out content);
                return new FileReadBytesMessageResponse { Bytes = content, Status = content == null ? T_FILE_STATUS.FILE_NOT_FOUND : T_FILE_STATUS.FILE_SUCCESSFUL };
            });

        /// <summary>
        /// A request about a cyclic link: answered from the links an SML file set up on the drive
        /// (MAPPING_DOES_NOT_EXIST for one it does not have). A get answers the attributes the
        /// drive keeps (the transport address and sample period of its set-up), the others 0.
        /// </summary>
        public T_STATUS CyclicLink(CommsAddress address, ECMPCyclicLinkRequestBase request) =>
            Answer(address, (device, drive) =>
            {
                string setup;
                lock (drive)
                {
                    if (request is ECMPCyclicLinkListRequest)
                    {
                        // The link list: the ids of the links set up, by direction.
                        var ids = drive.CyclicLinks.Keys.Select(k => k.Split(' ')).ToList();
                        return new ECMPCyclicLinkResponse
                        {
                            Request = request,
                            Mode = T_CYCLIC_LINK_MODE.CYCLIC_LINK_MODE_LINK_LIST,
                            RxLinks = ids.Where(k => k[1] == ((int)T_CYCLIC_LINK_LINK_DIRECTION.CLLD_TO).ToString()).Select(k => int.Parse(k[0])).ToList(),
                            TxLinks = ids.Where(k => k[1] == ((int)T_CYCLIC_LINK_LINK_DIRECTION.CLLD_FROM).ToString()).Select(k => int.Parse(k[0])).ToList(),
                        };
                    }
                    drive.CyclicLinks.TryGetValue($"{request.LinkId} {(int)request.Direction}", out setup);
                }
                if (setup != null && request is ECMPCyclicLinkGetMappingsRequest)
                {
                    // The mappings of the link's SET line: "name@address:offset;…".
                    string set = setup.Split('\n').FirstOrDefault(l => l.StartsWith("SET ", StringComparison.Ordinal));
                    string items = set == null ? string.Empty : string.Join(" ", set.Split(' ').Skip(3));
                    return new ECMPCyclicLinkResponse
                    {
                        Request = request,
                        Mode = T_CYCLIC_LINK_MODE.CYCLIC_LINK_MODE_LINK_LIST_MAPPINGS,
                        MappingItems = items.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(i =>
                        {
                            int at = i.LastIndexOf('@');
                            int colon = i.LastIndexOf(':');
                            return new ECMPCyclicLinkMappingItem { Name = i.Substring(0, at), ParameterAddress = ParameterAddress.Parse(i.Substring(at + 1, colon - at - 1)), ProcessImageOffset = int.Parse(i.Substring(colon + 1)) };
                        }).ToList(),
                    };
                }
                var response = new ECMPCyclicLinkResponse { Request = request, Status = setup == null ? T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_MAPPING_DOES_NOT_EXIST : T_CYCLIC_LINK_STATUS.CYCLIC_LINK_STATUS_OK };
                if (setup != null && request is ECMPCyclicLinkGetRequest get)
                {
                    string[] create = setup.Split('\n')[0].Split(' ');
                    if (get.Attributes.Contains(T_CYCLIC_LINK_ATTRIBUTE.TransportAddress))
                        response.TransportAddress = System.Net.IPAddress.Parse(create[3]);
                    if (get.Attributes.Contains(T_CYCLIC_LINK_ATTRIBUTE.SamplePeriod))
                        response.SamplePeriod = Time64.FromMicroseconds(uint.Parse(create[4]));
                    response.LinkDirection = (byte)request.Direction;
                }
                return response;
            });

        /// <summary>The clock synchronisation of the drive: a stand-in drive is not synchronised (status 1); it answers no other attribute.</summary>
        public T_STATUS GetSyncInfo(CommsAddress address, ECMPSyncInfoRequest request) =>
            Answer(address, (device, drive) =>
            {
                var response = new ECMPSyncInfoResponse();
                if (request.Attributes.Contains(T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_STATUS))
                    response.AttributeInfo[T_SYNC_INFO_ATTRIBUTE.SYNC_INFO_ATTRIBUTE_SYNC_STATUS] = response.SyncStatus = 1;
                return response;
            });

        /// <summary>Whether the file on the device can only be written, not read back (a protected program): the stand-in's drives protect no file.</summary>
        public T_STATUS FileIsWriteOnly(CommsAddress address, FileIsWriteOnlyCheckMessageRequest request) =>
            Answer(address, (device, drive) =>
            {
                bool exists;
                lock (drive)
                    exists = drive.Files.ContainsKey(request.TargetFileName);
                return new FileIsWriteOnlyCheckMessageResponse { Status = exists ? T_FILE_STATUS.FILE_SUCCESSFUL : T_FILE_STATUS.FILE_NOT_FOUND, FileIsWriteOnly = false };
            });

        /// <summary>How far the last file transfer is: all of it once its answer is there, none before.</summary>
        public FileTransferProgressChangedEventArgs FileTransferProgress =>
            _response is FileWriteBytesMessageResponse || _response is FileReadBytesMessageResponse ? new FileTransferProgressChangedEventArgs(100) : null;

        /// <summary>True when the answer to the last request is there (here at once).</summary>
        public bool ResponseWaiting(out object responseData, out T_RESPONSE_STATUS status)
        {
            responseData = _response;
            status = _status;
            return true;
        }

        internal T_STATUS Answer(CommsAddress address, Func<StandInNetwork.Device, StandInDrive, object> answer)
        {
            if (_protocol == null)
                return T_STATUS.NOT_STARTED;
            StandInNetwork.Device device = address == null ? null : StandInNetwork.Find(_protocol, new CommsAddress(address, 0));
            _response = device == null ? null : answer(device, StandInDrive.Find(_protocol, address));
            _status = device == null ? T_RESPONSE_STATUS.CS_TIMED_OUT : T_RESPONSE_STATUS.OK;
            return T_STATUS.OK;
        }

        public void Dispose()
        {
        }
    }
}
