// Stand-in for the host platform: the address of a device behind a gateway, as text (components
// separated by "/"): the gateway resolves it from a block driver's address.
using System;
using _3S.ElreVia.Core.Online;

namespace _3S.ElreVia.Host
{
    public class DeviceAddress : IDeviceAddress
    {
        public DeviceAddress(string stAddress)
        {
            SetAddress(stAddress);
        }

        private string[] _components = new string[0];

        public int Length => _components.Length;

        public void SetAddress(string stAddress) => _components = (stAddress ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        public bool IsAncestorOf(IDeviceAddress address) =>
            address != null && address.Length > Length && address.ToString().StartsWith(ToString() + "/", StringComparison.Ordinal);

        public object Clone() => new DeviceAddress(ToString());

        public int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj?.ToString());

        public override string ToString() => string.Join("/", _components);

        public override bool Equals(object obj) => obj is DeviceAddress other && other.ToString() == ToString();

        public override int GetHashCode() => ToString().GetHashCode();
    }
}
