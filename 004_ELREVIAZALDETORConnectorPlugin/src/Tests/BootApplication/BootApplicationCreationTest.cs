/*
 * Checks that building a boot application for one PLC yields a checksummed zip archive whose
 * entries and metadata agree with the project application. The test loads the shared test project,
 * finds the application below the PLC device and asks the boot application service for an image.
 * It then opens the zip and compares its meta.json against both the application and the image. Any
 * mismatch fails the test case, and the project is closed and the zip deleted whatever the
 * outcome.
 */
using System.IO.Compression;
using System.IO;
using ELREVIA.ZALDETOR.AutomationServerCommon.BootApplicationArchive;
using ELREVIA.ZALDETOR.AutomationServerCommon.Utils;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.BootApplication
{
    public class BootApplicationCreationTest : AbstractBootApplicationTest
    {
        internal BootApplicationCreationTest(string plcName) : base(plcName)
        {
        }

        public override string Title => "Compile and create " + PLCName + " boot application archive";

        public override string Execute(IAutomationPlatformTestContext context)
        {
            // The file is resolved against the BootAppBaseDir global variable, and its archive
            // extension makes the loader extract it before opening.
            var project = LoadProjectOrArchive(context, "ZaldetorTestAppSP12.projectarchive");
            ICASBootApplicationImage bootAppImage = null;
            try
            {
                var app = FindAppBelowDevice(project, PLCName);
                bootAppImage = APEnvironment.ZALDETORBootAppService.CreateBootApplicationImage(app.ObjectGuid, app.ProjectHandle);

                if (string.IsNullOrWhiteSpace(bootAppImage.BuildChecksum))
                    throw new TestCaseFailedException(FailureMode.Fail, "Build Checksum is missing at Bootapp");
                if (!File.Exists(bootAppImage.ZipFilePath))
                    throw new TestCaseFailedException(FailureMode.Fail, "Zip file " + bootAppImage.ZipFilePath + " does not exist.");

                using (var archive = ZipFile.OpenRead(bootAppImage.ZipFilePath))
                {
                    // Entries are named after the application, so an application called
                    // Application needs App/Application.app and App/Application.crc in the
                    // archive.
                    if (archive.GetEntry($"App/{app.Name}.app") == null)
                        throw new TestCaseFailedException(FailureMode.Fail, "Did not find entry for boot app");
                    if (archive.GetEntry($"App/{app.Name}.crc") == null)
                        throw new TestCaseFailedException(FailureMode.Fail, "Did not find entry for boot app crc");

                    var entry = archive.GetEntry(@"meta.json");
                    if(entry == null)
                        throw new TestCaseFailedException(FailureMode.Fail, "Did not find entry for meta.json");
                    using (var metaDataStream = entry.Open())
                    {
                        var metaData = metaDataStream.FromJsonStream<BootApplicationMetaDataModel>();
                        if (!(metaData.ProjectApplication.ObjectGuid == app.ObjectGuid))
                            throw new TestCaseFailedException(FailureMode.Fail, "Objectguid mismatch");
                        if (string.IsNullOrWhiteSpace(metaData.ProjectApplication?.BuildChecksum))
                            throw new TestCaseFailedException(FailureMode.Fail,
                                "Build Checksum is missing at ProjectApp!");
                        // The checksum reported on the image must equal the one written into the
                        // archive metadata, which ties the zip to this build.
                        if (bootAppImage.BuildChecksum != metaData.ProjectApplication.BuildChecksum)
                            throw new TestCaseFailedException(FailureMode.Fail,
                                "Build Checksum mismatch!");
                    }
                }
            }
            finally
            {
                project.Close();
                // bootAppImage stays null if the lookup or image creation threw, so the
                // null-conditional check guards the cleanup.
                if (bootAppImage?.ZipFilePath != null && File.Exists(bootAppImage.ZipFilePath))
                    File.Delete(bootAppImage.ZipFilePath);
            }

            return "Boot Application successfully verified.";
        }
    }
}
