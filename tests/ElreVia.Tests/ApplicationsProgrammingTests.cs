/*
 * Checks the device and application helpers against the host's shared object manager and device
 * repository. CreateProject builds a device › application › POU tree inside the primary project,
 * which all tests reuse. Because that project is shared, each test adds new objects with fresh
 * names instead of starting from an empty tree. The XML tests parse vendor blocks straight from
 * strings, with no project at all. Tests in the "Host" collection run one at a time, so they never
 * touch that shared state in parallel.
 */
using System;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using _3S.ElreVia.TaskConfig;
using FenveZa.Elrevia.Plugins.ApplicationsProgramming;
using FenveZa.MachineControlStudio.Common.Guids;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 015: the application-programming helpers, as the host joins them.</summary>
    [Collection("Host")]
    public class ApplicationsProgrammingTests
    {
        /// <summary>The primary project (other parts' tests share it, so a new one only where there is none).</summary>
        private static int Project()
        {
            // A project is made only when there is no primary one, so objects left by earlier
            // tests stay in the tree.
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                HostRunner.Program.Run("new-project", "Apps");
            return SystemInstances.Engine.Projects.PrimaryProject.Handle;
        }

        /// <summary>In the primary project: a device (PLC…) › App › Pump (POU).</summary>
        private static (int handle, Guid plc, Guid app, Guid pou) CreateProject()
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            int h = Project();
            // The root device gets a GUID suffix in "N" form (32 hex digits, no hyphens) so its
            // name is new in the shared project. Guid.Empty as parent puts it at the root.
            Guid plc = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(4096, "1060 0001", "1.2.0.0"), "PLC" + Guid.NewGuid().ToString("N"), -1);
            Guid app = om.AddObject(h, plc, Guid.NewGuid(), new ApplicationObject(), "App", -1);
            // The POU comes from its factory through the component manager, not from a
            // constructor.
            Guid pou = om.AddObject(h, app, Guid.NewGuid(), ComponentManager.Singleton.CreateInstance<IObject>(ObjectGuids.Elrevia.POUObject), "Pump", -1);
            return (h, plc, app, pou);
        }

        /// <summary>
        /// Single throws if no description, or more than one, matches both id and version, so a
        /// changed description file fails the test at this point.
        /// </summary>
        private static IDeviceDescription Description(string id, string version) =>
            ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().GetAllDevices().Single(d => d.DeviceIdentification.Id == id && d.DeviceIdentification.Version == version);

        [Fact]
        public void AddingTheTaskConfigurationAndApplicationKeepsOneOfEach()
        {
            var p = CreateProject();
            IObjectManager om = SystemInstances.ObjectMgr;
            // The first call creates the task configuration below the application and names it
            // "TaskConfiguration".
            Guid taskConfig = DeviceHelper.AddTaskConfigObjectToNGAApplication(p.app, p.handle);
            Assert.IsType<TaskConfigObject>(om.GetObjectToRead(p.handle, taskConfig).Object);
            Assert.Equal("TaskConfiguration", om.GetMetaObjectStub(p.handle, taskConfig).Name);
            // Later calls return the existing children instead of adding new ones. Both
            // task-configuration variants return the same guid, and adding an application returns
            // the one already there.
            Assert.Equal(taskConfig, DeviceHelper.AddTaskConfigObjectToNGAApplication(p.app, p.handle));
            Assert.Equal(taskConfig, DeviceHelper.AddTaskConfigObjectToApplication(p.app, p.handle));
            Assert.Equal(p.app, DeviceHelper.AddApplicationObjectToPlcObject(p.plc, p.handle));
            // Two children remain, the POU and the single task configuration, which proves no
            // duplicate was added.
            Assert.Equal(2, om.GetMetaObjectStub(p.handle, p.app).SubObjectGuids.Length);
        }

        [Fact]
        public void LinkAlwaysIsKeptInThePousBuildProperty()
        {
            var p = CreateProject();
            IObjectManager om = SystemInstances.ObjectMgr;
            var app = (_3S.ElreVia.ApplicationObject.IApplicationObject)om.GetObjectToRead(p.handle, p.app).Object;
            // A fresh POU starts with link-always off.
            Assert.False(DeviceHelper.IsLinkAlwaysEnabled(app, "Pump"));
            // Setting the flag by project handle and POU guid stores it in the POU's build
            // property (checked just below), and the application lookup by name reads it back.
            DeviceHelper.SetDUPLinkAlways(p.handle, p.pou, true);
            Assert.True(DeviceHelper.IsLinkAlwaysEnabled(app, "Pump"));
            Assert.True(((IBuildProperty2)om.GetObjectToRead(p.handle, p.pou).GetProperty(ObjectGuids.Elrevia.BuildProperty)).LinkAlways);
            DeviceHelper.SetDUPLinkAlways(p.handle, p.pou, false);
            Assert.False(DeviceHelper.IsLinkAlwaysEnabled(app, "Pump"));
            // Only the applications of drive user programs are changed by name: the host's plain application is not.
            DeviceHelper.SetDUPLinkAlways(app, "Pump", true);
            Assert.False(DeviceHelper.IsLinkAlwaysEnabled(app, "Pump"));
            // An empty name gives false instead of throwing, while an unknown name throws.
            Assert.False(DeviceHelper.IsLinkAlwaysEnabled(app, ""));
            Assert.Throws<InvalidOperationException>(() => DeviceHelper.IsLinkAlwaysEnabled(app, "Missing"));
            // Every change handed the POU back.
            om.SetObject(om.GetObjectToModify(p.handle, p.pou), false, null);
            // Passing the application's guid where a POU is expected throws instead of setting
            // anything.
            Assert.Throws<InvalidOperationException>(() => DeviceHelper.SetDUPLinkAlways(p.handle, p.app, true));
        }

        /// <summary>The installed descriptions (bin/DeviceDescriptions.xml): the drive 1060 0001 in 1.0, 1.2 and "next", a generic drive, an IO slice.</summary>
        [Fact]
        public void DeviceLookupUsesTheNewestDescription()
        {
            // The type name depends on both id and type number: the same id with type 68 gives
            // null.
            Assert.Equal("Drive", DeviceHelper.GetDeviceTypeName("1060 0001", 4096));
            Assert.Null(DeviceHelper.GetDeviceTypeName("1060 0001", 68));
            // One of each device (the repository also holds what other tests installed).
            Assert.Single(DeviceHelper.AllDevicesLatestOnly, d => d.DeviceIdentification.Id == "1060 0001" && d.DeviceIdentification.Type == 4096);

            // The generic drive is both generic and excluded by id.
            Assert.True(DeviceHelper.IsGenericDevice(Description("1060 0040", "1.0.0.0")));
            Assert.True(DeviceHelper.IsIdExcluded(Description("1060 0040", "1.0.0.0")));
            Assert.False(DeviceHelper.IsGenericDevice(Description("1060 0001", "1.2.0.0")));
            Assert.False(DeviceHelper.IsGenericDevice(Description("0200 0007", "2.0.0.0")));
            // Ethernet support is decided per description, not per id: version 1.2 of the drive
            // has it and 1.0 does not.
            Assert.True(DeviceHelper.IsEthernetDevice(Description("1060 0001", "1.2.0.0")));
            Assert.False(DeviceHelper.IsEthernetDevice(Description("1060 0001", "1.0.0.0")));
            Assert.False(DeviceHelper.IsEthernetDevice(Description("0200 0007", "2.0.0.0")));
            Assert.True(DeviceHelper.IsCTVendor(Description("1060 0001", "1.2.0.0")));
            Assert.False(DeviceHelper.IsCTVendor(Description("0200 0007", "2.0.0.0")));
        }

        [Fact]
        public void DeviceIdentificationIsReadFromTheVendorBlock()
        {
            // Only the first "Speed" entry counts, giving (1, 20). The lowercase "parameter" entry
            // with a non-numeric menu is still known by name, but it has no menu and parameter
            // pair.
            Assert.True(CTDeviceIdentification.TryCreateFromXmlText(
                "<Ident><Product>7</Product><Derivative>-1</Derivative><Type>ProgrammableOption</Type><TargetByteOrder>1</TargetByteOrder>"
                + "<OnlineParameters><Parameter Name=\"Speed\" Menu=\"1\" Parameter=\"20\"/><Parameter Name=\"Speed\" Menu=\"2\" Parameter=\"1\"/><parameter Name=\"Mode\" Menu=\"x\" Parameter=\"3\"/></OnlineParameters></Ident>",
                out CTDeviceIdentification ident));
            Assert.Equal(7, ident.ProductId);
            Assert.Equal(-1, ident.DerivativeId);
            Assert.Equal(DeviceType.ProgrammableOption, ident.DeviceType);
            // A byte-order value of 1 reads as big-endian, and a missing MinFirmware gives null.
            Assert.Equal(TargetByteOrder.BigEndian, ident.ByteOrder);
            Assert.Null(ident.MinFirmwareVersion);
            Assert.Equal(Tuple.Create(1, 20), ident.OnlineServiceParameters.GetMenuAndParameter("Speed"));
            Assert.True(ident.OnlineServiceParameters.ContainsParameter("Mode"));
            Assert.Null(ident.OnlineServiceParameters.GetMenuAndParameter("Mode"));

            // A byte-order value of 9 falls back to little-endian. With no OnlineParameters
            // element, the parameter set stays null.
            Assert.True(CTDeviceIdentification.TryCreateFromXmlText("<Ident><TargetByteOrder>9</TargetByteOrder></Ident>", out ident));
            Assert.Equal(TargetByteOrder.Little, ident.ByteOrder);
            Assert.Null(ident.OnlineServiceParameters);
            // Parsing fails on a non-numeric product, on this MinFirmware text, and on text that
            // holds no element.
            Assert.False(CTDeviceIdentification.TryCreateFromXmlText("<Ident><Product>seven</Product></Ident>", out ident));
            Assert.False(CTDeviceIdentification.TryCreateFromXmlText("<Ident><MinFirmware>3</MinFirmware></Ident>", out ident));
            Assert.False(CTDeviceIdentification.TryCreateFromXmlText(" ", out ident));
        }

        [Fact]
        public void ACommentAmongTheOnlineParametersIsSkipped()
        {
            // The XML comment node before the parameter is passed over, so the parameter after it
            // is still read.
            Assert.True(CTDeviceIdentification.TryCreateFromXmlText(
                "<Ident><OnlineParameters><!-- drive speed --><Parameter Name=\"Speed\" Menu=\"1\" Parameter=\"20\"/></OnlineParameters></Ident>",
                out CTDeviceIdentification ident));
            Assert.Equal(Tuple.Create(1, 20), ident.OnlineServiceParameters.GetMenuAndParameter("Speed"));
        }

        [Fact]
        public void ExtendedFeaturesScaleTheCacheAndDefaultWhatIsMissing()
        {
            var doc = new System.Xml.XmlDocument();
            // The cache size is scaled by 1000, so 64 becomes 64000, and a missing cache usage
            // defaults to 100. A support flag of 2 reads as false, so only 1 turns a feature on.
            doc.LoadXml("<Features><Cache><PerformanceCacheSize>64</PerformanceCacheSize></Cache><SupportsTrace>1</SupportsTrace><SupportsVisualization>2</SupportsVisualization><SupportsDevFeatures>1</SupportsDevFeatures></Features>");
            var features = new CTDeviceExtendedFeatures(doc.DocumentElement);
            Assert.Equal(64000, features.PerformanceCacheSize);
            Assert.Equal(100, features.DefaultCacheUsage);
            Assert.True(features.SupportsTrace);
            Assert.False(features.SupportsVisualization);
            Assert.True(features.SupportsDevelopmentFeatures);
            // A non-numeric size, here not inside a Cache element, falls back to 50000. A features
            // object built without XML has no extended features.
            doc.LoadXml("<Features><PerformanceCacheSize>big</PerformanceCacheSize></Features>");
            Assert.Equal(50000, new CTDeviceExtendedFeatures(doc.DocumentElement).PerformanceCacheSize);
            Assert.False(new CTDeviceExtendedFeatures().HasExtendedFeatures);
        }

        [Fact]
        public void ElevatorsAndCommsOptionsAreToldByTheirIds()
        {
            IObjectManager om = SystemInstances.ObjectMgr;
            int h = Project();
            // An elevator device at the root with a module below it, so the parent check has a
            // parent to find.
            Guid lift = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(43000, "1060 0051", "1.0"), "Lift" + Guid.NewGuid().ToString("N"), -1);
            Guid module = om.AddObject(h, lift, Guid.NewGuid(), new DeviceObject(4096, "1060 0310", "1.0"), "Module", -1);
            var moduleDevice = (IDeviceObject)om.GetObjectToRead(h, module).Object;
            // The module is not an elevator itself, but its parent is. Its id also marks it as a
            // module with Ethernet.
            Assert.False(DeviceHelper.IsDeviceElevator(moduleDevice));
            Assert.True(DeviceHelper.IsDeviceOrParentElevator(moduleDevice));
            Assert.True(DeviceHelper.IsModuleWithEthernet(moduleDevice));
            // The elevator id with type 4096 is not an elevator, so the type takes part in the
            // test too.
            Assert.False(DeviceHelper.IsDeviceElevator(new DeviceObject(4096, "1060 0051", "1.0").DeviceIdentification));

            // Comms options are numbered by their id read as hex, without a module lookup.
            Assert.Equal(0x433u, DeviceHelper.GetDdfIdForOption(433, null));
            Assert.Equal("SI-Ethernet", DeviceHelper.LookupModuleName(433));
            // An id with no known module gives "Unknown".
            Assert.Equal("Unknown", DeviceHelper.LookupModuleName(1));
        }
    }
}
