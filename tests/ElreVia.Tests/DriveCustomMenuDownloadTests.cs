/*
 * Builds a host project holding an MCi application module whose description carries custom menus,
 * adds and edits a Custom Menus object, compiles a small program, then runs a full download and an
 * online change, listing the download tags after each. The device description is built at run time
 * from two test data files and written to a new temp folder. The network file that COMMS_NETWORK
 * names holds the one device parameter that the rules query before a download. The assertions
 * require tag 0x322 to appear exactly once in the combined output, so only the full download
 * contributes the menu image.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ElreVia.Tests
{
    /// <summary>Part 024: the custom-menu images that its download-tag providers add to an applications module's download.</summary>
    [Collection("Host")]
    public class DriveCustomMenuDownloadTests
    {
        /// <summary>Menu 18 of an MCi application, once edited, goes into the host's download as tag 0x322 (vendor 1060)
        /// with its composed image; an online change carries no menu image.</summary>
        [Fact]
        public void MenuEighteenOfAnMciApplicationIsAddedToTheDownloadButNotToAnOnlineChange()
        {
            const string App = "\"Module/Plc Logic/Application\"";
            string data = Path.GetDirectoryName(typeof(DriveCustomMenuDownloadTests).Assembly.Location);
            // Cuts the whole CustomMenus element, tags included, out of the other description.
            // Singleline lets the dot span newlines, and the greedy match runs to the last closing
            // tag. If there is no such element, Value is empty and the splice below adds nothing.
            string menus = Regex.Match(File.ReadAllText(Path.Combine(data, "CustomMenusData", "module.devdesc.xml")), "<CustomMenus>.*</CustomMenus>", RegexOptions.Singleline).Value;
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "mci-menus-" + Guid.NewGuid().ToString("N"))).FullName;
            // The Replace calls change the module's id and product to 331 so that it matches the
            // add-object id below. They also append the menus right after the identification
            // element. A Replace whose text is absent silently leaves the description as it was.
            File.WriteAllText(Path.Combine(folder, "mci.xml"), File.ReadAllText(Path.Combine(data, "ApplicationsProgrammingData", "module.devdesc.xml"))
                .Replace("1060 0320", "1060 0331").Replace("<Product>320</Product>", "<Product>331</Product>").Replace("</CTDeviceIdentification>", "</CTDeviceIdentification>" + menus));
            // The module's safe torque off is disabled (10.02), which the rules read before a download.
            File.WriteAllText(Path.Combine(folder, "net.xml"), "<Network><Device Address=\"127.0.0.3\"><Parameter Menu=\"10\" Number=\"2\" Value=\"0\" Type=\"bool\"/></Device></Network>");
            // The variable is process-wide, so it is cleared in finally. The Host collection keeps
            // xUnit from running this test in parallel with others that set it.
            Environment.SetEnvironmentVariable("COMMS_NETWORK", Path.Combine(folder, "net.xml"));
            string output;
            try
            {
                // One host command line, with verbs joined by " + ". "-" stands for the previous
                // call's result, and $a keeps the address object for set_Address. Clicking btnAdd
                // edits the menu so that it is included in the download. The memory area's flags
                // and size give the compile room for code and data.
                output = HostFixture.RunProgram($"new-project Module + import-device-description - \"{folder}/mci.xml\" + add-object 7D1E0F2A-3B4C-4D5E-8F60-718293A4B5C6 - Module 4096 \"1060 0331\" 1.0.0.0"
                    + " + call $a=08E5A365-A897-4653-BB01-31E3CBFF41D1 SetAddress 127.0.0.3 + call /Module get_CommunicationSettings + call - set_Address $a"
                    + $" + add-object 6BAD73AF-DCFC-478E-9708-16E82602A081 {App} \"Custom Menus\" + open-editor \"Custom Menus\" + click btnAdd"
                    + " + call _3S.ElreVia.Core.SystemInstances get_Engine + call - set_Frame null"
                    + " + target-setting Module \"memory-layout\\areas\\area_0\\flags\" \"Data, Code\" + target-setting Module \"memory-layout\\areas\\area_0\\size\" 65536"
                    + $" + compile CC6D601F-AB32-4991-AC54-1EE1B3E1C871 \"{Path.Combine(data, "ApplicationsProgrammingData", "clock.st")}\" {App}"
                    + $" + download {App} + download-tags {App} + download {App} online-change + download-tags {App} + messages", out int exitCode);
                // A nonzero exit code means some verb in the chain failed. The output assertions
                // below would then say nothing useful.
                Assert.Equal(0, exitCode);
            }
            finally
            {
                // Clearing the variable even when the run throws keeps later tests from reading
                // this test's network file.
                Environment.SetEnvironmentVariable("COMMS_NETWORK", null);
            }
            string[] lines = output.Split('\n').Select(l => l.Trim()).ToArray();
            // Exactly one 0x322 line must appear in all the output, at 128 bytes. The first
            // download-tags lists it, and the listing after the online change must not.
            Assert.Equal(new[] { "vendor 1060\ttag 0x322\t128 bytes" }, lines.Where(l => l.Contains("tag 0x322")).ToArray());
            // The download also reports the menu it added, once, and the size matches the tag line
            // above.
            Assert.Single(lines, l => l.EndsWith(": Added 128 bytes of Custom Menu M18 to the image."));
        }
    }
}
