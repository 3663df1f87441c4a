/*
 * Runs integration checks of the project-management REST calls against a server whose address
 * comes from the run's global variables. The abstract base supplies what every test shares: the
 * title contract, the categories, an always-active flag, and GetBaseUri, which each subclass calls
 * before every request. Most tests first reset the server to the "ProjectManagementServiceTest"
 * data set through ServerHelper. They then block on the async service calls with .Result. Failure
 * is reported by throwing TestFailedException or TestPreconditionsException, and a returned "...
 * OK" string means success. AddProjectTest and AddProjectTestExtended skip the reset and only
 * create data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using ELREVIA.ZALDETOR.AutomationServerCommon.ModelBindings.Project;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Compare;
using ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.ProjectManagement
{
    public abstract class AbtractProjectManagementServiceTest : IAutomationPlatformTestCase
    {
        /// <summary>
        /// Used when the execution context has no ServerUrl global variable, or is not an
        /// IExecutionContext2.
        /// </summary>
        private readonly Uri _fallbackUri = new Uri("http://localhost:8000");
        private static readonly string[] CATEGORIES = { "ProjectManagementService", "ProjectManagement" };

        /// <summary>
        /// Name of the seeded data set passed to ServerHelper.Prepare; GetAllProjectsTest relies on
        /// it yielding exactly two projects.
        /// </summary>
        public readonly string DefaultTestEnvironment = "ProjectManagementServiceTest";

        public abstract string Title { get; }

        public bool Active
        {
            get { return true; }
        }

        public virtual IEnumerable<string> Categories => CATEGORIES;

        public Uri GetBaseUri(IAutomationPlatformTestContext context)
        {
            // The as-casts and ?. give null instead of throwing when the context is not an
            // IExecutionContext2 or the value is not a string. A string that is present but
            // malformed makes new Uri throw UriFormatException.
            var url = (context.ExecutionContext as IExecutionContext2)?.GlobalVariables.Get("ServerUrl") as string;

            if (url != null) return new Uri(url);
            else return this._fallbackUri;
        }

        public abstract string Execute(IAutomationPlatformTestContext context);
    }

    class GetAllProjectsTest : AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Execute(IAutomationPlatformTestContext context)
        {
            // clear DB and pupolate with testdata
            ServerHelper.Instance(this.GetBaseUri(context)).Prepare(this.DefaultTestEnvironment);

            // request all projects from server
            List<ProjectModelBinding>GetAllProjectsResponse = APEnvironment.ZaldetorRestApiService.GetAllProjectsAsync(this.GetBaseUri(context),false, default).Result;

            // An exact match against the two projects expected after Prepare, so any other count,
            // larger or smaller, fails.
            if (GetAllProjectsResponse.Count != 2)
            {
                throw new TestFailedException(String.Format("Expected project count: 2; Current is: {0}", GetAllProjectsResponse.Count));
            }

            return "GetAllProjectsTest OK";
        }

        public override string Title => "GetAllProjectsTest";
    }
	
    class GetSingleProjectTest : AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Execute(IAutomationPlatformTestContext context)
        {
            // clear DB and pupolate with testdata
            ServerHelper.Instance(this.GetBaseUri(context)).Prepare("ProjectManagementServiceTest");

            // request all projects from server
            List<ProjectModelBinding> allProjects = APEnvironment.ZaldetorRestApiService.GetAllProjectsAsync(this.GetBaseUri(context), false, default).Result;

            // Fewer than two projects means the seed data is wrong rather than the single-project
            // call, so it is reported as a precondition failure instead of a test failure.
            if (allProjects.Count < 2)
            {
                throw new TestPreconditionsException("There need to be at least two projects for the test in the db");
            }

            // request singel project from server
            ProjectModelBinding project1 = APEnvironment.ZaldetorRestApiService.GetProject(this.GetBaseUri(context), allProjects[0].ID, default).Result;
            // Fetching the first and last entries checks two different IDs; with the two seeded
            // projects these are the only two.
            ProjectModelBinding project2 = APEnvironment.ZaldetorRestApiService.GetProject(this.GetBaseUri(context), allProjects.Last().ID, default).Result;

            // Compare
            if (project1 == null || project2 == null)
            {
                throw new TestFailedException("Could not get the priject seperately");
            }
            // Each separately fetched project must serialize to the same JSON as its entry in the
            // full list.
            bool res1 = Comparer.CompareByJson(project1, allProjects[0]);
            bool res2 = Comparer.CompareByJson(project2, allProjects.Last());

            if (res1 & res2)
            {
                return "GetSingleProjectTest OK";
            }
            else
            {
                throw new TestFailedException("GetSingleProjectTest failed on comparsion of the projects");
            }
        }

        public override string Title => "GetSingleProjectTest";
    }

    class AddProjectTest : AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Execute(IAutomationPlatformTestContext context)
        {
            ProjectModelBinding newProject = new ProjectModelBinding
            {
                Name = "AddProjectTestProject"
            };

            ProjectModelBinding recievedProject = APEnvironment.ZaldetorRestApiService.AddProject(this.GetBaseUri(context), newProject, default).Result;
            // The short-circuit keeps ValidCreatedProject from ever seeing a null response.
            if (recievedProject != null && Comparer.ValidCreatedProject(newProject, recievedProject))
            {
                // Reads the new project back with a raw GET on /api/fs/project/{ID} through the
                // connection service client, so the check covers what the server stored and not
                // just what AddProject returned. Task.Run plus .Result waits for it synchronously.
                ProjectModelBinding getProject = Task.Run(async () =>
                {
                    return await APEnvironment.ZaldetorConnectionService.GetClient(GetBaseUri(context), true)
                    .GetJsonAsync<ProjectModelBinding>($"/api/fs/project/{recievedProject.ID}", false, default);

                }).Result;

                if (getProject != null && Comparer.ValidCreatedProject(newProject, getProject)) return "AddProjectTest OK";
            }

            throw new TestFailedException("AddProjectTest failed");
        }

        public override string Title => "AddProjectTest";
    }

    class AddProjectTestExtended : AbtractProjectManagementServiceTest, IStandaloneAutomationPlatformTestCase
    {
        public override string Execute(IAutomationPlatformTestContext context)
        {
            DateTime date = DateTime.Now;
            long id = 1234;

            ProjectModelBinding newProject = new ProjectModelBinding
            {
                Name = "AddProjectTestProjectExtended",
                ID = id,
                ModifiedAt = date
            };

            ProjectModelBinding recievedProject = APEnvironment.ZaldetorRestApiService.AddProject(this.GetBaseUri(context), newProject, default).Result;
            // Passes only if the server keeps the name but sets its own ID and timestamp,
            // replacing the client-supplied ID 1234 and ModifiedAt.
            if (recievedProject != null && recievedProject.Name == newProject.Name && recievedProject.ID != id && !recievedProject.ModifiedAt.Equals(date))
            {
                return "AddProjectTestExtended OK";
            }

            throw new TestFailedException("AddProjectTestExtended failed");
        }

        public override string Title => "AddProjectTestExtended";
    }
}
