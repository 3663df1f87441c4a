using System;
using System.IO;
using PELTELOR.ElreVia.DeviceEditorJ1939;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>The Databases page of the J1939 manager (061) as the user works it through the host runner:
    /// a DBC file installed, then installed again (declined); the pre-installed database not uninstalled.</summary>
    [Collection("Host")]
    public class DeviceEditorJ1939DatabasesTests
    {
        private static void Run(string verb, params string[] args) => Assert.True(HostRunner.Program.Run(verb, args));

        /// <summary>A new project with a J1939 manager, its device editor open.</summary>
        private static _3S.ElreVia.Host.DeviceEditorView OpenManagerEditor()
        {
            Run("new-project", "J1939");
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "PLC", "4096", "1000 0001");
            Run("import-device-description", "-", Path.Combine(Path.GetDirectoryName(typeof(DeviceEditorJ1939DatabasesTests).Assembly.Location), "J1939Data", "manager.devdesc.xml"));
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "PLC", "Manager", "15", "J1939-Manager", "1.0");
            Run("device-editor", "PLC/Manager");
            return (_3S.ElreVia.Host.DeviceEditorView)_3S.ElreVia.Core.SystemInstances.Engine.Frame.ActiveView;
        }

        [Fact]
        public void InstallImportsTheDbcFileAndKeepsItWhenInstalledAgain()
        {
            string dbc = Path.Combine(Path.GetTempPath(), "pump" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dbc");
            File.Copy(Path.Combine(Path.GetDirectoryName(typeof(DeviceEditorJ1939DatabasesTests).Assembly.Location), "J1939Data", "network.dbc"), dbc);
            string db = Path.Combine(J1939Helper.GetDatabaseFolder(), Path.GetFileNameWithoutExtension(dbc) + ".db");
            var view = OpenManagerEditor();
            try
            {
                Run("click", "_btInstall", "Open", "File name=" + dbc);
                Assert.True(File.Exists(db));
                DateTime written = File.GetLastWriteTimeUtc(db);
                // Installed again: the page asks whether to replace it; the default answer keeps it.
                Run("click", "_btInstall", "Open", "File name=" + dbc);
                Assert.Equal(written, File.GetLastWriteTimeUtc(db));
            }
            finally
            {
                view.Save(true);
                view.Control.FindForm()?.Close();
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
                File.Delete(db);
            }
        }

        /// <summary>With the pre-installed database selected, Uninstall is disabled: a click does nothing and the file stays.</summary>
        [Fact]
        public void ThePreInstalledDatabaseCannotBeUninstalled()
        {
            string preInstalled = Path.Combine(J1939Helper.GetDatabaseFolder(), "J1939Default.db");
            byte[] kept = File.ReadAllBytes(preInstalled);
            var view = OpenManagerEditor();
            try
            {
                Run("set-value", "_databaseListBox", "J1939Default (default)");
                Assert.Throws<InvalidOperationException>(() => Run("click", "_btUninstall", "Yes"));
                Assert.True(File.Exists(preInstalled));
            }
            finally
            {
                view.Control.FindForm()?.Close();
                _3S.ElreVia.Core.SystemInstances.Engine.Frame = null;
                if (!File.Exists(preInstalled))
                    File.WriteAllBytes(preInstalled, kept);
            }
        }
    }
}
