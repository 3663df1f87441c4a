/*
 * Offers blocking IDN read and write calls on top of the asynchronous SercosService. Each call
 * creates a SercosService and a SercosRequestResponse and adds the service to _liPendingServices.
 * It then sends the request with IdnWriter, IdnReader and IdnServiceFinished as callbacks.
 * WaitService pumps WinForms messages until IdnServiceFinished removes the service from the list
 * or the wait times out. Data larger than one packet is moved in chunks of at most 255 bytes:
 * IdnReader resends the same request with an advanced offset until the total size is reached.
 */
using System;
using System.Collections.Generic;

using _3S.ElreVia;
using _3S.ElreVia.Online;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Online;
using System.Windows.Forms;
using System.Threading;
using System.Windows.Forms.VisualStyles;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// Registers the class as a component under this type GUID and system interface name.
    /// </summary>
    [_3S.ElreVia.Core.Components.TypeGuid("{154D09F0-CCC9-4120-957A-08D7C43AFC17}")]
    [_3S.ElreVia.Core.Components.SystemInterface("PELTELOR.ElreVia.DeviceEditorSercos3.ISystemSercosServices")]
    public class SystemSercosService : ISercosServices
    {
        /// <summary>
        /// Writes the error flag byte, three zero bytes, IDN, element, total size and current
        /// offset. A write then appends the packet size and that slice of byData. A read sends
        /// packet size 0 and no data.
        /// </summary>
        internal static void IdnWriter(IDataNodeWriter writer, ISercosOnlineService sercosService)
        {
            SercosRequestResponse requestresponse = sercosService.Service as SercosRequestResponse;
            if (requestresponse != null)
            {
                writer.Write((Byte)(requestresponse.xIsError ? 0x01 : 0x00));
                writer.Write((Byte)0x00);
                writer.Write((Byte)0x00);
                writer.Write((Byte)0x00);

                writer.Write(requestresponse.uiIDN);
                writer.Write(requestresponse.uiElem);

                writer.Write(requestresponse.uiCompleteDataSize);
                writer.Write(requestresponse.uiPacketOffset);
                if (sercosService.ServiceType == SercosOnlineServiceType.IDN_WRITE)
                {
                    writer.Write(requestresponse.byPacketSize);
                    if (requestresponse.byPacketSize > 0)
                    {
                        byte[] data = new byte[requestresponse.byPacketSize];
                        // Copies byPacketSize bytes starting at uiPacketOffset. Example: 600 bytes
                        // at offset 510 with packet size 90 sends bytes 510–599.
                        Buffer.BlockCopy(requestresponse.byData, requestresponse.uiPacketOffset, data, 0, requestresponse.byPacketSize);
                        writer.Write(data);
                    }
                }
                else
                {
                    writer.Write((Byte)0x00);
                }
            }
        }

        /// <summary>
        /// Returns false after sending the next packet of a chunked transfer, true when the
        /// transfer is complete or failed. Any exception marks the result as an error with a total
        /// size of 0 but still returns true.
        /// </summary>
        internal static bool IdnReader(IServiceTagReader reader, ISercosOnlineService sercosservice)
        {
            SercosRequestResponse requestresponse = (sercosservice.Service as SercosRequestResponse);
            try
            {

                if (requestresponse != null)
                {
                    // The reply uses the same layout as IdnWriter. The three reserved bytes are
                    // read only to advance past them.
                    requestresponse.xIsError = (reader.ReadByte() != 0 ? true : false);
                    Byte byReserved1 = reader.ReadByte();
                    Byte byReserved2 = reader.ReadByte();
                    Byte byReserved3 = reader.ReadByte();
                    requestresponse.uiIDN = reader.ReadUInt();
                    requestresponse.uiElem = reader.ReadUShort();
                    UInt32 uiCompleteSize = reader.ReadUShort();
                    UInt16 usOffset = reader.ReadUShort();
                    Byte byPacketSize = reader.ReadByte();
                    byte[] data = reader.ReadBytes();

                    if ((!requestresponse.xIsError) && (byte)sercosservice.ServiceType == (byte)SercosOnlineServiceType.IDN_READ)
                    {
                        // The full-size buffer is allocated when the first packet arrives at
                        // offset 0, and later packets fill it in place.
                        if (usOffset == 0)
                        {
                            requestresponse.byData = new byte[uiCompleteSize];
                        }
                        // A packet that would run past the buffer is skipped instead of copied.
                        if (requestresponse.byData.Length >= usOffset + byPacketSize)
                        {
                            Buffer.BlockCopy(data, 0, requestresponse.byData, usOffset, byPacketSize);
                        }

                        // Example: total 600 with 255-byte packets. Replies at offsets 0 and 255
                        // trigger resends; at offset 510 with 90 bytes, 600 is not greater than
                        // 600, so the read completes.
                        if (uiCompleteSize > (usOffset + byPacketSize))
                        {
                            requestresponse.uiPacketOffset += byPacketSize;
                            sercosservice.SercosService.SendAsyncService(sercosservice);
                            return false;
                        }
                    }
                    if (!requestresponse.xIsError && sercosservice.ServiceType == SercosOnlineServiceType.IDN_WRITE)
                    {
                        // Example: 600 bytes. After the first 255 bytes, the offset becomes 255
                        // and the next size is 255. After that, offset 510 and size 90 (600 −
                        // 510). After the third packet 510 + 90 is not less than 600, so the write
                        // completes.
                        if (requestresponse.uiPacketOffset + requestresponse.byPacketSize < requestresponse.uiCompleteDataSize)
                        {
                            requestresponse.uiPacketOffset += requestresponse.byPacketSize;
                            ushort uiSize = (ushort)(requestresponse.uiCompleteDataSize - requestresponse.uiPacketOffset);
                            if (uiSize > 0xff)
                            {
                                uiSize = 0xff;
                            }
                            requestresponse.byPacketSize = (byte)uiSize;
                            sercosservice.SercosService.SendAsyncService(sercosservice);
                            return false;
                        }
                    }

                    // On error, the packet data replaces byData. IdnRead and IdnWrite take the
                    // error code from its first 4 bytes.
                    if (requestresponse.xIsError)
                    {
                        requestresponse.byData = new byte[uiCompleteSize];
                        if (requestresponse.byData.Length >= usOffset + byPacketSize)
                        {
                            Buffer.BlockCopy(data, 0, requestresponse.byData, usOffset, byPacketSize);
                        }
                    }

                    // The stored total becomes the size the device reported in its last reply.
                    requestresponse.uiCompleteDataSize = (ushort)uiCompleteSize;
                }
            }
            catch
            {
                requestresponse.xIsError = true;
                requestresponse.byData = new byte[0];
                requestresponse.uiCompleteDataSize = 0;
            }

            return true;
        }

        #region Private Helpers

        /// <summary>
        /// Only requests carrying a SercosRequestResponse are removed from the list, and that
        /// removal is what ends WaitService's loop.
        /// </summary>
        private void IdnServiceFinished(System.IAsyncResult result)
        {
            ISercosOnlineService service = result.AsyncState as ISercosOnlineService;
            if (service != null && service.Service is SercosRequestResponse)
            {
                _liPendingServices.Remove(service.SercosService);
            }
        }

        /// <summary>
        /// Returns true once the service is no longer pending. It returns false when the Seconds
        /// component of the time since StartTime exceeds 30.
        /// </summary>
        internal bool WaitService(SercosService service)
        {
            bool success = true;
            do
            {
                // Pumping messages lets the busy-retry timer and UI-thread callbacks run while
                // this method blocks.
                Application.DoEvents();
                TimeSpan diff = System.DateTime.Now - service.StartTime;
                if (diff.Seconds > 30)
                {
                    success = false;
                    break;
                }
            } while (_liPendingServices.Contains(service));

            return success;
        }

        #endregion

        #region Implementierung ISystemSercosServices
        /// <summary>
        /// Returns true and the read bytes only after a completed, error-free reply. On error,
        /// uiErrorCode is set when at least 4 bytes came back; otherwise it stays 0.
        /// </summary>
        public bool IdnRead(IOnlineDevice onlineDevice, Guid masterGuid, ushort usSlaveAddress, bool bIsSercosAddress, uint uiIdn, ushort uiElem, uint uiTimeout, out byte[] byData, out uint uiErrorCode)
        {
            bool success = false;
            uiErrorCode = 0;
            byData = new byte[0];

            // Serviceparameter intialisieren
            SercosService sercosService = new SercosService();
            sercosService.MasterGuid = masterGuid;
            sercosService.SlaveAddress = usSlaveAddress;
            sercosService.IsSercosAddress = bIsSercosAddress;
            sercosService.Timeout = uiTimeout;

            SercosRequestResponse request = new SercosRequestResponse();
            request.uiIDN = uiIdn;
            request.uiElem = uiElem;

            // A caller-supplied device is reused and left connected. Without one, the service
            // looks up the device itself and it is closed at the end.
            if (onlineDevice != null)
            {
                sercosService.OnlineDevice = onlineDevice;
            }

            // The service is added before sending, because a synchronous completion may remove it
            // inside SendSercosService.
            _liPendingServices.Add(sercosService);

            if (!sercosService.SendSercosService(SercosOnlineServiceType.IDN_READ, request, IdnWriter, IdnReader, IdnServiceFinished))
            {
                _liPendingServices.Remove(sercosService);
                return false; // Parameterversand ist fehlgeschlagen.
            }

            if (WaitService(sercosService))
            {
                // Prüfen, ob die Operation erfolgreich durchgeführt wurde
                if (request.xIsError)
                {
                    if (request.byData.Length >= 4)
                        uiErrorCode = BitConverter.ToUInt32(request.byData, 0);

                    success = false;
                }
                else
                {
                    byData = request.byData;
                    success = true;
                }
            }

            // Only a connection this method opened is closed, so a device supplied by the caller
            // stays usable.
            if (onlineDevice == null)
            {
                sercosService.CloseService();
            }

            return success;
        }



        /// <summary>
        /// Sends byData in packets of at most 255 bytes and returns true when the device reports no
        /// error. uiAbortCode comes from the first 4 bytes of the error data.
        /// </summary>
        public bool IdnWrite(IOnlineDevice onlineDevice, Guid masterGuid, ushort usSlaveAddress, bool bIsSercosAddress, uint uiIdn, ushort uiElem, uint uiTimeout, byte[] byData, out uint uiAbortCode)
        {
            bool success = false;
            uiAbortCode = 0;

            // Serviceparameter intialisieren
            SercosService sercosService = new SercosService();
            sercosService.MasterGuid = masterGuid;
            sercosService.SlaveAddress = usSlaveAddress;
            sercosService.IsSercosAddress = bIsSercosAddress;
            sercosService.Timeout = uiTimeout;


            SercosRequestResponse request = new SercosRequestResponse();
            request.uiIDN = uiIdn;
            request.uiElem = uiElem;
            // The total size is cast to ushort, so it is taken modulo 65536 for longer arrays.
            request.uiCompleteDataSize = (ushort)byData.Length;
            // The first packet is the whole array when it fits in 255 bytes. Example: 600 bytes
            // start with a 255-byte packet; 100 bytes go in one packet.
            request.byPacketSize = (byData.Length > 0xff ? (byte)0xff : (byte)byData.Length);
            request.uiPacketOffset = 0;
            request.byData = byData;

            if (onlineDevice != null)
            {
                sercosService.OnlineDevice = onlineDevice;
            }

            _liPendingServices.Add(sercosService);

            if (!sercosService.SendSercosService(SercosOnlineServiceType.IDN_WRITE, request, IdnWriter, IdnReader, IdnServiceFinished))
            {
                _liPendingServices.Remove(sercosService);
                return false; // Parameterversand ist fehlgeschlagen.
            }

            if (WaitService(sercosService))
            {
                // Prüfen, ob die Operation erfolgreich durchgeführt wurde
                if (request.xIsError)
                {
                    if (request.byData.Length >= 4)
                        uiAbortCode = BitConverter.ToUInt32(request.byData, 0);
                    success = false;
                }
                else
                {
                    success = true;
                }
            }

            if (onlineDevice == null)
            {
                sercosService.CloseService();
            }

            return success;
        }
        #endregion

        /// <summary>
        /// Holds every request still awaiting its end callback; WaitService polls it for
        /// membership.
        /// </summary>
        private List<ISercosService> _liPendingServices = new List<ISercosService>();
    }
}
