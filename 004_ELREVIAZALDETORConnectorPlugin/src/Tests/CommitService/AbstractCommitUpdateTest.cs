/*
 * Groups the commit-update tests under the "CommitService" and "Update" categories. The update
 * test case carries a fixed title and the user name, password and e-mail constants for its runs.
 */
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.CommitService
{
    public abstract class AbstractCommitUpdateTest : AbstractTestBase
    {
        /// <summary>
        /// A new array is built on each read, so a caller that changes the returned array affects
        /// no other caller.
        /// </summary>
        public override IEnumerable<string> Categories => new string[] { "CommitService", "Update" };
    }
    abstract class UpdateTest : AbstractCommitUpdateTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "UpdateTest";
        public const string User = @"testMe";
        public const string Password = "<test-password>";
        public const string EMail = @"testme@domain.local";
    }
}
