/*
 * Queries a live device over the comms server for its cyclic-link and mapping counts, and picks
 * which cyclic-link API to use with it. Each query subscribes a response handler, sends one
 * request, and blocks on an auto-reset event until the handler has stored the counts and
 * signalled, or the timeout runs out. The handler is then removed. The counters and the API flag
 * are fields shared by the waiting caller and the handler. The device constructor sets the flag
 * before any link query, since IssueRequest picks its send method from it.
 */
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.ScriptEngine;
using FenveZa.CommsServer;
using FenveZa.MachineControlStudio.Common.Helpers;
using FenveZa.OfflineCyclicDataInterfaces.Python;
using FenveZa.OfflineCyclicDataInterfaces.Python.Devices;
using FenveZa.OfflineCyclicDataInterfaces.Python.Monitoring;
using System;
using System.Data;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace FenveZa.OfflineCyclicData.Python.Monitoring
{
    public class ScriptOnlineCyclicLinkInfo : IScriptOnlineCyclicLinkInfo
    {
        private IScriptExecutor4 _executor;
        private Protocol _protocol = Protocol.EthernetProtocol();
        private AutoResetEvent _commsResponseWait = new AutoResetEvent(false);
        private ASynchronousCommsUser _user;
        /// <summary>
        /// Selects CyclicLink2 over CyclicLink in IssueRequest; set by the device constructor or by
        /// an identify response.
        /// </summary>
        private bool _isV2Api;

        /// <summary>
        /// Filled by OnCommsResponse and read by GetOnlineInfo, so each value stays from the last
        /// request that touched it.
        /// </summary>
        private int _currentRxProjectLinks;
        private int _currentTxProjectLinks;
        private int _currentLinkMappings;

        /// <summary>
        /// The comms user is created lazily on first use. If it fails to start, a
        /// CommsServerException is thrown and _user stays unset, so a later call creates and
        /// starts a new instance.
        /// </summary>
        private ASynchronousCommsUser CommsUser
        {
            get
            {
                if (_user == null)
                {
                    var user = new ASynchronousCommsUser();
                    if (user.Go(_protocol) != T_STATUS.STATUS_OK) throw new CommsServerException();
                    _user = user;

                    // The timeouts are set through a static method of the comms user class, so
                    // they are not bound to this instance alone; only the first successful start
                    // runs this.
                    var timeoutCollection = new CommunicationsTimeouts(CommunicationsTimeouts.Default);
                    timeoutCollection.ExtendTimeouts(2000);
                    ASynchronousCommsUser.SetTimeouts(timeoutCollection);
                }

                return _user;
            }
        }

        public ScriptOnlineCyclicLinkInfo(IScriptExecutor executor)
        {
            this._executor = executor as IScriptExecutor4;
            if (_executor == null)
            {
                throw new NoNullAllowedException("IScriptExecutor4 is required for the python script engine");
            }
            _currentRxProjectLinks = 0;
            _currentTxProjectLinks = 0;
            _currentLinkMappings = 0;
        }

        /// <summary>
        /// The timeout is in milliseconds, since it is passed to WaitOne. Couplers, and devices
        /// whose identification id is one of three listed values, use the V2 API without a query;
        /// any other device is sent an identify request at its link device address, which also
        /// replaces a passed address.
        /// </summary>
        public ScriptOnlineCyclicLinkInfo(IScriptExecutor executor, IScriptDevice device, int timeout = 10_000, CommsAddress address = null) : this(executor)
        {
            if (device == null) throw new NoNullAllowedException("IScriptDevice is required to determine API version");

            if (address != null) this.DeviceIpAddress = address;
            this.InfoTimeout = timeout;
            
            //determine the api to use - for this we need the device address
            //we query this by issueing a quick commscommand and evaluating the answer
            IDeviceObject deviceObject = device.IsCoupler ? null : ProjectHelper.FindObjectAbove<IDeviceObject>(device.GetLinkDevice().MetaObject);
            if (device.IsCoupler || (deviceObject != null && (deviceObject.DeviceIdentification.Id == "1060 0313" || deviceObject.DeviceIdentification.Id == "1060 0314" || deviceObject.DeviceIdentification.Id == "1060 0315")))
            {
                _isV2Api = true;
            }
            else
            {
                this.DeviceIpAddress = device.GetLinkDevice().Address;
                bool requestResponse = false;
                Task info = new Task(() =>
                {
                    requestResponse = RequestInfo(OnlineRequestType.Identify, 0, false);
                });
                info.Start();
                info.Wait();
                // If the identify request times out the older API is kept; if it succeeds,
                // _isV2Api holds whatever OnCommsResponse set from the firmware.
                if (!requestResponse)
                {
                    _isV2Api = false;
                }
            }
        }

        public string DeviceIpAddressStr
        {
            get => this.DeviceIpAddress.IpAddress.ToString();
            set
            {
                if(value.Contains(").") && value.Contains("("))
                {
                    try
                    {
                        if (!Int32.TryParse(value.Last().ToString(), out int lastChar)) lastChar = 0;
                        string address = value.Substring(1, value.Length - (4));
                        DeviceIpAddress = CommsAddress.CreateIPAddressWithOption(address, lastChar);
                    }
                    catch
                    {
                        DeviceIpAddress = CommsAddress.CreateIPAddress("0.0.0.0");
                    }
                }
                else
                {
                    DeviceIpAddress = CommsAddress.CreateIPAddress(value);
                }
                    
            }
        }

        public CommsAddress DeviceIpAddress { get; set; }

        public int InfoTimeout { get; set; }

        /// <summary>
        /// The integer is cast to OnlineRequestType unchecked, so an undefined value reaches the
        /// default branch of RequestInfo and yields false. A null link id becomes 0 and a null
        /// direction becomes receive. All three counters are returned whatever the request, so
        /// those not touched show earlier values.
        /// </summary>
        public object GetOnlineInfo(int iRequestType, int? linkId, bool? tx)
        {
            OnlineRequestType requestType = (OnlineRequestType)iRequestType;

            bool requestResponse = false;
            Task info = new Task(() =>
            {
                requestResponse = RequestInfo(requestType, linkId ?? 0, tx ?? false);
            });
            // Wait blocks until RequestInfo returns; an exception inside it surfaces here wrapped
            // in an AggregateException.
            info.Start();
            info.Wait();

            return new OnlineInfoResponse(_executor as IScriptExecutor4, new Tuple<int, int, int, bool>(_currentRxProjectLinks, _currentTxProjectLinks, this._currentLinkMappings, requestResponse));
        }

        private bool RequestInfo(OnlineRequestType requestType, int linkId, bool tx)
        {
            // Subscribing before the request is sent means a fast response cannot be missed; the
            // finally block removes the handler with a new delegate, which works because delegates
            // to the same method and target compare equal.
            CommsUser.Response += new ASynchronousCommsUser.ResponseHandler(OnCommsResponse);
            //we want to specifically wait until the response is handled in the appropriate handler.
                bool successful = true;
                bool handled = false;

            try
            {

                switch (requestType)
                {
                    case OnlineRequestType.Identify:
                        this.IssueRequest(new ECMPIdentifyRequest(T_IDENTIFY_ATTRIBUTE.IDENTIFY_ATTRIBUTE_RESTRICTED_DATA));
                        break;
                    case OnlineRequestType.GetLinks:
                        this.RequestLinksList();
                        break;
                    case OnlineRequestType.GetLinkMappings:
                        this.RequestMappings(linkId, tx);
                        break;
                    default:
                        successful = false;
                        break;
                }

                if (successful)
                {
                    handled = _commsResponseWait.WaitOne(InfoTimeout);
                }

                return handled;
            }
            finally
            {
                CommsUser.Response -= new ASynchronousCommsUser.ResponseHandler(OnCommsResponse);
            }
            
        }

        private void RequestLinksList()
        {
            // Counters are zeroed first so a timed-out request reports 0 rather than an earlier
            // count.
            _currentRxProjectLinks = 0;
            _currentTxProjectLinks = 0;
            var request = new ECMPCyclicLinkListRequest();
            request.ListType = T_CYCLIC_LINK_LIST_TYPE.CYCLIC_LINK_LIST_TYPE_PROJECTLINKS;
            this.IssueRequest(request);
        }

        private void RequestMappings(int linkNo, bool publish)
        {
            _currentLinkMappings = 0;
            // A publishing link is queried in the transmit direction and any other in the receive
            // direction; up to 999 mappings are requested from offset 0.
            var request = new ECMPCyclicLinkGetMappingsRequest(linkNo, publish ? T_CYCLIC_LINK_LINK_DIRECTION.CYCLIC_LINK_LINK_TX : T_CYCLIC_LINK_LINK_DIRECTION.CYCLIC_LINK_LINK_RX);
            request.MaxMappings = 999;
            request.StartOffset = 0;

            this.IssueRequest(request);
        }

        private void OnCommsResponse(ASynchronousCommsUser user, Object responseData, T_RESPONSE_STATUS status)
        {
            // Every cyclic-link response signals the waiting caller, including modes not handled
            // below, which leave the counters unchanged.
            if (responseData is ECMPCyclicLinkResponse homePageInfo)
            {
                switch (homePageInfo.Mode)
                {
                    case T_CYCLIC_LINK_MODE.CYCLIC_LINK_MODE_LINK_LIST:

                        _currentRxProjectLinks = homePageInfo.RxLinks.Count();
                        _currentTxProjectLinks = homePageInfo.TxLinks.Count();
                        break;
                    case T_CYCLIC_LINK_MODE.CYCLIC_LINK_MODE_LINK_LIST_MAPPINGS:
                        if (homePageInfo.MappingItems != null)
                        {
                            //reset the _currentLinkMappings so the back to back response
                            //client requests don't accumulate mappings
                            _currentLinkMappings = 0;

                            // Configured items add their block count, with a count of 0 or 1 taken
                            // as 1: items not configured, with block count 0 and with block count
                            // 4 give 0 + 1 + 4 = 5.
                            foreach (ECMPCyclicLinkMappingItem item in homePageInfo.MappingItems)
                            {
                                if (item.ParameterAddress.AddressingScheme != T_PARAMETER_ADDRESSING_SCHEME.PARAMETER_ADDRESSING_SCHEME_NOT_CONFIGURED)
                                {
                                    if (item.ParameterAddress.BlockCount <= 1)
                                    {
                                        _currentLinkMappings++;
                                    }
                                    else
                                    {
                                        _currentLinkMappings += item.ParameterAddress.BlockCount;
                                    }
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                _commsResponseWait.Set();
            }
            else if(responseData is ECMPIdentifyResponse deviceInformation)
            {
                // Only these three option ids are checked for firmware; for any other the flag is
                // left as it was, but the event is still set.
                if (deviceInformation.OptionID == 0x01AE || deviceInformation.OptionID == 0x01B5 || deviceInformation.OptionID == 0x01B1)
                {
                    // The first semicolon-separated part starting with fw=v in any letter case is
                    // taken; its first four characters are dropped and the rest split on dots, so
                    // fw=v2.1 gives 2 and 1 and selects the V2 API, while fw=v1.9 leaves the older
                    // one.
                    string fwstring = deviceInformation.AttributeData?.Split(';')?.FirstOrDefault(s => s.ToLowerInvariant()?.StartsWith("fw=v") == true);
                    _isV2Api = false;
                    if (fwstring != null)
                    {
                        string[] fwversions = fwstring.Remove(0, 4).Split('.');

                        // A non-numeric part leaves the older API selected.
                        if (fwversions.Length >= 2 && int.TryParse(fwversions[0], out int fwMajor) && int.TryParse(fwversions[1], out int fwMinor) && fwMajor >= 0 && fwMinor >= 0 && Version.Parse($"{fwMajor}.{fwMinor}") >= Version.Parse("2.0"))
                        {
                            _isV2Api = true;
                        }
                    }
                }

                _commsResponseWait.Set();
                
            }
        }

        private void IssueRequest(ECMPCyclicLinkRequestBase req)
        {
            if (_isV2Api)
            {
                CommsUser.CyclicLink2(DeviceIpAddress, req);
            }
            else
            {
                CommsUser.CyclicLink(DeviceIpAddress, req);
            }
        }

        private void IssueRequest(ECMPIdentifyRequest req)
        {
            CommsUser.Identify(DeviceIpAddress, req);
        }
    }
}
