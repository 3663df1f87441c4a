/*
 * Stores a serializable gateway device address and converts it to and from CommsServer addresses.
 * SetAddress validates text through IsValidAddress and then parses it with one of two patterns.
 * The IP form is a dotted quad with an optional port and, only inside parentheses, an option
 * number; the RTU form is a primary number with an optional option. The parse fills the raw text,
 * a numeric part array, Node and OptionNumber, while the protocol text, baud rate text and COM
 * port come from a CommsServer Protocol. CreateCommsAddress and CreateCommsProtocol rebuild
 * CommsServer objects from these fields, and equality, ordering and ancestry are computed from
 * them.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;

using CTCommsServer = FenveZa.CommsServer;
using FenveZa.ElreVia.Comms.Address;

using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;

namespace FenveZa.ElreVia.Comms.Gateway

{
    [TypeGuid("{08E5A365-A897-4653-BB01-31E3CBFF41D1}")]
    [StorageVersion("1.0.0.0")]
    public class DeviceAddress : GenericObject2, ICTDeviceAddress
    {
        /// <summary>
        /// For IP addresses this holds the dotted quad, with :port appended when a port was given;
        /// for RTU addresses it holds the primary number's digits. CreateCommsAddress reads it
        /// back.
        /// </summary>
        [StorageVersion("1.0.4.0")]
        [DefaultSerialization("Node")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string Node { get; private set; }

        /// <summary>
        /// Holds -1 for an IP address given without an option and 0 for an RTU address given
        /// without one.
        /// </summary>
        [StorageVersion("1.0.4.0")]
        [DefaultSerialization("OptionNumber")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int OptionNumber { get; private set; }

        /// <summary>
        /// Baud rate as text; the BaudRate property accepts either the enum name or the bare
        /// number.
        /// </summary>
        [StorageVersion("1.0.4.0")]
        [DefaultSerialization("StrBaudRate")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string StrBaudRate { get; private set; }

        [StorageVersion("1.0.4.0")]
        [DefaultSerialization("ComPort")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public int ComPort { get; private set; }

        /// <summary>
        /// Protocol as text; only the RTU forms select RTU, and anything else counts as UDP.
        /// </summary>
        [StorageVersion("1.0.4.0")]
        [DefaultSerialization("StrProtocol")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        public string StrProtocol { get; private set; }
        
        /// <summary>
        /// Address text exactly as passed to SetAddress; ToString and Equals use it.
        /// </summary>
        [StorageVersion("1.0.0.0")]
        [DefaultSerialization("AddrString")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stAddress = string.Empty;

        /// <summary>
        /// Numeric parts of the address: the four octets plus the port, if any, for IP, or primary
        /// and option for RTU. The array stays empty until an address is set.
        /// </summary>
        [StorageVersion("1.0.0.0")]
        [DefaultSerialization("AddrArr")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private uint[] _auiAddress = new uint[0];

        /// <summary>
        /// Optional Interface Address for path based on IP address
        /// </summary>
        [StorageVersion("1.3.93.5")]
        [DefaultSerialization("InterfaceAddressStr")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _interfaceAddressStr = string.Empty;

        /// <summary>
        /// Optional Interface Address for path based on IP address
        /// </summary>
        public IPAddress InterfaceAddress
        {
            // Parsed anew on every read; returns null when no interface was stored or the stored
            // text does not parse.
            get
            {
                IPAddress interfaceAddr;
                if (!string.IsNullOrEmpty(this._interfaceAddressStr) && IPAddress.TryParse(this._interfaceAddressStr, out interfaceAddr))
                {
                    return interfaceAddr;
                }
                return null;
            }
        }

        public CTCommsServer.BaudRate.T_BAUD_RATE BaudRate
        {
            get
            {
                // Null or any other text throws ApplicationException, so StrBaudRate must be set
                // before this is read. The Protocol-based constructors and SetCTAddress fill it
                // from the protocol's baud rate.
                switch (this.StrBaudRate)
                {
                    case "BAUD_19200":
                    case "19200":
                        return CTCommsServer.BaudRate.T_BAUD_RATE.BAUD_19200;

                    case "BAUD_38400":
                    case "38400":
                        return CTCommsServer.BaudRate.T_BAUD_RATE.BAUD_38400;

                    case "BAUD_57600":
                    case "57600":
                        return CTCommsServer.BaudRate.T_BAUD_RATE.BAUD_57600;

                    case "BAUD_115200":
                    case "115200":
                        return CTCommsServer.BaudRate.T_BAUD_RATE.BAUD_115200;

                    default:
                        throw new ApplicationException("Unknown BaudRate");
                }
            }
        }

        public CTCommsServer.Protocol.T_PROTOCOL Protocol
        {
            get
            {
                // Anything other than "RTU" or the enum name form, including null, is treated as UDP.
                if (this.StrProtocol == "RTU" || this.StrProtocol == "RTU_PROTOCOL")
                {
                    return CTCommsServer.Protocol.T_PROTOCOL.RTU_PROTOCOL;
                }
                return CTCommsServer.Protocol.T_PROTOCOL.UDP_PROTOCOL;
            }
        }

        public DeviceAddress()
        {
        }

        /// <summary>
        /// Leaves protocol, baud rate and COM port unset, so Protocol reports UDP and BaudRate
        /// throws until SetCTAddress supplies them.
        /// </summary>
        public DeviceAddress(string address)
        {
            this.SetAddress(address);
        }

        public DeviceAddress(string address, IPAddress interfaceAddress) : this(address)
        {
            this.SetInterfaceAddress(interfaceAddress);
        }

        /// <summary>
        /// The protocol fields are copied before the address text is parsed; an invalid address
        /// then throws InvalidAddressFormatException from SetAddress.
        /// </summary>
        public DeviceAddress(CTCommsServer.CommsAddress commsAddress, CTCommsServer.Protocol protocol)
        {
            ComPort = protocol.ComPort;
            StrBaudRate = protocol.BaudRate.ToString();
            StrProtocol = protocol.Value.ToString();
            this.SetAddress(commsAddress.WholeAddressAsString);
        }

        public DeviceAddress(CTCommsServer.CommsAddress commsAddress, CTCommsServer.Protocol protocol, IPAddress interfaceAddress) : this(commsAddress, protocol)
        {
            this.SetInterfaceAddress(interfaceAddress);
        }

        /// <summary>
        /// A null address leaves any previously stored interface unchanged.
        /// </summary>
        public void SetInterfaceAddress(IPAddress address)
        {
            if (address != null)
            {
                this._interfaceAddressStr = address.ToString();
            }
        }

        /// <summary>
        /// The branch follows the protocol text only, not the shape of Node. The RTU branch parses
        /// Node as an integer, so Node must hold the primary digits. The IP branch drops the option
        /// when OptionNumber is negative.
        /// </summary>
        public CTCommsServer.CommsAddress CreateCommsAddress()
        {
            if (this.Protocol == CTCommsServer.Protocol.T_PROTOCOL.RTU_PROTOCOL)
            {
                //RTU
                return CTCommsServer.CommsAddress.CreateRTUAddressWithOption(int.Parse(this.Node), this.OptionNumber);
            }
            //IP
            if (OptionNumber < 0)
            {
                return CTCommsServer.CommsAddress.CreateIPAddress(this.Node);
            }
            return CTCommsServer.CommsAddress.CreateIPAddressWithOption(this.Node, this.OptionNumber);
        }

        /// <summary>
        /// RTU needs ComPort and a readable BaudRate; every other protocol value yields a default
        /// Ethernet protocol.
        /// </summary>
        public CTCommsServer.Protocol CreateCommsProtocol()
        {
            if (this.Protocol == CTCommsServer.Protocol.T_PROTOCOL.RTU_PROTOCOL)
            {
                //RTU
                return CTCommsServer.Protocol.RTUProtocol(this.ComPort, this.BaudRate);
            }
            //Ethernet
            return CTCommsServer.Protocol.EthernetProtocol();
        }

        /// <summary>
        /// Same steps as the Protocol-based constructor, so an existing instance can be pointed at
        /// a new device. The protocol fields are written before SetAddress, so they stay changed if
        /// the address text is rejected.
        /// </summary>
        public void SetCTAddress(CTCommsServer.CommsAddress commsAddress, CTCommsServer.Protocol protocol)
        {
            ComPort = protocol.ComPort;
            StrBaudRate = protocol.BaudRate.ToString();
            StrProtocol = protocol.Value.ToString();
            this.SetAddress(commsAddress.WholeAddressAsString);
        }

        public override string ToString()
        {
            // The interface text is appended after a space only when it still parses as an IP
            // address.
            if (this.InterfaceAddress != null) return this._stAddress + " " + this._interfaceAddressStr;
            else return this._stAddress;
        }

        /// <summary>
        /// Count of numeric parts: 4 or 5 for IP, 2 for RTU, and 0 before any address is set.
        /// </summary>
        public int Length
        {
            get { return this._auiAddress.Length; }
        }

        /// <summary>
        /// Groups 2 to 5 are the octets, group 7 is the port after a colon, and group 9 is the
        /// option after a final dot; an opening parenthesis may wrap the quad and port.
        /// </summary>
        private const string IpAddressPattern = @"^\(?((\d{1,3})\.(\d{1,3})\.(\d{1,3})\.(\d{1,3}))(:(\d+))?\)?(\.(\d+))?$";
        /// <summary>
        /// One to three digits, optionally followed by a dot and one to three more digits for the
        /// option.
        /// </summary>
        private const string RtuAddressPattern = @"^(\d{1,3})(\.(\d{1,3}))?$";

        /// <summary>
        /// Changes the device address to the new address
        /// </summary>
        /// <param name="stAddress">The new address</param>
        public void SetAddress(string stAddress)
        {
            // Invalid text throws before any field changes, so a rejected call leaves the previous
            // address intact.
            if (!this.IsValidAddress(stAddress))
            {
                throw new InvalidAddressFormatException();
            }

            this._stAddress = stAddress;

            Regex toParse = new Regex(IpAddressPattern);
            Match match = toParse.Match(stAddress);

            int nOptionAddress;
            // The IP branch needs either no option or a leading parenthesis. Text such as
            // 1.2.3.4.6 without parentheses matches neither branch and is already rejected by
            // IsValidAddress.
            if (match.Success && match.Groups.Count == 10 && (match.Groups[9].Value == string.Empty || stAddress.StartsWith("(")))
            {
                //IP
                this._auiAddress = new uint[match.Groups[7].Success ? 5 : 4];
                this._auiAddress[0] = uint.Parse(match.Groups[2].Value);
                this._auiAddress[1] = uint.Parse(match.Groups[3].Value);
                this._auiAddress[2] = uint.Parse(match.Groups[4].Value);
                this._auiAddress[3] = uint.Parse(match.Groups[5].Value);
                if (match.Groups[7].Success)
                {
                    this._auiAddress[4] = uint.Parse(match.Groups[7].Value);
                    this.Node = string.Format("{0}.{1}.{2}.{3}:{4}", this._auiAddress[0], this._auiAddress[1], this._auiAddress[2], this._auiAddress[3], this._auiAddress[4]);
                }
                else
                {
                    this.Node = string.Format("{0}.{1}.{2}.{3}", this._auiAddress[0], this._auiAddress[1], this._auiAddress[2], this._auiAddress[3]);
                }

                if (int.TryParse(match.Groups[9].Value, out nOptionAddress))
                {
                    OptionNumber = nOptionAddress;
                }
                else
                {
                    // A value of -1 marks no option, which makes CreateCommsAddress build a plain
                    // IP address.
                    OptionNumber = -1;
                }
                return;
            }


            toParse = new Regex(RtuAddressPattern);
            match = toParse.Match(stAddress);

            if (match.Success)
            {
                //RTU
                this._auiAddress = new uint[2];
                this._auiAddress[0] = uint.Parse(match.Groups[1].Value);
                this.Node = match.Groups[1].Value;
                
                if (int.TryParse(match.Groups[3].Value, out nOptionAddress))
                {
                    OptionNumber = nOptionAddress;
                    this._auiAddress[1] = (uint)OptionNumber;
                }
                else
                {
                    // With no option, the new array's second slot is still 0, so 12 alone gives
                    // OptionNumber 0.
                    OptionNumber = (int)this._auiAddress[1];
                }
            }
        }

        /// <summary>
        /// Runs the same two patterns as SetAddress and parses each captured number, so a numeric
        /// overflow, such as a port too long for uint, returns false. Null text also returns false,
        /// because Regex.Match throws on null and the catch turns any exception into false.
        /// </summary>
        public bool IsValidAddress(string stAddress)
        {
            try
            {
                // Check the address format is valid.
                Regex toParse = new Regex(IpAddressPattern);
                Match match = toParse.Match(stAddress);

                // Mirrors the IP test in SetAddress, so both accept the same texts.
                if (match.Success && match.Groups.Count == 10
                    && (match.Groups[9].Value == string.Empty || stAddress.StartsWith("(")))
                {
                    //IP
                    uint.Parse(match.Groups[2].Value);
                    uint.Parse(match.Groups[3].Value);
                    uint.Parse(match.Groups[4].Value);
                    uint.Parse(match.Groups[5].Value);
                    if (match.Groups[7].Success)
                    {
                        uint.Parse(match.Groups[7].Value);
                    }

                    if (match.Groups[9].Success)
                    {
                        int.Parse(match.Groups[9].Value);
                    }
                    return true;
                }

                toParse = new Regex(RtuAddressPattern);
                match = toParse.Match(stAddress);
                if (match.Success)
                {
                    //RTU
                    uint.Parse(match.Groups[1].Value);
                    if (match.Groups[9].Success)
                    {
                        int.Parse(match.Groups[9].Value);
                    }
                    return true;
                }

            }
            catch (Exception)
            {
                return false;
            }

            // Reached when neither pattern matches, so the text is not a valid address.
            return false;
        }

        /// <summary>
        /// Equal addresses, and any argument that is not a DeviceAddress, give false.
        /// </summary>
        public bool IsAncestorOf(IDeviceAddress address)
        {
            if (this.Equals(address))
                return false;

            DeviceAddress addressCt = address as DeviceAddress;
            if (addressCt != null)
            {
                CTCommsServer.CommsAddress ca = this.CreateCommsAddress();
                CTCommsServer.CommsAddress aa = addressCt.CreateCommsAddress();
                if (ca.IsIPBased && aa.IsIPBased)
                {
                    // The last numeric part is the port if one was given, otherwise the fourth
                    // octet.
                    return Equals(ca.IpAddress, aa.IpAddress) && this._auiAddress[this.Length - 1] == 0;
                }
                // Exactly one option number must be 0: 12 against 12.3 compares primaries 12 and
                // 12 and returns true, while 12.1 against 12.3 returns false.
                if (ca.OptionAddressAsInteger == 0 ^ aa.OptionAddressAsInteger == 0)
                {
                    return ca.PrimaryAddressAsInteger == aa.PrimaryAddressAsInteger;
                }
            }
            return false;
        }

        /// <summary>
        /// Equal addresses give 0; otherwise the result is -1 when the other compares greater under
        /// operator &gt;, else 1. Arguments that are not DeviceAddress go to the base comparison.
        /// </summary>
        public override int CompareTo(object obj)
        {
            DeviceAddress tempObj = obj as DeviceAddress;
            if (tempObj != null)
            {
                if (this.Equals(tempObj)) return 0;
                if (tempObj > this)
                    return -1;
                else
                    return 1;
            }
            else
                return base.CompareTo(obj);
        }

        /// <summary>
        /// Checks two addresses for equality
        /// </summary>
        /// <param name="address">Other object </param>
        /// <returns>true if the objects are equal</returns>
        public bool Equals(IDeviceAddress address)
        {
            // Only address text, baud rate and COM port are compared; protocol text and interface
            // address take no part.
            DeviceAddress ct = address as DeviceAddress;
            if (ct == null)
                return false;
            // BaudRate throws when StrBaudRate is null, as on addresses built from a string alone,
            // so it is read only when both sides have baud rate text.
            return (this._stAddress == ct._stAddress)
                && (this.StrBaudRate == ct.StrBaudRate || (this.StrBaudRate != null && ct.StrBaudRate != null && this.BaudRate == ct.BaudRate))
                && (this.ComPort == ct.ComPort);
        }

        /// <summary>
        /// Both operators return false for null operands or different protocols, so such addresses
        /// are neither less nor greater. UDP compares IP addresses through IPExtensions.Compare,
        /// testing for exactly -1 or 1; any other protocol compares primary numbers.
        /// </summary>
        public static bool operator <(DeviceAddress x, DeviceAddress y)
        {
            if (BasicTypeChecks(x, y))
            {
                var thisAddress = x.CreateCommsAddress();
                var otherAddress = y.CreateCommsAddress();
                if (x.Protocol == CTCommsServer.Protocol.T_PROTOCOL.UDP_PROTOCOL)
                    return IPExtensions.Compare(thisAddress.IpAddress, otherAddress.IpAddress) == -1;

                int thisPrimaryAddress = thisAddress.PrimaryAddressAsInteger;
                int otherPrimaryAddress = otherAddress.PrimaryAddressAsInteger;
                return thisPrimaryAddress < otherPrimaryAddress;
            }
            return false;
        }

        public static bool operator >(DeviceAddress x, DeviceAddress y)
        {
            if (BasicTypeChecks(x, y))
            {
                var thisAddress = x.CreateCommsAddress();
                var otherAddress = y.CreateCommsAddress();
                if (x.Protocol == CTCommsServer.Protocol.T_PROTOCOL.UDP_PROTOCOL)
                    return IPExtensions.Compare(thisAddress.IpAddress, otherAddress.IpAddress) == 1;

                int thisPrimaryAddress = thisAddress.PrimaryAddressAsInteger;
                int otherPrimaryAddress = otherAddress.PrimaryAddressAsInteger;
                return thisPrimaryAddress > otherPrimaryAddress;
            }
            return false;
        }

        /// <summary>
        /// True only when both operands are non-null and report the same Protocol.
        /// </summary>
        private static bool BasicTypeChecks(DeviceAddress x, DeviceAddress y)
        {
            if (ReferenceEquals(x, null) && ReferenceEquals(y, null))
                return false;
            if (ReferenceEquals(x, null))
                return false;
            if (ReferenceEquals(y, null))
                return false;
            if (x.Protocol != y.Protocol)
                return false;
            return true;
        }
    }
}
