using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Options;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.DeviceObject;
using _3S.ElreVia.Host;
using FenveZa.Application.TraceWatchlist;
using FenveZa.Application.TraceWatchlist.Controls;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 060: the advanced watch lists, opened by their commands, watching a logged-in application's variables.</summary>
    [Collection("Host")]
    public class WatchlistTests : IDisposable
    {
        private readonly IFrame _frame = SystemInstances.Engine.Frame;

        /// <summary>The watch lists close after each test (an open one reloads its items whenever another project becomes
        /// the primary one); the host is left with the main frame it had (the commands made one).</summary>
        public void Dispose()
        {
            foreach (TraceWatchView view in ((Frame)SystemInstances.Engine.Frame).OpenViews.OfType<TraceWatchView>().ToList())
                SystemInstances.Engine.Frame.CloseView(view);
            SystemInstances.Engine.Frame = _frame;
        }

        private const string ViewTraceWatch2Command = "708828CE-8A31-4919-A917-CDF62A88A14C";
        private const string ViewTraceWatch3Command = "6952B0FF-8C2E-4369-9A13-8E734991E98C";
        private const string AddTraceWatchCommand = "6C631AC3-2319-426A-AF0A-881ECFDBE1A7";
        private const string ShowBinaryViewCommand = "A6D50DD8-B60D-4FB6-A762-B858F11345EF";
        private const string ColdFire = "D606AFCB-1826-4FE0-B6D4-B9E285176C8D";

        private static void Run(params string[] args) => Assert.True(HostRunner.Program.Run(args[0], args.Skip(1).ToArray()));

        /// <summary>A device with a logged-in application running PLC_PRG (nSpeed = 1234, dwCount = 77); its name.</summary>
        private static string LoggedInController()
        {
            // A project of its own: the monitoring-interval dialog lists every device of the project.
            Run("new-project", "Watch");
            string device = "W" + Guid.NewGuid().ToString("N");
            string file = Path.Combine(Path.GetTempPath(), device + ".st");
            File.WriteAllText(file, "PROGRAM PLC_PRG\nVAR nSpeed : INT; dwCount : DWORD; END_VAR\ndwCount := dwCount + 1;\nEND_PROGRAM");
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", device, "4096", "1000 0010");
            Run("add-object", "ECADC42E-716E-4FF3-A93C-0CD143F9743F", device, "App");
            Run("active-application", device + "/App");
            Run("compile", ColdFire, file, device + "/App");
            Run("login", device + "/App");
            Run("write-variable", device + "/App", "PLC_PRG.nSpeed", "1234");
            Run("write-variable", device + "/App", "PLC_PRG.dwCount", "77");
            return device;
        }

        private static TraceWatchView Open(string command)
        {
            Run("run-command", command);
            return (TraceWatchView)SystemInstances.Engine.Frame.ActiveView;
        }

        /// <summary>The user adds an expression through the toolbar's New button and the input assistant.</summary>
        private static void Add(string expression) => Run("click", "toolStripButtonAdd", "OK", "textBoxExpression=" + expression);

        /// <summary>The view emptied by its Clear All button (disabled when there is nothing to clear).</summary>
        private static TraceWatchView Cleared(TraceWatchView view)
        {
            if (view.GetExpressions().Any())
                Run("click", "toolStripButtonClearAll", "Yes");
            return view;
        }

        private static List<TraceWatchListViewItem> Items(TraceWatchView view) => Descendants(view).OfType<TraceWatchListView>().Single().Items;

        private static IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private static string Value(TraceWatchListViewItem item) => item.Controls.Find("labelExValue", true).Single().Text;

        [Fact]
        public void AWatchListShowsTheValuesOfItsExpressionsAndKeepsThemUnderItsOwnFactory()
        {
            string device = LoggedInController();
            TraceWatchView view = Open(ViewTraceWatch2Command);
            Add(device + ".App.PLC_PRG.nSpeed");
            Add(device + ".App.PLC_PRG.dwCount");
            Add(device + ".App.PLC_PRG.nMissing");
            Add(device + ".App.PLC_PRG.dwCount");
            // The expression given twice is only selected again; the missing variable is refused in its row.
            Assert.Equal(3, view.GetExpressions().Length);
            List<TraceWatchListViewItem> items = Items(view);
            Assert.Equal("1234", Value(items[0]));
            Assert.Equal("77", Value(items[1]));
            Assert.Equal(new[] { "INT", "DWORD" }, items.Take(2).Select(i => i.TypeName));
            // The host gives no reference for a missing variable: the message names no expression.
            Assert.Equal("<Invalid expression \"\">", Value(items[2]));
            Assert.True(items[1].Selected);

            // Closed and opened again, the list comes back from the options; the third list has its own.
            SystemInstances.Engine.Frame.CloseView(view);
            string[] kept = Open(ViewTraceWatch2Command).GetExpressions();
            Assert.Equal(3, kept.Length);
            Assert.Empty(Open(ViewTraceWatch3Command).GetExpressions().Intersect(kept));
        }

        [Fact]
        public void TheItemCommandsActOnTheSelectedItemsAndTakeNoArguments()
        {
            string device = LoggedInController();
            TraceWatchView view = Cleared(Open(ViewTraceWatch3Command));
            Add(device + ".App.PLC_PRG.nSpeed");
            Add(device + ".App.PLC_PRG.dwCount");
            bool shown = Items(view)[0].ShowBinaryViewer;
            Run("run-command", ShowBinaryViewCommand);
            Assert.Equal(new[] { shown, !shown }, Items(view).Select(i => i.ShowBinaryViewer));
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("run-command", ShowBinaryViewCommand, "all"));
            // Add to Watch takes the selection of the editor in front: with none, the list stays as it is.
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("run-command", AddTraceWatchCommand, "x"));
            Run("run-command", AddTraceWatchCommand);
            Assert.Equal(2, view.GetExpressions().Length);
        }

        [Fact]
        public void TheMonitoringIntervalDialogSetsTheIntervalOfTheWatchedDeviceWhileItIsNotLoggedIn()
        {
            string device = LoggedInController();
            TraceWatchView view = Cleared(Open(ViewTraceWatch3Command));
            Add(device + ".App.PLC_PRG.nSpeed");
            var plc = (IDeviceObject)SystemInstances.ObjectMgr.GetObjectToRead(HostRunner.Program.Project, HostRunner.Program.Find(device).ObjectGuid).Object;
            // The dialog disables a logged-in device's row: the value is refused and the interval stays.
            int before = ((ICommunicationSettings7)plc.CommunicationSettings).MonitoringIntervalMsec;
            Assert.Throws<InvalidOperationException>(() => HostRunner.Program.Run("click", "toolStripMonitoringInterval", "OK", "spinnerMonitoringInterval=500"));
            Assert.Equal(before, ((ICommunicationSettings7)plc.CommunicationSettings).MonitoringIntervalMsec);
            Run("logout", device + "/App");
            // A value that is no number of the box's range is refused, naming the box and the value.
            foreach (string value in new[] { "lots", "5" })
                Assert.Equal($"spinnerMonitoringInterval takes a number from 10 to 1000: {value} is not set", Assert.Throws<ArgumentException>(() =>
                    HostRunner.Program.Run("click", "toolStripMonitoringInterval", "OK", "spinnerMonitoringInterval=" + value)).Message);
            Run("click", "toolStripMonitoringInterval", "OK", "spinnerMonitoringInterval=500");
            Assert.Equal(500, ((ICommunicationSettings7)plc.CommunicationSettings).MonitoringIntervalMsec);
            // The items added since sample at the device's interval.
            Add(device + ".App.PLC_PRG.dwCount");
            Assert.Equal(500, Items(view)[1].SampleInterval);
        }

        [Fact]
        public void TheOptionsPageSetsWhatNewItemsShow()
        {
            string device = LoggedInController();
            var editor = (IOptionEditor)_3S.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance(new Guid("60C43680-B014-4280-868E-ED5B62598292"));
            Control page = editor.CreateControl();
            CheckBox binary = (CheckBox)page.Controls.Find("checkBoxShowBinaryView", true).Single();
            binary.Checked = !binary.Checked;
            string message = null;
            Control failed = null;
            Assert.True(editor.Save(page, ref message, ref failed));
            TraceWatchView view = Cleared(Open(ViewTraceWatch3Command));
            Add(device + ".App.PLC_PRG.nSpeed");
            Assert.Equal(binary.Checked, Items(view).Single().ShowBinaryViewer);
        }
    }
}
