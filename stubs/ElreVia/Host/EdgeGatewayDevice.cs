// Stand-in for the host platform: the runtime of an edge gateway, reached through a gateway that
// runs on a host (the runtime beside it): it reports its identification and properties (an 8.0
// device whose edge component can be configured), keeps its settings (service group 6: by
// component and key, as text) and its certificates (the CmpEdgeGateway use case's own
// certificate, which it creates on request, and the certificates it trusts).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using _3S.ElreVia.Core.Online;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.X509;

namespace _3S.ElreVia.Host
{
    public class EdgeGatewayDevice : OnlineDevice, IOnlineDevice5, IOnlineX509CertificateAgent
    {
        private const ushort GroupDevice = 0x01, GroupSettings = 0x06, Reply = 0x80;

        private const ushort ErrOk = 0, ErrFailed = 1, ErrNoObject = 16, ErrUnknownCommand = 0x302;

        /// <summary>The edge component's property (TP_CmpEdgeGateway).</summary>
        public const TargetProperties EdgeGatewayConfigurable = (TargetProperties)32;

        public EdgeGatewayDevice(string stName, IDeviceAddress address)
        {
            Name = stName;
            Address = address;
        }

        public string Name { get; }

        public IDeviceAddress Address { get; }

        public Version RuntimeVersion { get; set; } = new Version(3, 5, 19, 0);

        /// <summary>The settings by "[component]key".</summary>
        public SortedDictionary<string, string> Settings { get; } = new SortedDictionary<string, string>(StringComparer.Ordinal);

        /// <summary>The certificates the device trusts (Client) and its own (Server).</summary>
        public Dictionary<OnlineX509TrustLevel, List<X509Certificate2>> Certificates { get; } = new Dictionary<OnlineX509TrustLevel, List<X509Certificate2>>
        {
            { OnlineX509TrustLevel.Server, new List<X509Certificate2>() }, { OnlineX509TrustLevel.Client, new List<X509Certificate2>() }
        };

        /// <summary>The certificate of the edge component's use case (null: none yet).</summary>
        public X509Certificate2 EdgeCertificate { get; private set; }

        public bool HasProperty(TargetProperties property) => property == TargetProperties.TP_8_0_DEVICE || property == EdgeGatewayConfigurable;

        public Core.Device.IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
        {
            stDeviceName = "Edge gateway";
            stVendorName = "Stand-in";
            stNodeName = Name;
            return new DeviceIdentification(4096, "0000 0001", RuntimeVersion.ToString());
        }

        public new IDeviceAddress GetDeviceAddressInUse() => Address;

        public new IServiceReader ExecuteService(IServiceWriter writer)
        {
            var request = (TaggedService)writer;
            if (!IsConnected)
                throw new DeviceNotConnectedException("The edge gateway " + Name + " is not connected.");
            var reply = new TaggedService((ushort)(request.CommandGroup | Reply), request.Command);
            if (request.CommandGroup == GroupDevice && request.Command == 1)
            {
                IDataNodeWriter ident = reply.AddDataTag(1, ContentAlignment.Align40);
                ident.Write(4096u);
                ident.Write(1u);
                ident.Write(Pack(RuntimeVersion));
                reply.AddDataTag(6, ContentAlignment.Align40).Write(Pack(RuntimeVersion));
            }
            else if (request.CommandGroup == GroupSettings && request.Command >= 1 && request.Command <= 5)
            {
                ServiceTag query = request[129];
                string key = "[" + query[16].ReadString(Encoding.ASCII) + "]" + query[17].ReadString(Encoding.ASCII);
                IDataNodeWriter answer = reply.AddDataTag(1, ContentAlignment.Align42);
                Settings.TryGetValue(key, out string value);
                switch (request.Command)
                {
                    case 1:
                        answer.Write(value == null ? ErrFailed : ErrOk);
                        if (value != null)
                            answer.Write(int.Parse(value));
                        break;
                    case 2:
                        Settings[key] = query[18].ReadInt().ToString();
                        answer.Write(ErrOk);
                        break;
                    case 3:
                        answer.Write(value == null ? ErrFailed : ErrOk);
                        if (value != null)
                            answer.Write(value, Encoding.ASCII);
                        break;
                    case 4:
                        Settings[key] = query[19].ReadString(Encoding.ASCII);
                        answer.Write(ErrOk);
                        break;
                    default:
                        answer.Write(Settings.Remove(key) ? ErrOk : ErrNoObject);
                        break;
                }
            }
            else
                reply.AddDataTag(0xFF7F, ContentAlignment.Align40).Write(ErrUnknownCommand);
            return reply;
        }

