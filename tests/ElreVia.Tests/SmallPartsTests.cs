/*
 * Tests three separate pieces of the host. The cyclic link object is read from archive XML,
 * written back, and asked which parents and children it accepts. It is then created through the
 * host runner to see it refused below a device and accepted at project level. The gateway monitor
 * is created through the component manager and initialised by reflection before two projects are
 * opened, and exactly one standard gateway must result. The call analyser gets short statements
 * and must tell whole-name calls from partial matches and property writes from reads.
 */
using System;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.LanguageModel;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Host;
using FenveZa.Elrevia.ApplicationAnalysis;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The small parts: 030 (cyclic link hidden object), 032 (gateway on project open), 014 (call-graph analysis).</summary>
    [Collection("Host")]
    public class SmallPartsTests
    {
        /// <summary>
        /// This type id is both the archive's Type attribute and the component id used to create a
        /// second instance.
        /// </summary>
        private static readonly Guid CyclicLinkData = new Guid("{44A9CBD8-D530-4C4D-8A26-182A70213791}");

        [Fact]
        public void CyclicLinkObjectStoresItsDictionaryAndTakesNoOtherParentThanAProject()
        {
            // The B format writes the guid in braces, as the Type attribute expects; the
            // dictionary field holds two key/value items.
            var stored = XElement.Parse($@"<Object Type='{CyclicLinkData:B}'><Field Key='DataDictionary'>
  <Item><Key>Axis1</Key><Value>Drive A</Value></Item><Item><Key>Axis2</Key><Value>Drive B</Value></Item></Field></Object>");
            var obj = (IObject)ObjectArchive.Read(stored);
            Assert.IsAssignableFrom<IHiddenObject>(obj);
            // Each written Key is paired with its Value, so the dictionary must survive the round
            // trip with both entries and in the same order.
            var items = ObjectArchive.Write("Object", obj).Descendants("Item").Select(i => (string)i.Element("Key") + "=" + (string)i.Element("Value"));
            Assert.Equal(new[] { "Axis1=Drive A", "Axis2=Drive B" }, items);
            // It refuses a null parent, another object of its own type as parent, and children of
            // its own type; placing it under the project itself is checked through the host in the
            // next test.
            Assert.False(obj.AcceptsParentObject(null));
            Assert.False(obj.AcceptsParentObject((IObject)ComponentManager.Singleton.CreateInstance(CyclicLinkData)));
            Assert.False(obj.AcceptsChildObject(obj.GetType()));
        }

        [Fact]
        public void TheHostAddsTheCyclicLinkObjectToTheProjectButNotBelowADevice()
        {
            Assert.True(HostRunner.Program.Run("new-project", "Links"));
            Assert.True(HostRunner.Program.Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0001"));
            // A refused parent throws rather than returning false, and the message names both the
            // new object and the device.
            var refused = Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("create", CyclicLinkData.ToString(), "PLC", "Links"));
            Assert.Equal("Links cannot be added below PLC.", refused.Message);
            // A parent of - puts the object at the top of the project, which shows as an empty
            // parent id.
            Assert.True(HostRunner.Program.Run("create", CyclicLinkData.ToString(), "-", "Links"));
            Assert.Equal(Guid.Empty, HostRunner.Program.Find("Links").ParentObjectGuid);
        }

        [Fact]
        public void GatewayMonitorAddsTheStandardGatewayOnceWhenProjectsOpen()
        {
            Guid driver = new Guid("{1A8061B1-CBEF-4374-910E-34758A8B914C}");
            var online = (IOnlineManager13)SystemInstances.OnlineMgr;
            // Gateways of this driver left by earlier tests are removed first, so the
            // single-gateway check counts only what the monitor adds.
            foreach (IGateway gateway in online.GetGateways().Where(g => g.DriverGuid == driver))
                online.RemoveGateway(gateway.GatewayGuid);
            // A monitor as the host starts it; the host initialises it once its main window is up.
            object monitor = ComponentManager.Singleton.CreateInstance(new Guid("{242C5A1A-F116-4749-9B71-55027B648B94}"));
            // OnInitialize is non-public, so it is reached by reflection on the instance with no
            // arguments.
            monitor.GetType().GetMethod("OnInitialize", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(monitor, null);
            Assert.True(HostRunner.Program.Run("new-project", "GatewayFirst"));
            Assert.True(HostRunner.Program.Run("new-project", "GatewaySecond"));
            // Two projects are opened but Single requires one gateway of the driver, so the second
            // open must not add a duplicate.
            IGateway added = Assert.Single(online.GetGateways(), g => g.DriverGuid == driver);
            Assert.Equal("Elrevia Gateway", added.Name);
        }

        [Fact]
        public void AnalyzerFindsCallsOnlyOfTheWholeNameAndTellsPropertySettersFromGetters()
        {
            // Scale counts as a whole called name, while Scaled and MyScale, which only contain
            // it, do not.
            Assert.True(AnalyzerHelper.HasCallReferences("x := Scale(a);", "Scale", PropertyType.None, Operator.Function, false, out _));
            Assert.False(AnalyzerHelper.HasCallReferences("x := Scaled(a) + MyScale(b);", "Scale", PropertyType.None, Operator.Function, false, out _));
            // With a list of member names, a call of fbAxis.Move counts and sets the out flag that
            // a member was called.
            Assert.True(AnalyzerHelper.HasCallReferences("fbAxis.Move(1) ;", "fbAxis", PropertyType.None, Operator.FB, false, out bool sub, new[] { "Move" }));
            Assert.True(sub);
            // A setter query matches the name written on the left of :=, while a getter query
            // matches only where the name is read.
            Assert.True(AnalyzerHelper.HasCallReferences("Speed := 5;", "Speed", PropertyType.Setter, Operator.FB, false, out _));
            Assert.False(AnalyzerHelper.HasCallReferences("Speed := 5;", "Speed", PropertyType.Getter, Operator.FB, false, out _));
            Assert.True(AnalyzerHelper.HasCallReferences("y := Speed;", "Speed", PropertyType.Getter, Operator.FB, false, out _));
        }
    }
}
