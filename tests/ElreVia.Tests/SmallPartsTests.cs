using System;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The small parts: 030 (cyclic link hidden object), 032 (gateway on project open), 014 (call-graph analysis).</summary>
    [Collection("Host")]
    public class SmallPartsTests
    {
        private static readonly Guid CyclicLinkData = new Guid("{44A9CBD8-D530-4C4D-8A26-182A70213791}");

        [Fact]
        public void CyclicLinkObjectStoresItsDictionaryAndTakesNoOtherParentThanAProject()
        {
            var stored = XElement.Parse($@"<Object Type='{CyclicLinkData:B}'><Field Key='DataDictionary'>
  <Item><Key>Axis1</Key><Value>Drive A</Value></Item><Item><Key>Axis2</Key><Value>Drive B</Value></Item></Field></Object>");
            var obj = (IObject)ObjectArchive.Read(stored);
            Assert.IsAssignableFrom<IHiddenObject>(obj);
            var items = ObjectArchive.Write("Object", obj).Descendants("Item").Select(i => (string)i.Element("Key") + "=" + (string)i.Element("Value"));
            Assert.Equal(new[] { "Axis1=Drive A", "Axis2=Drive B" }, items);
            Assert.False(obj.AcceptsParentObject(null));
            Assert.False(obj.AcceptsParentObject((IObject)ComponentManager.Singleton.CreateInstance(CyclicLinkData)));
            Assert.False(obj.AcceptsChildObject(obj.GetType()));
        }

        [Fact]
        public void GatewayMonitorAddsTheStandardGatewayOnceWhenProjectsOpen()
        {
            Guid driver = new Guid("{1A8061B1-CBEF-4374-910E-34758A8B914C}");
            var online = (IOnlineManager13)SystemInstances.OnlineMgr;
            foreach (IGateway gateway in online.GetGateways().Where(g => g.DriverGuid == driver))
                online.RemoveGateway(gateway.GatewayGuid);
            ((Engine)SystemInstances.Engine).ReportUIReady(); // the main user interface is up
            Assert.True(HostRunner.Program.Run("new-project", "GatewayFirst"));
            Assert.True(HostRunner.Program.Run("new-project", "GatewaySecond"));
            IGateway added = Assert.Single(online.GetGateways(), g => g.DriverGuid == driver);
            Assert.Equal("Elrevia Gateway", added.Name);
        }
    }
}
