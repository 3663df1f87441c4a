/*
 * Declares the upload test case for one PLC type, sharing the boot application categories and PLC
 * name from its base, with a title that names that PLC.
 */
using System;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using _3S.ElreVia.Core;
using _3S.ElreVia.TestManager.AutomationPlatform;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.BootApplication
{
    public class BootApplicationUploadTest : AbstractBootApplicationTest
    {
        internal BootApplicationUploadTest(string plcName) : base(plcName)
        {
        }

        public override string Title => "Create and Upload " + PLCName + " boot application archive";

        public override string Execute(IAutomationPlatformTestContext context)
        {
            throw new Exception("TODO: this is obsolete...");
        }
    }
}
