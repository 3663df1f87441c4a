/*
 * Base for the boot application tests, holding the PLC device name each test targets and tagging
 * every such test with the same two categories.
 */
using System.Collections.Generic;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.BootApplication
{
    public abstract class AbstractBootApplicationTest : AbstractTestBase
    {
        protected string PLCName { get; }

        protected AbstractBootApplicationTest(string plcName)
        {
            PLCName = plcName;
        }

        public override IEnumerable<string> Categories => new[] { "BootApplication", "BootApplicationCreation" };
    }
}
