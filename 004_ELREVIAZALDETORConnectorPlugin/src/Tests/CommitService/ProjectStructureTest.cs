/*
 * Registers an always-active standalone test case under the "CommitService" and "ProjectStructure"
 * categories. Its Execute ignores the context and throws TestFailedException every time, so each
 * run of this case reports a failure with a fixed message.
 */
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.CommitService
{
    class ProjectStructureTest : IAutomationPlatformTestCase, IStandaloneAutomationPlatformTestCase

    {
        public string Execute(IAutomationPlatformTestContext context)
        {
            throw new TestFailedException("The io parameters are not OK");
        }

        public bool Active => true;

        public string Title => "ProjectStructureTest";

        public IEnumerable<string> Categories => new string[] { "CommitService", "ProjectStructure" };
    }
}
