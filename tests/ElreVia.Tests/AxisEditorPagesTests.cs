/*
 * Imports an axis description whose parameters hold two gains, adds that axis under a drive, and
 * opens the device editor the host would open for it. It checks that the "Position Control Loop"
 * page shows the gains and that a changed gain, once saved, lands in the device's parameter. The
 * test then closes every view, the form and the engine frame so that no editor stays attached.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceEditor;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 034: the axis editor pages, opened in the device editor as the host opens them.</summary>
    [Collection("Host")]
    public class AxisEditorPagesTests
    {
        private static bool Run(params string[] a) => HostRunner.Program.Run(a[0], a.Skip(1).ToArray());

        [Fact]
        public void PositionControlLoopPageShowsAndWritesTheAxisGains()
        {
            // Unlike the later verbs, the result of new-project is not asserted.
            Run("new-project", "Axes" + Guid.NewGuid().ToString("N"));
            string file = Path.Combine(Path.GetTempPath(), "axis" + Guid.NewGuid().ToString("N") + ".devdesc.xml");
            // All three parameters are typed STRING, named P followed by their id, and default to
            // 2, 12.5 and 1.25. The page must still show 12.5 and 1.25 as decimal values.
            File.WriteAllText(file, @"<DeviceDescription><Device><DeviceIdentification Type=""45000"" Id=""1060 0001"" Version=""1.8.0.0"" />
<DeviceInfo Name=""Axis"" Vendor=""Example"" /><Connector ModuleType=""45000"" Interface=""FenveZa.PLCopen.AxisPool"" Role=""Child"" ConnectorId=""0"">"
                + string.Concat(new[] { (450000002L, "2"), (450000032L, "12.5"), (450000033L, "1.25") }.Select(p => $@"<Parameter Id=""{p.Item1}"" Type=""std:STRING"" Name=""P{p.Item1}""><Default>{p.Item2}</Default></Parameter>"))
                + "</Connector></Device></DeviceDescription>");
            Assert.True(Run("import-device-description", "-", file));
            File.Delete(file);
            // The drive type 4096 is not imported in this test, so add-object relies on its
            // description already being in the repository.
            Assert.True(Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Drive", "4096", "1060 0001", "1.8.0.0"));
            // Unlike the generator test, the axis is added directly under Drive rather than under
            // an AxisPool node.
            Assert.True(Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "Drive", "Axis1", "45000", "1060 0001", "1.8.0.0"));

            // OpenDeviceEditor can return several editors; the one with a "Position Control Loop"
            // page is chosen. Single throws if there are none or more than one.
            var editor = (IBaseDeviceEditor)HostRunner.HostVerbs.OpenDeviceEditor("Drive/Axis1", out ConnectorEditorFrame frame, out Form form)
                .Single(e => ((IBaseDeviceEditor)e).Pages.Any(p => p.PageName == "Position Control Loop"));
            // The chosen editor must have exactly this one page.
            Control page = editor.Pages.Single().Control;
            // The control is found by name with a nested search, because it sits inside child
            // containers of the page.
            var kp = (NumericUpDown)page.Controls.Find("numericUpDownPositionControlGain", true).Single();
            Assert.Equal(12.5m, kp.Value);
            Assert.Equal(1.25m, ((NumericUpDown)page.Controls.Find("numericUpDownVelocityFeedForwardGain", true).Single()).Value);
            kp.Value = 20m;
            // Saving writes the new gain to the STRING parameter, which is why the assert below
            // parses it as a decimal.
            editor.Save(true);
            var axis = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find("Drive/Axis1").ObjectGuid).Object;
            Assert.Equal(20m, decimal.Parse(axis.Connectors.Cast<IConnector>().Single().HostParameterSet.GetParameter(450000032L).Value));
            // The device editor view closes with the main frame, so no later build saves it again.
            foreach (IView view in ((Frame)SystemInstances.Engine.Frame).GetViews())
                ((Frame)SystemInstances.Engine.Frame).CloseView(view);
            // The form is closed and Engine.Frame is set to null only after every view has been
            // closed through that frame.
            form.Close();
            SystemInstances.Engine.Frame = null;
        }
    }
}
