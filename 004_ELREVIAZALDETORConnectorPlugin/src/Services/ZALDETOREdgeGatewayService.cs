/*
 * Connects an edge gateway device to a Zaldetor server and keeps its edge settings on the device.
 * A temporary TCP gateway is created, and a loopback online device is opened through it. Settings
 * are then read and written as keyed values of the device's CmpEdgeGateway configuration
 * component. The connect, replace and renew flows run their steps in a fixed order: check the
 * server permission, turn on edge communication, push the server CA and the bundled roots into the
 * device trust store, get or create the device certificate thumbprint, create or update the node
 * on the server, and write the resulting websocket URL and thumbprint back. Device calls are
 * wrapped in SharedConnect and SharedDisconnect with a per-call context object.
 */
namespace ELREVIA.ZALDETOR.Connector.Plugin.Services
{
    using _3S.ElreVia;
    using _3S.ElreVia.Core;
    using _3S.ElreVia.Core.Components;
    using _3S.ElreVia.Core.Objects;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.Online;
    using _3S.ElreVia.Core.Online.GwClient;
    using _3S.ElreVia.PInvoke;
    using ELREVIA.ZALDETOR.AutomationServerCommon.Common;
    using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Communication;
    using ELREVIA.ZALDETOR.Connector.Plugin.Base;
    using ELREVIA.ZALDETOR.Connector.Plugin.EdgeGatewayHelper;
    using ELREVIA.ZALDETOR.Connector.Plugin.Extensions;
    using ELREVIA.ZALDETOR.Connector.Plugin.Properties;
    using ELREVIA.ZALDETOR.Connector.Plugin.UI;
    using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
    using BlockDriverFlags = ELREVIA.ZALDETOR.Connector.Plugin.Utilities.BlockDriverFlags; // not the gateway client's flags
    using DeviceAddressHandler = ELREVIA.ZALDETOR.Connector.Plugin.Utilities.DeviceAddressHandler; // not the host's address checks
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Security;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Web;

    /// <summary>
    /// Holds no state of its own apart from the GatewayRestartRequired subscribers, so each method
    /// works only from its arguments, the device and the APEnvironment services.
    /// </summary>
    [TypeGuid("{9BE9109A-0230-45E9-9C7B-AFFD5D1FE319}")]
    internal class ZALDETOREdgeGatewayService : ICASEdgeGatewayService
    {
        #region Private Constants

        /// <summary>
        /// Minimum lifetime, that will be passed on certificate generation.
        /// </summary>
        private static readonly TimeSpan NEW_CERT_LIFETIME = TimeSpan.FromDays(180);

        /// <summary>
        /// Minimum real lifetime of a present certificate on target to use.
        /// If real lifetime (DateTime.Now - certificate.ExpirationDate) of a present certificate on target is longer than this time, the
        /// existing certificate is used. 
        /// If the remaining real lifetime (DateTime.Now - certificate.ExpirationDate) of a present certificate on target is shorter than this time, 
        /// the certificate is generated new.
        /// </summary>
        private static readonly TimeSpan EXISTING_CERT_MIN_LIFETIME = TimeSpan.FromDays(90);

        /// <summary>
        /// Constant of TargetProperty TP_CmpEdgeGateway in CmpOnline8Agent. OnlineGW objects of the gateway need to support this target properties for ZALDETOR features.
        /// </summary>
        private static readonly TargetProperties EdgeGatewayConfigurable = (TargetProperties)32; // TP_CmpEdgeGateway

        /// <summary>
        /// Server sub path to get the CA certificate that needs to be trusted by the edge to support the ZALDETOR cloud.
        /// </summary>
        private static readonly string SERVER_CHECK_PATH = "api/db/tenant-check";

        /// <summary>
        /// Identification of the Edge Component for X.509 agent feature.
        /// </summary>
        private static readonly string CMP_EDGE_GATEWAY = "CmpEdgeGateway";

        /// <summary>
        /// Identification of the NumberOfServers configuration property in the Edge component configuration.
        /// </summary>
        private static readonly string CFG_NumOfServers = "NumberOfServers";

        /// <summary>
        /// Identification of the CommunicationState configuration property in the Edge component configuration.
        /// </summary>
        private static readonly string CFG_CommunicationState = "CommunicationState";

        /// <summary>
        /// Identification of the ConfigurationFinished configuration property in the Edge component configuration.
        /// </summary>
        private static readonly string CFG_ConfigurationFinished = "ConfigurationFinished";

        /// <summary>
        /// Guid of the TCP gateway driver.
        /// </summary>
        private static readonly Guid TCP_DRIVER_GUID = new Guid("{1a8061b1-cbef-4374-910e-34758a8b914c}");
        #endregion

        #region Public Methods

        /// <summary>
        /// Raised by GetCmpEdgeGatewayScenario with Restarted set to false each time the device
        /// lists no CmpEdgeGateway scenario. That happens after communication has been switched on,
        /// and that method keeps polling until the scenario appears.
        /// </summary>
        public event EventHandler<GatewayRestartRequiredEventArgs> GatewayRestartRequired;
        /// <summary>
        /// Writes only the proxy keys of each indexed server entry, then sets ConfigurationFinished
        /// when autoDisableConfigMode is true. Url, thumbprint, communication state and server
        /// count are left as they are on the device.
        /// </summary>
        public void WriteProxySettings(_3S.ElreVia.Core.Online.IOnlineDevice5 device, EdgeGatewayHelper.EdgeCommunicationConfig config, bool autoDisableConfigMode = true)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // The count in the header must match the list, because the per-server keys are indexed
            // Zaldetor.0, Zaldetor.1, and so on.
            if (config.NumberOfServers != config.ServerConfigs.Count)
            {
                throw new ArgumentOutOfRangeException("NumberOfServers");
            }

