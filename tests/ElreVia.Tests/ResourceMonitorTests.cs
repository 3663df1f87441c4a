using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using FenveZa.ElreVia.DralaTia.WinForms;
using FenveZa.MachineControlStudio.MonitoringProviders;
using FenveZa.MachineControlStudio.PerformanceMonitor;
using FenveZa.MachineControlStudio.ResourceMonitor;
using FenveZa.MachineControlStudio.ResourceMonitor.Controls;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Parts 057/059: the performance and resource monitor views, opened through their commands in the frame.</summary>
    [Collection("Host")]
    public class ResourceMonitorTests
    {
        private const string PerformanceMonitorCommand = "0DDA4E87-88D3-410F-B1BE-84942B6E53A6";
        private const string ResourceMonitorCommand = "E2E093D2-54B0-432F-B2C3-0F77BF75E676";
        private const string ColdFire = "D606AFCB-1826-4FE0-B6D4-B9E285176C8D";

        private static void Run(params string[] args) => Assert.True(HostRunner.Program.Run(args[0], args.Skip(1).ToArray()));

        /// <summary>In the primary project: a controller (memory layout of its type in bin/TargetSettings.txt) › the applications › TaskConfiguration › the tasks.</summary>
        private static (Guid plc, Guid[] apps, string path) Controller(string[] applications, params string[] tasks)
        {
            if (SystemInstances.Engine.Projects.PrimaryProject == null)
                HostRunner.Program.Run("new-project", "Monitors");
            IObjectManager om = SystemInstances.ObjectMgr;
            int h = SystemInstances.Engine.Projects.PrimaryProject.Handle;
            string name = "PLC" + Guid.NewGuid().ToString("N");
            Guid plc = om.AddObject(h, Guid.Empty, Guid.NewGuid(), new DeviceObject(4096, "1000 0010", "1.0"), name, -1);
            Guid[] apps = applications.Select(a => om.AddObject(h, plc, Guid.NewGuid(), new ApplicationObject(), a, -1)).ToArray();
            Guid config = om.AddObject(h, apps[0], Guid.NewGuid(), new TaskConfigObject(), "TaskConfiguration", -1);
            foreach (string task in tasks)
                om.AddObject(h, config, Guid.NewGuid(), new TaskObject(), task, -1);
            return (plc, apps, name);
        }

        private static T Open<T>() where T : class, IView => ((Frame)SystemInstances.Engine.Frame).OpenViews.OfType<T>().Single();

        /// <summary>Closes the view; the host is left with the main frame it had (the commands made one).</summary>
        private static void Close(IView view, IFrame frame)
        {
            SystemInstances.Engine.Frame.CloseView(view);
            SystemInstances.Engine.Frame = frame;
        }

        private static IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static T Named<T>(Control view, string name) where T : Control => Descendants(view).OfType<T>().Single(c => c.Name == name);

        [Fact]
        public void ThePerformanceMonitorLogsInThroughItsLinkChartsEachTaskAndResetsThem()
        {
            var other = Controller(new[] { "App" });
            var c = Controller(new[] { "App" }, "MainTask", "Fast");
            string app = c.path + "/App";
            Run("active-application", app);
            IFrame frame = SystemInstances.Engine.Frame;
            Run("run-command", PerformanceMonitorCommand);
            var view = Open<PerformanceMonitorView>();
            try
            {
                // Offline: the view asks to log in; its link logs the application in and the device with it.
                LinkLabel login = Named<LinkLabel>(view, "linkLabelExOnlineNotification");
                Assert.True(login.Visible);
                Run("click-link", login.Name);
                Assert.True(SystemInstances.OnlineMgr.GetApplication(c.apps[0]).IsLoggedIn);
                Assert.False(login.Visible);
                Assert.Equal("Running", Named<Control>(view, "labelExApplicationState").Text);

                // One scope a task, each new one in front of the last.
                List<Scope> scopes = Descendants(view).OfType<Scope>().Reverse().ToList();
                Assert.Equal(2, scopes.Count);
                Run("write-variable", app, "__Fast.dwLastCycleTime", "250");
                Assert.StartsWith("Cycle Time:\t250", scopes[1].Text);

                // The provider resets the whole application: its scopes offer "Reset All".
                ToolStripItem reset = scopes[1].ContextMenuStrip.Items.Cast<ToolStripItem>().Single();
                Assert.Equal("Reset All", reset.Text);
                // The user opens the scope's context menu over it (a right click: WM_CONTEXTMENU) and picks the item.
                typeof(Control).GetMethod("WndProc", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(scopes[1], new object[] { Message.Create(scopes[1].Handle, 0x7B, scopes[1].Handle, IntPtr.Zero) });
                reset.PerformClick();
                Assert.StartsWith("Cycle Time:\t0", scopes[1].Text);

                // The view follows the project's active application to its device.
                Assert.Equal(c.path, Named<ComboBox>(view, "comboBoxDevices").Text);
                Run("active-application", other.path + "/App");
                Assert.Equal(other.path, Named<ComboBox>(view, "comboBoxDevices").Text);
            }
            finally
            {
                Close(view, frame);
            }
        }

        /// <summary>A task of the provider that reports no metrics leaves its scope as it was.</summary>
        [Fact]
        public void ATaskWithoutMetricsLeavesItsScopeAsItWas()
        {
            var c = Controller(new[] { "App" }, "MainTask");
            Run("active-application", c.path + "/App");
            IFrame frame = SystemInstances.Engine.Frame;
            Run("run-command", PerformanceMonitorCommand);
            var view = Open<PerformanceMonitorView>();
            try
            {
                Run("click-link", "linkLabelExOnlineNotification");
                Scope scope = Descendants(view).OfType<Scope>().Single();
                string text = scope.Text;
                const System.Reflection.BindingFlags Private = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                var provider = (IApplicationMonitoringProvider)typeof(PerformanceMonitorView).GetField("_applicationMonitoringProvider", Private).GetValue(view);
                ITaskDetails task = provider.Tasks.Single();
                object empty = Activator.CreateInstance(typeof(TaskDetails), Private, null, new object[] { task.Id, task.Name, true, task.TaskType }, null);
                typeof(FenveZa.MachineControlStudio.MonitoringProviders.Generic.GenericApplicationMonitoringProvider).GetMethod("UpdateTask", Private).Invoke(provider, new[] { empty });
                Assert.Equal(text, scope.Text);
            }
            finally
            {
                Close(view, frame);
            }
        }

        [Fact]
        public void TheResourceMonitorChartsTheApplicationsDeviceAndRebuildsItsApplications()
        {
            var other = Controller(new[] { "App" });
            var c = Controller(new[] { "App", "App2" });
            string file = Path.Combine(Path.GetTempPath(), "resource_monitor_prg.st");
            File.WriteAllText(file, "PROGRAM PLC_PRG\nVAR a : DINT; b : INT; END_VAR\na := a + 1;\nb := 2;\nEND_PROGRAM");
            Run("compile", ColdFire, file, c.path + "/App");
            Run("active-application", other.path + "/App");

            // The view opens on the device of the application given, a chart a memory area.
            IFrame frame = SystemInstances.Engine.Frame;
            Run("run-command", ResourceMonitorCommand, "ApplicationGuid=" + c.apps[0]);
            var view = Open<MemoryMonitorView>();
            try
            {
                Assert.Equal(c.path, Named<ComboBox>(view, "comboBoxDevices").Text);
                Assert.Equal(new[] { "Program + Data", "Retain", "Persist" }, Descendants(view).OfType<PieChart>().Reverse().Select(p => p.Text));
                // An argument without its name is refused (the view stays open).
                Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("run-command", ResourceMonitorCommand, c.apps[0].ToString()));

                // App2 was never built: the link builds and generates every application of the device.
                LinkLabel update = Named<LinkLabel>(view, "linkLabelExUpdateNotification");
                Assert.True(update.Visible);
                Run("click-link", update.Name);
                Assert.True(SystemInstances.LanguageModelMgr.IsUpToDate(c.apps[1], out bool _));
                Run("wait", "1200");
                Assert.False(update.Visible);
                Assert.Equal(other.apps[0], SystemInstances.Engine.Projects.PrimaryProject.ActiveApplication);
            }
            finally
            {
                Close(view, frame);
            }
        }

        /// <summary>A chart with no total (a memory area of no known capacity) measures its segments against their sum,
        /// as its centre text does: the mouse on the left of the ring finds the larger segment, and an all-zero usage draws
        /// the empty ring.</summary>
        [Fact]
        public void AChartWithoutATotalMeasuresItsSegmentsAgainstTheirSum()
        {
            using (var chart = new PieChartGraphElement { Size = new System.Drawing.Size(200, 200) })
            {
                chart.Segments = new List<long> { 250, 750 };
                typeof(Control).GetMethod("OnMouseMove", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(chart, new object[] { new MouseEventArgs(MouseButtons.None, 0, 20, 100, 0) });
                Assert.Equal(1, chart.SelectedIndex);

                chart.Segments = new List<long> { 0, 0 };
                using (var bitmap = new System.Drawing.Bitmap(200, 200))
                {
                    chart.DrawToBitmap(bitmap, new System.Drawing.Rectangle(0, 0, 200, 200));
                    Assert.Equal(FenveZa.ElreVia.DralaTia.ColorScheme.EmptyColor.ToArgb(), bitmap.GetPixel(100, 185).ToArgb());
                }
            }
            // The legend of such a chart gives each value's share of the sum.
            using (var pie = new PieChart())
            {
                pie.SetValues(new Dictionary<string, long> { ["Code"] = 256, ["Data"] = 768 });
                Assert.EndsWith("(25.00%)", Descendants(pie).OfType<PieChartLegendElement>().Single(l => l.Text == "Code").SubText);
            }
        }
    }
}
