/*
 * Checks that the REST API service returns the same commits for a project as the raw commit
 * endpoint does. It loads the default environment, requires exactly two projects, and reads the
 * first project's commits both ways. It then looks up the service's first commit by ID in the
 * endpoint's list. The test passes when that entry serializes to the same JSON as the service's
 * commit.
 */
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Compare;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.ProjectManagement
{
    class GetCommitsOfProjectTest: AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "GetCommitsOfProjectTest";
        public override string Execute(IAutomationPlatformTestContext context)
        {
            Helpers.ServerHelper.Instance(GetBaseUri(context)).Prepare(DefaultTestEnvironment);
            List<ProjectModelBinding> temp = APEnvironment.ZaldetorConnectionService.GetClient(GetBaseUri(context)).GetJsonAsync<List<ProjectModelBinding>>("api/fs/project").Result;
            // A null list or any count other than two is treated as a precondition problem; the
            // first project is used after that.
            if(temp == null || temp.Count != 2)
            {
                throw new TestPreconditionsException("There need to be exactly 2 projects with each 2 commits for this test");
            }

            ProjectModelBinding project = temp[0];

            List<SimpleCommit> commitsFromAPIService = APEnvironment.ZaldetorRestApiService.GetCommitsOfProject(GetBaseUri(context), project.ID).Result;
            // Here a wrong count counts as a test failure, because it comes from the service under
            // test.
            if(commitsFromAPIService.Count != 2)
            {
                throw new TestFailedException("There need to be 2 commits for the test-project");
            }

            List<SimpleCommit> commitsFromAPI = APEnvironment.ZaldetorConnectionService.GetClient(GetBaseUri(context)).GetJsonAsync<List<SimpleCommit>>(string.Format("api/fs/commit/{0}", project.ID)).Result;

            SimpleCommit testee = commitsFromAPIService[0];

            // Matching by ID keeps the check independent of the order in which the two sources
            // list the commits.
            SimpleCommit resultCommit = commitsFromAPI.Find(c => c.ID == testee.ID);
            // JSON comparison needs every serialized field to match in value and order, not just
            // the ID.
            if(resultCommit != null && Comparer.CompareByJson(testee, resultCommit))
            {
                return $"{Title} OK";
            }
            else
            {
                throw new TestFailedException("Service returns other commits for project than endpoint");
            }            
        }

    }
}
