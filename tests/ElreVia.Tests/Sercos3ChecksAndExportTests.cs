/*
 * Builds a Sercos master with slaves through the runner's verbs and checks what acts on it:
 * address checks, the status control, the GetParameterData function, the catalogue filter and the
 * XML export. Each test starts its own project. Helpers read a connector parameter back from the
 * object manager, and the export component is created by its Guid and called with small XML
 * requests.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.DeviceObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>063's live address checks and its SCI XML export, on a master (Sercos3Data/master.devdesc.xml) with
    /// slaves imported from io.sddml.xml.</summary>
    [Collection("Host")]
    public class Sercos3ChecksAndExportTests
    {
        /// <summary>
        /// Device is the type Guid given to every add-object call here. ExportXml is both the
        /// command that run-command runs and the component whose functions are called.
        /// </summary>
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", ExportXml = "29C6DA36-26AD-4802-A4DA-A5EF6BC059A2";

        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(Sercos3ChecksAndExportTests).Assembly.Location), "Sercos3Data", file);

        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>
        /// Reads the value of host parameter 0x10107 on the device's first connector, as text.
        /// </summary>
        private static string SercosAddress(string path) => ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid).Object)
            .Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(0x10107).Value;

        /// <summary>A master with the slaves IO1 and IO2 (IO1 with a DI8 module).</summary>
        private static void MasterWithTwoSlaves()
        {
            Run("new-project", "Sercos");
            Run("import-device-description", "-", Data("master.devdesc.xml"));
            // Unlike the master's, the slave description is imported with a Guid instead of "-".
            Run("import-device-description", "4847EC7B-9354-4187-A77C-C5E839BC8F38", Data("io.sddml.xml"));
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0070", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "IO1", "71", "2a IO200", "Revision=16#1");
            // The extra trailing argument adds DI8 as a module of IO1, taken from the same
            // description.
            Run("add-object", Device, "PLC/Master/IO1", "DI8", "71", "2a IO200", "Revision=16#1", "2a_IO200_17_0");
            Run("add-object", Device, "PLC/Master", "IO2", "71", "2a IO200", "Revision=16#1");
        }

        [Fact]
        public void EachAddedSlaveGetsTheLowestFreeSercosAddress()
        {
            MasterWithTwoSlaves();
            // Added one after another, IO1 gets 1 and IO2 gets 2: each takes the lowest address
            // not yet used under the master.
            Assert.Equal(new[] { "1", "2" }, new[] { "PLC/Master/IO1", "PLC/Master/IO2" }.Select(SercosAddress));
        }

        [Fact]
        public void APastedSlaveKeepsItsAddressAndIsReportedAsADuplicate()
        {
            MasterWithTwoSlaves();
            Run("paste", "PLC/Master/IO1", "PLC/Master", "IO1Copy");
            Assert.Equal("1", SercosAddress("PLC/Master/IO1Copy"));
            // The copy keeps address 1, so the check lists both holders of that address in one
            // message.
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(null), m => m.Text == "The Sercos address 1 is used more than once : IO1, IO1Copy");
        }

        [Fact]
        public void TheStatusControlShowsTheSlavesStatusCodeAndAFailedRead()
        {
            MasterWithTwoSlaves();
            var services = _3S.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<PELTELOR.ElreVia.DeviceEditorSercos3.ISercosServices>();
            // This writes four bytes for slave address 1 only. Read as a little-endian 32-bit
            // value, 23 01 C1 00 gives 16#00C10123. IO2 gets no write, so its read yields the
            // error text instead.
            Assert.True(services.IdnWrite(null, HostRunner.Program.Find("PLC/Master").ObjectGuid, 1, true, 0x186, 7, 1000, new byte[] { 0x23, 0x01, 0xC1, 0x00 }, out uint _));
            var factory = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.DeviceEditor.IStatusPageAdditionalControlFactory>(new System.Guid("{E59979B3-0849-4B0B-9472-83664B8851AA}"));
            string[] texts = new[] { "PLC/Master/IO1", "PLC/Master/IO2" }.Select(path =>
            {
                var frame = new _3S.ElreVia.Host.ConnectorEditorFrame(HostRunner.Program.Project, HostRunner.Program.Find(path).ObjectGuid);
                // GetMatch must accept each slave's device and its first connector before the
                // factory's control is used on it.
                Assert.True(factory.GetMatch(frame.GetAssociatedDeviceObject(false), frame.GetConnector(0, false)));
                var additional = factory.GetAddtionalControl(null, null);
                additional.ConnectorEditorFrame = frame;
                using (var control = additional.GetControl())
                {
                    ((System.Windows.Forms.Button)control.Controls.Find("_btnRead", false).Single()).PerformClick();
                    return control.Controls.Find("_tbStatuscode", false).Single().Text;
                }
            }).ToArray();
            Assert.Equal(new[] { "16#00C10123", "The status could not be read (error 16#1001)." }, texts);
        }

        [Fact]
        public void GetParameterDataLooksForAModulesParameterBelowItsMasterNotItsSlave()
        {
            MasterWithTwoSlaves();
            var export = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IGenericInterfaceExtensionProvider>(new System.Guid("{" + ExportXml + "}"));
            var data = new System.Xml.XmlDocument();
            // The request names the module by object Guid and asks for a parameter id that the
            // module lacks.
            data.LoadXml($"<data><objectGuid>{HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid}</objectGuid><parameterId>99</parameterId></data>");
            Assert.True(export.IsFunctionAvailable("GetParameterData"));
            // The module is found among the master's slaves' modules (a slave's own connector to its master is no master); it has no parameter 99.
            Assert.Equal("ParameterID not found", Assert.Throws<System.ArgumentException>(() => export.CallFunction("GetParameterData", data)).Message);
        }

        [Fact]
        public void GetParameterDataGivesAnAlwaysMappedChannelsConnectionAndTheBitSizeOfItsBitFieldType()
        {
            MasterWithTwoSlaves();
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid);
            foreach (IConnector11 connector in ((IDeviceObject)meta.Object).Connectors)
                connector.AlwaysMapping = true;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            var export = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IGenericInterfaceExtensionProvider>(new System.Guid("{" + ExportXml + "}"));
            var data = new System.Xml.XmlDocument();
            data.LoadXml($"<data><objectGuid>{meta.ObjectGuid}</objectGuid><parameterId>33554433</parameterId></data>");
            // The DI8's input channel: a byte bit field (8 bits) after the slave's 16-bit status word, in the slave's AT (connection 1).
            Assert.Equal("<connectionMapping><connectionNumber>1</connectionNumber><bitSize>8</bitSize><bitOffset>16</bitOffset></connectionMapping>",
                export.CallFunction("GetParameterData", data).OuterXml);
        }

        [Fact]
        public void GetParameterDataGivesAByteOfAnAlwaysMappedTwoByteChannelBySubIndex()
        {
            // io.sddml.xml with 16 digital inputs on the DI8 module: its channel is a struct of two bytes.
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            // Raising the input quantity from 8 to 16 in a temporary copy of the slave description
            // makes the channel two bytes. The copy is deleted once it has been imported.
            File.WriteAllText(file, File.ReadAllText(Data("io.sddml.xml")).Replace("<Quantity>8</Quantity>", "<Quantity>16</Quantity>"));
            Run("new-project", "Sercos");
            Run("import-device-description", "-", Data("master.devdesc.xml"));
            Run("import-device-description", "4847EC7B-9354-4187-A77C-C5E839BC8F38", file);
            File.Delete(file);
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0070", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "IO1", "71", "2a IO200", "Revision=16#1");
            Run("add-object", Device, "PLC/Master/IO1", "DI8", "71", "2a IO200", "Revision=16#1", "2a_IO200_17_0");
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO1/DI8").ObjectGuid);
            foreach (IConnector11 connector in ((IDeviceObject)meta.Object).Connectors)
                connector.AlwaysMapping = true;
            SystemInstances.ObjectMgr.SetObject(meta, true, null);
            var export = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<_3S.ElreVia.Core.Objects.IGenericInterfaceExtensionProvider>(new System.Guid("{" + ExportXml + "}"));
            var data = new System.Xml.XmlDocument();
            // subIndex 1 picks the second of the two bytes, so the mapping is 8 bits wide in
            // connection 1.
            data.LoadXml($"<data><objectGuid>{meta.ObjectGuid}</objectGuid><parameterId>33554433</parameterId><subIndex>1</subIndex></data>");
            // The channel's second byte, in the slave's AT (connection 1).
            var mapping = export.CallFunction("GetParameterData", data).DocumentElement;
            Assert.Equal(new[] { "1", "8" }, new[] { "connectionNumber", "bitSize" }.Select(e => mapping[e].InnerText));
        }

        [Fact]
        public void TheCatalogueOffersTheSelectedModularSlaveOnlyModulesThatFitItsBusConnector()
        {
            Run("new-project", "Sercos");
            // The master, the modular head and three module descriptions are all imported, so the
            // filter has both fitting and unfitting modules to judge.
            foreach (string file in new[] { "master", "modular-head", "modular-moduleA", "modular-moduleB", "modular-moduleC" })
                Run("import-device-description", "-", Data(file + ".devdesc.xml"));
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0070", "1.0.0.0");
            Run("add-object", Device, "PLC/Master", "Head", "71", "0900 0001", "1.0.0.0");
            // The filter judges modules against the current selection, so the head is selected
            // first.
            Run("select", "PLC/Master/Head");
            var filter = _3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFilter>(new System.Guid("{23DC158C-CE17-4209-8F54-97D702C2FBC4}"));
            var repository = _3S.ElreVia.Host.DeviceRepository.Instance;
            // Of the three modules, only 0900 0010 passes the filter for the selected head.
            Assert.Equal(new[] { true, false, false }, new[] { "0900 0010", "0900 0011", "0900 0012" }.Select(id => filter.Match(repository.GetDevice(repository.CreateDeviceIdentification(72, id, "1.0.0.0")))));
        }

        [Fact]
        public void ExportXmlWritesTheSelectedMastersSlavesAndTheirProcessData()
        {
            MasterWithTwoSlaves();
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xml");
            try
            {
                Run("select", "PLC/Master");
                // run-command runs the export for the selected master into the file, with false as
                // its further argument.
                Run("run-command", ExportXml, file, "false");
                XElement master = XDocument.Load(file).Root.Element("master");
                // The export carries the master's IP address, the slaves' Sercos addresses 1 and
                // 2, and one status input per slave.
                Assert.Equal("192.168.10.1", (string)master.Element("config").Element("ipConfig").Element("ipAddress"));
                Assert.Equal(new[] { "1", "2" }, master.Elements("slave").Select(s => (string)s.Element("SERCOSaddress")));
                Assert.Equal(new[] { "Status_1", "Status_2" }, master.Element("processMapping").Element("inputs").Elements("variable").Select(v => (string)v.Element("name")));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
