/*
 * Base for test case factories. Subclasses supply the typed enumerator and the untyped one
 * forwards to it. By default a factory is active, keeps running after failures, and uses its
 * runtime class name as both group title and name.
 */
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers
{
    public abstract class AbstractTestCaseFactory : IEnumerable<IAutomationPlatformTestCase>
    {
        public abstract IEnumerator<IAutomationPlatformTestCase> GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public virtual bool Active => true;

        public virtual bool SkipSuccessiveCasesOnFailure => false;

        public virtual string GroupTitle => GetType().Name;

        public virtual string Name => GetType().Name;
    }
}