        private static uint Pack(Version version) => (uint)(version.Major << 24 | version.Minor << 16 | Math.Max(0, version.Build) << 8 | Math.Max(0, version.Revision));

        private sealed class Scenario : IOnlineX509Scenario
        {
            public uint ID => 1;

            public string Component => "CmpEdgeGateway";

            public string PlcThumbprint { get; set; }

            public byte[] AccessPlcThumbprint() => PlcThumbprint == null ? null : Enumerable.Range(0, PlcThumbprint.Length / 2).Select(i => Convert.ToByte(PlcThumbprint.Substring(i * 2, 2), 16)).ToArray();

            public OnlineX509TrustLevel TrustLevel => OnlineX509TrustLevel.Server;
        }

        public IList<IOnlineX509Scenario> ListScenarios() => new List<IOnlineX509Scenario> { new Scenario { PlcThumbprint = EdgeCertificate?.Thumbprint } };

        public IList<X509Certificate2> ListCerts(OnlineX509TrustLevel trustLevel) => Certificates[trustLevel].ToList();

        private static string Hex(byte[] thumbprint) => BitConverter.ToString(thumbprint ?? new byte[0]).Replace("-", "");

        public X509Certificate2 UploadCert(byte[] thumbprint, OnlineX509TrustLevel trustLevel) =>
            Certificates[trustLevel].FirstOrDefault(c => string.Equals(c.Thumbprint, Hex(thumbprint), StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException("The device holds no certificate " + Hex(thumbprint) + ".");

        public void DownloadCert(X509Certificate2 certificate, OnlineX509TrustLevel trustLevel) => Certificates[trustLevel].Add(certificate);

        public void DeleteCert(byte[] thumbprint, OnlineX509TrustLevel trustLevel, bool bDeleteKey)
        {
            Certificates[trustLevel].RemoveAll(c => string.Equals(c.Thumbprint, Hex(thumbprint), StringComparison.OrdinalIgnoreCase));
            if (EdgeCertificate != null && string.Equals(EdgeCertificate.Thumbprint, Hex(thumbprint), StringComparison.OrdinalIgnoreCase))
                EdgeCertificate = null;
        }

        private readonly Dictionary<ushort, OnlineX509CertStates> _operations = new Dictionary<ushort, OnlineX509CertStates>();

        /// <summary>Creates the use case's self-signed certificate (the key stays on the device) at once.</summary>
        public ushort CreateSelfSignedCert(uint uiScenarioId, int nKeySize, uint uiDaysValid, string stCommonName)
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), nKeySize));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var name = new X509Name("CN=" + (stCommonName ?? Name));
            var generator = new X509V3CertificateGenerator();
            generator.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddMinutes(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddDays(uiDaysValid));
            generator.SetPublicKey(pair.Public);
            EdgeCertificate = new X509Certificate2(generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private)).GetEncoded());
            Certificates[OnlineX509TrustLevel.Server].Add(EdgeCertificate);
            ushort handle = (ushort)(_operations.Count + 1);
            _operations[handle] = OnlineX509CertStates.IsOk;
            return handle;
        }

        public OnlineX509CertStates CheckCertOperation(ushort usOperationHandle, OnlineX509Operation operation, bool bRemoveWhenDone) =>
            _operations.TryGetValue(usOperationHandle, out OnlineX509CertStates state) ? state : OnlineX509CertStates.NotAvailable;
    }
}