            // The same context object is handed to SharedConnect and SharedDisconnect, so the
            // disconnect in the finally block releases exactly the connection taken here.
            object ctx = new object();
            try
            {
                device.SharedConnect(ctx);
                // The component addresses keys of the CmpEdgeGateway configuration by name, and
                // every read and write below goes through this indexer.
                ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
                ApplyProxyConfig(config, component);
                if (autoDisableConfigMode)
                {
                    // The finished flag is saved last, after every proxy key, so it is only set
                    // once the new values are stored.
                    component[CFG_ConfigurationFinished].Save(1);
                }
            }
            catch (Exception ex)
            {
                // Any failure after the argument checks, whether during connect or while saving a
                // key, reaches the caller as ZALDETORWriteConfigToEdgeException with the original
                // as its inner exception.
                throw new ZALDETORWriteConfigToEdgeException(Resources.ErrorDuringWriteOfConfiguration, ex);
            }
            finally
            {
                // The disconnect runs only while the device is still connected, and its errors are
                // swallowed so they cannot replace the exception or result of the try block.
                if (device.IsConnected)
                {
                    try
                    {
                        device.SharedDisconnect(ctx);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void ApplyProxyConfig(EdgeGatewayHelper.EdgeCommunicationConfig config, ConfigComponent com)
        {
            for (int i = 0; i < config.ServerConfigs.Count; i++)
            {
                EdgeCommunicationZaldetorConfig zaldetorCfg = config.ServerConfigs[i];
                // With no proxy URI the host and port keys are deleted rather than left over from
                // an earlier configuration.
                if (zaldetorCfg.ProxyUri is null)
                {
                    com[string.Format("Zaldetor.{0}.HttpProxy", i)].Delete();
                    com[string.Format("Zaldetor.{0}.HttpProxyPort", i)].Delete();
                }
                else
                {
                    com[string.Format("Zaldetor.{0}.HttpProxy", i)].Save(zaldetorCfg.ProxyUri.Host);
                    com[string.Format("Zaldetor.{0}.HttpProxyPort", i)].Save(zaldetorCfg.ProxyUri.Port);
                }
                // Credentials are kept only when there is both a non-blank user name and a proxy
                // URI. Otherwise the user and password keys are both removed, so a password is
                // never left stored without its proxy.
                if (string.IsNullOrWhiteSpace(zaldetorCfg.ProxyUserName) || zaldetorCfg.ProxyUri is null)
                {
                    com[string.Format("Zaldetor.{0}.HttpProxyUser", i)].Delete();
                    com[string.Format("Zaldetor.{0}.HttpProxyPassword", i)].Delete();
                }
                else
                {
                    com[string.Format("Zaldetor.{0}.HttpProxyUser", i)].Save(zaldetorCfg.ProxyUserName);
                    com[string.Format("Zaldetor.{0}.HttpProxyPassword", i)].Save(zaldetorCfg.ProxyPassword);
                }
            }
        }

        /// <summary>
        /// Writes the full server configuration: the communication state as 1 or 0, the server
        /// count, and the Url and CertThumbprint of each indexed entry. It then writes the proxy
        /// keys through ApplyProxyConfig and finally, if requested, the finished flag. Connection
        /// handling and error wrapping match WriteProxySettings.
        /// </summary>
        public void WriteZaldetorSettings(_3S.ElreVia.Core.Online.IOnlineDevice5 device, EdgeGatewayHelper.EdgeCommunicationConfig config, bool autoDisableConfigMode = true)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            if (config.NumberOfServers != config.ServerConfigs.Count)
            {
                throw new ArgumentNullException("config");
            }

            object ctx = new object();
            try
            {
                device.SharedConnect(ctx);
                ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
                int enabled = (config.CommunicationState) ? 1 : 0;
                component[CFG_CommunicationState].Save(enabled);
                component[CFG_NumOfServers].Save(1);

                // Entries are stored under zero-based indexes matching the list order, which is
                // the same layout that ReadConfigFromDevice and DeleteServerConfig walk.
                for (int i = 0; i < config.ServerConfigs.Count; i++)
                {
                    EdgeCommunicationZaldetorConfig zaldetorCfg = config.ServerConfigs[i];
                    component[string.Format("Zaldetor.{0}.Url", i)].Save(zaldetorCfg.Url);
                    component[string.Format("Zaldetor.{0}.CertThumbprint", i)].Save(zaldetorCfg.Thumbprint);
                }
                // Proxy keys are written after the Url and thumbprint of every entry, by the same
                // helper that WriteProxySettings uses, so both paths store proxies identically.
                ApplyProxyConfig(config, component);

                if (autoDisableConfigMode)
                {
                    component[CFG_ConfigurationFinished].Save(1);
                }
            }
            catch (Exception ex)
            {
                throw new ZALDETORWriteConfigToEdgeException(Resources.ErrorDuringWriteOfConfiguration, ex);
            }
            finally
            {
                if (device.IsConnected)
                {
                    try
                    {
                        device.SharedDisconnect(ctx);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Turns communication on only when the stored state is not already 1. An enabled device
        /// gets no write at all, while a disabled one also gets ConfigurationFinished set to 1,
        /// whatever the caller's config-mode choice.
        /// </summary>
        public void EnableEdgeFunctionality(_3S.ElreVia.Core.Online.IOnlineDevice5 device)
        {
            object ctx = null;
            
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            ctx = new object();
            try
            {
                device.SharedConnect(ctx);
                ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
                // The read happens inside the shared connection, so a device that cannot be
                // reached fails here and is wrapped like a write failure.
                if (component[CFG_CommunicationState].LoadInt() != 1)
                {
                    component[CFG_CommunicationState].Save(1);
                    component[CFG_ConfigurationFinished].Save(1);
                }
            }
            catch (Exception ex)
            {
                throw new ZALDETORWriteConfigToEdgeException(Resources.ErrorDuringWriteOfConfiguration, ex);
            }
            finally
            {
                if (device.IsConnected)
                {
                    try
                    {
                        device.SharedDisconnect(ctx);
                    }
                    catch
                    {
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Rebuilds an EdgeCommunicationConfig from the stored keys, and opens no shared connection
        /// of its own. ServerConfigs is assigned only when the stored count is above zero. Each
        /// index reads the same six keys that WriteZaldetorSettings and ApplyProxyConfig write.
        /// </summary>
        public EdgeCommunicationConfig ReadConfigFromDevice(_3S.ElreVia.Core.Online.IOnlineDevice5 device)
        {
            ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
            int commEnabled = component[CFG_CommunicationState].LoadInt();
            int numServers = component[CFG_NumOfServers].LoadInt();

            EdgeCommunicationConfig ret = new EdgeCommunicationConfig();
            // Only a stored value of exactly 1 counts as enabled, so 0, 2 or a negative value all
            // read back as false.
            ret.CommunicationState = (commEnabled == 1);
            ret.NumberOfServers = numServers;
            
            if (numServers > 0)
            {
                ret.ServerConfigs = new List<EdgeCommunicationZaldetorConfig>();
                for (int i = 0; i < numServers; i++)
                {
                    string zaldetorServer = component[string.Format("Zaldetor.{0}.Url", i)].Load();
                    string zaldetorThumbprint = component[string.Format("Zaldetor.{0}.CertThumbprint", i)].Load();
                    string proxy = component[string.Format("Zaldetor.{0}.HttpProxy", i)].Load();
                    int proxyPort = component[string.Format("Zaldetor.{0}.HttpProxyPort", i)].LoadInt();
                    UriBuilder proxyUri = null;
                    // A proxy URI is built only when a host is stored, so an entry without
                    // HttpProxy reads back with a null ProxyUri.
                    if (!string.IsNullOrWhiteSpace(proxy))
                    {
                        proxyUri = new UriBuilder(proxy);
                        if (proxyPort > 0)
                        {
                            proxyUri.Port = proxyPort;
                        }
                        // Port 443 switches the scheme to https. This is the only case in which a
                        // scheme other than http is reconstructed, because the scheme itself is
                        // never stored.
                        if (proxyPort == 443)
                        {
                            proxyUri.Scheme = Uri.UriSchemeHttps;
                        }
                    }
                    string proxyUser = component[string.Format("Zaldetor.{0}.HttpProxyUser", i)].Load();
                    string proxyPassword = component[string.Format("Zaldetor.{0}.HttpProxyPassword", i)].Load();

                    EdgeCommunicationZaldetorConfig zaldetorCfg = new EdgeCommunicationZaldetorConfig();
                    zaldetorCfg.Url = zaldetorServer;
                    zaldetorCfg.Thumbprint = zaldetorThumbprint;
                    zaldetorCfg.ProxyUri = proxyUri?.Uri;
                    zaldetorCfg.ProxyUserName = proxyUser;
                    zaldetorCfg.ProxyPassword = proxyPassword;
                    ret.ServerConfigs.Add(zaldetorCfg);
                }
            }

            return ret;
        }

        /// <summary>
        /// Reads the current configuration first, so it knows how many indexed key sets exist. It
        /// then deletes all six keys of each index, followed by the global state and count keys.
        /// For example, with a stored count of 2 it removes Zaldetor.0.* and Zaldetor.1.*, which is
        /// twelve keys. No shared connection is opened here.
        /// </summary>
        public void DeleteServerConfig(_3S.ElreVia.Core.Online.IOnlineDevice5 device, bool autoDisableConfigMode)
        {
            EdgeCommunicationConfig ret = this.ReadConfigFromDevice(device);
            ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);

            if (ret.ServerConfigs != null)
            {
                for (int i = 0; i < ret.ServerConfigs.Count; i++)
                {
                    component[string.Format("Zaldetor.{0}.Url", i)].Delete();
                    component[string.Format("Zaldetor.{0}.CertThumbprint", i)].Delete();
                    component[string.Format("Zaldetor.{0}.HttpProxy", i)].Delete();
                    component[string.Format("Zaldetor.{0}.HttpProxyPort", i)].Delete();
                    component[string.Format("Zaldetor.{0}.HttpProxyUser", i)].Delete();
                    component[string.Format("Zaldetor.{0}.HttpProxyPassword", i)].Delete();
                }
            }

            component[CFG_CommunicationState].Delete();
            component[CFG_NumOfServers].Delete();
            if (autoDisableConfigMode)
            {
                component[CFG_ConfigurationFinished].Save(1);
            }
        }

        /// <summary>
        /// Stores 1 or 0 in CommunicationState and optionally sets the finished flag. It leaves
        /// every server and proxy key untouched.
        /// </summary>
        public void SetCommunicationState(_3S.ElreVia.Core.Online.IOnlineDevice5 device, bool communicationEnabled, bool autoDisableConfigMode)
        {
            ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
            component[CFG_CommunicationState].Save((communicationEnabled) ? 1 : 0);
            if (autoDisableConfigMode)
            {
                component[CFG_ConfigurationFinished].Save(1);
            }
        }

        /// <summary>
        /// When the stored state is zero or below, or missing as read by LoadInt, the state is
        /// briefly saved as 1 and the finished flag set, and then the state key is deleted. In
        /// every case the method ends by saving ConfigurationFinished as 1. A device with state 1
        /// therefore only gets the finished flag.
        /// </summary>
        public void DisableConfigMode(_3S.ElreVia.Core.Online.IOnlineDevice5 device)
        {
            ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
            if (component[CFG_CommunicationState].LoadInt() <= 0)
            {
                component[CFG_CommunicationState].Save(1);
                component[CFG_ConfigurationFinished].Save(1);
                component[CFG_CommunicationState].Delete();
            }
            component[CFG_ConfigurationFinished].Save(1);
        }

        /// <summary>
        /// Returns the certificate of the device's CmpEdgeGateway scenario, taken from the Server
        /// trust level, or null when that scenario has no PLC thumbprint. The scenario is passed
        /// back out so that callers can use its ID and trust level.
        /// </summary>
        public X509Certificate2 TryGetDefaultCertificate(_3S.ElreVia.Core.Online.IOnlineDevice5 device, out IOnlineX509Scenario scenario)
        {
            IOnlineX509CertificateAgent agent = device as IOnlineX509CertificateAgent;
            if (agent == null)
            {
                // A device that does not implement the certificate agent is rejected with
                // ArgumentNullException, naming the interface rather than a parameter.
                throw new ArgumentNullException("IOnlineX509CertificateAgent");
            }

            scenario = this.GetCmpEdgeGatewayScenario(device); 
            if (scenario?.PlcThumbprint == null)
            {
                return null;
            }            
            return agent.UploadCert(scenario.AccessPlcThumbprint(), OnlineX509TrustLevel.Server);
        }

        /// <summary>
        /// Fetches a device certificate by a fingerprint string, which FingerPrintToBinary converts
        /// to the binary form that UploadCert expects.
        /// </summary>
        public X509Certificate2 GetConfiguredCertificate(_3S.ElreVia.Core.Online.IOnlineDevice5 device, string fingerprint)
        {
            IOnlineX509CertificateAgent agent = device as IOnlineX509CertificateAgent;
            if (!(device is IOnlineX509CertificateAgent))
            {
                throw new ArgumentNullException("IOnlineX509CertificateAgent");
            }

            return agent.UploadCert(fingerprint.FingerPrintToBinary(), OnlineX509TrustLevel.Server);
        }

        /// <summary>
        /// Uses UTC throughout. The certificate is valid when now lies between NotBefore and
        /// NotAfter. needsRefresh is set when 90 days or less remain. For example, NotAfter in 100
        /// days gives valid and no refresh; in 60 days, valid but refresh; already passed, invalid
        /// and refresh.
        /// </summary>
        public bool HasValidLifetime(X509Certificate2 existingCert, out bool needsRefresh)
        {
            DateTime currentTime = DateTime.UtcNow;
            bool valid = DateTime.UtcNow >= existingCert.NotBefore.ToUniversalTime() && currentTime <= existingCert.NotAfter.ToUniversalTime();
            needsRefresh = currentTime + EXISTING_CERT_MIN_LIFETIME >= existingCert.NotAfter.ToUniversalTime();
            return valid;
        }

        /// <summary>
        /// Returns the thumbprint of the device's edge certificate. An existing certificate is
        /// reused only when forceCertRenewal is false and HasValidLifetime reports it valid with no
        /// refresh needed. Otherwise the existing certificate is deleted and a new self-signed one
        /// is created and polled until the agent reports a final state. Every failure surfaces as
        /// ZALDETOREdgeGetThumbprintException.
        /// </summary>
        public string GetGatewayCertificateThumbprint(_3S.ElreVia.Core.Online.IOnlineDevice5 device, bool forceCertRenewal = false)
        {
            // The service instance itself serves as the shared-connection context, so all the
            // connect and disconnect pairs below use one context.
            object ctx = this;
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            try
            {
                IOnlineX509CertificateAgent agent = device as IOnlineX509CertificateAgent;
                if (agent == null)
                {
                    throw new ArgumentNullException("IOnlineX509CertificateAgent");
                }

                // GetCmpEdgeGatewayScenario opens and closes its own connections, and it does not
                // return until the scenario exists.
                IOnlineX509Scenario scenario = this.GetCmpEdgeGatewayScenario(device);
                if (scenario.PlcThumbprint != null)
                {
                    // Device has already a certificate, check lifetime
                    if (!forceCertRenewal)
                    {
                        try
                        {
                            device.SharedConnect(ctx);
                            X509Certificate2 existingCert = agent.UploadCert(scenario.AccessPlcThumbprint(), OnlineX509TrustLevel.Server);
                            if (this.HasValidLifetime(existingCert, out bool needsRefresh) && !needsRefresh)
                            {
                                // The early return still runs the finally block, so the connection
                                // is released before the reused thumbprint is handed back.
                                return scenario.PlcThumbprint;
                            }
                        }
                        finally
                        {
                            if (device.IsConnected)
                            {
                                try
                                {
                                    device.SharedDisconnect(ctx);
                                }
                                catch { }
                            }
                        }
                    }

                    // The old certificate is deleted before a new one is created. Both the forced
                    // path and an expired or near-expiry certificate reach this step.
                    try
                    {
                        device.SharedConnect(ctx);
                        agent.DeleteCert(scenario.AccessPlcThumbprint(), scenario.TrustLevel, true);
                    }
                    finally
                    {
                        if (device.IsConnected)
                        {
                            try
                            {
                                device.SharedDisconnect(ctx);
                            }
                            catch { }
                        }
                    }
                }

                OnlineX509CertStates agentState = OnlineX509CertStates.NotAvailable;
                try
                {
                    device.SharedConnect(ctx);
                    // Requests a 2048-bit key with a lifetime of 180 whole days from
                    // NEW_CERT_LIFETIME, and the call returns an operation handle. Only handles
                    // below 0xFFFF are polled. Otherwise agentState stays NotAvailable, and the
                    // method falls through to the final throw.
                    ushort async = agent.CreateSelfSignedCert(scenario.ID, 2048, (uint)NEW_CERT_LIFETIME.TotalDays, null);
                    if(async < 0xFFFF)
                    {
                        // Wait until operation is applied
                        agentState = agent.CheckCertOperation(async, OnlineX509Operation.CreateCert, true);
                        DateTime lastCheck = DateTime.UtcNow;
                        TimeSpan checkInterval = new TimeSpan(0, 0, 0, 0, 200);

                        // Polls at most about every 200 ms. A clock that jumps backwards also
                        // triggers a check and resets lastCheck, so the interval cannot stall.
                        // Outside the command line each pass blocks on WaitMessage and then pumps
                        // events, keeping the UI thread responsive. In CLI mode the loop spins
                        // between checks.
                        while (agentState == OnlineX509CertStates.InProgress)
                        {
                            DateTime current = DateTime.UtcNow;
                            if ((current - lastCheck > checkInterval) || (current < lastCheck)) // HINT: also check for time jump back...
                            {
                                agentState = agent.CheckCertOperation(async, OnlineX509Operation.CreateCert, true);
                                lastCheck = current;
                            }

                            if (!AsyncHelper.IsCLI)
                            {
                                User32.WaitMessage();
                                AsyncHelper.DoEvents();
                            }
                        }
                    }

                    if (agentState == OnlineX509CertStates.IsOk)
                    {
                        // The scenario is read again because only the fresh listing carries the
                        // thumbprint of the newly created certificate.
                        scenario = this.GetCmpEdgeGatewayScenario(device);
                        return scenario.PlcThumbprint;
                    }

                }
                finally
                {
                    if (device.IsConnected)
                    {
                        try
                        {
                            device.SharedDisconnect(ctx);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the steps above, including the agent-type check, is wrapped
                // with the original as its inner exception.
                throw new ZALDETOREdgeGetThumbprintException(Resources.CouldNotLoadTheThumbprintOfTheEdgeCertificate, ex);
            }
            
            // Reached when the creation state ends as anything other than IsOk, or when no
            // operation handle was polled.
            throw new ZALDETOREdgeGetThumbprintException(Resources.CouldNotLoadTheThumbprintOfTheEdgeCertificate);
        }

        /// <summary>
        /// Builds an online device for the edge runtime behind the gateway, addressed as the
        /// loopback IP on the given TCP port and resolved directly by the block driver. The device
        /// is connected only long enough to check two target properties. The finally block then
        /// releases this context, so the returned device is not held open by this call.
        /// </summary>
        public IOnlineDevice5 GetOnlineDeviceForEdgeGW(IGateway gateway, ushort layer7TcpPort = 11743)
        {
            if (gateway == null)
            {
                throw new ArgumentNullException("gateway");
            }

            object ctx = new object();
            IOnlineDevice5 dev = null;
            try
            {
                var handler = new DeviceAddressHandler();
                IDeviceAddress address = handler.GetDeviceAddressForIPAddress(IPAddress.Loopback, layer7TcpPort, gateway, default(_3S.ElreVia.Core.Online.GwClient.BlockDriverType), BlockDriverFlags.ResolveBlkDrvAddressDirectly);
                if (address != null)
                {
                    dev = APEnvironment.OnlineMgr.CreateOnlineDevice(gateway.Name, address) as IOnlineDevice5;
                    dev.SharedConnect(ctx);

                    // A device that is not a TP_8_0_DEVICE is reported as unsupported. A supported
                    // device that also lacks the edge-gateway target property is reported as not
                    // configurable.
                    if ( this.IsDeviceSupported(dev))
                    {
                        if ( !this.IsGatewayConfigurable(dev))
                        {
                            throw new ZALDETORDeviceNotConfigurableException(Resources.EdgeGatewayNotConfigurable);
                        }
                        return dev;
                    }
                    else
                    {
                        throw new ZALDETORDeviceNotSupportedException(Resources.TheGatewayDoesNotSupportEdgeServices);
                    }
                }
                else
                {
                    throw new InvalidOperationException(Resources.CannotGetAValidELREVIAAddress);
                }
            }
            catch(Exception ex) when (ex is ZALDETORDeviceNotSupportedException || ex is ZALDETORDeviceNotConfigurableException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new ZALDETORConnectToEdgeGatewayException(Resources.ErrorDuringConnectingToTheEdgeGateway, ex);
            }
            finally
            {
                if (dev != null && dev.IsConnected)
                {
                    try
                    {
                        dev.SharedDisconnect(ctx);
                    }
                    catch { }
                }
                
            }
        }

        public bool IsDeviceSupported(IOnlineDevice5 device)
        {
            if (device.HasProperty(TargetProperties.TP_8_0_DEVICE))
            {
                return true;
            }

            return false;
        }

        public bool IsGatewayConfigurable(IOnlineDevice5 device)
        {
            if (device.HasProperty(EdgeGatewayConfigurable))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Registers a new TCP gateway named EdgeGW with the host in driver parameter 0 and the
        /// port in parameter 1, using a fresh Guid unless one is given. The OnCDS flag is then set
        /// on it. Callers own the gateway: ConnectAndConfigureEdgeGateway disconnects and removes
        /// it when done.
        /// </summary>
        public IGateway GetEdgeGateway(string hostOrIp, ushort port = 1217, Guid? gatewayGuid = null)
        {
            if (hostOrIp == null)
            {
                throw new ArgumentNullException("hostOrIp");
            }

            IGatewayDriver driver = APEnvironment.OnlineMgr.GetGatewayDriver(TCP_DRIVER_GUID);
            IGatewayParams gwParams = driver.CreateParams();
            gwParams[0L] = hostOrIp;
            gwParams[1L] = port;
            IGateway gw = APEnvironment.OnlineMgr.AddGateway("EdgeGW", gatewayGuid ?? Guid.NewGuid(), driver.DriverGuid, gwParams);
            gw.Flags |= GatewayFlags.OnCDS;
            return gw;
        }

        /// <summary>
        /// Lists the certificate scenarios of the device and keeps the one whose Component is
        /// CmpEdgeGateway. If several match, the last one wins. While none is found, it writes
        /// CommunicationState 1 through EnsureEdgeFunctionalityEnabled, raises
        /// GatewayRestartRequired and tries again. The loop has no exit other than finding the
        /// scenario or an exception.
        /// </summary>
        public IOnlineX509Scenario GetCmpEdgeGatewayScenario(_3S.ElreVia.Core.Online.IOnlineDevice5 device)
        {
            object ctx = new object();

            IOnlineX509CertificateAgent agent = device as IOnlineX509CertificateAgent;
            if (agent == null)
            {
                throw new ArgumentNullException("IOnlineX509CertificateAgent");
            }

            IOnlineX509Scenario edgeScenario = null;
            try
            {
                while (edgeScenario == null)
                {
                    try
                    {
                        device.SharedConnect(ctx);
                        IList<IOnlineX509Scenario> scenarios = agent.ListScenarios();
                        if (scenarios != null)
                        {
                            foreach (IOnlineX509Scenario scenario in scenarios)
                            {
                                if (scenario.Component == CMP_EDGE_GATEWAY)
                                {
                                    edgeScenario = scenario;
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Each pass releases its connection before enabling functionality and
                        // raising the event, so handlers see the device without this method's
                        // connection held.
                        if (device.IsConnected)
                        {
                            try
                            {
                                device.SharedDisconnect(ctx);
                            }
                            catch { }
                        }
                    }

                    if (edgeScenario == null)
                    {
                        EnsureEdgeFunctionalityEnabled(device);
                        GatewayRestartRequired?.Invoke(this, new GatewayRestartRequiredEventArgs()
                        {
                            Device = device,
                            Restarted = false
                        });
                    }
                }
                return edgeScenario;
            }
            finally
            {
                // The outer finally disconnects again only if the device is still connected, for
                // instance when an exception left the loop.
                if (device != null && device.IsConnected)
                {
                    try
                    {
                        device.SharedDisconnect(ctx);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Reports whether the CmpEdgeGateway scenario exists without enabling anything or raising
        /// events. Any exception, including a device that is not a certificate agent, is swallowed
        /// and yields false.
        /// </summary>
        public bool HasCmpEdgeScenario(_3S.ElreVia.Core.Online.IOnlineDevice5 device)
        {
            object ctx = new object();

            try
            {
                device.SharedConnect(ctx);
                IList<IOnlineX509Scenario> scenarios = (device as IOnlineX509CertificateAgent).ListScenarios();
                if (scenarios != null)
                {
                    foreach (IOnlineX509Scenario scenario in scenarios)
                    {
                        if (scenario.Component == CMP_EDGE_GATEWAY)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch { }
            finally
            {
                if (device != null && device.IsConnected)
                {
                    try
                    {
                        device.SharedDisconnect(ctx);
                    }
                    catch { }
                }
            }

            return false;
        }

        /// <summary>
        /// Unconditionally saves CommunicationState as 1. Unlike EnableEdgeFunctionality, it
        /// neither reads the old value nor sets the finished flag, and a failure is not wrapped.
        /// </summary>
        public void EnsureEdgeFunctionalityEnabled(_3S.ElreVia.Core.Online.IOnlineDevice5 device)
        {
            object ctx = new object();

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            try
            {
                device.SharedConnect(ctx);

                ConfigComponent component = new ConfigComponent(new ConfigHandler(device), CMP_EDGE_GATEWAY);
                component[CFG_CommunicationState].Save(1);

            }
            finally
            {
                device.SharedDisconnect(ctx);
            }
        }

        /// <summary>
        /// Opens an HTTPS GET to the tenant-check path and captures the root of the server's
        /// validated certificate chain from inside the TLS validation callback. The response body
        /// is ignored and only disposed. The host is first given the https scheme with ToWithHttps.
        /// </summary>
        public X509Certificate2 GetZaldetorCaCertificate(string hostName)
        {
            if (hostName == null)
            {
                throw new ArgumentNullException("hostName");
            }

            X509Certificate2 zaldetorCaCert = null;
            string fullHostname = hostName.ToWithHttps();
            try
            {
                Uri serverUrl = new Uri(new Uri(fullHostname), SERVER_CHECK_PATH);
                using (WebRequestHandler webRequestHandler = new WebRequestHandler())
                {
                    try
                    {
                        webRequestHandler.ServerCertificateValidationCallback = (sender, certificate, chain, sslPolicyErrors) =>
                        {

                            // if the chain is valid, the certificate is part of the webserver cert chain and trusted by the local device.
                            //HINT: we don't want to restrict this to AWSTrust. We expect that the AWS ZaldeTor are installed via bootstrap
                            if (sslPolicyErrors != SslPolicyErrors.None)
                            {
                                // Any name, chain or availability error rejects the handshake. The
                                // request then fails, and the outer catch reports it as
                                // ErrorWhileGettingTheCertificate.
                                return false;
                            }

                            // A chain of one element holds only the server certificate itself, so
                            // there is no separate CA to trust.
                            if (chain.ChainElements.Count < 2)
                            {
                                throw new ZALDETORCertifiacteNotFoundException(Resources.InvalidCertificateChain);
                            }
                            // The last chain element is the topmost certificate the local chain
                            // builder reached, and it is copied into a new X509Certificate2
                            // instance.
                            X509Certificate2 caCert = chain.ChainElements[chain.ChainElements.Count - 1].Certificate;
                            zaldetorCaCert = new X509Certificate2(caCert);
                            return true;
                        };
                        using (HttpClient client = new HttpClient(webRequestHandler))
                        {
                            AsyncHelper.AwaitMessageLoop(client.GetAsync(serverUrl))?.Dispose();
                        }
                    }
                    catch (Exception ex) when (ex.InnerException is ZALDETORCertifiacteNotFoundException)
                    {
                        throw ex.InnerException;
                    }
                }

                // Covers the case where the request finished but the callback never captured a
                // certificate.
                if (zaldetorCaCert == null)
                {
                    throw new Exception(Resources.NoCertificateReceived);
                }
                return zaldetorCaCert;
            }
            catch (Exception ex)
            {
                throw new ZALDETORCertifiacteNotFoundException(Resources.ErrorWhileGettingTheCertificate, ex);
            }
        }

        /// <summary>
        /// Delegates to the REST service and returns its task unchanged, so errors appear when that
        /// task is observed.
        /// </summary>
        public Task<CommunicationNodeModelBinding> AddCommunicationNode(Uri serverUrl, CommunicationNodeModelBindingPost node)
        {
            return APEnvironment.ZaldetorRestApiService.AddCommunicationNode(serverUrl, node);
        }

        public Task<List<CommunicationNodeModelBinding>> GetKnownGatewaysFromServer(Uri serverUrl)
        {
            return APEnvironment.ZaldetorRestApiService.GetKnownGatewaysFromServer(serverUrl);
        }

        #endregion

        #region Other Methods

        /// <summary>
        /// Builds a new list on every call from five root certificates bundled in the resources.
        /// Callers append the server CA to this list, so the shared resources stay unchanged.
        /// </summary>
        private List<X509Certificate2> GetAWSCertificates()
        {
            List<X509Certificate2> AWSCaCerts = new List<X509Certificate2>
            {
                new X509Certificate2(Resources.AmazonRootCA1),
                new X509Certificate2(Resources.AmazonRootCA2),
                new X509Certificate2(Resources.AmazonRootCA3),
                new X509Certificate2(Resources.AmazonRootCA4),
                new X509Certificate2(Resources.SFSRootCAG2)
            };

            return AWSCaCerts;
        }

        /// <summary>
        /// Checks the add permission before anything touches the device. It then creates a
        /// temporary gateway, opens the edge device through it and runs the device overload on a
        /// held connection. The finally block always disconnects and removes the temporary gateway.
        /// Errors there are only logged as messages, so they do not hide the main result.
        /// </summary>
        public void ConnectAndConfigureEdgeGateway(IEdgeConfiguration config, IProgressCallback progress, bool autoDisableConfigMode = true)
        {
            this.CheckAddGatewayPermission(config.ServerUrl.ToWithHttps());

            // Convert.ToUInt16 throws OverflowException for ports above 65535 or below zero,
            // before any gateway is created.
            ushort port = Convert.ToUInt16(config.GatewayPort);
            var edgeGateway = GetEdgeGateway(config.GatewayAddress, port);
            try
            {
                progress?.NextTask(Resources.ConnectEdge_Status_ConnectToEdgeGateway);
                IOnlineDevice5 onlineDevice = GetOnlineDeviceForEdgeGW(edgeGateway);
                if (onlineDevice != null)
                {
                    object ctx = new object();
                    try
                    {
                        onlineDevice.SharedConnect(ctx);
                        // The outer connection stays open across the whole device flow, while the
                        // inner methods take and release their own shared contexts on top of it.
                        ConnectAndConfigureEdgeGateway(onlineDevice, config, progress, autoDisableConfigMode);
                        return;
                    }
                    finally
                    {
                        onlineDevice.SharedDisconnect(ctx);
                    }
                }
            }
            finally
            {
                // Note: when flag 'OnCDS' applied (edge gw pseudo gw) the gateway will try to connect to cds on destruction. Make sure it's explicitly disconnected before. 
                if (edgeGateway.IsConnected)
                {
                    try
                    {
                        edgeGateway.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        ZALDETORMessage.CreateAndAddExceptionMessage("Disconnecting from Edge", ex);
                    }
                }

                // Remove needed, as temporary EdgeGWis created each time.
                // by removing the gw from OnlineMgr the gw will be destroyed.
                try
                {
                    APEnvironment.OnlineMgr.RemoveGateway(edgeGateway.GatewayGuid);
                }
                catch (Exception ex)
                {
                    ZALDETORMessage.CreateAndAddExceptionMessage("Removing temporary gateway from Online Manager", ex);
                }
            }
        }

        /// <summary>
        /// Performs the full first-time registration in order: check the add permission, enable
        /// edge functionality, fetch the server CA, push it and the bundled roots into the device
        /// client trust store, get or create the device certificate, create the node on the server,
        /// and write the websocket URL, thumbprint and proxy back to the device. The progress
        /// callback is optional, and every step reports through it.
        /// </summary>
        public void ConnectAndConfigureEdgeGateway(IOnlineDevice5 onlineDevice, IEdgeConfiguration config, IProgressCallback progress, bool autoDisableConfigMode = true)
        {
            if (onlineDevice == null)
            {
                throw new ArgumentNullException("onlineDevice");
            }

            this.CheckAddGatewayPermission(config.ServerUrl.ToWithHttps());

            progress?.NextTask(Resources.ConnectEdge_Status_ConnectToEdgeGateway);

            // The runtime core version is sent to the server as the node version, with a fixed
            // fallback string when the target reports none.
            Version ver = onlineDevice.GetTargetIdent().RuntimeCoreVersion;

            // Make sure edge functionality is enabled on connected target
            this.EnableEdgeFunctionality(onlineDevice);

            // Get CA of server
            progress?.NextTask(Resources.ConnectEdge_Status_GetZaldetorCaCertificate);
            X509Certificate2 currentCaCert = GetZaldetorCaCertificate(config.ServerUrl.ToWithHttps());

            List<X509Certificate2> AWSCaCerts = this.GetAWSCertificates();
            // The server CA is added only when no bundled root has the same thumbprint, so a
            // server chaining to a bundled root does not add a duplicate.
            if (!AWSCaCerts.Exists(caCert => caCert.Thumbprint.ThumbprintEqual(currentCaCert.Thumbprint)))
            {
                AWSCaCerts.Add(currentCaCert);
            }

            // The step count given to progress equals the number of certificates about to be
            // pushed. After the loop the server CA name is reported once more.
            progress?.NextTask(Resources.ConnectEdge_Status_AddCertToTrustStore, AWSCaCerts.Count);
            foreach (X509Certificate2 caCert in AWSCaCerts)
            {
                progress?.TaskProgress(caCert.GetNameInfo(X509NameType.DnsName, true));
                // Add CA to trusted certs on the edge
                AddCACertToTrustStore(onlineDevice, caCert);
            }
            progress?.TaskProgress(currentCaCert.GetNameInfo(X509NameType.DnsName, true));

            // Get thumbprint of edge gateway
            progress?.NextTask(Resources.ConnectEdge_Status_GetEdgeGatewayCertificate);
            // With forceCertRenewal false, a valid certificate with more than 90 days left is
            // reused, and only otherwise is a new one created.
            string thumbprintEdge = this.GetGatewayCertificateThumbprint(onlineDevice, false);

            // Upload flexdesign and newly created edgeId to the server
            Uri serverUrl = new Uri(config.ServerUrl.ToWithHttps());

            List<UpLinkCommunicationTransportModelBinding> uplinks = new List<UpLinkCommunicationTransportModelBinding>();

            uplinks.Add(new UpLinkCommunicationTransportModelBinding()
            {
                Protocol = CommunicationTransportProtocol.Http
            });




            var postData = new CommunicationNodeModelBindingPost()
            {
                Version = ver?.ToString() ?? "3.5.15.0",
                Description = config.GatewayDescription,
                Name = config.GatewayName,
                NodeType = CommunicationNodeType.Cds,
                UpLinks = uplinks,
                Config = new CommunicationNodeDbSettings()
                {
                    PrimaryCertThumbprint = thumbprintEdge
                }
            };
            // A cancellation source is created only when there is a progress callback to drive it.
            CancellationTokenSource cts = (progress != null) ? new CancellationTokenSource() : null;

            progress?.NextTask(Resources.ConnectEdge_Status_AddEdgeGatewayOnServer);
            // Goes through APEnvironment.EdgeGatewayService instead of this instance. The task
            // runs on the thread pool while AwaitMessageLoop keeps pumping messages, and
            // ThrowIfExceptionOccured rethrows any failure before Result is read.
            Task<CommunicationNodeModelBinding> addEdgeGatewayTask = Task.Run(() => APEnvironment.EdgeGatewayService.AddCommunicationNode(serverUrl, postData));
            AsyncHelper.AwaitMessageLoop(addEdgeGatewayTask, progress, cts);
            AsyncHelper.ThrowIfExceptionOccured(addEdgeGatewayTask, "Add EdgeGateway");
            CommunicationNodeModelBinding gw = addEdgeGatewayTask.Result;

            string gwurl = $"wss://{serverUrl.Host}/api/edge/ws?EdgeId={gw.ID}";

            // Writing zaldetor url and thumbprint to target
            EdgeCommunicationConfig edgeConfig = new EdgeCommunicationConfig()
            {
                CommunicationState = true,
                NumberOfServers = 1,
                ServerConfigs = new List<EdgeCommunicationZaldetorConfig>()
                {
                    new EdgeCommunicationZaldetorConfig()
                    {
                        Url = gwurl,
                        Thumbprint = thumbprintEdge,
                        ProxyUri = config.ProxyUri,
                        ProxyUserName = config.ProxyUser,
                        ProxyPassword = config.ProxyPassword
                    }
                }
            };

            progress?.NextTask(Resources.ConnectEdge_Status_WriteConfigToEdge);
            // NumberOfServers is 1 and the list has one entry, which satisfies the count check in
            // WriteZaldetorSettings.
            this.WriteZaldetorSettings(onlineDevice, edgeConfig, autoDisableConfigMode);


            ZALDETORMessage.CreateAndAddMessage($"Connected Edge Gateway {gw.Name} ({gw.ID}) to server {serverUrl}.", null, new Guid?());
        }



        /// <summary>
        /// Re-registers a device as an existing server node. It needs the update permission instead
        /// of the add permission. The trust-store and certificate steps match the first-time flow,
        /// but the node is updated with PUT under the existing ID, and the proxy comes from the
        /// arguments.
        /// </summary>
        public async Task ReplaceEdgeGatewayAsync(_3S.ElreVia.Core.Online.IOnlineDevice5 onlineDevice, Uri serverUrl, CommunicationNodeModelBinding existingEdge, Uri proxyUrl, string proxyUser, string proxyPassword, IProgressCallback progress, bool autoDisableConfigMode = true)
        {
            this.CheckUpdateGatewayPermission(serverUrl);

            progress?.NextTask(Resources.ConnectEdge_Status_ConnectToEdgeGateway);

            Version ver = onlineDevice.GetTargetIdent().RuntimeCoreVersion;

            // Make sure edge functionality is enabled on connected target
            this.EnableEdgeFunctionality(onlineDevice);

            // Get CA of server
            progress?.NextTask(Resources.ConnectEdge_Status_GetZaldetorCaCertificate);
            // Only the host is passed; GetZaldetorCaCertificate adds the https scheme through
            // ToWithHttps, and any port or path of serverUrl is dropped.
            X509Certificate2 currentCaCert = GetZaldetorCaCertificate(serverUrl.Host);

            List<X509Certificate2> AWSCaCerts = this.GetAWSCertificates();
            if (!AWSCaCerts.Exists(caCert => caCert.Thumbprint.ThumbprintEqual(currentCaCert.Thumbprint)))
            {
                AWSCaCerts.Add(currentCaCert);
            }
            progress?.NextTask(Resources.ConnectEdge_Status_AddCertToTrustStore, AWSCaCerts.Count);
            foreach (X509Certificate2 caCert in AWSCaCerts)
            {
                progress?.TaskProgress(caCert.GetNameInfo(X509NameType.DnsName, true));
                // Add CA to trusted certs on the edge
                AddCACertToTrustStore(onlineDevice, caCert);
            }
            progress?.TaskProgress(currentCaCert.GetNameInfo(X509NameType.DnsName, true));

            // Get thumbprint of edge gateway
            progress?.NextTask(Resources.ConnectEdge_Status_GetEdgeGatewayCertificate);
            // The default forceCertRenewal of false is used, so a valid existing device
            // certificate is kept.
            string thumbprintEdge = this.GetGatewayCertificateThumbprint(onlineDevice);

            // Upload flexdesign and newly created edgeId to the server
            var existingConfig = new CommunicationNodeDbSettings(existingEdge.Config)
            {
                PrimaryCertThumbprint = thumbprintEdge
            };

            // The existing ID, name and description are kept, so the server updates that node
            // instead of creating one. Only the version and thumbprint can differ.
            var postData = new CommunicationNodeModelBinding
            {
                ID = existingEdge.ID,
                Version = ver?.ToString() ?? "3.5.15.0",
                Description = existingEdge.Description,
                Name = existingEdge.Name,
                NodeType = CommunicationNodeType.Cds,
                Config = existingConfig
            };

            progress?.NextTask(Resources.EdgeConfigUpdatingOnServerProgressMessage);
            // After this await the rest of the method runs on whatever context the awaited task
            // resumes on. The device write below then uses the URL built from the returned node's
            // ID.
            var gw = await APEnvironment.ZaldetorRestApiService.PutCommunicationNodeAsync(serverUrl, existingEdge.ID, postData);

            string gwurl = $"wss://{serverUrl.Host}/api/edge/ws?EdgeId={gw.ID}";

            // Writing zaldetor url and thumbprint to target
            EdgeCommunicationConfig edgeConfig = new EdgeCommunicationConfig()
            {
                CommunicationState = true,
                NumberOfServers = 1,
                ServerConfigs = new List<EdgeCommunicationZaldetorConfig>()
                {
                    new EdgeCommunicationZaldetorConfig()
                    {
                        Url = gwurl,
                        Thumbprint = thumbprintEdge,
                        ProxyUri = proxyUrl,
                        ProxyUserName = proxyUser,
                        ProxyPassword = proxyPassword
                    }
                }
            };

            progress?.NextTask(Resources.ConnectEdge_Status_WriteConfigToEdge);
            WriteZaldetorSettings(onlineDevice, edgeConfig, autoDisableConfigMode);
            ZALDETORMessage.CreateAndAddMessage($"Reconnected Edge Gateway as {existingEdge.Name} ({existingEdge.ID}) on server {serverUrl}.");
        }



        /// <summary>
        /// Forces a new device certificate, deleting the old one first. It then PUTs the new
        /// thumbprint to the existing node and rewrites the device settings with the current proxy
        /// of the first server entry. Unlike the other flows, it does not touch the trust store,
        /// and by default it does not set the finished flag.
        /// </summary>
        public async Task RenewCertificateAsync(_3S.ElreVia.Core.Online.IOnlineDevice5 onlineDevice, Uri serverUrl, CommunicationNodeModelBinding existingEdge, IProgressCallback progress, bool autoDisableConfigMode = false)
        {
            this.CheckUpdateGatewayPermission(serverUrl);

            Version ver = onlineDevice.GetTargetIdent().RuntimeCoreVersion;

            progress?.NextTask(Resources.ConnectEdge_Status_GetEdgeGatewayCertificate);
            string thumbprintEdge = this.GetGatewayCertificateThumbprint(onlineDevice, true);

            // Upload flexdesign and newly created edgeId to the server
            var existingConfig = new CommunicationNodeDbSettings(existingEdge.Config)
            {
                PrimaryCertThumbprint = thumbprintEdge
            };

            var postData = new CommunicationNodeModelBinding
            {
                ID = existingEdge.ID,
                Version = ver?.ToString() ?? "3.5.15.0",
                Description = existingEdge.Description,
                Name = existingEdge.Name,
                NodeType = CommunicationNodeType.Cds,
                Config = existingConfig
            };

            progress?.NextTask(Resources.EdgeConfigUpdatingOnServerProgressMessage);
            var gw = await APEnvironment.ZaldetorRestApiService.PutCommunicationNodeAsync(serverUrl, existingEdge.ID, postData);

            string gwurl = $"wss://{serverUrl.Host}/api/edge/ws?EdgeId={gw.ID}";
            // The current device configuration is read only to carry over the proxy of entry 0, so
            // the device must already hold at least one server entry.
            var config = ReadConfigFromDevice(onlineDevice);

            // Writing zaldetor url and thumbprint to target
            EdgeCommunicationConfig edgeConfig = new EdgeCommunicationConfig()
            {
                CommunicationState = true,
                NumberOfServers = 1,
                ServerConfigs = new List<EdgeCommunicationZaldetorConfig>()
                {
                    new EdgeCommunicationZaldetorConfig()
                    {
                        Url = gwurl,
                        Thumbprint = thumbprintEdge,
                        ProxyUri = config.ServerConfigs[0].ProxyUri,
                        ProxyUserName = config.ServerConfigs[0].ProxyUserName,
                        ProxyPassword = config.ServerConfigs[0].ProxyPassword
                    }
                }
            };

            progress?.NextTask(Resources.ConnectEdge_Status_WriteConfigToEdge);
            this.WriteZaldetorSettings(onlineDevice, edgeConfig, autoDisableConfigMode);
            ZALDETORMessage.CreateAndAddMessage($"Renewed Certificate for Edge {existingEdge.Name} ({existingEdge.ID}) on server {serverUrl}.");
        }

        /// <summary>
        /// Updates only the server record with a given thumbprint, keeping the node's stored
        /// version. Nothing is written to the device.
        /// </summary>
        public async Task UpdateCertificateThumbPrint(Uri serverUrl, CommunicationNodeModelBinding existingEdge, string thumbprintEdge, IProgressCallback progress)
        {
            this.CheckUpdateGatewayPermission(serverUrl);

            // Upload flexdesign and newly created edgeId to the server
            var existingConfig = new CommunicationNodeDbSettings(existingEdge.Config)
            {
                PrimaryCertThumbprint = thumbprintEdge
            };

            var postData = new CommunicationNodeModelBinding
            {
                ID = existingEdge.ID,
                Version = existingEdge.Version,
                Description = existingEdge.Description,
                Name = existingEdge.Name,
                NodeType = CommunicationNodeType.Cds,
                Config = existingConfig
            };

            progress?.NextTask(Resources.EdgeConfigUpdatingOnServerProgressMessage);
            var gw = await APEnvironment.ZaldetorRestApiService.PutCommunicationNodeAsync(serverUrl, existingEdge.ID, postData);

            ZALDETORMessage.CreateAndAddMessage($"Updated Certificate Thumbprint for Edge {gw.Name} ({gw.ID}) on server {serverUrl}.");
        }

        private void CheckAddGatewayPermission(string url)
        {
            // The string must be an absolute URI, or the Uri constructor throws before the request
            // is made.
            Uri serverUrl = new Uri(url);

            // Asks the server whether the signed-in user may create gateways. 403 becomes
            // UnauthorizedAccessException, and any other status other than 200 throws
            // ZALDETORUnexpectedErrorException with the response body.
            var response = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorConnectionService.GetClient(serverUrl).GetWebResponseAsync("api/db/User/authorized/zaldetor.Gateways?crud=Create"));

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return;
                case HttpStatusCode.Forbidden:
                    throw new UnauthorizedAccessException(Resources.EdgeGatewayNotAuthorizedAdd);
                default:
                    HandleError(response);
                    break;
            }
        }

        private void CheckUpdateGatewayPermission(Uri serverUrl)
        {
            // Same check as for adding gateways, but asks the server for the Update permission.
            var response = AsyncHelper.AwaitMessageLoop(APEnvironment.ZaldetorConnectionService.GetClient(serverUrl).GetWebResponseAsync("api/db/User/authorized/zaldetor.Gateways?crud=Update"));

            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                    return;
                case HttpStatusCode.Forbidden:
                    throw new UnauthorizedAccessException(Resources.EdgeGatewayNotAuthorizedAdd);
                default:
                    HandleError(response);
                    break;
            }
        }

        /// <summary>
        /// Reads the whole response body as text and throws it along with the status code. The
        /// method never returns normally.
        /// </summary>
        private void HandleError(HttpWebResponse response)
        {
            using (var stream = new System.IO.StreamReader(response.GetResponseStream()))
            {
                var errorResult = stream.ReadToEnd();
                throw new ZALDETORUnexpectedErrorException(response.StatusCode, errorResult);
            }
        }

        /// <summary>
        /// Pushes a CA certificate into the device's Client trust level only when no certificate
        /// already listed there has the same thumbprint according to ThumbprintEqual. Repeated runs
        /// therefore leave one copy.
        /// </summary>
        private void AddCACertToTrustStore(IOnlineDevice3 device, X509Certificate2 caCertificate)
        {
            object ctx = new object();

            if (device == null)
            {
                throw new ArgumentNullException("device");
            }
            try
            {
                device.SharedConnect(ctx);
                var agent = device as IOnlineX509CertificateAgent;
                var trustCerts = agent.ListCerts(OnlineX509TrustLevel.Client);

                bool alreadyTrusted = false;
                foreach (var cert in trustCerts)
                {
                    if (cert.Thumbprint.ThumbprintEqual(caCertificate.Thumbprint))
                    {
                        alreadyTrusted = true;
                    }
                }

                if (!alreadyTrusted)
                {
                    agent.DownloadCert(caCertificate, OnlineX509TrustLevel.Client);
                }

            }
            finally
            {
                // Disconnects without checking IsConnected and without swallowing errors, so a
                // disconnect failure propagates to the caller.
                device.SharedDisconnect(ctx);
            }
        }




        public String CurrentServerUrl()
        {
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project != null)
            {
                if (APEnvironment.ZaldetorWorkflowService.TryGetZaldetorRef(project.Handle, out ZaldetorRef zaldetorRef))
                {
                    return zaldetorRef.ServerUrl.Authority.ToWithHttps();
                }
            }

            return null;
        }

        public IGateway[] GetConfiguredGateways()
        {
            return APEnvironment.OnlineMgr.GetGateways();
        }

        /// <summary>
        /// Returns a host and port only for TCP gateways that are neither the default gateway nor
        /// OnCDS and that have driver parameters. Any other gateway, and a host that fails
        /// IsValidIpAddressOrHostName, yields null.
        /// </summary>
        public IGatewayConfig GetGatewayConfig(IGateway gw)
        {
            if (gw == null)
            {
                return null;
            }

            //Return null if default or on CDS-gateway
            if (gw.Flags.HasFlag(GatewayFlags.Default) || gw.Flags.HasFlag(GatewayFlags.OnCDS) || gw.DriverGuid != TCP_DRIVER_GUID || gw.DriverParameters?.Ids == null)
            {
                return null;
            }

            //Return null if not a valid ip or hostname
            string ip = (gw.DriverParameters[0] as string);
            if (!ip.IsValidIpAddressOrHostName())
            {
                return null;
            }

            // A port that is missing or not boxed as ushort falls back to 1217, and so does an
            // explicit 0. For example, a stored 0 gives 1217, while a stored 11740 is kept.
            ushort port = (ushort)(gw.DriverParameters[1] as ushort? ?? 1217);
            if (port == 0)
            {
                port = 1217;
            }

            return new GatewayConfig(ip, port);
        }

        /// <summary>
        /// The model receives this service and a factory that creates a new DeviceAddressHandler on
        /// each call, so it shares no address handler state.
        /// </summary>
        public IEdgeConfigurationModel CreateConfigurationModel()
        {
            return new EdgeConfigurationModel(this, APEnvironment.OnlineMgr, () => new DeviceAddressHandler(), SyncCtx.Instance, TargetIdentHelper.Instance);
        }

        public long? TryParseEdgeId(Uri edgeServerUrl)
        {
            if (!string.IsNullOrWhiteSpace(edgeServerUrl?.PathAndQuery))
            {
                var queryItems = HttpUtility.ParseQueryString(edgeServerUrl.Query);
                if (long.TryParse(queryItems["EdgeId"], out var edgeId))
                {
                    return edgeId;
                }
            }

            return null;
        }
        #endregion
    }
}
