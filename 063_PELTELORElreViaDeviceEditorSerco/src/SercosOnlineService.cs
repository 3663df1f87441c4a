/*
 * Carries the settings for one Sercos request as it travels from SercosService.SendSercosService
 * to the device and back. The header fields, payload and callbacks are filled in before sending.
 * SendAsyncService serializes them into tagged data, and SercosCallback uses ReferenceNumber to
 * match the reply to this request. For a chunked transfer, the same instance is resent through
 * SercosService, so all its packets share one reference number.
 */
using System;

using _3S.ElreVia;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;
using System.Windows.Forms;
using _3S.ElreVia.Core;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosOnlineService : ISercosOnlineService
    {
        /// <summary>
        /// The group and command ids passed to CreateService in SendAsyncService.
        /// </summary>
        public enum CommandGroup : ushort
        {
            SG_Sercos                       = 0x21
        };

        public enum SercosCommands : ushort
        {
            SercosCommand                   = 0x01
        }

        /// <summary>
        /// The header fields below are written by SendAsyncService in declaration order, followed
        /// by the reference GUID, the service type byte and the address flag byte.
        /// </summary>
        private UInt32                      _uiModuleInstance;                            // TAG_SERCOS_SENDHEADER
        private UInt16                      _uiSlaveAddress;                              // TAG_SERCOS_SENDHEADER
        private Boolean                     _xIsSercosAddress;                            // TAG_SERCOS_SENDHEADER
        private UInt32                      _uiTimeout;                                   // TAG_SERCOS_SENDHEADER

        private SercosOnlineServiceType     _serviceType;                                 // TAG_SERCOS_SENDDATA
        /// <summary>
        /// The payload object. For IDN reads and writes it is a SercosRequestResponse, which
        /// IdnWriter and IdnReader update in place across packets.
        /// </summary>
        private Object                      _service;                                     // TAG_SERCOS_SENDDATA
        /// <summary>
        /// Echoed back by the device in the receive header. SercosCallback passes reply data to
        /// ReaderCallback only when the echoed value equals this one.
        /// </summary>
        private Guid                        _guidReferenceNumber;                         // TAG_SERCOS_SENDHEADER / TAG_SERCOS_RECEIVEHEADER
        private SercosWriterCallback        _WriterCallback;
        private SercosReaderCallback        _ReaderCallback;
        private AsyncCallback               _ServiceEndCallback;

        /// <summary>
        /// Back-reference that lets IdnReader resend follow-up packets over the same connection and
        /// pending-list entry.
        /// </summary>
        private ISercosService              _sercosService;

        /// <summary>
        /// TAG_SERCOS_SERVICE
        /// </summary>
        public const UInt32 TAG_SERCOS_SERVICE              = 0x81;
        /// <summary>
        /// Tag für das Senden der Header des Services.
        /// </summary>
        public const UInt32 TAG_SERCOS_SENDHEADER           = 0x01;
        /// <summary>
        /// Tag für das Empfangen der Header des Services.
        /// </summary>
        public const UInt32 TAG_SERCOS_RECEIVEHEADER        = 0x02;
        /// <summary>
        /// Tag für das Senden der Daten des Services.
        /// </summary>
        public const UInt32 TAG_SERCOS_SENDDATA             = 0x03;
        /// <summary>
        /// Tag für das Empfangen der Daten des Services.
        /// </summary>
        public const UInt32 TAG_SERCOS_RECEIVEDATA          = 0x04;

        #region ISercosOnlineService-Member

        /// <summary>
        /// Creates a new GUID per instance. Resends reuse the instance, so the GUID stays stable
        /// for the whole transfer.
        /// </summary>
        public SercosOnlineService(ISercosService sercosService)
        {
            _guidReferenceNumber        = Guid.NewGuid();

            _sercosService              = sercosService;
        }

        public ISercosService SercosService
        {
            get { return _sercosService; }
        }

        public UInt32 ModuleInstance
        {
            get { return _uiModuleInstance; }
            set { _uiModuleInstance = value; }
        }

        public UInt16 SlaveAddress
        {
            get { return _uiSlaveAddress; }
            set { _uiSlaveAddress = value; }
        }

        public bool IsSercosAddress
        {
            get { return _xIsSercosAddress; }
            set { _xIsSercosAddress = value; }
        }

        public UInt32 Timeout
        {
            get { return _uiTimeout; }
            set { _uiTimeout = value; }
        }

        public SercosOnlineServiceType ServiceType
        {
            get { return _serviceType; }
            set { _serviceType = value; }
        }

        public object Service
        {
            get { return _service; }
            set { _service = value; }
        }

        /// <summary>
        /// Writable, so a caller can overwrite the generated GUID. Replies are then matched against
        /// the new value.
        /// </summary>
        public Guid ReferenceNumber
        {
            get { return _guidReferenceNumber; }
            set { _guidReferenceNumber = value; }
        }

        public SercosWriterCallback WriterCallback
        {
            get { return _WriterCallback; }
            set { _WriterCallback = value; }
        }

        public SercosReaderCallback ReaderCallback
        {
            get { return _ReaderCallback; }
            set { _ReaderCallback = value; }
        }

        /// <summary>
        /// Called with the async result when the ReaderCallback returns true. SercosCallback also
        /// calls it with null for the codes it checks.
        /// </summary>
        public AsyncCallback ServiceEndCallback
        {
            get { return _ServiceEndCallback; }
            set { _ServiceEndCallback = value; }
        }

        #endregion
    }
}
