/*
 * Loads the default environment and checks that the server has exactly two projects and that the
 * first has exactly two commits. It then fetches that project's first commit in full through the
 * REST API service. The test passes only if the first PLC's target ID is 1 and the first
 * application's author matches a fixed name. The checks depend on the data that the default
 * environment loads.
 */
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Compare;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.ProjectManagement
{
    class GetCommitOfProjectTest : AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "GetCommitOfProjectTest";

        public override string Execute(IAutomationPlatformTestContext context)
        {
            Helpers.ServerHelper.Instance(GetBaseUri(context)).Prepare(DefaultTestEnvironment);
            List<ProjectModelBinding> projects = APEnvironment.ZaldetorConnectionService.GetClient(GetBaseUri(context)).GetJsonAsync<List<ProjectModelBinding>>("api/fs/project").Result;
            // A wrong project count is reported as a precondition problem rather than a test
            // failure.
            if(projects.Count != 2)
            {
                throw new TestPreconditionsException("Need 2 projects");
            }

            ProjectModelBinding project = projects[0];
            List<SimpleCommit> commitsFromAPI = APEnvironment.ZaldetorConnectionService.GetClient(GetBaseUri(context)).GetJsonAsync<List<SimpleCommit>>(string.Format("api/fs/commit/{0}", project.ID)).Result;
            if(commitsFromAPI.Count != 2)
            {
                throw new TestPreconditionsException("Need 2 projects with each 2 commits");
            }

            SimpleCommit comitInfo = commitsFromAPI[0];

            // The commit ID comes from the raw endpoint's list, while the full commit comes from
            // the REST API service, so the test exercises both paths.
            Commit commitFromAPI = APEnvironment.ZaldetorRestApiService.GetCommitOfProject(GetBaseUri(context), project.ID, comitInfo.ID).Result;
            
            // Only the first PLC and the first application are checked, and both lists must have
            // at least one entry.
            if(commitFromAPI.PLCs[0].DeviceIdentification.TargetId == 1 && commitFromAPI.Applications[0].Author == "Max Mustermann")
            {
                return $"{Title} OK";
            }
            else
            {
                throw new TestFailedException("Something is wrong with the commit");
            }
        }
    }
}
