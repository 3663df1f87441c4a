/*
 * Prepares the server with a dedicated environment that returns a commit to add, and adds that
 * commit through the REST API service. It then reads the project's commit list from the raw
 * endpoint and picks the entry with the returned commit's ID. The test passes when that entry
 * matches the returned commit according to Comparer.CompareSimpleCommit. Each async call is waited
 * on with .Result, so the test runs synchronously.
 */
using System;
using System.Collections.Generic;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.AutomationServerCommon.Source;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Compare;
using System.Threading.Tasks;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.ProjectManagement
{
    class AddCommitToProjectTest: AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Title => "AddCommitToProjectTest";

        /// <summary>
        /// This environment name, unlike the default one, makes the server return a prepared
        /// commit.
        /// </summary>
        readonly string SpecialEnvironment = "ProjectManagementServiceTest-PreparedCommit";
        public override string Execute(IAutomationPlatformTestContext context)
        {
            CommitProject preparedCommit = Helpers.ServerHelper.Instance(GetBaseUri(context)).PrepareWithResponse<CommitProject>(SpecialEnvironment);
            Commit responseSimpleCommit = APEnvironment.ZaldetorRestApiService.AddCommitToProject(GetBaseUri(context), preparedCommit).Result;

            if(preparedCommit == null || responseSimpleCommit== null)
            {
                throw new TestPreconditionsException("Failed to prepare the commits");
            }

            // Reads the list under api/fs/commit/{ProjectID} and uses Find to pick the commit with
            // the ID that the add call returned; Find gives null when no entry has that ID.
            SimpleCommit getterResponse = Task.Run(async () =>
            {
                return await APEnvironment.ZaldetorConnectionService.GetClient(GetBaseUri(context)).GetJsonAsync<List<SimpleCommit>>($"api/fs/commit/{preparedCommit.ProjectID}");
            }).Result.Find(c => c.ID == responseSimpleCommit.ID);


            // The Commit returned by the add call is passed where a SimpleCommit is expected, so
            // only the SimpleCommit fields and source info are compared.
            if(Comparer.CompareSimpleCommit(responseSimpleCommit, getterResponse))
            {
                return $"{Title} OK";
            }
            throw new TestFailedException("AddCommitToProjectTest failed");
        }
    }
}
