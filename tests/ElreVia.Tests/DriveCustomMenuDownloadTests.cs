using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Components;
using _3S.ElreVia.Core.Online;
using _3S.ElreVia.Core.Views;
using _3S.ElreVia.Host;
using HostRunner;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 024: the custom-menu images that its download-tag providers add to an applications module's download.</summary>
    [Collection("Host")]
    public class DriveCustomMenuDownloadTests
    {
        private static void Run(params string[] verb) => Assert.True(Program.Run(verb[0], verb.Skip(1).ToArray()));

        /// <summary>Menu 18 of an MCi application, once edited, goes into tag 0x322 as its composed image; an online change
        /// adds no tag.</summary>
        [Fact]
        public void MenuEighteenOfAnMciApplicationIsAddedToTheDownloadButNotToAnOnlineChange()
        {
            const string App = "Module/Plc Logic/Application";
            string data = Path.GetDirectoryName(typeof(DriveCustomMenuDownloadTests).Assembly.Location);
            string menus = Regex.Match(File.ReadAllText(Path.Combine(data, "CustomMenusData", "module.devdesc.xml")), "<CustomMenus>.*</CustomMenus>", RegexOptions.Singleline).Value;
            string description = Path.Combine(Path.GetTempPath(), "mci-menus-" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(description, File.ReadAllText(Path.Combine(data, "ApplicationsProgrammingData", "module.devdesc.xml"))
                .Replace("1060 0320", "1060 0331").Replace("<Product>320</Product>", "<Product>331</Product>").Replace("</CTDeviceIdentification>", "</CTDeviceIdentification>" + menus));
            SystemInstances.Engine.Projects.PrimaryProject?.Close();
            Run("new-project", "Module");
            Run("import-device-description", "-", description);
            Run("add-object", "7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6", "-", "Module", "4096", "1060 0331", "1.0.0.0");
            Run("add-object", "6BAD73AF-DCFC-478E-9708-16E82602A081", App, "Custom Menus");
            var editor = HostVerbs.OpenEditor("Custom Menus", out IEditorViewFactory _);
            try
            {
                Run("click", "btnAdd");
                var provider = ComponentManager.Singleton.CreateInstance<ICustomDownloadTagProvider>(new Guid("{79DA8509-19A2-46D7-B225-869478ABA23C}"));
                var download = new ServiceTag(0, false);
                provider.GetCustomDownloadTag(download, 0, Program.Find(App).ObjectGuid, false, out bool finished);
                Assert.True(finished);
                ServiceTag menu18 = Assert.Single(download.Children);
                Assert.Equal(0x322, menu18.TagId);
                Assert.True(menu18.Size > 0);

                var onlineChange = new ServiceTag(0, false);
                provider.GetCustomDownloadTag(onlineChange, 0, Program.Find(App).ObjectGuid, true, out finished);
                Assert.Empty(onlineChange.Children);
            }
            finally
            {
                ((Frame)SystemInstances.Engine.Frame).Close(editor);
                SystemInstances.Engine.Frame = null;
                SystemInstances.ObjectMgr.RemoveObject(Program.Project, Program.Find(App + "/Custom Menus").ObjectGuid);
            }
        }
    }
}
