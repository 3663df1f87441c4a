/*
 * Sends one Sercos request at a time to a master device over an online connection and processes
 * the reply asynchronously. SendSercosService resolves the topmost ancestor of the master object
 * and computes the master's instance number among same-typed providers. It then wraps the
 * arguments in a SercosOnlineService and hands it to SendAsyncService. SendAsyncService connects
 * if needed, writes the tagged header and data, and starts the async call. SercosCallback parses
 * the reply and calls the reader and end callbacks. On a busy code it schedules a resend through a
 * 10 ms WinForms timer. The connection is kept in _onlineDevice until CloseService releases it.
 */
using System;
using System.Collections;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Core.Online;

using System.Windows.Forms;
using _3S.ElreVia.Controls;

namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class SercosService : ISercosService
    {
        #region HelperMethoden

        /// <summary>
        /// Returns the root of the object tree above MasterGuid, or null without a primary project.
        /// That root's GUID is used to get the online device and as the start of the instance
        /// count.
        /// </summary>
        private IMetaObjectStub GetHost()
        {
            IProject proj = APEnvironment.Engine.Projects.PrimaryProject;
            if (proj != null)
            {
                int iProjHandle = proj.Handle;
                IMetaObjectStub host = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, _masterGuid);
                // Follows parent links until a stub has no parent. For example, master → bus → PLC
                // gives the PLC stub.
                while (host.ParentObjectGuid != Guid.Empty)
                {
                    host = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjHandle, host.ParentObjectGuid);
                }
                return host;
            }
            return null;
        }
        #endregion

        #region Member

        /// <summary>
        /// Key object for SharedConnect and SharedDisconnect. The same instance must be passed to
        /// both so the shared connection taken by this service is the one released.
        /// </summary>
        object _ConnectObject = new object();
        private Guid _masterGuid = Guid.Empty;
        private Guid _slaveGuid = Guid.Empty;
        private IOnlineDevice _onlineDevice;
        /// <summary>
        /// Set only when SharedConnect was used, so CloseService picks SharedDisconnect instead of
        /// Disconnect.
        /// </summary>
        private bool _bSharedConnect;

        private UInt16 _uiSlaveAddress;                              // TAG_SERCOS_SENDHEADER
        private Boolean _xIsSercosAddress;                            // TAG_SERCOS_SENDHEADER
        private UInt32 _uiTimeout;                                   // TAG_SERCOS_SENDHEADER

        /// <summary>
        /// Optional bar that SercosCallback advances on each busy reply, so the user sees that
        /// retries are running.
        /// </summary>
        private ProgressBar _progress = null;

        /// <summary>
        /// Reset on each send and busy retry. SystemSercosService.WaitService measures its timeout
        /// from this value.
        /// </summary>
        private DateTime _startTime;
        #endregion

        #region ISercosService-Member

        public System.Guid MasterGuid
        {
            get
            {
                return _masterGuid;
            }
            set
            {
                _masterGuid = value;
            }
        }
        public System.Guid SlaveGuid
        {
            get
            {
                return _slaveGuid;
            }
            set
            {
                _slaveGuid = value;
            }
        }

        public UInt16 SlaveAddress
        {
            get { return _uiSlaveAddress; }
            set { _uiSlaveAddress = value; }
        }

        public Boolean IsSercosAddress
        {
            get { return _xIsSercosAddress; }
            set { _xIsSercosAddress = value; }
        }

        public UInt32 Timeout
        {
            get { return _uiTimeout; }
            set { _uiTimeout = value; }
        }

        public IOnlineDevice OnlineDevice
        {
            get { return _onlineDevice; }
            set { _onlineDevice = value; }
        }

        public DateTime StartTime
        {
            get { return _startTime; }
        }

        /// <summary>
        /// ProgressBar
        /// </summary>
        internal ProgressBar ProgressBar
        {
            get { return _progress; }
            set { _progress = value; }
        }

        /// <summary>
        /// Only acquires a device when none is set, so a device assigned through OnlineDevice is
        /// reused. Exceptions from GetOnlineDevice are swallowed, leaving _onlineDevice null, and
        /// SendAsyncService then returns false.
        /// </summary>
        private void GetOnlineService()
        {
            if (_onlineDevice == null)
            {
                IMetaObjectStub host = GetHost();
                if (host != null && host.ObjectGuid != Guid.Empty)
                {
                    try
                    {
                        _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(host.ObjectGuid);
                    }
                    catch
                    {

                    }
                }
                else
                {
                    APEnvironment.MessageService.Error(strings.No_Gateway, "No_Gateway");
                }
            }
        }

        /// <summary>
        /// Releases the connection by the same route that opened it and swallows disconnect errors.
        /// </summary>
        public void CloseService()
        {
            try
            {
                if (_onlineDevice == null) return;
                if (_bSharedConnect)
                {
                    IOnlineDevice3 device2 = _onlineDevice as IOnlineDevice3;
                    if (device2 != null)
                        device2.SharedDisconnect(_ConnectObject);
                }
                else
                    _onlineDevice.Disconnect();
            }
            catch
            {
            }
            finally
            {
                // Cleared even after a failed disconnect, so the next send fetches a fresh device
                // through GetOnlineService.
                _onlineDevice = null;
            }
        }

        /// <summary>
        /// Returns false without sending when MasterGuid is empty or no host is found. Each call
        /// builds a new SercosOnlineService with a new reference GUID, and the return value only
        /// tells whether the request was sent.
        /// </summary>
        public bool SendSercosService(SercosOnlineServiceType serviceType, object service, SercosWriterCallback writercallback, SercosReaderCallback readercallback, AsyncCallback ServiceEndCallback)
        {
            if (_masterGuid != Guid.Empty)
            {
                SercosOnlineService sercosService = new SercosOnlineService(this);

                IMetaObjectStub host = GetHost();
                if (host == null)
                    return false;
                IMetaObject metaHost = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, host.ObjectGuid);
                IMetaObject metaMaster = APEnvironment.ObjectMgr.GetObjectToRead(host.ProjectHandle, _masterGuid);

                // The module instance tells the runtime which master of this type is addressed;
                // see CalcInstance for how it is counted.
                sercosService.ModuleInstance = CalcInstance(metaHost.Object as IDeviceObject, metaMaster.Object as IDeviceObject);
                sercosService.SlaveAddress = _uiSlaveAddress;
                sercosService.ServiceType = serviceType;
                sercosService.Service = service;
                sercosService.IsSercosAddress = _xIsSercosAddress;
                sercosService.Timeout = _uiTimeout;
                sercosService.WriterCallback = writercallback;
                sercosService.ReaderCallback = readercallback;
                sercosService.ServiceEndCallback = ServiceEndCallback;

                // The device lookup must happen before SendAsyncService, which returns false while
                // _onlineDevice is null.
                GetOnlineService();
                _startTime = DateTime.Now;
                return SendAsyncService(sercosService);
            }

            return false;
        }

        /// <summary>
        /// Also used directly by IdnReader to send follow-up packets with the same service object.
        /// </summary>
        public bool SendAsyncService(ISercosOnlineService sercosservice)
        {
            try
            {
                if (_onlineDevice != null)
                {
                    if (!_onlineDevice.IsConnected)
                    {
                        // Shared connect is tried first, through the extended interface, when the
                        // device is disconnected.
                        IOnlineDevice3 device2 = _onlineDevice as IOnlineDevice3;
                        if (device2 != null)
                        {
                            device2.SharedConnect(_ConnectObject);
                            _bSharedConnect = true;
                        }
                    }
                    // A plain Connect is the fallback when the device does not implement
                    // IOnlineDevice3 or shared connect left it disconnected.
                    if (!_onlineDevice.IsConnected)
                        _onlineDevice.Connect();
                }
            }
            catch (Exception exc)
            {
                // Connection errors are reported to the user but do not throw; the IsConnected
                // check below then decides the result.
                APEnvironment.MessageService.Error(exc.Message, "AsyncServiceException");
            }

            if (_onlineDevice != null && _onlineDevice.IsConnected)
            {
                UInt16 usGroupId = (UInt16)SercosOnlineService.CommandGroup.SG_Sercos; //SG_SERCOS;

                ITaggedServiceWriter service = _onlineDevice.CreateService(usGroupId, (ushort)SercosOnlineService.SercosCommands.SercosCommand);
                IComplexNodeWriter complexnode = service.AddComplexTag(SercosOnlineService.TAG_SERCOS_SERVICE);
                // The header is padded to the Align40 boundary by the fill call after the last
                // field. The receiver expects the fields in exactly this order.
                IDataNodeWriter datanodewriter = complexnode.AddDataTag(SercosOnlineService.TAG_SERCOS_SENDHEADER, ContentAlignment.Align40);
                datanodewriter.Write(sercosservice.ModuleInstance);
                datanodewriter.Write(sercosservice.SlaveAddress);
                datanodewriter.Write(sercosservice.ReferenceNumber.ToByteArray());
                datanodewriter.Write((Byte)sercosservice.ServiceType);
                datanodewriter.Write((Byte)(sercosservice.IsSercosAddress ? 1 : 0));
                datanodewriter.Write(sercosservice.Timeout);
                datanodewriter.AlignWithFillByte(0x00);

                // The data tag is written only when a writer callback exists. IdnWriter fills it
                // with the IDN request fields.
                if (sercosservice.WriterCallback != null)
                {
                    datanodewriter = complexnode.AddDataTag(SercosOnlineService.TAG_SERCOS_SENDDATA, ContentAlignment.Align40);
                    sercosservice.WriterCallback(datanodewriter, sercosservice);
                    datanodewriter.AlignWithFillByte(0x00);
                }

                // The service object travels as AsyncState so SercosCallback can recover the
                // request.
                IAsyncResult asyncresult = _onlineDevice.BeginExecuteService(service, new AsyncCallback(SercosCallback), sercosservice);
                // When the call finished synchronously, the reply is processed here straight away.
                if (asyncresult.CompletedSynchronously)
                {
                    SercosCallback(asyncresult);
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Processes one reply. A busy code schedules a resend and returns early. Otherwise the end
        /// callback runs only when ReaderCallback returns true, so a chunked transfer that resends
        /// gets its end signal from a later reply.
        /// </summary>
        private void SercosCallback(IAsyncResult result)
        {
            IServiceReader reader = null;
            SercosOnlineService sercosService = result.AsyncState as SercosOnlineService;
            try
            {
                // A failed EndExecuteService leaves reader null, so nothing is parsed and no end
                // callback is raised.
                reader = _onlineDevice.EndExecuteService(result);
            }
            catch
            {
            }
            bool xContinue = false;
            if (reader != null)
            {
                Guid guidReferenceNumber = Guid.Empty;
                foreach (IServiceTagReader tagreader in reader)
                {
                    // A data tag with id 0xff7f carries a status code as an unsigned short.
                    if (tagreader.IsDataTag && tagreader.TagId == 0xff7f)
                    {
                        UInt16 err = tagreader.ReadUShort();

                        // This Operation is not supportet by Sercos-Net.dll.
                        if ((err == 0x0302) ||
                            (err == 0x0301))
                        {
                            // For these two codes the end callback receives null instead of the
                            // async result, and parsing continues with the next tag.
                            if (sercosService.ServiceEndCallback != null)
                                sercosService.ServiceEndCallback(null);

                            APEnvironment.MessageService.Error(strings.ErrorServiceUnknown, "ErrorServiceUnknown");
                        }

                        // Sercos-Net.dll is busy...
                        if (err == 0x0a)
                        {
                            // The bar cycles: a bar with range 0–10 counts up to 10, then wraps
                            // back to 0 on the next busy reply.
                            if (_progress != null)
                            {
                                if (_progress.Value < _progress.Maximum)
                                {
                                    _progress.Value += 1;
                                }
                                else
                                {
                                    _progress.Value = _progress.Minimum;
                                }
                            }

                            // A WinForms timer ticks on the UI message loop, so the resend waits
                            // until messages are pumped, for example by WaitService's DoEvents.
                            Timer resentTimer = new Timer();
                            resentTimer.Interval = 10;
                            resentTimer.Tick += new System.EventHandler(resentTimer_Tick);
                            resentTimer.Tag = sercosService;
                            resentTimer.Start();
                            // Returns without calling any callback, so the request stays pending
                            // until the resent call answers.
                            return;
                        }
                    }

                    if (!tagreader.IsDataTag)
                    {
                        if (tagreader.TagId == SercosOnlineService.TAG_SERCOS_SERVICE)
                        {
                            foreach (IServiceTagReader servicereader in tagreader)
                            {
                                if (servicereader.IsDataTag)
                                {
                                    switch ((UInt32)servicereader.TagId)
                                    {
                                        // Guid(byte[]) needs exactly 16 bytes. A shorter or longer
                                        // array throws and is ignored, leaving the reference Empty
                                        // so the data tag that follows is not accepted.
                                        case SercosOnlineService.TAG_SERCOS_RECEIVEHEADER:
                                            {
                                                byte[] abData = servicereader.ReadBytes();
                                                try
                                                {
                                                    guidReferenceNumber = new Guid(abData);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            break;
                                        case SercosOnlineService.TAG_SERCOS_RECEIVEDATA:
                                            {
                                                // The reference GUID is set only by a receive header
                                                // tag, so data is accepted only when its header came
                                                // first in the same reply.
                                                if (sercosService.ReaderCallback != null && // Es muss ein Callback für das Auslesen der Daten übergeben worden sein
                                                    sercosService.ReferenceNumber == guidReferenceNumber) // Es ist überhaupt eine "SERCOS-Antwort" angekommen
                                                {
                                                    xContinue = sercosService.ReaderCallback(servicereader, sercosService);
                                                }
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }

                    // Once the reader reports completion, the remaining tags are skipped.
                    if (xContinue)
                        break;
                } // foreach
            }
            if (xContinue && sercosService.ServiceEndCallback != null)
                sercosService.ServiceEndCallback(result);
        }

        /// <summary>
        /// Detaches and stops the one-shot timer before resending, so each busy reply triggers
        /// exactly one retry.
        /// </summary>
        private void resentTimer_Tick(object sender, System.EventArgs e)
        {
            Timer resentTimer = (sender as Timer);
            if (resentTimer != null)
            {
                resentTimer.Tick -= new System.EventHandler(resentTimer_Tick);
                resentTimer.Stop();
                SercosOnlineService sercosService = resentTimer.Tag as SercosOnlineService;
                if (sercosService != null)
                {
                    // Resetting the start time gives every retry a fresh timeout window in
                    // WaitService.
                    _startTime = DateTime.Now;
                    SendAsyncService(sercosService);
                }
            }
        }

        /// <summary>
        /// Counts, in depth-first pre-order from the host, the providers with the master's TypeId
        /// visited before the master. Example: host children A(T), B(T), master(T). A stores 0, B
        /// stores 1, then the result is 1 + 1 = 2. With no earlier provider of type T the result is
        /// 0.
        /// </summary>
        private UInt32 CalcInstance(IDeviceObject host, IDeviceObject masterDevice)
        {
            Hashtable instanceCounter = new Hashtable();
            CalcInstance(host as IIoProvider, (masterDevice as IObject).MetaObject.ObjectGuid, instanceCounter);

            UInt32 uiInstance = 0;
            // The counter holds the last index stored for the type, so the master's instance is
            // one more than that index.
            object objInstanceCounter = instanceCounter[(masterDevice as IIoProvider).TypeId];
            if (objInstanceCounter == null)
            {
                uiInstance = 0;
            }
            else
            {
                uiInstance = ((UInt32)objInstanceCounter + 1);
            }

            return uiInstance;
        }

        /// <summary>
        /// Returns true as soon as the master is reached, which stops the walk. Providers after the
        /// master are never counted, and the master itself is not counted.
        /// </summary>
        private bool CalcInstance(IIoProvider ioProvider, Guid masterObjectGuid, Hashtable htInstanceCounter)
        {
            if (ioProvider.GetMetaObject().ObjectGuid == masterObjectGuid)
            {
                return true;
            }

            // Each visited provider, including the host itself, gets the next index for its
            // TypeId: 0 for the first of a type, then 1, 2 and so on.
            UInt32 uiInstance = 0;
            object objInstanceCounter = htInstanceCounter[ioProvider.TypeId];
            if (objInstanceCounter == null)
            {
                uiInstance = 0;
            }
            else
            {
                uiInstance = ((UInt32)objInstanceCounter + 1);
            }

            htInstanceCounter[ioProvider.TypeId] = uiInstance;

            // Children are visited in their listed order, so reordering them in the tree changes
            // the computed instance.
            foreach (IIoProvider child in ioProvider.Children)
            {
                if (CalcInstance(child, masterObjectGuid, htInstanceCounter))
                    return true;
            }


            return false;
        }

        #endregion
    }
}
