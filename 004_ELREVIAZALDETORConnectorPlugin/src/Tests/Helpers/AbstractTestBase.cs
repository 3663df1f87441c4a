/*
 * Shared base for the plugin's automation test cases, supplying the server and project plumbing
 * they call from Execute. Global variables in the execution context configure it. ServerUrl picks
 * the server for Prepare, which stores the URL and a cached ServerHelper in protected fields for
 * later use, and BootAppBaseDir locates projects for LoadProjectOrArchive. Loading closes any
 * primary project, extracts archives beside themselves and opens the result as the new primary
 * project, and FindAppBelowDevice then locates an application inside it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ProjectArchive;
using _3S.ElreVia.TestManager.AutomationPlatform;
using _3S.ElreVia.TestManager.Execution;
using _3S.ElreVia.VersionCompatibilityManager;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Tests.Helpers
{
    public abstract class AbstractTestBase : IAutomationPlatformTestCase
    {
        /// <summary>
        /// Used when the context is not an IExecutionContext2 or has no string ServerUrl variable.
        /// </summary>
        readonly Uri _fallbackUri = new Uri("http://localhost:8000");
        protected ServerHelper _helper;
        protected Uri _serverUrl;

        public abstract IEnumerable<string> Categories { get; }
        public abstract string Title { get; }
        public abstract string Execute(IAutomationPlatformTestContext context);
        public virtual bool Active => true;

        protected Uri GetBaseUri(IAutomationPlatformTestContext context)
        {
            var globalVariables2 = context.ExecutionContext as IExecutionContext2;
            // A malformed ServerUrl string makes the Uri constructor throw rather than fall back.
            return globalVariables2?.GlobalVariables.Get("ServerUrl") as string is { } urlStr
                ? new Uri(urlStr)
                : _fallbackUri;
        }

        protected T Prepare<T>(IAutomationPlatformTestContext context, string stTestEnv) where T : class
        {
            _serverUrl = GetBaseUri(context);
            _helper = ServerHelper.Instance(_serverUrl);
            return _helper.PrepareWithResponse<T>(stTestEnv);
        }

        protected static IProject LoadProjectOrArchive(string archivePath)
        {
            APEnvironment.Engine.Projects.PrimaryProject?.Close();

            string projectPath;
            // The extension test ignores case, so Test.PROJECTARCHIVE is extracted too, and any
            // other path is opened directly as a project file.
            if (archivePath.EndsWith(".projectarchive", StringComparison.OrdinalIgnoreCase))
            {
                var service = APEnvironment.CreateFirstProjectArchiveService();
                using (var stream = new FileStream(archivePath, FileMode.Open, FileAccess.Read))
                {
                    service.LoadArchiveFile(stream, out var projectFileName, 
                        out var projectArchiveItems, out _, out _);
                    var baseDir = Path.GetDirectoryName(archivePath);
                    Trace.Assert(baseDir != null);
                    // The project file is extracted next to the archive, under the file name the
                    // archive records.
                    projectPath = Path.Combine(baseDir, projectFileName);

                    // Rewinds so that extraction reads the archive from its start, not from
                    // wherever the previous read left the position.
                    stream.Seek(0, SeekOrigin.Begin);

                    if (!service.ExtractArchiveFile(stream, projectPath, projectArchiveItems,
                        new Dictionary<string, string>(), new OverwriteProjectFilesOnlyHandler()))
                        throw new TestCaseFailedException(FailureMode.Fail,
                            "Extracting archive " + archivePath + " failed!");
                }
            }
            else
            {
                projectPath = archivePath;
            }

            // The version flags are set before the open call so that it runs with them, and the
            // null-conditional skips this when there is no compatibility manager.
            APEnvironment.VersionCompatibilityMgrOrNull?.SetVersionUpdateFlags(VersionUpdateFlags.PrjWithSysLibsAllowed | VersionUpdateFlags.LibsWithFlagAllowed);
            var guids = new[] { ProjectAttributes.Primary, ProjectAttributes.ProvidesLanguageModel };
            var lastProject = APEnvironment.Engine.Projects.OpenProject(projectPath, guids);

            return lastProject;
        }

        protected string GetBaseDir(IAutomationPlatformTestContext context)
        {
            var globalVariables2 = context.ExecutionContext as IExecutionContext2;
            return globalVariables2?.GlobalVariables.Get("BootAppBaseDir") as string;
        }

        protected IProject LoadProjectOrArchive(IAutomationPlatformTestContext context, string name)
        {
            // If BootAppBaseDir is unset, GetBaseDir returns null and Path.Combine throws
            // ArgumentNullException.
            var path = Path.Combine(GetBaseDir(context), name);
            return LoadProjectOrArchive(path);
        }

        protected static IMetaObjectStub FindAppBelowDevice(IProject project, string plcName, string appName = "Application")
        {
            // For plcName WinControl_x86 and the default appName, this looks up WinControl_x86 /
            // PLC Logic / Application.
            var appPath = new[] { plcName, "PLC Logic", appName };
            var pous = APEnvironment.ObjectMgr.GetAllObjects(project.Handle, appPath);
            // Zero matches or several matches both fail the test case, and the message reports the
            // count found.
            if (pous.Length != 1)
                throw new TestCaseFailedException(FailureMode.Fail,
                    $"Expected 1 App, found {pous.Length}");
            return APEnvironment.ObjectMgr.GetMetaObjectStub(project.Handle, pous[0]);
        }

        /// <summary>
        /// Answers archive extraction prompts without user input. Every error gets RetryIgnore, and
        /// overwrite prompts get Yes while the project category is current and YesToAll otherwise.
        /// </summary>
        class OverwriteProjectFilesOnlyHandler : IExtractProjectArchiveNotifyHandler2
        {
            /// <summary>
            /// Starts at YesToAll, which is the answer to any prompt that comes before a category
            /// is set.
            /// </summary>
            PromptOverwriteResult _overwriteResult = PromptOverwriteResult.YesToAll;

            public PromptOverwriteResult PromptOverwrite(string stItemOrFile, string stAdditionalText)
            {
                return _overwriteResult;
            }

            public PromptErrorResult PromptError(string stItemOrFile, string stReason)
            {
                return PromptErrorResult.RetryIgnore;
            }

            public void SetCurrentCategory(IProjectArchiveCategory pac)
            {
                _overwriteResult = PromptOverwriteResult.YesToAll;
            }

            public void SetProjectAsCurrentCategory()
            {
                _overwriteResult = PromptOverwriteResult.Yes;
            }

            public void SetAdditionalFilesAsCurrentCategory()
            {
                _overwriteResult = PromptOverwriteResult.YesToAll;
            }

            public void Finish()
            {
            }
        }
    }
}
