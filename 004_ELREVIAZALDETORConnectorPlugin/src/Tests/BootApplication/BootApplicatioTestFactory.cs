/*
 * Yields one creation test and then one upload test per PLC type, so the runner gets four cases in
 * order: the x86 pair first, then the same pair for x64.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;
using _3S.ElreVia.TestManager.AutomationPlatform;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.BootApplication
{
    public class BootApplicatioTestFactory : AbstractTestCaseFactory, IAutomationPlatformTestCaseFactory
    {
        public override IEnumerator<IAutomationPlatformTestCase> GetEnumerator()
        {
            foreach (var plcType in new[] { "WinControl_x86", "WinControl_x64" })
            {
                yield return new BootApplicationCreationTest(plcType);
                yield return new BootApplicationUploadTest(plcType);
            }
        }
    }
}
