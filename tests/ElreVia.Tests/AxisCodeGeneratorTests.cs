/*
 * Imports three device descriptions (a drive with an explicit parent axis-pool connector, and
 * drive-axis and virtual-axis children), builds a project with two drive axes and one virtual
 * axis, and runs generate-code on the application. It then checks three results: the generated
 * PLCopen_Init body, the Offset parameters written back into each drive axis, and the messages
 * raised during generation. All steps go through host runner verbs, so each Assert.True fails the
 * test as soon as a verb reports failure. Dispose takes the drive description back out of the
 * repository after the test.
 */
using System;
using System.IO;
using System.Linq;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.POUObject;
using _3S.ElreVia.STObject;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 034's axis code generator, which 018's manager picks for an axis pool (an explicit connector).</summary>
    [Collection("Host")]
    public class AxisCodeGeneratorTests : IDisposable
    {
        private const string DeviceFactory = "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6";

        /// <summary>
        /// The first element is the verb name and the rest are its arguments; the result tells
        /// whether the verb succeeded.
        /// </summary>
        private static bool Run(params string[] a) => HostRunner.Program.Run(a[0], a.Skip(1).ToArray());

        private static void Install(string description)
        {
            // A fresh GUID in the name keeps each call's temp file distinct.
            string file = Path.Combine(Path.GetTempPath(), "axis" + Guid.NewGuid().ToString("N") + ".devdesc.xml");
            // The caller passes only the inner XML of the Device element; this line wraps it in
            // DeviceDescription and Device.
            File.WriteAllText(file, "<DeviceDescription><Device>" + description + "</Device></DeviceDescription>");
            // "-" comes before the file path. If the import fails, the assert throws before the
            // file is deleted, so the temp file stays behind.
            Assert.True(Run("import-device-description", "-", file));
            File.Delete(file);
        }

        /// <summary>The drive installed here (a newer version of the program's drive) leaves the repository again: other tests look up the newest.</summary>
        public void Dispose()
        {
            var repository = _3S.ElreVia.Host.DeviceRepository.Instance;
            // Only the drive identification (type 4096) is removed, and only from the first
            // source; the axis descriptions of types 45000 and 45002 imported by the test stay
            // installed.
            repository.RemoveDevice(repository.CreateDeviceIdentification(4096, "1060 0001", "1.8.0.0"), repository.Sources[0]);
        }

        [Fact]
        public void TwoDriveAxesGetOffsetsAndInitialisationAndAnUnknownLinkedAxisIsAnError()
        {
            // The drive offers an Initial task at priority 0 and a Position task at priority 1,
            // with an interval defaulting to t#1ms between t#250us and t#1000ms. Its parent
            // connector is marked Explicit, which is why the axes are added under Drive/AxisPool
            // below rather than under Drive.
            Install(@"<DeviceIdentification Type=""4096"" Id=""1060 0001"" Version=""1.8.0.0"" /><DeviceInfo Name=""Axis drive"" Vendor=""Example""><Custom><CTData><SupportedTasks>
<Task type=""Cyclic"" internalType=""Initial"" internalName=""InitialTask"" priority=""0""><Name><DefaultString>Initial</DefaultString></Name></Task>
<Task type=""Cyclic"" internalType=""Position"" internalName=""PositionTask"" priority=""1""><Name><DefaultString>Position</DefaultString></Name><Interval><Default>t#1ms</Default><Minimum>t#250us</Minimum><Maximum>t#1000ms</Maximum><Resolution>t#250us</Resolution></Interval></Task>
</SupportedTasks></CTData></Custom></DeviceInfo><Connector ModuleType=""45000"" Interface=""FenveZa.PLCopen.AxisPool"" Role=""Parent"" ConnectorId=""1"" Explicit=""true"" />");
            // The drive axis type carries a UDINT Offset parameter that defaults to 0; the
            // generator is expected to overwrite it per axis.
            Install(@"<DeviceIdentification Type=""45000"" Id=""1060 0001"" Version=""1.8.0.0"" /><DeviceInfo Name=""Drive axis"" Vendor=""Example"" /><Connector ModuleType=""45000"" Interface=""FenveZa.PLCopen.AxisPool"" Role=""Child"" ConnectorId=""0"">
<Parameter Id=""450000053"" Type=""std:UDINT"" Name=""Offset""><Default>0</Default></Parameter></Connector>");
            // The virtual axis names 'Nope' as its LinkedAxis, and no object in the project has
            // that name; this is what must produce the error checked at the end.
            Install(@"<DeviceIdentification Type=""45002"" Id=""1060 0001"" Version=""1.8.0.0"" /><DeviceInfo Name=""Virtual axis"" Vendor=""Example"" /><Connector ModuleType=""45002"" Interface=""FenveZa.PLCopen.AxisPool"" Role=""Child"" ConnectorId=""0"">
<Parameter Id=""450000043"" Type=""std:STRING"" Name=""LinkedAxis""><Default>'Nope'</Default></Parameter></Connector>");
            // A fresh project name per run.
            Assert.True(Run("new-project", "Axes" + Guid.NewGuid().ToString("N")));
            Assert.True(Run("add-object", DeviceFactory, "-", "Drive", "4096", "1060 0001", "1.8.0.0"));
            Assert.True(Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", "Drive", "App"));
            Assert.True(Run("add-object", "977AAA11-CA74-4883-9815-218B43EEE295", "Drive/App", "Tasks"));
            // The order is Axis1, Axis2, then Virt; the asserted offsets of 1 and 2 follow the
            // order of the two drive axes.
            foreach (var axis in new[] { ("Axis1", "45000"), ("Axis2", "45000"), ("Virt", "45002") })
                Assert.True(Run("add-object", DeviceFactory, "Drive/AxisPool", axis.Item1, axis.Item2, "1060 0001", "1.8.0.0"));
            Assert.True(Run("wait", "500"));
            // Messages from earlier tests in the shared host stay in storage, so only messages
            // after this count are searched.
            int before = SystemInstances.MessageStorage.GetMessages(null).Length;
            Assert.True(Run("generate-code", "Drive/App"));
            Assert.True(Run("wait", "500"));

            // The generated POU is looked up by its path under the application's AutoCode folder.
            var init = (IPOUObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive/App/AutoCode/PLCopen_Init").ObjectGuid).Object;
            string body = ((ISTImplementationObject)init.Implementation).TextDocument.Text;
            // Carriage returns are dropped so the check holds for either line ending; the
            // "//Axis2" comment line must come directly before the remote drive axis call.
            Assert.Contains("//Axis2\nInitialiseRemoteDriveAxisRef(", body.Replace("\r", ""));
            Assert.Contains("InitialiseVirtualAxisRef(", body);
            // Both axes started with Offset 0 from their description, so the values 1 and 2 can
            // only come from generation. They are read from the first connector's host parameters
            // under the same id as in the description.
            Assert.Equal(new[] { "1", "2" }, new[] { "Axis1", "Axis2" }.Select(a =>
                ((IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive/AxisPool/" + a).ObjectGuid).Object)
                .Connectors[0].HostParameterSet.GetParameter(450000053).Value));
            Assert.Contains(SystemInstances.MessageStorage.GetMessages(null).Skip(before),
                m => m.Severity == Severity.Error && m.Text.StartsWith("Invalid Encoder slot, the encoder attached to the drive is set to Linked"));
        }
    }
}
