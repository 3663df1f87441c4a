/*
 * Sercos III device support is driven here as a user of the host would drive it. Each test calls
 * HostRunner.Program.Run with a verb, and the first verb is always new-project, so no test depends
 * on the project another test left behind. The tests then read or change device objects through
 * SystemInstances.ObjectMgr and check four things: IDN write and read round trips, the results of
 * a device update, what an SDDML import produces, and two vendor customization switches. The
 * Collection attribute puts this class in the same xunit collection as the other host tests, so
 * none of them run in parallel with each other.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditorSercos3;
using Xunit;

namespace ElreVia.Tests
{
    [Collection("Host")]
    public class DeviceEditorSercos3Tests
    {
        /// <summary>
        /// Device is the factory GUID given to add-object. UpdateDevice is the command that
        /// run-command executes to move an existing object to another device version.
        /// </summary>
        private const string Device = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", UpdateDevice = "361C88A2-559E-4893-9FC5-C2FC635DCBC4";
        /// <summary>
        /// This GUID goes to import-device-description in place of "-" to choose the converter that
        /// reads the .sddml.xml files. It is also used to create that converter directly.
        /// </summary>
        private const string Converter = "4847EC7B-9354-4187-A77C-C5E839BC8F38";

        /// <summary>
        /// Test input files are looked up in a Sercos3Data folder beside the test assembly,
        /// whatever the working directory is.
        /// </summary>
        private static string Data(string file) => Path.Combine(Path.GetDirectoryName(typeof(DeviceEditorSercos3Tests).Assembly.Location), "Sercos3Data", file);

        /// <summary>
        /// The first element is the verb and the rest are its arguments. A false result from the
        /// runner fails the test at once.
        /// </summary>
        private static void Run(params string[] verb) => Assert.True(HostRunner.Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>
        /// The object is fetched again from the object manager on every call, so reads made after
        /// an update see the stored result. Single() fails unless the device has exactly one
        /// connector.
        /// </summary>
        private static IParameterSet Slave() => ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Slave").ObjectGuid).Object)
            .Connectors.Cast<IConnector>().Single().HostParameterSet;

        [Fact]
        public void IdnWrittenToASlaveIsReadBackInPacketsAndAnUnwrittenOneIsAnError()
        {
            Run("new-project", "Sercos");
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0001");
            Guid master = HostRunner.Program.Find("PLC/Master").ObjectGuid;
            var services = ComponentManager.Singleton.GetSystemInstance<ISercosServices>();
            // The value is 600 bytes long. The cast to byte wraps, so it holds 0..255, 0..255 and
            // then 0..87, and the read must return all of it unchanged.
            byte[] value = Enumerable.Range(0, 600).Select(i => (byte)i).ToArray();

            // An abort code of 0 goes with the true result.
            Assert.True(services.IdnWrite(null, master, 3, true, 36, 7, 1000, value, out uint uiAbort));
            Assert.Equal(0u, uiAbort);
            Assert.True(services.IdnRead(null, master, 3, true, 36, 7, 1000, out byte[] read, out uint uiError));
            Assert.Equal(value, read);
            // This read differs from the write only in passing 4 where the write passed 3. It must
            // fail with error code 0x1001.
            Assert.False(services.IdnRead(null, master, 4, true, 36, 7, 1000, out read, out uiError));
            Assert.Equal(0x1001u, uiError);
        }

        [Fact]
        public void DeviceUpdateKeepsTheSlavesAddressesAndRecountsItsStartupParameters()
        {
            Run("new-project", "Sercos");
            Run("import-device-description", "-", Data("slave1.devdesc.xml"));
            Run("import-device-description", "-", Data("slave2.devdesc.xml"));
            Run("add-object", Device, "-", "Slave", "5000", "0815 0001", "1.0.0.0");
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("Slave").ObjectGuid);
            IParameterSet parameters = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single().HostParameterSet;
            parameters.GetParameter(0x10107).Value = "12";
            parameters.GetParameter(0x10109).Value = "3";
            parameters.GetParameter(0x10110).Value = "250";
            // Committing the modified object is what makes the three values visible to the update
            // command; without it the update would start from the defaults.
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            Run("run-command", UpdateDevice, HostRunner.Program.Project.ToString(), "5000", "0815 0001", "2.0.0.0", meta.ObjectGuid.ToString());

            // The first two values survive unchanged. The third is expected to be 200, not the 250
            // written. Parameter 0x10000000 is expected to read "2".
            Assert.Equal(new[] { "12", "3", "200", "2" }, new long[] { 0x10107, 0x10109, 0x10110, 0x10000000 }.Select(id => Slave().GetParameter(id).Value));
        }

        [Fact]
        public void DeviceUpdateRestoresEveryMappingOfAModulesChannelWhoseIdentifiersChanged()
        {
            Run("new-project", "Sercos");
            Run("import-device-description", "-", Data("module1.devdesc.xml"));
            Run("import-device-description", "-", Data("module2.devdesc.xml"));
            Run("add-object", Device, "-", "Module", "5001", "0815 0072", "1.0.0.0");
            var meta = SystemInstances.ObjectMgr.GetObjectToModify(HostRunner.Program.Project, HostRunner.Program.Find("Module").ObjectGuid);
            IParameter channel = ((IDeviceObject)meta.Object).Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(0x2000001);
            // Two mappings are put on the first sub-element of the channel parameter, and the
            // update must carry both across in this order.
            channel.SubElements[0].IoMapping.VariableMappings.AddMapping("App.GVL.Start", false);
            channel.SubElements[0].IoMapping.VariableMappings.AddMapping("App.GVL.Run", false);
            SystemInstances.ObjectMgr.SetObject(meta, true, null);

            Run("run-command", UpdateDevice, HostRunner.Program.Project.ToString(), "5001", "0815 0072", "2.0.0.0", meta.ObjectGuid.ToString());

            IDataElement bit = ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, meta.ObjectGuid).Object)
                .Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(0x2000001).SubElements[0];
            // After the update the bit carries the identifier "In0", and both of its variable
            // mappings come back in their original order.
            Assert.Equal("In0", bit.Identifier);
            Assert.Equal(new[] { "App.GVL.Start", "App.GVL.Run" }, bit.IoMapping.VariableMappings.Cast<IVariableMapping>().Select(m => m.Variable));
        }

        [Fact]
        public void SddmlImportInstallsTheSlaveWithItsModulesAndReportsADeviceThatIsNoSlave()
        {
            Run("new-project", "Sercos");
            Run("import-device-description", Converter, Data("drive.sddml.xml"));
            Run("import-device-description", Converter, Data("io.sddml.xml"));
            var repository = _3S.ElreVia.Host.DeviceRepository.Instance;
            var drive = repository.GetDescription(repository.CreateDeviceIdentification(71, "2a AX100", "Revision=16#3"));
            // The default is stored with its single quotes, as a literal string value, not as bare
            // text.
            Assert.Equal("'AX 100'", (string)drive.Element("Connector").Elements("Parameter").Single(p => (long)p.Attribute("Id") == 0x10105).Element("Default"));
            Assert.Equal(new[] { "Drive" }, drive.Parent.Elements("Module").Select(m => (string)m.Element("DeviceInfo").Attribute("Name")));
            var io = repository.GetDescription(repository.CreateDeviceIdentification(71, "2a IO200", "Revision=16#1"));
            Assert.Equal(new[] { "DI8", "DO4" }, io.Parent.Elements("Module").Select(m => (string)m.Element("DeviceInfo").Attribute("Name")));
            Run("add-object", Device, "-", "PLC", "4096", "1000 0010");
            Run("add-object", Device, "PLC", "Master", "70", "0000 0001");
            // The IO device is added under the master. The module call that follows adds one more
            // argument, "2a_IO200_17_0", which selects the DI8 module out of the device's module
            // list.
            Run("add-object", Device, "PLC/Master", "IO", "71", "2a IO200", "Revision=16#1");
            Run("add-object", Device, "PLC/Master/IO", "DI8", "71", "2a IO200", "Revision=16#1", "2a_IO200_17_0");
            Assert.Equal("'IO S3'", ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("PLC/Master/IO").ObjectGuid).Object)
                .Connectors.Cast<IConnector>().First().HostParameterSet.GetParameter(0x10105).Value);
            Assert.NotNull(HostRunner.Program.Find("PLC/Master/IO/DI8"));

            var converter = ComponentManager.Singleton.CreateInstance<IDeviceDescriptionConverter>(new Guid(Converter));
            // Replacing the Slave element with a Master element turns the drive file into a device
            // that is not a slave. Import still returns true, but it installs no description and
            // records a message instead.
            string master = File.ReadAllText(Data("drive.sddml.xml")).Replace("<Slave />", "<Master />");
            Assert.True(converter.Import(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(master)), "master.xml"));
            Assert.Equal(0, converter.DeviceDescriptionCount);
            Assert.Contains("not a Sercos III slave", string.Join("\n", ((IDeviceDescriptionConverterMessages)converter).Messages));
        }

        [Fact]
        public void SercosVendorSwitchesAreNotAnsweredOutsideTheVendorsProgram()
        {
            // Neither the provider created by this GUID nor the engine's OEM customization may
            // report these Sercos switches.
            var provider = ComponentManager.Singleton.CreateInstance<IOEMCustomizationProvider>(new Guid("{B8D8B68A-5B96-40e9-9D6E-488E05EC89D7}"));
            Assert.False(provider.HasValue("SERCOSIII", "SuppressAutomaticAddress"));
            Assert.False(((IEngine3)SystemInstances.Engine).OEMCustomization.HasValue("SERCOSIII", "SercosAddressCallback"));
        }
    }
}
