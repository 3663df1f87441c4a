using System;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using FenveZa.CommsServer;
using FenveZa.ElreVia.Comms;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 024: auto addressing of the couplers added to a project (serial devices, given RTU nodes).</summary>
    [Collection("Host")]
    public class AutoAddressTests
    {
        private static ICTDeviceAddress Address(string device) => (ICTDeviceAddress)((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(device).ObjectGuid).Object).CommunicationSettings.Address;

        [Fact]
        public void EachCouplerAddedGetsTheNextRtuNode()
        {
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Assert.True(HostRunner.Program.Run("new-project", Path.Combine(Path.GetTempPath(), "autoaddress_" + Guid.NewGuid().ToString("N"), "P")));
            foreach (string coupler in new[] { "CouplerA", "CouplerB" })
            {
                Assert.True(HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", coupler, "42002", "1060 2004", "1.0.0.0"));
            }
            // The second coupler reads the first one's stored address back as RTU and takes the node after it.
            Assert.Equal(Protocol.T_PROTOCOL.ModbusRtu, Address("CouplerA").Protocol);
            Assert.Equal(new[] { 1, 2 }, new[] { Address("CouplerA").CreateCommsAddress().PrimaryAddressAsInteger, Address("CouplerB").CreateCommsAddress().PrimaryAddressAsInteger });
        }
    }
}
