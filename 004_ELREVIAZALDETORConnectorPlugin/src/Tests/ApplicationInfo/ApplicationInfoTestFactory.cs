/*
 * Supplies ten application-info test cases, each built from an identifier and an ordered series of
 * steps run against the test case, ending with a Verify call that names the expected set. Steps
 * such as SetAppInfo, SetProjectInfo, CreateEmptyProjectInfo and SetReleased set up state before
 * the final verification.
 */
using System.Collections;
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.ApplicationInfo
{
    public class ApplicationInfoTestFactory : AbstractTestCaseFactory
    {
        /// <summary>
        /// The iterator is lazy, so each enumeration builds fresh test-case instances on demand.
        /// </summary>
        public override IEnumerator<IAutomationPlatformTestCase> GetEnumerator()
        {
            yield return new ApplicationInfoTestCase(
                "PI_AI_01",
                t => t.Verify(t.ExpectEmptySet, false));

            yield return new ApplicationInfoTestCase(
                "PI_AI_02",
                t => t.CreateEmptyProjectInfo(),
                t => t.Verify(t.ExpectEmptySet, false));

            yield return new ApplicationInfoTestCase(
                "PI_AI_03",
                t => t.SetAppInfo(),
                t => t.Verify(t.ExpectAppSet, false));

            // Creating empty project info after setting app info still expects the app set.
            yield return new ApplicationInfoTestCase(
                "PI_AI_04",
                t => t.SetAppInfo(),
                t => t.CreateEmptyProjectInfo(),
                t => t.Verify(t.ExpectAppSet, false));

            // When both app and project info are set, the app set is the expected one.
            yield return new ApplicationInfoTestCase(
                "PI_AI_05",
                t => t.SetAppInfo(),
                t => t.SetProjectInfo(),
                t => t.Verify(t.ExpectAppSet, false));

            yield return new ApplicationInfoTestCase(
                "PI_AI_06",
                t => t.SetProjectInfo(),
                t => t.Verify(t.ExpectProjectSet, false));

            // From here each case starts with SetReleased and passes true to Verify, otherwise
            // matching cases 01, 03, 05 and 06.
            yield return new ApplicationInfoTestCase(
                "PI_AI_07",
                t => t.SetReleased(),
                t => t.Verify(t.ExpectEmptySet, true));

            yield return new ApplicationInfoTestCase(
                "PI_AI_08",
                t => t.SetReleased(),
                t => t.SetAppInfo(),
                t => t.Verify(t.ExpectAppSet, true));

            yield return new ApplicationInfoTestCase(
                "PI_AI_09",
                t => t.SetReleased(),
                t => t.SetAppInfo(),
                t => t.SetProjectInfo(),
                t => t.Verify(t.ExpectAppSet, true));

            yield return new ApplicationInfoTestCase(
                "PI_AI_10",
                t => t.SetReleased(),
                t => t.SetProjectInfo(),
                t => t.Verify(t.ExpectProjectSet, true));
        }
    }
}
