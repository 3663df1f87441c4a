using System;
using System.Collections.Generic;
using _3S.ElreVia.Core;
using _3S.ElreVia.Core.Objects;
using ELREVIA.ZALDETOR.Connector;
using ELREVIA.ZALDETOR.Connector.Plugin.Services;
using ELREVIA.ZALDETOR.Connector.Plugin.UI;
using ELREVIA.ZALDETOR.Connector.Plugin.Utilities;
using Resources = ELREVIA.ZALDETOR.Connector.Plugin.Properties.Resources;

namespace ELREVIA.ZALDETOR.Connector.Plugin.Commands
{
    public partial class SynchronizeCommand
    {
        /// <summary>
        /// Commits the project's changes; when it fails part way the user may try again, and the
        /// retry information makes the next try reuse what the failed one already sent. A cancel
        /// by the user ends it quietly.
        /// </summary>
        private void ExecuteBatchRetryLoop(string[] arguments, CommonProjectInfo projectInfo, long projectId, IReadOnlyList<IMetaObjectStub> applications, IProgressCallback progress)
        {
            var retryInfo = new ProjectSyncRetryInformation { ProjectID = projectId };
            while (true)
            {
                try
                {
                    var result = APEnvironment.ZaldetorWorkflowService.CommitProjectToServer(projectInfo, projectId, applications, progress, retryInfo);
                    ZALDETORMessage.CreateAndAddMessage($"{result.DBProject.Name}: {result.DBCommit.ID}", projectInfo.ProjectHandle);
                    return;
                }
                catch (ZALDETORUserCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (APEnvironment.MessageService.Prompt(Resources.RetryProjectSyncMessage, PromptChoice.RetryCancel, PromptResult.Cancel, "ZaldetorCmdSynchronize_ExecuteBatch_Retry") != PromptResult.Retry)
                    {
                        APEnvironment.MessageService.Error(ExceptionHelper.FormatException(ex), "ZaldetorCmdSynchronize_ExecuteBatch", arguments, ex);
                        return;
                    }
                }
            }
        }
    }
}
